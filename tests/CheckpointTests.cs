/*
 * Tests play past the first five boards to the checkpoint, or let the 60 s timer run out, and
 * check what the checkpoint, result and main menu panels then show and store. Each test first
 * seeds stored values through Vars, then drives the game only by taps and waits. It then reads
 * labels through Text and Shown, and reads stored values back through Vars. Paths are built from
 * the three panel prefixes below.
 */
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine.UI;
using Xunit;

public class CheckpointTests : GameTest
{
    const string Cp = "UI/Checkpoint/Container/";
    const string Top = "UI/TopPanel/Container/";
    const string Res = "UI/Result/Container/";

    /// <summary>
    /// The label is parsed with the invariant culture because the timer shows a dot decimal such as
    /// "60.0".
    /// </summary>
    static float Timer
    {
        get { return float.Parse(Text(Top + "Timer/Time"), CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Solving five boards from level 1 reaches the checkpoint, and each SolveBoard ends with a 3 s
    /// wait for the reward and the next screen.
    /// </summary>
    void PlayToCheckpoint(int coins = 0, int diamonds = 0)
    {
        LaunchAfterTutorial(coins, diamonds);
        Tap("UI/MainMenu/Container/BtnPlay");
        for (int i = 0; i < 5; i++)
            SolveBoard();
    }

    // Job 5: the pack time (StartPackTime + bought) lands on the timer, the checkpoint opens, Back goes on to level 6.
    [Fact]
    public void PackEndAddsPackTimeThenCheckpointGoesOn()
    {
        Vars.ShopPackTime.Value = 10;
        PlayToCheckpoint();
        float before = Timer;
        // With 10 s of pack time bought, the added label reads 25. The test so expects 15 s from
        // the start pack before the panel opens.
        Assert.Equal("25", Text(Top + "Timer/Add"));
        Assert.False(Shown("UI/Checkpoint/Container"));
        Wait(2);
        Assert.True(Shown("UI/Checkpoint/Container"));
        // Precision 1 compares to one decimal, which leaves room for frame steps while the time is
        // added.
        Assert.Equal(before + 25, Timer, 1);

        Tap(Top + "Back/BtnBack");
        Wait(1);
        Assert.False(Shown("UI/Checkpoint/Container"));
        Assert.Equal("6", Text(Top + "Level/Num"));
        // Level 6 is expected to open on a board of nine cells.
        Assert.Equal(9, Cells.Count);
    }

    // Job 6: a Time card adds its seconds at once; ChangeAllColors becomes a button that recolours a whole colour per tap.
    [Fact]
    public void BoostersAreBoughtAndUsed()
    {
        // The 40 coins and 1 diamond cover exactly one buy of each card, so both balances fall to
        // zero.
        PlayToCheckpoint(coins: 40, diamonds: 1);
        Wait(2);
        float time = Timer;
        int coins = Vars.CoinsTotal.Value;
        Tap(Cp + "Boosters/Booster(Clone)#5/BtnBuy");
        Assert.Equal(time + 5, Timer, 1);
        // The price label rises from 1 to 2 after one buy of the Time card, and the card at index
        // 6 goes from 40 to 90.
        Assert.Equal("2", Text(Cp + "Boosters/Booster(Clone)#5/BtnBuy/Normal"));
        Assert.Equal("0", Text(Top + "Coins/Diamonds"));
        Tap(Cp + "Boosters/Booster(Clone)#6/BtnBuy");
        Assert.Equal("90", Text(Cp + "Boosters/Booster(Clone)#6/BtnBuy/Normal"));
        Assert.Equal(coins - 40, Vars.CoinsTotal.Value);
        Assert.Equal((coins - 40).ToString(), Text(Top + "Coins/Coins"));
        Assert.Equal(2, Vars.BuyBoosters.Value);

        Tap(Cp + "BtnPlay");
        Wait(2);
        // The bought ChangeAllColors card shows three uses. Tapping it arms the colour change, and
        // the achievement step count here is the two boosters bought.
        Tap("Game/Boosters/Container/Booster3");
        Assert.Equal("3/3", Text("Game/Boosters/Container/Progress/Text"));
        Assert.Equal(2, PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_USE_10_BOOSTERS_ID"]);
        // The largest colour group is taken so that the test can see every member of that group
        // change together.
        var group = Cells.GroupBy(c => c.ColorId).OrderByDescending(g => g.Count()).First().ToList();
        int old = group[0].ColorId;
        TapCell(group[0]);
        Assert.NotEqual(old, group[0].ColorId);
        Assert.All(group, c => Assert.Equal(group[0].ColorId, c.ColorId));
        // One tap on a cell spends one use, so the progress label drops from 3/3 to 2/3.
        Assert.Equal("2/3", Text("Game/Boosters/Container/Progress/Text"));
    }

    // Job 6 rule: cards refused for short diamonds or coins leave time, currency, cards and count unchanged.
    [Fact]
    public void BoostersRefusedWhenShort()
    {
        PlayToCheckpoint();
        Wait(2);
        string time = Text(Top + "Timer/Time");
        int coins = Vars.CoinsTotal.Value;
        Tap(Cp + "Boosters/Booster(Clone)#5/BtnBuy");
        Tap(Cp + "Boosters/Booster(Clone)#6/BtnBuy");
        Assert.Equal(time, Text(Top + "Timer/Time"));
        // The labels keep their first prices, 1 and 40, which shows that neither refused buy was
        // counted.
        Assert.Equal("1", Text(Cp + "Boosters/Booster(Clone)#5/BtnBuy/Normal"));
        Assert.Equal("40", Text(Cp + "Boosters/Booster(Clone)#6/BtnBuy/Normal"));
        Assert.Equal(0, Vars.DiamondsTotal.Value);
        Assert.Equal(coins, Vars.CoinsTotal.Value);
        Assert.Equal(0, Vars.BuyBoosters.Value);
        Assert.False(Shown("Game/Boosters/Container/Booster3"));
    }

    // Job 7: a fir tree part bought at the checkpoint shows on the main menu and after a restart.
    [Fact]
    public void FirTreePartShowsOnMenuAndStays()
    {
        PlayToCheckpoint();
        Wait(2);
        Tap(Cp + "FirTree/BtnBuy");
        // After the first part, the price reads 200 and the progress slider is at 1. The stored
        // list holds index 0.
        Assert.Equal("200", Text(Cp + "FirTree/BtnBuy/Normal"));
        Assert.Equal(1, Actions.Find(Cp + "FirTree/Progress").GetComponent<Slider>().value);
        Assert.Equal(new[] { 0 }, Vars.TreePurchasedItems);
        Tap(Cp + "BtnPlay");
        Wait(2);
        Tap(Top + "Back/BtnBack");
        Tap("UI/Pause/Container/BtnMenu");
        Assert.True(Shown("UI/MainMenu/Container/FirTree/Part0"));
        Assert.False(Shown("UI/MainMenu/Container/FirTree/Part1"));

        // Restart drops every object but keeps the store, so part 0 can only come back from saved
        // data.
        Restart();
        Assert.True(Shown("UI/MainMenu/Container/FirTree/Part0"));
        Assert.False(Shown("UI/MainMenu/Container/FirTree/Part1"));
    }

    // Job 8: time over shows the last level, coins and diamonds; the coin video pays (level - 1) x 5; Home goes to the menu.
    [Fact]
    public void TimeOverShowsResultPaysVideoAndGoesHome()
    {
        // The timer is let run for 62 s, past its 60 s start, without solving any board.
        Vars.ShopSkipPack.Value = 1;
        LaunchAfterTutorial(coins: 7, diamonds: 2);
        Tap("UI/MainMenu/Container/BtnPlay");
        Wait(62);
        Assert.True(Shown("UI/Result/Container"));
        Assert.Equal("5", Text(Res + "Level"));
        Assert.Equal("7", Text(Res + "Coins"));
        Assert.Equal("2", Text(Res + "Diamonds"));
        // The video buttons are tapped only after a further 1.5 s, the delay after which they are
        // expected to show.
        Wait(1.5f);
        Tap(Res + "Buttons/BtnVideoCoins");
        // The coin video adds 25 to the 7 coins held, giving 32. The result panel and the top
        // panel must both show the new total.
        Assert.Equal(32, Vars.CoinsTotal.Value);
        Assert.Equal("32", Text(Res + "Coins"));
        Assert.Equal("32", Text(Top + "Coins/Coins"));

        Tap(Res + "Buttons/BtnHome");
        Assert.False(Shown("UI/Result/Container"));
        Assert.True(Shown("UI/MainMenu/Container"));
    }

    // Job 8 rules: each video bonus once a session; the time video resumes with +15 s; Restart starts a fresh session.
    [Fact]
    public void VideoBonusesOncePerSessionAndRestartStartsAgain()
    {
        Vars.ShopSkipPack.Value = 1;
        LaunchAfterTutorial();
        Tap("UI/MainMenu/Container/BtnPlay");
        Wait(62);
        Wait(1.5f);
        Tap(Res + "Buttons/BtnVideoCoins");
        Tap(Res + "Buttons/BtnVideoTime");
        Assert.False(Shown(Res + "Buttons/BtnHome"));
        // The time video gives 15 s, and the 0.1 s wait inside Tap takes it to about 14.9, within
        // the range.
        Assert.InRange(Timer, 14.8f, 15f);
        Tap(Res + "Buttons/BtnPlay");
        Assert.False(Shown("UI/Result/Container"));
        // Waiting 16 s outlasts the 15 s given, so the session ends a second time.
        Wait(16);
        Assert.True(Shown("UI/Result/Container"));
        Wait(1.5f);
        Assert.False(Shown(Res + "Buttons/BtnVideoCoins"));
        Assert.False(Shown(Res + "Buttons/BtnVideoTime"));
        // Only the first coin video paid, 0 + 25, and the second end offers neither video.
        Assert.Equal(25, Vars.CoinsTotal.Value);

        Tap(Res + "Buttons/BtnRestart");
        // Restart carries on at level 6 with a full 60.0 s. After the next time-out both videos
        // are offered again.
        Assert.Equal("6", Text(Top + "Level/Num"));
        Assert.Equal("60.0", Text(Top + "Timer/Time"));
        Wait(62);
        Wait(1.5f);
        Assert.True(Shown(Res + "Buttons/BtnVideoCoins"));
        Assert.True(Shown(Res + "Buttons/BtnVideoTime"));
    }
}
