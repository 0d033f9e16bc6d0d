/*
 * Shows the parts of a collectable item that have been bought. Every part is hidden first, then
 * each part whose Id is in Vars.TreePurchasedItems is shown. In edit mode, OnEnable first rebuilds
 * the part list from the children and numbers each part by its sibling index.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CollectableItem : MonoBehaviour
{
    public enum CollType
    {
        Firtree
    }

    public CollType collectItem;
    public List<CollectableItemPart> parts = new List<CollectableItemPart>();

    void OnEnable()
    {
        if (!Application.isPlaying)
        {
            parts.Clear();
            parts.AddRange(GetComponentsInChildren<CollectableItemPart>());
            parts.ForEach((CollectableItemPart p) => p.Id = p.transform.GetSiblingIndex());
        }
        BuildItem();
    }

    public void BuildItem()
    {
        parts.ForEach((p) => { p.gameObject.SetActive(false); });

        // Purchased ids with no matching part are skipped.
        List<int> purchasedItems = new List<int>(Vars.TreePurchasedItems);
        for (int i = 0; i < purchasedItems.Count; i++)
        {
            CollectableItemPart part = parts.Find((p) => p.Id == purchasedItems[i]);
            if (part != null)
            {
                part.gameObject.SetActive(true);
            }
        }
    }
}
