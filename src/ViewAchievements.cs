/*
 * Builds one AchItem row per configured achievement by cloning a template under the template's
 * parent, then hides the template. Every row is refreshed each time the view is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewAchievements : MonoView<ViewAchievements>
{
	public AchItem achObj;
    public List<AchItem> achievements = new List<AchItem>();

    protected override void Awake()
    {
        for (int i = 0; i < GameSettings.Instance.achievements.Count; i++)
        {
            // Passing true keeps the clone's world position, rotation and scale the same as the
            // template's.
            AchItem obj = Instantiate(achObj, achObj.transform.parent, true);
            obj.Init(GameSettings.Instance.achievements[i]);
            achievements.Add(obj);
        }
        achObj.gameObject.SetActive(false);
		
		// The rows are built before the base Awake runs.
		base.Awake();
    }

    public override void Show()
    {
        base.Show();
        CheckAll();
        Analytics.LogScreen(Analytics.Screen.Achievements);
    }

    public void CheckAll()
    {
        for (int i = 0; i < achievements.Count; i++)
            achievements[i].UpdateData();
    }
}
