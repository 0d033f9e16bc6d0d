/*
 * Pause overlay that lets the player switch music and sound, restart from the first level of the
 * current pack, resume, or leave for the main menu. Each toggle button shows its inspector colour
 * when on and its own disabled colour when off. Show applies these colours again from the saved
 * Vars flags every time the panel opens, so the buttons match the settings even if they were
 * changed elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewPause : MonoView<ViewPause> {

    // ******************** PUBLIC

    public Text txtLevel;
    public Button btnMusic;
    Color cMusic;
    public Button btnSound;
    Color cSound;

    // ******************** MonoView

    protected override void Awake() {
        // The inspector colours are read before base.Awake so the toggles can restore them later.
        // Each button's "off" look is its own disabled colour.
        cMusic = btnMusic.GetComponent<Image>().color;
        cSound = btnSound.GetComponent<Image>().color;
        base.Awake();
    }

    public void OnBntSoundClick() {
        Vars.isSoundOn.Value = Vars.isSoundOn.Value == false;
        // The stored flag is flipped first, so the button colour and the audio toggle both follow
        // the new value.
        btnSound.GetComponent<Image>().color = Vars.isSoundOn.Value == true ? cSound : btnSound.colors.disabledColor;
        AudioManager.Instance.SoundToggle();
    }

    public void OnBtnMusicClick() {
        Vars.isMusicOn.Value = Vars.isMusicOn.Value == false;
        btnMusic.GetComponent<Image>().color = Vars.isMusicOn.Value == true ? cMusic : btnMusic.colors.disabledColor;
        AudioManager.Instance.MusicToggle();
    }

    // ******************** EVENT HANDLERS

    public void OnBtnRestartClick() {
        // The pause-close event fires before the panel hides and the top bar goes back to its game
        // state.
        GameEvent.OnPauseClose();
        Hide();
        MonoView<ViewTopPanel>.Instance.SetState(ViewTopPanel.State.Game);
		// Restart loads the first level of the skipped pack. With ShopSkipPack at 2 this is level
		// 1 + 2*5 = 11.
		GamePlay.Instance.LoadLevel(1 + Vars.ShopSkipPack.Value * 5, true);
    }

    public void OnBtnResumeClick() {
        Hide();
        GameEvent.OnPauseClose();
    }

    public void OnBtnMenuClick() {
        // Gameplay is switched off before the main menu is shown.
        GamePlay.Instance.SetActive(false);
        MonoView<ViewMainMenu>.Instance.Show();
        Hide();
    }

    // ******************** MonoView

    public override void Show() {
        btnMusic.GetComponent<Image>().color = Vars.isMusicOn.Value == true ? cMusic : btnMusic.colors.disabledColor;
        btnSound.GetComponent<Image>().color = Vars.isSoundOn.Value == true ? cSound : btnSound.colors.disabledColor;
        base.Show();
        // The level number is read from GamePlay after the base Show has run.
        txtLevel.text = string.Format("{0}", GamePlay.Instance.LevelNum);
    }
}
