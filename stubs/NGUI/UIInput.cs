// Stand-in for NGUI's UIInput (NGUI widget library, not available here): a text field that holds
// its value, shows it (or its default text) through its label, and tracks selection and cursor.
// There is no keyboard here; the value changes through code.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password,
    }

    static UIInput mSelection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public Color activeTextColor = Color.white;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";

    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected NGUIText.Alignment mAlignment = NGUIText.Alignment.Left;
    [System.NonSerialized] protected bool mDoInit = true;
    [System.NonSerialized] protected int mSelectionStart = 0;
    [System.NonSerialized] protected int mSelectionEnd = 0;
    [System.NonSerialized] protected int mDrawStart = 0;
    [System.NonSerialized] protected UITexture mHighlight = null;
    [System.NonSerialized] protected UITexture mCaret = null;
    [System.NonSerialized] protected Texture2D mBlankTex = null;
    [System.NonSerialized] protected float mNextBlink = 0f;
    [System.NonSerialized] protected float mLastAlpha = 0f;

    public string value
    {
        get
        {
            if (mDoInit) Init();
            return mValue;
        }
        set
        {
            if (mDoInit) Init();
            if (value == null) value = "";
            if (mValue != value)
            {
                mValue = value;
                if (isSelected)
                {
                    mSelectionStart = value.Length;
                    mSelectionEnd = mSelectionStart;
                }
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    /// <summary>Selecting an input deselects the one selected before.</summary>
    public bool isSelected
    {
        get { return mSelection == this; }
        set
        {
            if (!value)
            {
                if (isSelected) OnSelect(false);
            }
            else if (!isSelected)
            {
                if (mSelection != null) mSelection.OnSelect(false);
                OnSelect(true);
            }
        }
    }

    public int cursorPosition
    {
        get
        {
            if (mDoInit) Init();
            return isSelected ? mSelectionEnd : value.Length;
        }
    }

    void Start()
    {
        if (mDoInit) Init();
        UpdateLabel();
    }

    /// <summary>Takes the label's text and colour as the default shown while the input is empty.</summary>
    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            mDefaultColor = label.color;
            label.supportEncoding = false;
            mAlignment = label.alignment;
            if (mValue == null) mValue = "";
        }
    }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) OnSelectEvent();
        else OnDeselectEvent();
    }

    /// <summary>Becomes the selected input with all of its text selected.</summary>
    protected void OnSelectEvent()
    {
        mSelection = this;
        if (mDoInit) Init();
        if (label != null)
        {
            mSelectionStart = 0;
            mSelectionEnd = string.IsNullOrEmpty(mValue) ? 0 : mValue.Length;
            mDrawStart = 0;
            label.color = activeTextColor;
            UpdateLabel();
        }
    }

    protected void OnDeselectEvent()
    {
        if (mDoInit) Init();
        if (label != null)
        {
            if (string.IsNullOrEmpty(mValue))
            {
                label.text = mDefaultText;
                label.color = mDefaultColor;
            }
            else
            {
                label.text = mValue;
            }
            label.alignment = mAlignment;
        }
        if (mSelection == this) mSelection = null;
        UpdateLabel();
    }

    /// <summary>Shows the value (masked for passwords, with the IME text at the cursor) or the default text.</summary>
    public virtual void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        bool selected = isSelected;
        string fullText = value;
        bool isEmpty = string.IsNullOrEmpty(fullText) && string.IsNullOrEmpty(Input.compositionString);
        label.color = (isEmpty && !selected) ? mDefaultColor : activeTextColor;
        string processed;
        if (isEmpty)
        {
            processed = selected ? "" : mDefaultText;
            label.alignment = mAlignment;
        }
        else
        {
            processed = (inputType == InputType.Password) ? new string('*', fullText.Length) : fullText;
            if (selected)
            {
                int offset = Mathf.Min(processed.Length, cursorPosition);
                processed = processed.Substring(0, offset) + Input.compositionString + processed.Substring(offset);
            }
        }
        label.text = processed;
        // No caret or selection highlight is ever drawn here, so mHighlight and mCaret stay null;
        // NGUI builds both through the label's PrintOverlay while the input is selected.
        if (!selected) Cleanup();
    }

    protected void Cleanup()
    {
        if (mHighlight != null) mHighlight.enabled = false;
        if (mCaret != null) mCaret.enabled = false;
        if (mBlankTex != null)
        {
            Object.Destroy(mBlankTex);
            mBlankTex = null;
        }
    }

    /// <summary>Commits the current value.</summary>
    public void Submit()
    {
        // NGUI's Submit also runs the onSubmit delegates; here it only writes the value back to
        // itself.
        mValue = value;
    }

    protected void ExecuteOnChange()
    {
        // NGUI sets UIInput.current to this input while the onChange delegates run; this stub has
        // no current, so a delegate cannot ask which input changed.
        EventDelegate.Execute(onChange);
    }
}
