/*
 * End-of-level result screen. It shows the level, coins and diamonds passed to it and offers two
 * rewarded videos: one adds coins, the other adds time so the level can continue. Each video can
 * be used once per session, and the session flags decide which video buttons ShowDelayedButtons
 * reveals; ResetSession clears them. After the time video, Home is swapped for a Play button,
 * gameplay is paused and 15 seconds are added, and Play then resumes the level. The localized
 * reward captions are refreshed on show and whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;

public class ViewResult : MonoView<ViewResult> {

    [SerializeField]
    private Text txtLevel;
    [SerializeField]
    private Text txtCoins;
    [SerializeField]
    private Text txtDiamonds;

    private int level;
    private int coins;
    private int diamonds;

    [UnityEngine.SerializeField]
    public RectTransform buttonsRect;

    [SerializeField, Space(5)] private Text[] txtVideoRewardTime;
    [SerializeField] private Text[] txtVideoRewardCoins;
    private int rewardTime { get { return 15; } }
    /// <summary>
    /// The coin reward grows with the level. Level 1 gives 0 and level 7 gives (7-1)*5 = 30. It
    /// reads GamePlay.Instance, so gameplay must exist.
    /// </summary>
    private int rewardCoins { get { return (GamePlay.Instance.LevelNum - 1) * 5; } }

    [Space(5)]
    public GameObject goBtnVideoCoins;
    public GameObject goBtnVideoTime;
    public GameObject goBtnPlay;
    public GameObject goBtnHome;

    bool sessionVideoCoinsWatched;
    bool sessionVideoTimeWatched;

    // ******************** EVENT HANDLERS

    public void OnBtnMenuClick() {
        // The pack index uses integer division: level 4 logs pack_1 and level 5 logs pack_2.
        Analytics.LogEvent("play_pack", "pack_"+ ((level / 5) + 1).ToString());

        Hide();
        GamePlay.Instance.ResetStats();
        GamePlay.Instance.SetActive(false);
        MonoView<ViewMainMenu>.Instance.Show();
    }
    public void OnbtnRestartClick() {
        // The restart level is the first of the skipped pack, so ShopSkipPack 1 restarts at level
        // 6.
        GameEvent.OnLevelRestart(1 + Vars.ShopSkipPack.Value * 5);
        Hide();
    }

    // ******************** PUBLIC

    public void ShowWithParams(int level, int coins, int diamonds) {
        this.level = level;
        this.coins = coins;
        this.diamonds = diamonds;
        // Texts are written before the panel shows. The button group starts hidden and appears
        // after a delay.
        UpdateTexts();
        ShowDelayedButtons();
        base.Show();
        OnChangeLanguage(LanguageManager.Instance);
        Analytics.LogScreen(Analytics.Screen.Result);
    }

    public string keyVideoTime;
    public Text textToLocalizeVideoTime1;
    public Text textToLocalizeVideoTime2;
    public string keyVideoCoins;
    public Text textToLocalizeVideoCoins1;
    public Text textToLocalizeVideoCoins2;

    // ******************** PRIVATE

    private void ShowDelayedButtons() {
        goBtnHome.SetActive(true);
        // The button group is hidden now. After 1.2 s it is scaled in from zero, reaching full
        // size over another 1.2 s.
        buttonsRect.gameObject.SetActive(false);

        // A video already watched in this session keeps its button hidden.
        goBtnVideoCoins.SetActive(sessionVideoCoinsWatched == false);
        goBtnVideoTime.SetActive(sessionVideoTimeWatched == false);

        DOVirtual.DelayedCall(1.2f, () => {
            buttonsRect.transform.localScale = Vector3.zero;
            buttonsRect.gameObject.SetActive(true);
            buttonsRect.DOScale(1f, 1.2f);
        });
    }

    public void ResetSession() {
        sessionVideoCoinsWatched = false;
        sessionVideoTimeWatched = false;
        goBtnVideoCoins.SetActive(true);
        goBtnVideoTime.SetActive(true);
        // Play only appears after a time video, so a new session starts with it hidden.
        goBtnPlay.SetActive(false);
    }

    private void UpdateTexts() {
        txtLevel.text = string.Format("{0}", level);
        txtCoins.text = string.Format("{0}", coins);
        txtDiamonds.text = string.Format("{0}", diamonds);
        System.Array.ForEach<Text>(txtVideoRewardTime, t => t.text = string.Format("+ {0}", rewardTime));
        System.Array.ForEach<Text>(txtVideoRewardCoins, t => t.text = string.Format(" + {0}", rewardCoins));
    }

    public void OnBtnRewardedVideoCoinsClick() {
        // The reward method is handed to the ad controller as a callback, so coins are granted
        // only when the controller invokes it.
        AdsController.ShowAdMobVideo(AddCoinsForVideo);
    }
    public void OnBtnRewardedVideoTimeClick() {
        AdsController.ShowAdMobVideo(AddTimeForVideo);
    }

    public void OnBtnPlayClick() {
        goBtnPlay.SetActive(false);
        Hide();
        GamePlay.Instance.Resume();
        AudioManager.Instance.PlayMusic(GamePlay.Instance.LevelNum);
    }

    private void AddCoinsForVideo() {
        sessionVideoCoinsWatched = true;
        goBtnVideoCoins.SetActive(false);
        // The shown coin count and the saved total both grow by the same reward. The score event
        // and the texts then pick up the new values.
        coins += rewardCoins;
        Vars.CoinsTotal.Value += rewardCoins;
        GameEvent.OnScoreUpdate(Vars.CoinsTotal.Value);
        UpdateTexts();
        Analytics.LogEvent("rewarded_video", "coins", "level", GamePlay.Instance.LevelNum);
    }

    private void AddTimeForVideo() {
        sessionVideoTimeWatched = true;
        // Once time is granted, both video buttons and Home are hidden, which leaves Play as the
        // way forward.
        goBtnVideoCoins.SetActive(false);
        goBtnVideoTime.SetActive(false);
        goBtnHome.SetActive(false);
        goBtnPlay.SetActive(true);
        // Gameplay is paused before the time is added, so the level waits until Play resumes it.
        GamePlay.Instance.Pause();
        GamePlay.Instance.AddTime(rewardTime);
        Analytics.LogEvent("rewarded_video", "time", "level", GamePlay.Instance.LevelNum);
    }

    // ******************** MonoView

    protected override void Awake() {
        base.Awake();
        // The handler is subscribed here and also run once right away, so the captions are set
        // before any language change.
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
        OnChangeLanguage(LanguageManager.Instance);
    }

    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        // rewardCoins needs GamePlay.Instance, so the captions are left as they are until gameplay
        // exists.
        if (GamePlay.Instance != null)
        {
            // The asterisk in the localized string is replaced by the reward number.
            textToLocalizeVideoCoins1.text = LocalizationManager.LocalizedText(keyVideoCoins).Replace("*", rewardCoins.ToString());
            textToLocalizeVideoCoins2.text = LocalizationManager.LocalizedText(keyVideoCoins).Replace("*", rewardCoins.ToString());
            textToLocalizeVideoTime1.text = LocalizationManager.LocalizedText(keyVideoTime).Replace("*", rewardTime.ToString());
            textToLocalizeVideoTime2.text = LocalizationManager.LocalizedText(keyVideoTime).Replace("*", rewardTime.ToString());
        }
    }
}
