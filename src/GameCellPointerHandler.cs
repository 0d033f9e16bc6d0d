/*
 * Turns pointer events on a cell image into one press and one release. Entering while not pressed
 * counts as a press, like pointer down, so dragging across cells presses each in turn; exit or up
 * releases. isPressed keeps either one from firing twice. Hit tests ignore pixels with alpha below
 * 0.5, so only the visible shape takes touches.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class GameCellPointerHandler : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerClickHandler
{
    private Image pImage;

    bool isPressed;

    public bool interactable = true;

    public Action onPress = () => {};
    public Action onRelease = () => {};

    public void Awake()
    {
        if (pImage == null)
        {
            pImage = GetComponent<Image>();
        }

        pImage.alphaHitTestMinimumThreshold = .5f;

    }

    /// <summary>
    /// GameCell calls this so a press that was cut off does not block the next one.
    /// </summary>
    public void Reset()
    {
        isPressed = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }

        if (isPressed)
        {
            return;
        }

        isPressed = true;

        onPress();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }
        if (isPressed)
        {
            return;
        }

        isPressed = true;

        onPress();
    }

    /// <summary>
    /// Leaving while pressed raises onRelease, which GameCell treats as a click.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }
        if (!isPressed)
        {
            return;
        }

        isPressed = false;

        onRelease();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }

        if (!isPressed)
        {
            return;
        }
        isPressed = false;

        onRelease();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }
    }
}
