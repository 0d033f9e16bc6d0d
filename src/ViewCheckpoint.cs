using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen between packs, opened after every fifth level. It offers boosters and the next fir
/// tree part; Play (or Back) goes on to the next level.
/// </summary>
public class ViewCheckpoint : MonoView<ViewCheckpoint>
{
    [SerializeField] BoostItem boostItem;
    [SerializeField] PartItem partItem;

    List<BoostItem> boostItems = new List<BoostItem>();

    // ******************** MonoView

    protected override void Awake()
    {
        InitBoosters();
        partItem.InitGroup();
        base.Awake();
    }

    void InitBoosters()
    {
        // One card per BoosterType, each grouping every booster of that type. A type with no
        // boosters still gets a card, which hides itself.
        var types = System.Enum.GetValues(typeof(GameSettings.BoosterType));
        for (var i = 0; i < types.Length; ++i)
        {
            var type = (GameSettings.BoosterType)types.GetValue(i);
            var boosters = GameSettings.Instance.boosters.FindAll(b => b.t == type);
            var newItem = Instantiate(boostItem, boostItem.transform.parent);
            newItem.InitGroup(boosters);
            boostItems.Add(newItem);
        }
        // The template is hidden after cloning, so only the grouped cards show.
        boostItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts every card back to its cheapest booster, e.g. at the start of a new session.
    /// </summary>
    public void ResetBoosters()
    {
        boostItems.ForEach(b => b.Reset());
    }

    public override void Show()
    {
        base.Show();
        Analytics.LogScreen(Analytics.Screen.Checkpoint);
        AdsController.ShowBanner();
    }

    // ******************** EVENT HANDLERS

    public void OnBtnPlayClick()
    {
        Hide();
        GamePlay.Instance.LoadNextLevel();
    }
}
