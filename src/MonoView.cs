/*
 * Base for views that are shown or hidden by toggling a Container object, with one static Instance
 * per view type T. Awake stores this object as Instance, replacing any earlier one, and hides the
 * container, so Instance is null until the first Awake.
 */
using UnityEngine;

public class MonoView<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get { return MonoView<T>.instance; }
        private set { MonoView<T>.instance = value; }
    }

    [SerializeField] GameObject Container;

    public virtual bool IsActive { get { return Container.activeSelf; } }

    public virtual void SetActive(bool value) { Container.SetActive(value); }

    public virtual void Show() { Container.SetActive(true); }

    public virtual void Hide() { Container.SetActive(false); }

    protected virtual void OnEnable() { }

    protected virtual void OnDisable() { }

    protected virtual void Awake()
    {
        MonoView<T>.instance = this as T;
        Hide();
    }

    protected virtual void Start() { }

    protected virtual void Update() { }
}
