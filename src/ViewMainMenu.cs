/*
 * Main menu view. Each Show refreshes the top panel's time and start level from saved shop values,
 * resets the booster bar and shows the highest level reached. Until the first start is completed,
 * Show also hides the listed objects and the top panel, and Hide restores them. The first Show
 * starts the Play Games login.
 */
using System;
using UnityEngine;

public class ViewMainMenu : MonoView<ViewMainMenu>
{
    public GameObject goMaxLevel;
    public UnityEngine.UI.Text goMaxLevelTxt;

    public GameObject[] disableOnFirstStart;

    private bool isFisrt = true;
    private bool isHidden;
    /// <summary>
    /// Returns isHidden, so it is true only while the first-start objects are hidden.
    /// </summary>
    public bool isFirstStart { get { return isHidden; } }

    public override void Show()
    {
        base.Show();
        MonoView<ViewTopPanel>.Instance.SetTime(GameSettings.Instance.StartGameplayTime + Vars.ShopStartTime.Value);
        MonoView<ViewTopPanel>.Instance.SetLevel(1 + Vars.ShopSkipPack.Value * 5);        
        MonoView<ViewBoosters>.Instance.Reset();

        // The max-level badge appears only once at least one level has been reached.
        goMaxLevel.SetActive(Vars.MaxLevelReached.Value > 0);
        if (Vars.MaxLevelReached.Value > 0)
            goMaxLevelTxt.text = string.Format("{0}",Vars.MaxLevelReached.Value);
        
        Analytics.LogScreen(Analytics.Screen.MainMenu);

        
        if(!Vars.isFirstStartCompleted.Value)
        {
            Array.ForEach(disableOnFirstStart, go => go.SetActive(false));
            MonoView<ViewTopPanel>.Instance.Hide();
            isHidden = true;
        }

        // isFisrt is per instance, so the login runs once for each time this view is created.
        if (isFisrt) //google play calls here only first time app started, second time - has not. so calls only here
        {
            isFisrt = false;
            GPApi.Login();
        }

    }

    public void OnBtnPlayClick()
    {        
        if(!Vars.isFirstStartCompleted.Value)
        {
            GamePlay.Instance.IsTutorial = true;          
        }

        // Play starts at the level the skip packs reach, e.g. one pack gives level 6, with the
        // result session cleared before the menu hides.
        GamePlay.Instance.LoadLevel(1 + Vars.ShopSkipPack.Value * 5,true);
        MonoView<ViewResult>.Instance.ResetSession();
        Hide();
    }

    public void OnBtnShopClick()
    {
        Hide();
        MonoView<ViewShop>.Instance.Show();
    }

    public void OnBtnAchievementsClick()
    {
        GPApi.ShowAchievements();
    }

    public void OnBtnLeaderboardClick()
    {
        GPApi.ShowLeaderboars();
    }

    public override void Hide()
    {
        base.Hide();
        // Restores what Show hid on first start when the menu is left, e.g. to play the tutorial.
        if(isHidden && !Vars.isFirstStartCompleted.Value)
        {
            Array.ForEach(disableOnFirstStart, go => go.SetActive(true));
            isHidden = false;
            MonoView<ViewTopPanel>.Instance.Show();
        }
    }
}
