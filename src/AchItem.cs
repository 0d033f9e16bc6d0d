/*
 * Shows one achievement as a Unity UI row. Init stores the achievement, fills the name,
 * description and icon, then calls UpdateData, which picks a progress counter by achievement type
 * and shows it as "current/target" on the text and slider. OnCollectClick adds the achievement id
 * to the shared received list, after which UpdateData leaves the display as it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Globalization;



public class AchItem : MonoBehaviour
{
    public Slider progress;

    public Text txtValue;
    public Text txtName;
    public Text txtDesciption;

    public Image icon;

    GameSettings.Achievement achievement;

    public GameSettings.Achievement Ach
    {
        get { return achievement; }
    }

    /// <summary>
    /// Call this before OnCollectClick or UpdateData, since both read the stored achievement.
    /// </summary>
    public void Init(GameSettings.Achievement achievement)
    {
        this.achievement = achievement;

        txtName.text = achievement.n;
        txtDesciption.text = achievement.d;

        icon.overrideSprite = achievement.s;

        UpdateData();
    }

    public void OnCollectClick()
    {
        var achs = new List<int>(Vars.AchsReceived);

        if (achs == null)
            achs = new List<int>();

        // Duplicate ids are never added, so repeated clicks leave the stored array unchanged.
        if (achs.FindIndex(a => a == achievement.i) > -1)
            return;

        achs.Add(achievement.i);

        Vars.AchsReceived = achs.ToArray();
    }

    public void UpdateData()
    {
        var achs = new List<int>(Vars.AchsReceived);

        if (achs == null)
            achs = new List<int>();

        // A collected achievement keeps whatever text and slider values were last shown.
        if (achs.FindIndex(a => a == achievement.i) > -1)
            return;


        // Stays -1 for any type not handled below, giving text such as "-1/10".
        int currentLevel = -1;

        switch (achievement.at)
        {
            case GameSettings.AchType.CollectCoins:
                currentLevel = Vars.CollectedCoins.Value;
                break;
            case GameSettings.AchType.CollectDiamonds:
                currentLevel = Vars.CollectedDiamonds.Value;
                break;
            case GameSettings.AchType.FinishLevel:
                currentLevel = Vars.MaxLevelReached.Value;
                break;
            case GameSettings.AchType.DaysInGame:
                currentLevel = daysInGame;
                break;
            case GameSettings.AchType.BuyBoosters:
                currentLevel = Vars.BuyBoosters.Value;
                break;
            case GameSettings.AchType.StartLevel:
                // Progress comes from skip packs, so two packs give 1 + 2*5 = 11.
                currentLevel = 1 + Vars.ShopSkipPack.Value * 5;
                break;
        }

        txtValue.text = string.Format("{0}/{1}", currentLevel, achievement.v);
        progress.maxValue = achievement.v;
        progress.value = currentLevel;
    }

    int daysInGame
    {
        get
        {
            // On the first read the current date is stored as the start day, so the count begins
            // at 0.
            var firstDay = Vars.DayStart.Value;
            if (string.IsNullOrEmpty(firstDay))
            {
                firstDay = DateTime.Now.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                Vars.DayStart.Value = firstDay;
            }

            // The start is midnight because only the date is kept, and the cast truncates, so 2.8
            // elapsed days counts as 2.
            return (int)(DateTime.Now - DateTime.ParseExact(firstDay, "yyyy.MM.dd", CultureInfo.InvariantCulture)).TotalDays;
        }
    }
}
