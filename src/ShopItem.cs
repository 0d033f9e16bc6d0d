/*
 * Drives one shop tile for a group of items and sells them one at a time, cheapest first.
 * InitGroup drops already purchased items from the list it is given, counts them, sorts the rest
 * by price and queues them. Init draws the head item's colour, icon, localized name and
 * description, currency icons and price. A purchase click raises the purchase event and advances
 * only if the item's id is then found in the saved purchase list. The handler therefore has to
 * record the purchase before the event returns. Localized texts are redrawn whenever the language
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ShopItem : MonoBehaviour {

    public Image imgBg;
    public Image imgIco;
    public Text txtName;
    public Text txtDecs;
    public Text txtPrice;
    public Text txtPrice2;

    public Image imgCoins;
    public Image imgCoins2;
    public Image imgDiamonds;
    public Image imgDiamonds2;

    public Slider sliderProgress;

    public CanvasGroup groupInterractable;

    private GameSettings.ShopItem item;
    public GameSettings.ShopItem Item
    {
        get { return item; }
    }

    /// <summary>
    /// Unpurchased items in ascending price order; the item on display has already been dequeued.
    /// </summary>
    private Queue<GameSettings.ShopItem> itemsQueue = new Queue<GameSettings.ShopItem>();
    private int totalGroupItemsCount;
    private int purchasedItemsCount;

    void OnEnable()
    {
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        // A tile of a purchase type with no items has no item to redraw.
        if (item == null)
            return;
        txtName.text = LocalizationManager.LocalizedText(item.n);
        if (txtDecs != null)
        {
            if (item.t == GameSettings.PurchaseType.SkipLevelPack)
                txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", (1 + (Vars.ShopSkipPack.Value + 1) * 5).ToString());
            else
                txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", item.v.ToString());
        }
    }

    public void InitGroup(List<GameSettings.ShopItem> items)
    {
        // The total is taken before purchased items are removed, so the slider maximum includes
        // them.
        totalGroupItemsCount = items.Count;

        List<int> purchasedItems = new List<int>(Vars.ShopPurchasedItems);
        for (int i = 0; i < purchasedItems.Count; i++)
            purchasedItemsCount += items.RemoveAll(it => it.i == purchasedItems[i]);

        // List.Sort is not stable, so items with equal prices may be queued in any order.
        items.Sort((i1, i2) => i1.p.CompareTo(i2.p));
        for (int i = 0; i < items.Count; i++)
            itemsQueue.Enqueue(items[i]);

        if (itemsQueue.Count == 0) //all items purchased
        {
            Debug.Log("all items of this category are purchased");
            gameObject.SetActive(false);
        }
        else
            Init(itemsQueue.Dequeue());
    }

    void Init(GameSettings.ShopItem shopItem)
    {
        item = shopItem;

        imgBg.color = shopItem.c;
        imgIco.sprite = shopItem.s;

        txtName.text = LocalizationManager.LocalizedText(shopItem.n);

        if (txtDecs != null)
        {
            if (item.t == GameSettings.PurchaseType.SkipLevelPack)
                txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", (1 + (Vars.ShopSkipPack.Value + 1) * 5).ToString());
            else
                txtDecs.text = LocalizationManager.LocalizedText(item.d).Replace("*", item.v.ToString());
        }

        // The coin pair shows only for Coin and the diamond pair only for Diamond; any other
        // currency type hides both.
        imgCoins.gameObject.SetActive(shopItem.ct == GameSettings.CurrencyType.Coin);
        imgCoins2.gameObject.SetActive(shopItem.ct == GameSettings.CurrencyType.Coin);
        imgDiamonds.gameObject.SetActive(shopItem.ct == GameSettings.CurrencyType.Diamond);
        imgDiamonds2.gameObject.SetActive(shopItem.ct == GameSettings.CurrencyType.Diamond);

        txtPrice.text = string.Format("{0}", shopItem.p);
        txtPrice2.text = string.Format("{0}", shopItem.p);

        sliderProgress.minValue = 0;
        sliderProgress.maxValue = totalGroupItemsCount;
        sliderProgress.value = purchasedItemsCount;
    }

    public void SetBlock(bool interactable)
    {
        groupInterractable.gameObject.SetActive(interactable);
    }

    public void OnPurchaseClick()
    {
        GameEvent.OnShopItemPurchase(item);

        List<int> purchasedItems = new List<int>(Vars.ShopPurchasedItems);
        if(purchasedItems.Contains(item.i)) //in case no enought material - item wont purchased
        {
            purchasedItemsCount++;
            // The slider is moved before Init so it also shows the new count when the last item
            // sells and the tile hides.
            sliderProgress.value = purchasedItemsCount;
            if (itemsQueue.Count > 0)
                Init(itemsQueue.Dequeue());
            else
            {
                gameObject.SetActive(false);
                Debug.Log("all items of this category are purchased");
            }
        }
    }
}
