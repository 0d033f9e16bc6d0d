/*
 * A UI element holding a text label. SetActive toggles its GameObject and returns its
 * RectTransform so calls can be chained.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoFly : MonoBehaviour
{
    public RectTransform rectTransform { get { return (transform as RectTransform); } }
    public bool IsActive { get { return gameObject.activeSelf; } }

    public Text txt;

    public RectTransform SetActive(bool enabled) { gameObject.SetActive(enabled); return rectTransform; }
}
