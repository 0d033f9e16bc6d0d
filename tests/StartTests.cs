using System.Globalization;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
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
        Assert.True(MonoView<ViewMainMenu>.Instance.IsActive);
        Assert.Equal("1", Text("UI/TopPanel/Container/Level/Num"));
        Assert.Null(Object.FindObjectOfType<Splash>());
    }
}
