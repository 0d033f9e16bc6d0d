/*
 * Holds the game's event hooks as static delegate fields, each preset with a body that drives the
 * views, audio and saved values when gameplay or menu code invokes it. Level events run from load
 * through completion or time-out. Completion updates the top panel, records the highest level
 * reached and submits milestone achievements. After a short delay it then shows a checkpoint, ends
 * the first-run tutorial or loads the next level. Window events show and hide menus, pause also
 * freezes the time scale, and shop purchases spend currency, record the item and apply its bonus.
 */
using System;
using DG.Tweening;
using UnityEngine;

public static class GameEvent {

    public delegate void DelLevelLoaded(int level, float seconds, int score);
    public delegate void DelLevelStart(int level);
    public delegate void DelLevelComplete(int level, float seconds, int score);
    public delegate void DelLevelTimerUpdate(float seconds);
    public delegate void DelLevelTimeOver();
    public delegate void DelLevelScoreUpdate(int score);
    public delegate void DelLevelRestart(int level);
    public delegate void DelWindowAction();
    public delegate void DelShopItemPurchase(GameSettings.ShopItem item);

    /// <summary>
    /// Pushes the loaded level's number, time and score to the top panel and switches it to the
    /// game state before starting that level's music.
    /// </summary>
    public static DelLevelLoaded OnLevelLoaded = delegate(int level, float seconds, int score) {
        MonoView<ViewTopPanel>.Instance.SetLevel(level);
        MonoView<ViewTopPanel>.Instance.SetTime(seconds);
        MonoView<ViewTopPanel>.Instance.SetScore(score);
        MonoView<ViewTopPanel>.Instance.SetState(ViewTopPanel.State.Game);
        AudioManager.Instance.PlayMusic(level);
    };
    public static DelLevelStart OnLevelStart = delegate(int level) { MonoView<ViewTopPanel>.Instance.SetLevel(level); };
    public static DelLevelComplete OnLevelCompete = delegate(int level, float seconds, int score) {
        MonoView<ViewTopPanel>.Instance.SetLevel(level);
        MonoView<ViewTopPanel>.Instance.SetTime(seconds);
        MonoView<ViewTopPanel>.Instance.SetScore(score);
        // Only raises the stored maximum, so replaying an earlier level never lowers it.
        if (Vars.MaxLevelReached.Value < level) {
            Vars.MaxLevelReached.Value = level;
        }

        // Achievements go out only for exactly 25, 50 and 100, and at most one per completion.
        if (level == 25)
            GPApi.SubmitAchievementLevelComplete_25();
        else if (level == 50)
            GPApi.SubmitAchievementLevelComplete_50();
        else if (level == 100)
            GPApi.SubmitAchievementLevelComplete_100();

        // Cells stay locked during the half-second delay so no input lands between levels.
        GamePlay.Instance.CellSetInteractable(false);
        // The final true makes DOTween ignore the time scale, so the delay still elapses if the
        // game is paused meanwhile.
        DOVirtual.DelayedCall(0.5f, () => {
            // Every fifth level is a checkpoint, so level 10 adds StartPackTime plus the bought
            // pack time before showing the checkpoint view; cells are unlocked only if not in the
            // tutorial.
            if (level % 5 == 0) {
                MonoView<ViewTopPanel>.Instance.AnimateAddTimeAndAdd(GameSettings.Instance.StartPackTime + Vars.ShopPackTime.Value, () => {
                    MonoView<ViewCheckpoint>.Instance.Show();
                    GamePlay.Instance.CellSetInteractable(!GamePlay.Instance.IsTutorial);
                });
                AudioManager.Instance.PlayMusic();
            }
            else if(!Vars.isFirstStartCompleted.Value && level == 2) {
                Vars.isFirstStartCompleted.Value = true;
                GamePlay.Instance.IsTutorial = false;
                GamePlay.Instance.LoadLevel(1, true);
            }
            else {
                GamePlay.Instance.LoadNextLevel();
            }
        }, true);
    };
    public static DelLevelTimerUpdate OnTimeUpdate = delegate(float seconds) { MonoView<ViewTopPanel>.Instance.SetTime(seconds); };
    /// <summary>
    /// Pauses play and shows the result view with one less than the current level number, plus the
    /// coin and diamond totals.
    /// </summary>
    public static DelLevelTimeOver OnTimeIsOver = delegate {
        GamePlay.Instance.Pause();
        MonoView<ViewResult>.Instance.ShowWithParams(GamePlay.Instance.LevelNum - 1, Vars.CoinsTotal.Value, Vars.DiamondsTotal.Value);
        AudioManager.Instance.PlayMusic();
    };
    public static DelLevelScoreUpdate OnScoreUpdate = delegate(int score) { MonoView<ViewTopPanel>.Instance.SetScore(score); };
    public static DelLevelScoreUpdate OnDiamondsUpdate = delegate(int diamonds) { MonoView<ViewTopPanel>.Instance.SetDiamonds(diamonds); };
    /// <summary>
    /// Hides the main menu and clears both the result session and gameplay stats before loading, so
    /// the new run starts from zero.
    /// </summary>
    public static DelLevelRestart OnLevelRestart = delegate(int level) {
        MonoView<ViewMainMenu>.Instance.Hide();
        MonoView<ViewResult>.Instance.ResetSession();
        GamePlay.Instance.ResetStats();
        GamePlay.Instance.LoadLevel(level, false);
    };

    /// <summary>
    /// After wiping saved values, the panel and shop are refreshed so they match the reset totals
    /// and purchases.
    /// </summary>
    public static DelWindowAction OnReset = delegate {
        Vars.ResetAll();
        
        OnScoreUpdate(Vars.CoinsTotal.Value);
        OnDiamondsUpdate(Vars.DiamondsTotal.Value);
        MonoView<ViewShop>.Instance.UpdatedItems();
    };
    public static DelWindowAction OnAchievementsOpen = delegate {
        MonoView<ViewAchievements>.Instance.Show();
    };
    public static DelWindowAction OnAchievementsClose = delegate {
        MonoView<ViewAchievements>.Instance.Hide();
    };
    public static DelWindowAction OnLeaderboardOpen = delegate {
    };
    public static DelWindowAction OnLeaderboardClose = delegate {
    };
    public static DelWindowAction OnShopOpen = delegate {
        MonoView<ViewShop>.Instance.Show();
      
    };
    public static DelWindowAction OnShopClose = delegate {
        MonoView<ViewShop>.Instance.Hide();
    };
    public static DelWindowAction OnPauseOpen = delegate {
        // Time scale 0 freezes time-scaled updates; the matching close sets it back to 1 and
        // resumes the music for the current level.
        Time.timeScale = 0f;
        GamePlay.Instance.Pause();
        MonoView<ViewPause>.Instance.Show();
        MonoView<ViewTopPanel>.Instance.SetState(ViewTopPanel.State.Pause);
        AudioManager.Instance.PlayMusic();
    };
    public static DelWindowAction OnPauseClose = delegate {
        Time.timeScale = 1f;
        GamePlay.Instance.Resume();
        MonoView<ViewPause>.Instance.Hide();
        MonoView<ViewTopPanel>.Instance.SetState(ViewTopPanel.State.Game);
        AudioManager.Instance.PlayMusic(GamePlay.Instance.LevelNum);
    };

    public static DelShopItemPurchase OnShopItemPurchase = delegate(GameSettings.ShopItem item) {
        var purchaseAchieved = false;
        // If the currency type matches neither case, nothing is deducted and purchaseAchieved
        // stays false, yet the item is still recorded below.
        switch (item.ct) {
            case GameSettings.CurrencyType.Coin:
                // An unaffordable item returns early, so nothing is recorded or granted.
                if (Vars.CoinsTotal.Value < item.p) {
                    Debug.Log("Not enough coins for purchase! :(");
                    return;
                }
                Vars.CoinsTotal.Value -= item.p;
                purchaseAchieved = true;
                break;
            case GameSettings.CurrencyType.Diamond:
                if (Vars.DiamondsTotal.Value < item.p) {
                    Debug.Log("Not enough diamonds for purchase! :(");
                    return;
                }
                Vars.DiamondsTotal.Value -= item.p;
                purchaseAchieved = true;
                break;
        }

        // Copies the stored array into a list, adds the item id only if absent, and writes it back
        // so ids stay unique.
        var list = new System.Collections.Generic.List<int>(Vars.ShopPurchasedItems);
        if (!list.Contains(item.i))
            list.Add(item.i);
        Vars.ShopPurchasedItems = list.ToArray();
        MonoView<ViewShop>.Instance.UpdatedItems();
        switch (item.t) {
            case GameSettings.PurchaseType.SkipLevelPack:
                // Hint and RevertClick record the purchase but add no stored value here.
                Vars.ShopSkipPack.Value += item.v;
                break;
            case GameSettings.PurchaseType.Hint:
                break;
            case GameSettings.PurchaseType.RevertClick:
                break;
            case GameSettings.PurchaseType.Time:
                Vars.ShopStartTime.Value += item.v;
                break;
            case GameSettings.PurchaseType.PackTime:
                Vars.ShopPackTime.Value += item.v;
                break;
        }

        // The shown start level follows bought skip packs of five levels, so 2 packs gives 1 + 2*5
        // = 11.
        MonoView<ViewTopPanel>.Instance.SetLevel(1 + Vars.ShopSkipPack.Value * 5);
        // The shown time is the base gameplay time plus any bought start time.
        OnTimeUpdate.Invoke(GameSettings.Instance.StartGameplayTime + Vars.ShopStartTime.Value);
        OnScoreUpdate.Invoke(Vars.CoinsTotal.Value);
        OnDiamondsUpdate.Invoke(Vars.DiamondsTotal.Value);
        if (purchaseAchieved) { MonoView<ViewAchievements>.Instance.CheckAll(); }
    };

    static bool isInitialized = false;

    /// <summary>
    /// Returns true in every case.
    /// </summary>
    public static bool Init() {
        if (isInitialized) {
            return true;
        }

        return true;
    }

}
