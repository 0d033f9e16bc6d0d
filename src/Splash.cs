/*
 * Runs once as a coroutine at startup. It sets device options, initializes localization, schedules
 * the month of reminders on first launch and raises the saved app version to the build version. It
 * then loads scenes 1 through LoadScenesCount additively, one after another. Next it fills the top
 * panel from saved values and shows the menu views. Last, it fades the splash image and destroys
 * itself together with the listed objects.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

    public Image imgToAnimate;
    public GameObject[] destroyOnLoad;
    public Gradient gr;
    public int LoadScenesCount = 2;


    IEnumerator Start()
    {
        Application.runInBackground = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;

        LocalizationManager.Init();

        //init notifications
        if (!Vars.NotificationsForMonthAdded.Value)
        {
            Notifications.CreateNotifiesForMonth(LocalizationManager.LocalizedText("PLAY"));
            // The flag is saved after scheduling, so the reminders are created only once for the
            // saved data.
            Vars.NotificationsForMonthAdded.Value = true;
        }

        // A missing saved version becomes 0.0.1 so the comparison below can parse it;
        // Application.version must also parse as System.Version, or the constructor throws and the
        // coroutine stops.
        if(string.IsNullOrEmpty(Vars.AppVersion.Value))
            Vars.AppVersion.Value = (new Version(0,0,1)).ToString();

        if (new Version(Vars.AppVersion.Value) < new Version(Application.version))
            Vars.AppVersion.Value = (new Version(Application.version)).ToString();

        yield return null;
        AudioManager.Instance.ToggleEnabled();
        AudioManager.Instance.PlayMusic();


        //load scenes                
        for (int id = 1; id <= LoadScenesCount; id++)
        {
            // Each load is awaited before the next, in build-index order, so the views in those
            // scenes exist before the MonoView Instance calls below.
            AsyncOperation sceneLoadOp = SceneManager.LoadSceneAsync(id, LoadSceneMode.Additive);
            while (!sceneLoadOp.isDone)
                yield return null;
        }


        yield return null;

        // The start level is 1 + ShopSkipPack * 5; e.g. 2 packs give level 11.
        MonoView<ViewTopPanel>.Instance.SetLevel(1 + Vars.ShopSkipPack.Value * 5);
        MonoView<ViewTopPanel>.Instance.SetTime(GameSettings.Instance.StartGameplayTime + Vars.ShopStartTime.Value);

        MonoView<ViewTopPanel>.Instance.SetScore(Vars.CoinsTotal.Value);
        MonoView<ViewTopPanel>.Instance.SetDiamonds(Vars.DiamondsTotal.Value);

        yield return null;

        MonoView<ViewBackground>.Instance.Show();
        MonoView<ViewMainMenu>.Instance.Show();
        MonoView<ViewTopPanel>.Instance.Show();

        GamePlay.Instance.SetActive(false);

        yield return null;
        yield return new WaitForSecondsRealtime(0.2f);
        yield return null;

        //img fading
        if (imgToAnimate != null)
        {
            // Cleanup waits for the gradient tween to finish; it runs together with the one-second
            // fade on the same image.
            imgToAnimate.DOGradientColor(gr, 1f).OnComplete( () =>
                {
                    for (int i = 0; i < destroyOnLoad.Length; i++)
                        Destroy(destroyOnLoad[i]);
                    Destroy(gameObject);
                } );
            imgToAnimate.DOFade(0, 1f);
        }
        else
        {
            // With no image to animate, cleanup happens at once.
            for (int i = 0; i < destroyOnLoad.Length; i++)
                Destroy(destroyOnLoad[i]);
            Destroy(gameObject);
        }
    }
}
