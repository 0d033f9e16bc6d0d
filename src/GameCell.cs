/*
 * Clickable board cell that shows its own color and a next color from
 * GameSettings.Instance.colors, with cost text and ruby markers. GameCellPointerHandler reports
 * press and release; the cell swaps its normal and pressed objects and, on release, calls
 * OnCellClicked with itself. SetActive, Activate and Deactivate return the cell for chaining, and
 * each resets the pressed visuals and the pointer handler. An override color, if set, replaces the
 * top color and hides its cost on the next SetColor. The animator's isOn flag shows and hides the
 * cell's item.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameCell : MonoBehaviour
{
    [SerializeField] RectTransform m_RectTransform;
    [SerializeField] GameCellPointerHandler cellPointer;

    public RectTransform rectTransform
    {
        get
        {
            // Cached on first use; it is null if this transform is not a RectTransform.
            if (m_RectTransform == null)
            {
                m_RectTransform = transform as RectTransform;
            }
            return m_RectTransform;
        }
    }

    [SerializeField] Image[] m_ImagesActive;
    [SerializeField] Image m_ImageNext;

    [SerializeField] Text m_TextCost;
    [SerializeField] Text m_TextCostNext;


    [SerializeField] int colorId;



    public Image[] imagesActive
    {
        get
        {
            // Filled from the children only when unset. SetColor reads the field directly: entry 0
            // gets the cell's color and entry 1 the next color.
            if (m_ImagesActive == null)
            {
                m_ImagesActive = GetComponentsInChildren<Image>();
            }
            return m_ImagesActive;
        }
    }

    public Image imageNext { get { return m_ImageNext; } }
    public Text textCost { get { return m_TextCost; } }
    public Text textCostNext { get { return m_TextCostNext; } }

    public delegate void OnCellClick(GameCell cell);
    /// <summary>
    /// Starts as an empty delegate, so OnRelease can call it without a null check.
    /// </summary>
    public OnCellClick OnCellClicked = (cell) => { };

    /// <summary>
    /// When set, SetColor paints entry 0 with this color and hides the cost text. Null restores
    /// normal coloring on the next SetColor.
    /// </summary>
    Color? topOverrideColor;

    public int ColorId
    {
        get
        {
            return colorId;
        }
    }

    [SerializeField] GameObject goNormal;
    [SerializeField] GameObject goPressed;

    [SerializeField] Image[] imagesCoins;
    [SerializeField] Image[] imagesRubies;
    [SerializeField] Animator animator;

    bool canClick = true;
    public bool CanClick
    {
        set
        {
            canClick = value;
        }
        get
        {
            return canClick;
        }
    }
    /// <summary>
    /// Fully transparent; used to hide ruby images for colors not paid in diamonds.
    /// </summary>
    Color colorNone = new Color(0f, 0f, 0f, 0f);
    public void SetOverrideTopColor(Color? color = null)
    {
        topOverrideColor = color;
    }

    public GameCell SetActive(bool value)
    {
        gameObject.SetActive(value);
        goPressed.SetActive(false);
        goNormal.SetActive(true);
        // Clears the handler's pressed flag, so a press cut off by hiding the cell does not make
        // it ignore the next press.
        cellPointer.Reset();
        return this;
    }

    public GameCell Activate()
    {
        SetActive(true);
        goPressed.SetActive(false);
        goNormal.SetActive(true);
        cellPointer.Reset();
        return this;
    }

    public void ShowItemAnimated()
    {
        animator.SetBool("isOn", true);
    }

    public void ShowItemAnimationIgnore()
    {
        // Jumps straight to the Show state with no blend. This is skipped while the animator's
        // object is inactive.
        if (animator.gameObject.activeInHierarchy)
        {
            animator.SetBool("isOn", true);
            animator.CrossFade("Show", 0f);
        }
    }

    public void ResetAnimator()
    {
        if (animator.gameObject.activeInHierarchy)
        {
            animator.SetBool("isOn", false);
            animator.CrossFade("Hide", 0f);
        }
    }

    public GameCell Deactivate()
    {
        SetActive(false);
        goPressed.SetActive(false);
        goNormal.SetActive(true);
        cellPointer.Reset();
        if (animator.gameObject.activeInHierarchy)
        {
            animator.SetBool("isOn", false);
        }
        return this;
    }

    /// <summary>
    /// c1 is the cell's color index and c2 the next color's index; both must be valid indexes into
    /// GameSettings.Instance.colors.
    /// </summary>
    public GameCell SetColor(int c1, int c2, bool animate = false)
    {
        animate = false;
        colorId = c1;

        if (animate && !topOverrideColor.HasValue)
        {
            m_ImagesActive[0].DOKill();
            m_ImagesActive[0].DOColor(GameSettings.Instance.colors[c1].c, .35f);
            
            Array.ForEach(imagesRubies, (Image img) =>
            {
                img.DOKill();
                img.DOColor(GameSettings.Instance.colors[c1].ct == GameSettings.CurrencyType.Diamond ? Color.white : colorNone, .2f);

            });
        } else
        {
            Array.ForEach(imagesRubies, (Image img) =>
            {
                img.DOKill();
                // Rubies are white only for diamond colors and transparent otherwise.
                img.color = GameSettings.Instance.colors[c1].ct == GameSettings.CurrencyType.Diamond ? Color.white : colorNone; 
            });
            m_ImagesActive[0].DOKill();
            m_ImagesActive[0].color = GameSettings.Instance.colors[c1].c;
        }

        m_ImagesActive[1].color = GameSettings.Instance.colors[c2].c;
        m_ImageNext.color = GameSettings.Instance.colors[c2].c;

        m_TextCost.text = string.Format("{0}", GameSettings.Instance.colors[c1].r);
        m_TextCostNext.text = string.Format("{0}", GameSettings.Instance.colors[c2].r);

        // Cost text shows only for a non-zero cost not paid in diamonds; diamond cells show rubies
        // instead. The next cost also needs this cell's cost to be non-zero, so with costs 0 and 5
        // neither text is shown.
        m_TextCost.gameObject.SetActive(GameSettings.Instance.colors[c1].r != 0 && GameSettings.Instance.colors[c1].ct != GameSettings.CurrencyType.Diamond);
        m_TextCostNext.gameObject.SetActive(GameSettings.Instance.colors[c1].r != 0 && GameSettings.Instance.colors[c2].r != 0 && GameSettings.Instance.colors[c2].ct != GameSettings.CurrencyType.Diamond);

        // Applied last so it wins over the color set above.
        if (topOverrideColor.HasValue)
        {
            m_ImagesActive[0].color = topOverrideColor.Value;
            m_TextCost.gameObject.SetActive(false);
        }
        return this;
    }

    public void SetInteractable(bool interactable)
    {
        cellPointer.interactable = interactable;
    }

    void OnEnable()
    {
        cellPointer.onPress += this.OnPress;
        cellPointer.onRelease += this.OnRelease;
    }

    void OnDisable()
    {
        cellPointer.onPress -= this.OnPress;
        cellPointer.onRelease -= this.OnRelease;
    }
    void OnPress()
    {
        goPressed.SetActive(true);
        goNormal.SetActive(false);
    }
    void OnRelease()
    {
        goPressed.SetActive(false);
        goNormal.SetActive(true);
        // Fires on release, which the handler also reports when the pointer leaves while pressed.
        OnCellClicked(this);
    }

    /// <summary>
    /// Changes only the visuals; no click is raised.
    /// </summary>
    public void DoVirtualPress(bool press)
    {
        goPressed.SetActive(press);
        goNormal.SetActive(!press);
    }
}
