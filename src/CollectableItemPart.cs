/*
 * Holds the Id that CollectableItem matches against purchased item ids.
 */
using UnityEngine;

public class CollectableItemPart : MonoBehaviour
{
    public int Id;
}
