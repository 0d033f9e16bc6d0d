/*
 * Wraps the SmartLocalization LanguageManager behind a singleton that is found in the scene or
 * created on first use. Init loads the saved language code. On first launch it instead picks the
 * device culture when that is supported, or the default language otherwise, and saves the choice
 * in Vars. Text lookups fall back to the key itself.
 */
using UnityEngine;
using SmartLocalization;
using System;

public class LocalizationManager : MonoBehaviour
{
    private static bool applicationIsQuitting = false;

    private static LocalizationManager _instance = null;

    public static LocalizationManager Instance
    {
        get
        {
            // OnDestroy or OnApplicationQuit sets this flag, and every later Instance access then
            // returns null for the rest of the run.
            if (applicationIsQuitting)
            {
                return null;
            }

            if (_instance == null)
            {
                _instance = (LocalizationManager)FindObjectOfType(typeof(LocalizationManager));

                if (_instance == null)
                {
                    // Only a manager created here is marked DontDestroyOnLoad; one found in the
                    // scene keeps its normal lifetime.
                    _instance = new GameObject().AddComponent<LocalizationManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            // Checks only the cached field, so unlike Instance it never finds or creates a
            // manager.
            return !IsDestroyed;
        }

    }

    public static bool IsDestroyed
    {
        get
        {
            return _instance == null;
        }
    }

    protected void OnDestroy()
    {
        _instance = null;
        applicationIsQuitting = true;
    }

    protected void OnApplicationQuit()
    {
        _instance = null;
        applicationIsQuitting = true;
    }

    protected void OnEnable()
    {
        // Once subscribed, each language change is logged with its language code.
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    /// <summary>
    /// Called when the currently loaded language changes.
    /// </summary>
    private void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        Debug.Log("OnChangeLanguage: " + thisLanguageManager.CurrentlyLoadedCulture.languageCode);
    }

    public static bool Init()
    {
        // Reading Instance here can create the manager. Init returns false only when Instance is
        // null, for example after shutdown has begun.
        if (Instance != null)
        {
            if (string.IsNullOrEmpty(Vars.LanguageSelectedCode.Value))
                Instance.FirstLaunch();
            else
                ChangeLanguage(Vars.LanguageSelectedCode.Value);
        }

        return Instance != null;
    }

    void FirstLaunch()
    {
        // A null result means the device culture is not supported, so the default language is
        // saved and loaded.
        SmartCultureInfo deviceCulture = LanguageManager.Instance.GetDeviceCultureIfSupported();

        if (deviceCulture == null)
        {
            Vars.LanguageSelectedCode.Value = LanguageManager.Instance.defaultLanguage;
            ChangeLanguage(Vars.LanguageSelectedCode.Value);
            return;
        }

        // The device language is accepted only when LanguageManager also reports its English name
        // as supported.
        if (LanguageManager.Instance.IsLanguageSupportedEnglishName(deviceCulture.englishName))
            Vars.LanguageSelectedCode.Value = deviceCulture.languageCode;
        else
            Vars.LanguageSelectedCode.Value = LanguageManager.Instance.defaultLanguage;
        ChangeLanguage(Vars.LanguageSelectedCode.Value);
    }

    private string pLocalizedText(string key)
    {
        string value = LanguageManager.Instance.GetTextValue(key);
        // A missing or empty translation shows the key itself, so a key "title" with no value
        // displays "title".
        if (String.IsNullOrEmpty(value))
            return key;
        else
            return value;
    }

    public static void ChangeLanguage(string langCode)
    {
        LanguageManager.Instance.ChangeLanguage(langCode);
    }

    public static string LocalizedText(string key)
    {
        // Instance is dereferenced without a null check, so this must not be called once shutdown
        // has begun.
        return Instance.pLocalizedText(key);
    }
}
