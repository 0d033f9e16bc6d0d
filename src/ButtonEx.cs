/*
 * Button that swaps between a normal and a pressed child object and invokes onClick on release
 * while still pressed; leaving the button cancels the press. When ignoreFastSwipe is false, a
 * release counts only if the pointer moved less than 5 pixels from where it went down, so drags do
 * not click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
[RequireComponent(typeof(Image))]
public class ButtonEx : MonoBehaviour,
	IPointerDownHandler,	IPointerUpHandler, IPointerExitHandler
{
	public GameObject normalState;
	public GameObject pressedState;
	public UnityEvent onClick;
	bool isPressed;
    public bool interactable = true;
    public bool ignoreFastSwipe = true;
    /// <summary>
    /// Puts the visuals in the normal state before any input arrives.
    /// </summary>
    void Awake()
    {
        Press(false);
    }

    public void OnPointerDown(PointerEventData eventData)
	{
        if (!interactable)
        {
            return;
        }
		Press(true);
	}
	public void OnPointerExit(PointerEventData eventData)
	{
        if (!interactable)
        {
            return;
        }
		Press(false);
	}
	public void OnPointerUp(PointerEventData eventData)
	{
        if (!interactable)
        {
            return;
        }
		if(isPressed)
		{
            if (!ignoreFastSwipe)
            {
                if (Vector2.Distance(eventData.pressPosition, eventData.position) < 5)
                {
                    Click();
                }
            }
            else
            {
                Click();
            }
		}
		Press(false);
	}
	void Click()
	{
		if(onClick!=null)
		{
			onClick.Invoke();
		}
	}
	void Press(bool press)
	{
		isPressed = press;
		normalState.SetActive(!isPressed);
		pressedState.SetActive(isPressed);
	}
}
