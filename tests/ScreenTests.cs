/*
 * Drives the running game through its UI by tapping hierarchy paths and reading their texts, then
 * checks the Vars values, the music source and the log lines each action leaves behind. Each test
 * starts from LaunchAfterTutorial, some with starting coins and diamonds, and a few call Restart
 * to show that state read back after a new start matches what was shown before. Vars values set
 * before launch give the game known progress to start from. The path constants are joined with
 * suffixes, and the two ending in "#" take an index that picks one cloned list entry.
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    const string Back = "UI/TopPanel/Container/Back/BtnBack";
    const string Gear = "UI/TopPanel/Container/Settings/BtnSettings";
    const string Timer = "UI/TopPanel/Container/Timer/Time";
    const string Coins = "UI/TopPanel/Container/Coins/Coins";
    const string Diamonds = "UI/TopPanel/Container/Coins/Diamonds";
    const string Menu = "UI/MainMenu/Container/";
    const string Pause = "UI/Pause/Container";
    const string Set = "UI/Settings/Container/";
    /// <summary>
    /// A number appended here picks one cloned entry; for example, Tile + "4" is the tile that adds
    /// start time in the shop test.
    /// </summary>
    const string Tile = "UI/Shop/Container/Scroll/Items/Item(Clone)#";
    const string Lang = "UI/Settings/Container/Languages/List/Lang(Clone)#";

    [Fact] // job 9: pause by Back, Escape and background; clock frozen; Resume, Restart, Menu, toggles
    public void PauseFreezesTheClockAndOffersItsButtons()
    {
        LaunchAfterTutorial();
        Tap(Menu + "BtnPlay");
        // Two seconds of play put the clock mid-level, so the NotEqual after Resume can only pass
        // if the clock runs again.
        Wait(2);
        Tap(Back);
        Assert.True(Shown(Pause));
        Assert.Equal("1", Text(Pause + "/Level"));
        // The reading taken here and compared after another two seconds shows that the clock does
        // not move while paused.
        string frozen = Text(Timer);
        Wait(2);
        Assert.Equal(frozen, Text(Timer));
        Tap(Pause + "/BtnResume");
        Wait(1);
        Assert.False(Shown(Pause));
        Assert.NotEqual(frozen, Text(Timer));
        Actions.Do("key Escape");
        Wait(0.1f);
        Assert.True(Shown(Pause));
        Tap(Pause + "/BtnRestart");
        // Restart puts the full 60.0 back on the timer at once, with no wait.
        Assert.Equal("60.0", Text(Timer));
        Wait(2);
        Actions.Do("background");
        Assert.True(Shown(Pause));
        Tap(Pause + "/BtnMusic");
        Tap(Pause + "/BtnSound");
        // One tap on each toggle must leave both music and sound off.
        Assert.False(Vars.isMusicOn.Value || Vars.isSoundOn.Value);
        Tap(Pause + "/BtnMenu");
        Assert.True(Shown(Menu + "BtnPlay"));
        Tap(Gear);
        // The Settings music button shows grey (0.5, 0.5, 0.5), so the toggle changed in the pause
        // screen also shows up in Settings.
        Assert.Equal(new Color(.5f, .5f, .5f), Actions.Find(Set + "Top/BtnMusic").GetComponent<Image>().color);
    }

    [Fact] // job 10: the shop sells each type's cheapest item, applies it, moves on and keeps it
    public void ShopBuysAppliesAndKeepsPurchases()
    {
        // Trace: quick start costs 100 coins (200 to 100), tile 4 costs 50 (100 to 50), and tile 5
        // costs 2 diamonds (2 to 0).
        LaunchAfterTutorial(coins: 200, diamonds: 2);
        Tap(Menu + "BtnShop");
        Assert.Equal("Quick start", Text(Tile + "1/Name"));
        Assert.Equal("Start the game from level 6", Text(Tile + "1/Desc"));
        Assert.Equal("100", Text(Tile + "1/BtnBuy/Normal"));
        Assert.False(Shown(Tile + "2") || Shown(Tile + "3"));
        Tap(Tile + "1/BtnBuy");
        // After the purchase, the same tile shows 300, the next price. The level jumps to 6, as
        // the description promised.
        Assert.Equal("300", Text(Tile + "1/BtnBuy/Normal"));
        Assert.Equal("100", Text(Coins));
        Assert.Equal("6", Text("UI/TopPanel/Container/Level/Num"));
        Tap(Tile + "4/BtnBuy");
        // 65.0 is the base 60 seconds plus the 5 of ShopStartTime.
        Assert.Equal("65.0", Text(Timer));
        Tap(Tile + "5/BtnBuy");
        Assert.Equal(("50", "0"), (Text(Coins), Text(Diamonds)));
        // Each purchase is recorded by item id, one id per type here.
        Assert.Equal(new[] { 1, 11, 21 }, Vars.ShopPurchasedItems);
        Assert.Equal((1, 5, 5), (Vars.ShopSkipPack.Value, Vars.ShopStartTime.Value, Vars.ShopPackTime.Value));
        Tap(Back);
        Assert.False(Shown("UI/Shop/Container"));
        Assert.True(Shown(Menu + "BtnShop"));
        Restart();
        Tap(Menu + "BtnShop");
        // After Restart the tiles show 300, 150 and 4, and quick start now starts at level 11, so
        // the purchases were read back from storage.
        Assert.Equal(new[] { "300", "150", "4" }, new[] { 1, 4, 5 }.Select(k => Text(Tile + k + "/BtnBuy/Normal")));
        Assert.Equal("Start the game from level 11", Text(Tile + "1/Desc"));
    }

    [Fact] // job 10 rule: a purchase short of coins or diamonds records and applies nothing
    public void ShopRefusesWhenShort()
    {
        // Each amount is exactly one short: 99 of the 100 coins and 1 of the 2 diamonds.
        LaunchAfterTutorial(coins: 99, diamonds: 1);
        Tap(Menu + "BtnShop");
        Tap(Tile + "1/BtnBuy");
        Tap(Tile + "5/BtnBuy");
        Assert.Empty(Vars.ShopPurchasedItems);
        Assert.Equal((99, 1, 0, 0), (Vars.CoinsTotal.Value, Vars.DiamondsTotal.Value, Vars.ShopSkipPack.Value, Vars.ShopPackTime.Value));
        // The prices stay at their first values because nothing was bought.
        Assert.Equal(new[] { "100", "2" }, new[] { 1, 5 }.Select(k => Text(Tile + k + "/BtnBuy/Normal")));
        Assert.Equal("99", Text(Coins));
    }

    [Fact] // job 11: a row per achievement with its progress; Collect records it; Back closes
    public void AchievementsScreenShowsProgressAndCollects()
    {
        // These counters give known progress: BuyBoosters 3 shows as row 5's "3/10".
        Vars.CollectedCoins.Value = 120;
        Vars.BuyBoosters.Value = 3;
        Vars.ShopSkipPack.Value = 2;
        LaunchAfterTutorial();
        Tap(Menu + "BtnPlay");
        Wait(2);
        SolveBoard();
        Tap(Back);
        Tap(Pause + "/BtnMenu");
        Tap(Menu + "BtnAchScreen");
        const string row = "UI/Achievements/Container/List/Ach(Clone)#";
        var values = Enumerable.Range(1, 6).Select(k => Text(row + k + "/Value"));
        // The coin and diamond rows are built from Vars when they are read, because solving the
        // board adds to those totals. The other four rows are fixed strings.
        var coins = Vars.CollectedCoins.Value + "/500";
        Assert.Equal(new[] { coins, Vars.CollectedDiamonds.Value + "/20", "11/25", "0/7", "3/10", "11/11" }, values);
        Tap(row + "1/BtnCollect");
        // Collect on row 1 appends that row's id, 1, to AchsReceived.
        Assert.Equal(new[] { 1 }, Vars.AchsReceived);
        Tap("UI/Achievements/Container/BtnBack");
        Assert.False(Shown("UI/Achievements/Container"));
    }

    [Fact] // job 12: Settings lists languages by native name; choosing one re-localises and is saved
    public void SettingsChangesTheLanguage()
    {
        LaunchAfterTutorial();
        Tap(Gear);
        Tap(Set + "BtnLanguages");
        Assert.Equal(new[] { "English", "Español" }, new[] { 1, 2 }.Select(k => Text(Lang + k + "/Normal")));
        // The "Lang" template entry itself stays hidden; only its clones are listed.
        Assert.False(Shown(Set + "Languages/List/Lang"));
        Tap(Lang + "2");
        Assert.False(Shown(Set + "Languages"));
        Assert.Equal("es", Vars.LanguageSelectedCode.Value);
        // Text on the result screen is already in Spanish before that screen is reached.
        Assert.Equal("Mira un vídeo: +15 segundos", Text("UI/Result/Container/Buttons/BtnVideoTime/Normal"));
        Tap(Back);
        Tap(Menu + "BtnPlay");
        Assert.Equal("Tiempo extra", Text("UI/Checkpoint/Container/Boosters/Booster(Clone)#5/Name"));
        Wait(2);
        Tap(Back);
        Tap(Pause + "/BtnMenu");
        Tap(Menu + "BtnShop");
        Assert.Equal("Inicio rápido", Text(Tile + "1/Name"));
    }

    [Fact] // job 12 rule: Back closes the language list first, then Settings
    public void SettingsBackClosesTheListFirst()
    {
        LaunchAfterTutorial();
        Tap(Gear);
        Tap(Set + "BtnLanguages");
        // The first Back only hides the language list and leaves Settings open.
        Tap(Back);
        Assert.False(Shown(Set + "Languages"));
        Assert.True(Shown(Set + "BtnLanguages"));
        Tap(Back);
        Assert.False(Shown("UI/Settings/Container"));
        Assert.True(Shown(Menu + "BtnPlay"));
    }

    [Fact] // job 13: each level's clip and rising pitch, the pause track on pause, the toggle mutes
    public void MusicFollowsLevelsAndTheToggle()
    {
        LaunchAfterTutorial();
        var music = AudioManager.Instance.musicSource;
        Tap(Menu + "BtnPlay");
        // The reading is taken after 3.1 seconds so that level 1's clip is playing.
        Wait(3.1f);
        Assert.Equal(("01", 1f), (music.clip.name, music.pitch));
        SolveBoard();
        Wait(3.1f);
        // Level 2 keeps clip "01" but raises the pitch by 0.075.
        Assert.Equal(("01", 1.075f), (music.clip.name, music.pitch));
        Tap(Back);
        Assert.Equal("PAUSE", music.clip.name);
        Tap(Pause + "/BtnMenu");
        Tap(Gear);
        Tap(Set + "Top/BtnMusic");
        // Music off is checked through the source volume, which drops to 0.
        Assert.Equal(0f, music.volume);
    }

    [Fact] // job 14: progress, purchases, settings and language survive a restart; Reset clears them
    public void ProgressSurvivesRestartUntilReset()
    {
        Vars.MaxLevelReached.Value = 7;
        LaunchAfterTutorial(coins: 150, diamonds: 9);
        Tap(Menu + "BtnShop");
        Tap(Tile + "1/BtnBuy");
        Tap(Back);
        Tap(Gear);
        Tap(Set + "Top/BtnMusic");
        Tap(Set + "BtnLanguages");
        Tap(Lang + "2");
        Restart();
        // 150 coins minus the 100 quick start leaves 50. Diamonds are untouched at 9, and the
        // preset best level of 7 is kept.
        Assert.Equal(("50", "9", "7"), (Text(Coins), Text(Diamonds), Text(Menu + "MaxLevel/Value")));
        Assert.Equal(("6", 0f), (Text("UI/TopPanel/Container/Level/Num"), AudioManager.Instance.musicSource.volume));
        Assert.Equal(("300", "Inicio rápido"), (Text(Tile + "1/BtnBuy/Normal"), Text(Tile + "1/Name")));
        Tap(Gear);
        Tap(Set + "BtnReset");
        Assert.Equal(("0", "0"), (Text(Coins), Text(Diamonds)));
        // Reset also empties the purchase list and the skip pack, so the game starts from level 1
        // again.
        Assert.Equal((0, 0, 0), (Vars.MaxLevelReached.Value, Vars.ShopSkipPack.Value, Vars.ShopPurchasedItems.Length));
    }

    [Fact] // job 15: three rewarded videos in a row go to three networks and each pays
    public void RewardedVideosRotateAndPay()
    {
        LaunchAfterTutorial();
        // from marks the log length, so only lines written by these three calls are searched.
        int paid = 0, from = log.Count;
        for (int i = 0; i < 3; i++)
            AdsController.ShowAdMobVideo(() => paid++);
        var plays = log.Skip(from).Where(l => l.Contains("played through") || l.StartsWith("[Vungle] Played") || l.StartsWith("[UnityAds] Show"));
        // The network prefixes are sorted before comparing, so the check needs each network to
        // play once, in any order.
        Assert.Equal(new[] { "[AdMob]", "[UnityAds]", "[Vungle]" }, plays.Select(l => l.Split(' ')[0]).OrderBy(s => s));
        // The reward callback must run once for each of the three videos.
        Assert.Equal(3, paid);
    }

    [Fact] // job 16: Notifications.Send and the month of reminders (once) reach the device; screens and events reach analytics
    public void RemindersAndAnalyticsReachTheirStandIns()
    {
        int before = NotificationManager.Scheduled.Count;
        LaunchAfterTutorial();
        Restart();
        // Launch plus Restart adds only 10 reminders, so the batch is scheduled once and not on
        // every start.
        Assert.Equal(before + 10, NotificationManager.Scheduled.Count);
        Notifications.Send(60, "Title", "Come back");
        var last = NotificationManager.Scheduled.Last();
        // The entry just sent is last, and its 60 becomes a 60-second delay.
        Assert.Equal(("Come back", 60.0), (last.Message, last.Delay.TotalSeconds));
        Tap(Menu + "BtnShop");
        Tap(Back);
        Tap(Menu + "BtnPlay");
        var hits = Actions.Find("Boot/Analytics").GetComponent<GoogleAnalyticsV4>().Hits;
        Assert.Equal("session start", hits[0]);
        Assert.Contains("screen Shop", hits);
        // Event hits list category, action, label and value; the label here is empty and the value
        // is -1.
        Assert.Contains("event play_pack / pack_1 /  / -1", hits);
    }
}
