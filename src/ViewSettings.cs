/*
 * Settings panel with music and sound toggles and a language picker. Awake clones a template
 * button once per supported language, wires each clone to OnLanguageSelect with its own code, and
 * then hides the template. The panel has two modes: the top row with the language button, or the
 * scrolling language list. isLangSelection records which mode is showing. TryToClose uses it so
 * that the first Back leaves the list and only a second Back hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ViewSettings : MonoView<ViewSettings> {

    // ******************** PUBLIC
    public ButtonEx btnLanguages;
    public GameObject goTopHorizontal;
    public ScrollRect scrollRectLangs;
    public ButtonEx langBtn;

    public Button btnMusic;
    Color cMusic;
    public Button btnSound;
    Color cSound;
    bool isLangSelection = false;

    protected override void Awake() {
        foreach (var lang in SmartLocalization.LanguageManager.Instance.GetSupportedLanguages()) {
            // Each clone goes under the template's parent. The foreach variable captured by the
            // listener makes each button pass its own language code.
            var btn = Instantiate(langBtn, langBtn.transform.parent);
            btn.onClick.AddListener(() => OnLanguageSelect(lang.languageCode));
            var texts = btn.GetComponentsInChildren<Text>(true);
            // Every Text under the button gets the language's native name, including inactive
            // ones.
            for (var i = 0; i < texts.Length; ++i) texts[i].text = lang.nativeName;
        }
        // The template is hidden after cloning, so only the language buttons show.
        langBtn.gameObject.SetActive(false);

        btnLanguages.onClick.AddListener(OnBtnLanguageClick);

        // The inspector colours are kept as the "on" look; the "off" look is each button's
        // disabled colour.
        cMusic = btnMusic.GetComponent<Image>().color;
        cSound = btnSound.GetComponent<Image>().color;
        base.Awake();
    }

    // ******************** MonoView

    public override void Show() {
        btnLanguages.gameObject.SetActive(true);
        goTopHorizontal.SetActive(true);
        // The panel always opens in top-row mode with the language list closed.
        scrollRectLangs.gameObject.SetActive(false);
        btnMusic.GetComponent<Image>().color = Vars.isMusicOn.Value == true ? cMusic : btnMusic.colors.disabledColor;
        btnSound.GetComponent<Image>().color = Vars.isSoundOn.Value == true ? cSound : btnSound.colors.disabledColor;
        base.Show();
    }

    public void OnBtnMusicClick() {
        Vars.isMusicOn.Value = Vars.isMusicOn.Value == false;
        btnMusic.GetComponent<Image>().color = Vars.isMusicOn.Value == true ? cMusic : btnMusic.colors.disabledColor;
        AudioManager.Instance.MusicToggle();
    }

    public void OnBtnSoundClick() {
        Vars.isSoundOn.Value = Vars.isSoundOn.Value == false;
        btnSound.GetComponent<Image>().color = Vars.isSoundOn.Value == true ? cSound : btnSound.colors.disabledColor;
        AudioManager.Instance.SoundToggle();
    }

    public void OnBtnLanguageClick() {
        btnLanguages.gameObject.SetActive(false);
        goTopHorizontal.SetActive(false);
        scrollRectLangs.gameObject.SetActive(true);
        isLangSelection = true;
    }

    public void OnLanguageSelect(string langCode) {
        // The choice is saved in Vars before the language is switched, and then the panel returns
        // to the top row.
        Vars.LanguageSelectedCode.Value = langCode;
        LocalizationManager.ChangeLanguage(langCode);
        btnLanguages.gameObject.SetActive(true);
        goTopHorizontal.SetActive(true);
        scrollRectLangs.gameObject.SetActive(false);
        isLangSelection = false;
    }

    public bool TryToClose() {
        if (isLangSelection) {
            btnLanguages.gameObject.SetActive(true);
            goTopHorizontal.SetActive(true);
            scrollRectLangs.gameObject.SetActive(false);
            isLangSelection = false;
            // Returning false tells the caller the panel is still open because only the list was
            // closed.
            return false;
        }
        else {
            Hide();
            return true;
        }
    }


}
