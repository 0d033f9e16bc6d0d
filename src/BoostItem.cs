/*
 * Shop tile that sells a group of boosters one at a time, cheapest first. InitGroup copies the
 * group and sorts it by price; Reset refills a queue from it and shows the first booster. Each
 * successful purchase moves to the next booster until the tile hides itself. OnPurchaseClick
 * checks the coin or diamond balance and asks ViewBoosters to add the booster, deducting only if
 * it was added, so a full booster bar costs nothing. A slider counts purchases in the current
 * pass, and text is localized and refreshed on language change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class BoostItem : MonoBehaviour
{
    /// <summary>
    /// Booster now on offer; Init replaces it as the queue advances.
    /// </summary>
    [SerializeField] GameSettings.Booster item;

    public Image imgBg;
    public Image imgIco;
    public Text txtName;
    public Text txtDecs;
    public Text txtPrice;
    public Text txtPrice2;
    public CanvasGroup blocker;

    public Image imgCoins;
    public Image imgCoins2;
    public Image imgDiamonds;
    public Image imgDiamonds2;


    public Slider sliderProgress;

    public GameSettings.Booster Item { get { return item; } }

    /// <summary>
    /// Price-sorted copy of the group; Reset rebuilds the queue from it.
    /// </summary>
    List<GameSettings.Booster> allItems = new List<GameSettings.Booster>();
    Queue<GameSettings.Booster> itemsQueue = new Queue<GameSettings.Booster>();

    public void InitGroup(List<GameSettings.Booster> items)
    {
        sliderProgress.maxValue = items.Count;
        sliderProgress.minValue = 0f;
        sliderProgress.value = 0f;

        itemsQueue.Clear();

        allItems.Clear();
        allItems.AddRange(items);
		// Sorts by ascending price, so the cheapest is offered first. Equal prices have no fixed
		// order, since List.Sort is not stable.
		allItems.Sort((GameSettings.Booster i1, GameSettings.Booster i2) => {
			return i1.p.CompareTo(i2.p);
		});


        Reset();
    }

    /// <summary>
    /// Starts the group over. With three boosters the slider runs 0 to 3, the first is shown and
    /// two stay queued. An empty group hides the tile.
    /// </summary>
    public void Reset()
    {
        itemsQueue.Clear();

        for (int i = 0; i < allItems.Count; i++)
        {
            itemsQueue.Enqueue(allItems[i]);
        }

        sliderProgress.maxValue = allItems.Count;
        sliderProgress.minValue = 0f;
        sliderProgress.value = 0f;

        gameObject.SetActive(true);

        if (itemsQueue.Count > 0)
        {
            Init(itemsQueue.Dequeue());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Init(GameSettings.Booster boostItem)
    {
        item = boostItem;

        imgBg.color = item.c;
        imgIco.sprite = item.s;
        txtName.text = item.n;
        txtDecs.text = item.d;
        // Name and description set here are overwritten below by localized text.
        txtPrice.text = string.Format("{0}", item.p);
        txtPrice2.text = string.Format("{0}", item.p);

        imgCoins.gameObject.SetActive(boostItem.ct == GameSettings.CurrencyType.Coin);
        imgCoins2.gameObject.SetActive(boostItem.ct == GameSettings.CurrencyType.Coin);

        imgDiamonds.gameObject.SetActive(boostItem.ct == GameSettings.CurrencyType.Diamond);
        imgDiamonds2.gameObject.SetActive(boostItem.ct == GameSettings.CurrencyType.Diamond);

		txtName.text = LocalizationManager.LocalizedText(item.n);
        // Time boosters replace the asterisk with the value and a plus sign, e.g. +10 for value
        // 10. Other types get the bare 10.
        if (item.t == GameSettings.BoosterType.Time)
        {
            txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", "+" + item.v.ToString());
        }
        else
        {
            txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", item.v.ToString());
        }

    }

    public void OnPurchaseClick()
    {
        bool boosterAdded = false;
        switch (item.ct)
        {
            case GameSettings.CurrencyType.Coin:
                // Returns before anything else, so with too little money the boosters view is not
                // opened and no update events are raised.
                if (Vars.CoinsTotal.Value < item.p)
                {
                    Debug.Log("Not enough coins for purchase! :(");
                    return;
                }

                // Deducts only after AddBooster accepts. When it refuses, the click still goes on
                // and opens the boosters view.
                if (MonoView<ViewBoosters>.Instance.AddBooster(item))
                {
                    Vars.CoinsTotal.Value -= item.p;
                    boosterAdded = true;
                }
                else
                {
                    Debug.Log("All booster are full");
                }
                break;

            case GameSettings.CurrencyType.Diamond:
                if (Vars.DiamondsTotal.Value < item.p)
                {
                    Debug.Log("Not enough diamonds for purchase! :(");
                    return;
                }

                if (MonoView<ViewBoosters>.Instance.AddBooster(item))
                {
                    Vars.DiamondsTotal.Value -= item.p;
                    boosterAdded = true;
                } else
                {
                    Debug.Log("All booster are full");
                }
                break;
        }


        // Raised on every click that gets past the balance check, even when nothing was bought, so
        // displays show the current totals.
        GameEvent.OnDiamondsUpdate(Vars.DiamondsTotal.Value);
        GameEvent.OnScoreUpdate(Vars.CoinsTotal.Value);

        if (!MonoView<ViewBoosters>.Instance.IsActive)
        {
            MonoView<ViewBoosters>.Instance.Show();
        }

        if (boosterAdded)
        {
            Vars.BuyBoosters.Value += 1;
            MonoView<ViewAchievements>.Instance.CheckAll();

            // Advances the slider and offers the next, pricier booster; after the last one the
            // tile is hidden.
            sliderProgress.value++;
            if (itemsQueue.Count > 0)
            {
                Init(itemsQueue.Dequeue());
            }
            else
            {
                gameObject.SetActive(false);
                Debug.Log("All items purchased!");
            }
        }
    }
    void OnEnable()
    {
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    /// <summary>
    /// Rebuilds the name and description from the current item, with the same plus-sign rule for
    /// time boosters as Init.
    /// </summary>
    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        txtName.text = LocalizationManager.LocalizedText(item.n);
        if (txtDecs != null)
        {
            txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", (item.t == GameSettings.BoosterType.Time ? "+" : "") + item.v.ToString());
        }

    }
}
