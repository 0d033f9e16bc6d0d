// Stand-in for Unity's UI components, event system and UnityEvent (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events) and the editor's persistent-listener call (UnityEditor.Events). Nothing is drawn: the
// components keep what they would show, and the host reads it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;
        public float alphaHitTestMinimumThreshold;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        /// <summary>
        /// Unlike Unity's Slider, setting a bound or the value here only re-clamps the stored
        /// value. No onValueChanged event fires, and wholeNumbers rounding is not applied.
        /// </summary>
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); } }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, pressedColor, disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, pressedColor = new Color(.78f, .78f, .78f), disabledColor = new Color(.78f, .78f, .78f, .5f) }; }
        }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Unity's Button also ignores clicks from other than the left pointer button, and clicks
        /// under a parent CanvasGroup whose interactable is false. This stub checks neither, so
        /// such a click still invokes onClick when the button itself is interactable and active.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity keeps it on the event data for
        /// the current input module and selection.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    /// <summary>
    /// current is the first enabled event system; while none is enabled it is null and no tap reaches anything.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        internal static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return enabledSystems.FirstOrDefault(e => e); }
        }

        void OnEnable()
        {
            enabledSystems.Add(this);
        }

        void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

        /// <summary>
        /// Sends the event to every enabled handler on the target; an exception is printed, as Unity does.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (var handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// Sends the event to the first object, from root up through its parents, that handles it.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction))
                    return t.gameObject;
            return null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent listeners are the ones wired in the editor: Instantiate copies them, pointed at the clone.
    /// Runtime listeners (AddListener) are not copied, and RemoveAllListeners removes only those.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        protected List<Delegate> runtime = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return persistent.Count;
        }

        public void RemoveAllListeners()
        {
            runtime.Clear();
        }

        protected IEnumerable<Delegate> Calls()
        {
            return persistent.Concat(runtime).ToList();
        }

        internal UnityEventBase CloneFor(Func<object, object> counterpart)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(d => d.Target == null ? d
                : Delegate.CreateDelegate(d.GetType(), counterpart(d.Target), d.Method)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            runtime.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            runtime.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            runtime.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
                call(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>
    /// HOST: the editor's wiring of a listener into a saved scene.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.persistent.Add(call);
        }
    }
}
