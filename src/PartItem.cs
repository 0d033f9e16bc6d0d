/*
 * Drives one shop tile that sells fir tree parts one at a time, in price-list order. InitGroup
 * counts the saved purchases, queues every id after the last purchased one and shows the first.
 * Each purchase click saves the id, rebuilds every CollectableItem under the main menu and moves
 * to the next queued id. The tile hides itself when no ids remain. The slider shows the purchased
 * count out of the length of the price list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PartItem : MonoBehaviour {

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

    public CollectableItem.CollType type;

    private int totalGroupItemsCount;
    private int purchasedItemsCount;
    /// <summary>
    /// Ids still to be sold, in ascending order; the head is shown after each purchase.
    /// </summary>
    private Queue<int> itemsQueue = new Queue<int>();
    private int itemId;

    void OnEnable()
    {
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDisable()
    {
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }

    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
    }

    public void InitGroup()
    {
        List<int> purchasedItems = new List<int>(Vars.TreePurchasedItems);
        // Only the last saved id decides where selling resumes; e.g. saved [0,1,2] with five
        // prices gives a count of 3 and a queue of [3,4].
        int lastPurchasedItemId = -1;
        for (int i = 0; i < purchasedItems.Count; i++)
        {
            purchasedItemsCount++;
            lastPurchasedItemId = purchasedItems[i];
        }

        totalGroupItemsCount = GameSettings.Instance.firTreePrices.Count;
        // With nothing purchased, the start is -1 + 1 = 0, so every price id is queued.
        for (int i = lastPurchasedItemId + 1; i < GameSettings.Instance.firTreePrices.Count; i++)
        {
            itemsQueue.Enqueue(i);
        }

        if (itemsQueue.Count > 0)
            Init(itemsQueue.Dequeue());
        else
            gameObject.SetActive(false);
    }

    void Init(int id)
    {
        // itemId is what OnPurchaseClick saves, so Init must have run before the tile can be
        // clicked.
        itemId = id;
        txtPrice.text = string.Format("{0}", GameSettings.Instance.firTreePrices[id]);
        txtPrice2.text = string.Format("{0}", GameSettings.Instance.firTreePrices[id]);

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
        switch (type)
        {
            case CollectableItem.CollType.Firtree:
                {
                    // The saved array is copied into a list, extended, and written back through
                    // the property as a new array.
                    List<int> purchasedItems = new List<int>(Vars.TreePurchasedItems);
                    purchasedItems.Add(itemId);
                    Vars.TreePurchasedItems = purchasedItems.ToArray();
                    purchasedItemsCount++;
                }
                break;
        }

        // Passing true includes inactive children, so hidden collectable items are rebuilt too.
        CollectableItem[] allItems = MonoView<ViewMainMenu>.Instance.GetComponentsInChildren<CollectableItem>(true);
        for (int i = 0; i < allItems.Length; i++)
            allItems[i].BuildItem();

        if (itemsQueue.Count > 0)
            Init(itemsQueue.Dequeue());
        else
            gameObject.SetActive(false);
    }

}
