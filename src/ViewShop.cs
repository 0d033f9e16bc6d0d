/*
 * Shop panel that builds one item per purchase type from GameSettings.shopItems when it wakes.
 * Each item is cloned from a template under the same parent, given every shop entry of its type,
 * and left unblocked, and then the template is hidden. Closing only raises the shop-close event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewShop : MonoView<ViewShop> {

    // ******************** EVENT HANDLERS

    public void OnCloseClick() {
        GameEvent.OnShopClose();
    }

    public ShopItem item;
    public ScrollRect scroll;
    List<ShopItem> lst = new List<ShopItem>();

    // ******************** MonoView

    protected override void Awake() {
        InitShop();
        base.Awake();
    }

    void InitShop() {
        var types = System.Enum.GetValues(typeof(GameSettings.PurchaseType));
        for (var i = 0; i < types.Length; ++i) {
            // FindAll returns an empty list for a type with no entries, so such a type still gets
            // an item, built from that empty list.
            var items = GameSettings.Instance.shopItems.FindAll(it => it.t == (GameSettings.PurchaseType)types.GetValue(i));
            var newItem = Instantiate(item, item.transform.parent);
            newItem.InitGroup(items);
            newItem.SetBlock(false);
            lst.Add(newItem);
        }
        item.gameObject.SetActive(false);
        UpdatedItems();
    }

    public void UpdatedItems() {
    }

    public override void Show() {
        base.Show();
        Analytics.LogScreen(Analytics.Screen.Shop);
    }

    protected override void Start() {
        base.Start();
    }
}
