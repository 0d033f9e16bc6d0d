using System.Globalization;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    // Job 1: a first launch takes the machine's language, schedules reminders, stores the version and shows the menu.
    [Fact]
    public void FirstLaunchSetsUpAndShowsTheMainMenu()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
        int reminders = NotificationManager.Scheduled.Count;
        Launch();

        Assert.Equal("es", Vars.LanguageSelectedCode.Value);
        Assert.Equal(reminders + 10, NotificationManager.Scheduled.Count);
        Assert.Equal("1.0.0", Vars.AppVersion.Value);
        Assert.Equal("PAUSE", AudioManager.Instance.musicSource.clip.name);
        Assert.Equal("1", Text("UI/TopPanel/Container/Level/Num"));
        Assert.True(Shown("UI/MainMenu/Container/BtnPlay"));
        Assert.False(Shown("UI/MainMenu/Container/BtnShop"));
        Assert.False(MonoView<ViewTopPanel>.Instance.IsActive);
        Assert.Null(Object.FindObjectOfType<Splash>());
    }

    // Job 2: the menu shows the start level and time that purchases give, the best level, and the Play Games lists.
    [Fact]
    public void MainMenuShowsStartLevelBestLevelAndPlayGames()
    {
        Vars.ShopSkipPack.Value = 2;
        Vars.ShopStartTime.Value = 10;
        Vars.MaxLevelReached.Value = 7;
        LaunchAfterTutorial();

        Assert.Equal("11", Text("UI/TopPanel/Container/Level/Num"));
        Assert.Equal("70.0", Text("UI/TopPanel/Container/Timer/Time"));
        Assert.Equal("7", Text("UI/MainMenu/Container/MaxLevel/Value"));
        Assert.True(Social.localUser.authenticated);
        Tap("UI/MainMenu/Container/BtnLeaderboard");
        Assert.Contains(log, l => l.StartsWith("[Play Games] Leaderboards"));
    }

    // Start-up rules: a stored version never goes down; an unsupported culture gives the default language.
    [Fact]
    public void StoredVersionNeverGoesDownAndUnknownCultureGivesTheDefault()
    {
        Vars.AppVersion.Value = "2.0.0";
        Launch();
        Assert.Equal("2.0.0", Vars.AppVersion.Value);
        Assert.Equal("en", Vars.LanguageSelectedCode.Value);
    }
}
