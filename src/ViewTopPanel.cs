/*
 * Top bar shown over menus and gameplay, with the level number, the countdown timer, coin and
 * diamond counts, and a settings or back button. SetState chooses which containers show for the
 * menu, game, pause, preloader and result states. Update hides the bar during first start or a
 * tutorial. Otherwise it shows Back whenever the main menu is inactive and Settings when it is
 * active, and maps Escape to OnBtnBackClick, which closes the open views in a fixed priority
 * order. Two animations fly rewards into the bar: added seconds jump into the timer, and cell
 * rewards fly to the coin or diamond counter. Both turn off UI input while they run.
 */
using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewTopPanel : MonoView<ViewTopPanel> {

    // ******************** PUBLIC

    public GameObject contColor;
    public GameObject contLevel;
    public GameObject contTimer;
    public GameObject contCoins;
    public GameObject contSettings;
    public GameObject contBack;

    // ******************** USER INPUT EDITED

    [SerializeField, Space(10)] 
    private Text txtLevelNum;
    [SerializeField] 
    private Text txtTimer;
    [SerializeField] 
    private Text txtCoins;
    [SerializeField] 
    private RectTransform rectCoins;
    [SerializeField]
    private Text txtDiamonds;
    [SerializeField]
    private RectTransform rectDiamond;

    [SerializeField]
    private Text txtAddTime;
	
	[Serializable]
	public class FlyingObject {

		public GameObject container;
		public Text text;
	}

	[SerializeField]
	private List<GoFly> goFlies;

    /// <summary>
    /// Cached from EventSystem.current in Awake and used by AnimateAddScore to block input.
    /// </summary>
    private static EventSystem eventSystem = null;

    // ******************** PRIVATE

    private double pTweenedTime = -1;

    private const string formatLevel = "{0}";
    /// <summary>
    /// Shows at least two integer digits and one decimal, so 5 becomes 05.0 and 12.34 becomes 12.3.
    /// </summary>
    private const string formatTime = "{0:00.0}";
    private const string formatScore = "{0}";


    public void SetLevel(int level) {
        txtLevelNum.text = string.Format(formatLevel, level);
        // Clearing the last pulsed second lets the warning pulses play again on a new level.
        pTweenedTime = -1;
    }

    public void SetTime(float time) {
        // Negative times are shown as zero.
        txtTimer.text = string.Format(formatTime, Mathf.Clamp(time, 0, float.MaxValue));

        // Whole seconds are used: 4.7 truncates to 4.
        double value = Math.Truncate(time);

        if (pTweenedTime != value) {

            // A pulse fires at 10, 5, 3, 2, 1 and 0 seconds, at most once per whole second, and
            // only while no tween targets the Text. If a tween is running, pTweenedTime stays
            // unchanged, so later frames in the same second try again. The text grows to 1.2 and
            // turns red over 0.5 s, then returns to size and black over another 0.5 s.
            if (value == 10 || value == 5 || (value <= 3 && value >= 0)) {
                if (DOTween.IsTweening(txtTimer) == false) {
                    pTweenedTime = value;
                    txtTimer.rectTransform.DOScale(1.2f, 0.5f).OnComplete(() => txtTimer.rectTransform.DOScale(1f, 0.5f));
                    txtTimer.DOColor(Color.red, 0.5f).OnComplete(() => txtTimer.DOColor(Color.black, 0.5f));
                }
            }
        }
    }

    public void SetScore(int score) {
        txtCoins.text = string.Format(formatScore, score);
    }

    public void SetDiamonds(int diamonds) {
        txtDiamonds.text = string.Format(formatScore, diamonds);
    }

    public State GetState() {
        return state;
    }
    public enum State {
        Menu,
        Game,
        Pause,
        Preloader,
        WinLose
    }

    // ******************** PRIVATE

    [SerializeField]
    private State state;

    // ******************** MonoView

    protected override void Awake() {
        base.Awake();
        eventSystem = EventSystem.current;
        txtAddTime.gameObject.SetActive(false);
        // The fly objects start hidden, and AnimateAddScore takes hidden ones from this pool.
        goFlies.ForEach(go => go.SetActive(false));
    }

    protected override void Start() {
        base.Start();
        // The coroutine only waits until GamePlay.Instance exists and then ends.
        StartCoroutine(iWaitGameplayLoaded());
    }

    IEnumerator iWaitGameplayLoaded() {
        while (GamePlay.Instance == null)
            yield return null;
    }

    // ******************** PUBLIC

    public void SetState( State state ) {
        this.state = state;
        // Colour and coins are hidden only in Preloader. Level and timer show only in Game, Pause
        // and WinLose.
        contColor.SetActive(state != State.Preloader);
        contLevel.SetActive(state == State.Game || state == State.Pause || state == State.WinLose);
        contTimer.SetActive(state == State.Game || state == State.Pause || state == State.WinLose);
        contCoins.SetActive(state != State.Preloader);
        SetActive(true);
    }

    // ******************** EVENT HANDLERS

    public void OnBtnSettingsClick() {
        MonoView<ViewMainMenu>.Instance.Hide();
        MonoView<ViewSettings>.Instance.Show();
    }

    public void OnBtnBackClick() {
        // The order of checks sets the priority: settings, shop, checkpoint, achievements, result,
        // pause. With none of them open, Back opens the pause unless the game is already paused.
        if (MonoView<ViewSettings>.Instance.IsActive) {
            // Settings is hidden only when TryToClose reports that it closed. While the language
            // list is open, Back just returns to the top row.
            if (MonoView<ViewSettings>.Instance.TryToClose()) {
                MonoView<ViewSettings>.Instance.Hide();
                MonoView<ViewMainMenu>.Instance.Show();
            }
        } else if (MonoView<ViewShop>.Instance.IsActive) {
            MonoView<ViewShop>.Instance.Hide();
            MonoView<ViewMainMenu>.Instance.Show();
        } else if (MonoView<ViewCheckpoint>.Instance.IsActive) {
            MonoView<ViewCheckpoint>.Instance.OnBtnPlayClick();
        } else if (MonoView<ViewAchievements>.Instance.IsActive) {
            MonoView<ViewAchievements>.Instance.Hide();
        } else if (MonoView<ViewResult>.Instance.IsActive) {
            MonoView<ViewResult>.Instance.OnBtnMenuClick();
        } else if (MonoView<ViewPause>.Instance.IsActive) {
            MonoView<ViewPause>.Instance.OnBtnResumeClick();
        } else {
            if (GamePlay.Instance.Paused == false)
                GameEvent.OnPauseOpen();
        }
    }

    // UPDATE

    protected override void Update() {
        base.Update();

        // During first start or a tutorial the bar stays hidden and back handling is skipped.
        if (MonoView<ViewMainMenu>.Instance.isFirstStart || (GamePlay.Instance != null && GamePlay.Instance.IsTutorial)) 
        {
            if (IsActive)
                Hide();
            return;
        }

        //set escape button active
        if (contBack != null)
            contBack.gameObject.SetActive(!MonoView<ViewMainMenu>.Instance.IsActive);
        if (contSettings != null)
            contSettings.SetActive(!contBack.activeSelf);


        // back button
        if (Input.GetKeyDown(KeyCode.Escape) && contBack.activeSelf)
            OnBtnBackClick();
    }

    public void AnimateAddTimeAndAdd(float secondsToAdd, Action onComplete = null) {
        // Repeat calls are ignored while isAnimating; the flag clears when the seconds land.
        if (isAnimating)
            return;
        isAnimating = true;

        var es = EventSystem.current;
        // Input is turned off for the whole animation. The final callback turns the same
        // EventSystem back on.
        if (es) es.enabled = false;

        // Earlier tweens on the text are stopped, and it restarts at the anchor with zero scale.
        txtAddTime.DOKill();
        txtAddTime.text = string.Format("{0:F0}", secondsToAdd);
        txtAddTime.rectTransform.anchoredPosition = Vector3.zero;
        txtAddTime.rectTransform.localScale = Vector3.zero;
        txtAddTime.gameObject.SetActive(true);

        // The text grows to 1.5 over 1 s. It then shrinks back to 1 over 1.5 s while jumping to
        // the timer in 1 s. The time is added only when the jump lands, and then the caller's
        // onComplete runs.
        txtAddTime.rectTransform.DOScale(1.5f, 1f).OnComplete(() => {
            txtAddTime.rectTransform.DOScale(1f, 1.5f);

            txtAddTime.rectTransform.DOJump(txtTimer.rectTransform.position, 10, 1, 1f).OnComplete(() => {
                GamePlay.Instance.AddTime(secondsToAdd);
                txtAddTime.gameObject.SetActive(false);
                isAnimating = false;
                if (onComplete != null)
                    onComplete();

                if (es) es.enabled = true;
            });
        });
    }

    /// <summary>
    /// Shared with the AnimateAddScore chain, whose final counter bounce clears it.
    /// </summary>
    bool isAnimating = false;

    public void AnimateAddScore(GameCell cell, GameSettings.CurrencyType curr, int cellReward, int value, Action onComplete = null) {
        eventSystem.enabled = false;
        // Every board cell with the tapped cell's colour gets its own flying number.
        var all = GamePlay.Instance.BoardCells(c => c.ColorId == cell.ColorId);
        float flyTime = 0.75f;

        RectTransform rectTo = (curr == GameSettings.CurrencyType.Coin) ? rectCoins : rectDiamond;
        rectTo.DOKill();

        var index = 0;
        for (var i = 0; i < all.Count; ++i) {
            // The search for a free fly starts at index i and takes the first inactive entry from
            // there. The pool must hold enough inactive entries from that index on.
            var fly = goFlies[goFlies.FindIndex(index++, g => g.IsActive == false)];
            fly.rectTransform.position = all[i].textCost.rectTransform.position;
            fly.rectTransform.localScale = Vector3.zero;
            fly.txt.text = $"{cellReward}";
            // Yellow for coins, light blue for diamonds.
            fly.txt.color = (curr == GameSettings.CurrencyType.Coin) ? new Color32(255, 247, 32, 255) : new Color32(173, 207, 255, 255);
            fly.SetActive(true).transform.DOScale(1.5f, 0.5f);
            // A copy of i is taken so each closure sees its own index.
            int j = i;
            DOVirtual.DelayedCall(0.1f, () => {

                // After 0.1 s each number jumps to the screen centre in 0.5625 s (0.75 * 0.75).
                // All but the first then hide, so the group seems to merge into one.
                fly.transform.DOJump(new Vector3(Screen.width / 2, Screen.height / 2), 10, 1, flyTime * 0.75f).OnComplete(() => {
                    if (j > 0) {
                        fly.SetActive(false);
                        return;
                    }

                    // The first fly moves to the top of its siblings, shows the total value, and
                    // jumps to the counter while shrinking to nothing over 1.2 s. Input returns
                    // 0.5 s after it vanishes.
                    fly.transform.SetAsLastSibling();
                    fly.txt.text = $"{value}";
                    fly.transform.DOJump(rectTo.position, 10, 1, 0.75f);
                    fly.transform.DOScale(0f, 1.2f).OnComplete(() => {
                        fly.SetActive(false);
                        DOVirtual.DelayedCall(0.5f, () => {
                            eventSystem.enabled = true;
                        });
                    });
                    // After 0.75 s, as the jump lands, onComplete runs and the counter bounces to
                    // 1.8 and back to 1, taking 0.27 s in total.
                    DOVirtual.DelayedCall(0.75f, () => {
                        if (onComplete != null)
                            onComplete();
                        rectTo.DOScale(1.8f, 0.12f)
                            .OnComplete(() => rectTo.DOScale(1f, 0.15f).OnComplete(() => isAnimating = false));
                    });
                });

            });
        }
    }

}

namespace Assets.SimpleAndroidNotifications {
    /// <summary>
    /// Settings for one Android notification: an id, a delay, texts and icons, plus sound,
    /// vibration and light flags that default to on.
    /// </summary>
    public class NotificationParams {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
    }
}
