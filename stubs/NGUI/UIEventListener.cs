// Stand-in for NGUI's UIEventListener (NGUI widget library, not available here): a component that
// turns the NGUI event messages its object receives into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    /// <summary>
    /// Only click, press and drag-and-drop delegates exist here; NGUI's listener also has hover,
    /// select, scroll, key, submit, double-click and tooltip delegates.
    /// </summary>
    [System.NonSerialized] public VoidDelegate onClick;
    [System.NonSerialized] public BoolDelegate onPress;
    [System.NonSerialized] public VectorDelegate onDrag;
    [System.NonSerialized] public VoidDelegate onDragOver;
    [System.NonSerialized] public VoidDelegate onDragOut;
    [System.NonSerialized] public VoidDelegate onDragEnd;
    [System.NonSerialized] public ObjectDelegate onDrop;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }

    void OnDragOver(GameObject draggedObject)
    {
        if (onDragOver != null) onDragOver(gameObject);
    }

    void OnDragOut(GameObject draggedObject)
    {
        if (onDragOut != null) onDragOut(gameObject);
    }

    void OnDragEnd()
    {
        if (onDragEnd != null) onDragEnd(gameObject);
    }

    void OnDrop(GameObject go)
    {
        if (onDrop != null) onDrop(gameObject, go);
    }

    /// <summary>The object's listener, added first if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
