using System.Linq;
using DG.Tweening;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    // Job 3: the tutorial presses its own cells, which take no taps, then the real level 1 starts with fresh time.
    [Fact]
    public void TutorialPlaysItselfThenStartsLevelOne()
    {
        Launch();
        Tap("UI/MainMenu/Container/BtnPlay");
        Wait(1);
        var cell = Cells.Last();
        int colour = cell.ColorId;
        TapCell(cell);
        Assert.Equal(colour, cell.ColorId);

        WaitUntil(() => !GamePlay.Instance.IsTutorial, 30);
        Assert.True(Vars.isFirstStartCompleted.Value);
        Assert.Equal(1, GamePlay.Instance.LevelNum);
        Assert.InRange(GamePlay.Instance.time, 59, 60);
    }

    // Job 4: a solved board pays its colour's reward, reports the best level, and the next level keeps the time left.
    [Fact]
    public void SolvedBoardPaysAndLoadsTheNextLevelWithTheTimeLeft()
    {
        LaunchAfterTutorial();
        Tap("UI/MainMenu/Container/BtnPlay");
        Wait(1);
        Assert.InRange(GamePlay.Instance.time, 58.5f, 59.5f);
        SolveBoard();

        Assert.Equal("1", Text("UI/TopPanel/Container/Coins/Coins"));
        Assert.Equal(1, Vars.MaxLevelReached.Value);
        Assert.Equal(1, PlayGamesPlatform.Instance.Scores["LEADERBOARD_LEVEL_ID"]);
        Assert.Equal("2", Text("UI/TopPanel/Container/Level/Num"));
        Assert.InRange(GamePlay.Instance.time, 55, 59);
    }

    // A tap while the board appears ends the animation at once and still cycles the tapped cell.
    [Fact]
    public void TapDuringTheAppearAnimationSkipsIt()
    {
        LaunchAfterTutorial();
        Tap("UI/MainMenu/Container/BtnPlay");
        var cell = Cells.First(c => c.ColorId == 1);
        TapCell(cell);

        Assert.Equal(2, cell.ColorId);
        Assert.All(Cells, c => Assert.Equal("Show", c.GetComponent<Animator>().state));
    }

    // Every fifth level a cell toggles between colour 0 and mm; plain, combo and diamond boards pay by their type.
    [Fact]
    public void ColoursAndRewardsFollowTheLevel()
    {
        Vars.ShopSkipPack.Value = 1;
        LaunchAfterTutorial();
        Tap("UI/MainMenu/Container/BtnPlay");
        SolveBoard();
        SolveBoard();
        Assert.Equal(7, Vars.CoinsTotal.Value);
        SolveBoard();
        Assert.Equal(7 + 2 * 12, Vars.CoinsTotal.Value);
        SolveBoard();

        var cell = Cells.First(c => c.ColorId == 7);
        TapCell(cell);
        Assert.Equal(0, cell.ColorId);
        TapCell(cell);
        Assert.Equal(7, cell.ColorId);
        SolveBoard();
        Assert.Equal(1, Vars.DiamondsTotal.Value);
    }

    // The timer pulses once it shows second 10, and not before.
    [Fact]
    public void TimerPulsesAtTenSeconds()
    {
        LaunchAfterTutorial();
        Tap("UI/MainMenu/Container/BtnPlay");
        var timer = Actions.Find("UI/TopPanel/Container/Timer/Time").GetComponent<Text>();
        WaitUntil(() => GamePlay.Instance.time < 11.1f);
        Assert.False(DOTween.IsTweening(timer));
        WaitUntil(() => GamePlay.Instance.time < 10.9f);
        Assert.True(DOTween.IsTweening(timer));
    }
}
