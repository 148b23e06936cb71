/*
 * Relays NGUI hover, press, click and double-click events to a target object through SendMessage,
 * with a separately named method for each kind. Hover and press send true when they begin and
 * false when they end; click and double-click always send true. An empty method name turns that
 * event off. With includeChildren set, every Transform under the target receives the message.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////
// UICustomButtonMessage for OnClick, OnMouseOver, OnMouseOut, OnDoubleClick
[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UICustomButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
        OnDoubleClick,
	}

	public GameObject target;
	public string functionPressName = string.Empty;
    public string functionHoverName = string.Empty;
    public string functionClickName = string.Empty;
    public string functionDoubleClickName = string.Empty;
	public bool includeChildren = false;

	bool mStarted = false;
	bool mHighlighted = false;

	void Start()
	{
		mStarted = true;
	}

	void OnEnable()
	{
		// When re-enabled after Start while highlighted, it rechecks the highlight with UICamera.
		// This way the hover method learns of any change made while the component was disabled.
		if (mStarted && mHighlighted)  OnHover(UICamera.IsHighlighted(gameObject));
	}

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ( isOver && !functionHoverName.Equals(string.Empty) )
			{
				Send(functionHoverName);
			}
			else if ( !isOver && !functionHoverName.Equals(string.Empty) )
			{
				Send(functionHoverName, false);
			}

			mHighlighted = isOver;
		}
	}
    
	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ( isPressed && !functionPressName.Equals(string.Empty) )
			{
				Send(functionPressName);
			}
			else if ( !isPressed && !functionPressName.Equals(string.Empty) )
			{
				Send(functionPressName, false);
			}
		}
	}

    void OnClick()
    {
		if ( enabled && !functionClickName.Equals(string.Empty) )
        {
			Send(functionClickName);
        }
    }

    void OnDoubleClick()
    {
		if ( enabled && !functionDoubleClickName.Equals(string.Empty) )
        {
			Send(functionDoubleClickName);
        }
    }

	void Send (string functionName, bool isPressed = true )
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// A missing target falls back to this object, and that choice is kept for later sends.
		if (target == null)  target = gameObject;

		if (includeChildren)
		{
			Transform[] list = target.GetComponentsInChildren<Transform>();

			for (int i = 0, imax = list.Length; i < imax; ++i)
			{
				Transform t = list[i];
				// DontRequireReceiver lets objects without the method ignore the message instead
				// of logging an error.
				t.gameObject.SendMessage(functionName, isPressed, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, isPressed, SendMessageOptions.DontRequireReceiver);
		}
	}
}
