/*
 * NGUI text input with its label rendering and selection handling overridden. UpdateLabel builds
 * the visible string from the value, masking passwords and splicing the IME composition string in
 * at the cursor. It scrolls single-line clamped labels so the caret stays in view, then draws the
 * caret and any selection highlight as textures over the label. OnSelect adds a UIInputOnGUI
 * component while the field has focus and destroys it on deselect.
 */
using System;
using UnityEngine;

public class UIGiftBoxInupt : UIInput
{	
	[System.NonSerialized] UIInputOnGUI mOnGUI;
	[System.NonSerialized] UICamera mCam;
	/// <summary>
	/// Update the text label.
	/// </summary>
	public override void UpdateLabel()
	{	
		if(label == null) 
            return;

        if(mDoInit) 
            Init();
		bool selected = isSelected;
		string processed = value;
		// The field counts as empty only when both the value and the IME composition string are
		// empty, so text still being composed is displayed.
		bool empty = string.IsNullOrEmpty(processed) && string.IsNullOrEmpty(Input.compositionString);
		label.color = (empty && !selected) ? mDefaultColor : activeTextColor;
        string fullText;

        if(empty)
        {
            // An empty field shows the default text only while unfocused; when focused it shows
            // nothing, so the caret sits at the start.
            fullText = selected ? string.Empty : mDefaultText;
            label.alignment = mAlignment;
        }
        else
        {
            if(inputType == InputType.Password)
            {
                fullText = string.Empty;
                char maskChar = '*';
	
			    // Each character becomes one mask character, with 'x' replacing '*' when the
			    // label's bitmap font has no glyph for '*'.
			    if(label.bitmapFont != null)
                if (label.bitmapFont.bmFont != null)
                if(label.bitmapFont.bmFont.GetGlyph('*') == null) 
	                maskChar = 'x'; //override default mask char is not supported

			    for (int i = 0, imax = processed.Length; i < imax; ++i) 
                    fullText += maskChar;
            }
            else
            {
                fullText = processed;
            }
            // Composition text is inserted at the cursor, clamped to the text length: "hello" with
            // cursor 2 and composition "ab" displays "heabllo".
            int offset = selected ? Mathf.Min(fullText.Length, cursorPosition) : 0;
            string leftText = fullText.Substring(0, offset);
            if (selected) 
                leftText += Input.compositionString;
            fullText = leftText + fullText.Substring(offset, fullText.Length - offset);

            if(selected && label.overflowMethod == UILabel.Overflow.ClampContent && label.maxLineCount == 1)
		    {
			    // CalculateOffsetToFit gives how many leading characters must be dropped for the
			    // text to fit the label; zero means it fits and no scrolling is needed.
			    int textWidth = label.CalculateOffsetToFit(fullText);

			    if(textWidth == 0)
			    {
				    mDrawStart = 0;
				    label.alignment = mAlignment;
			    }
                    else if(offset < mDrawStart)
			    {
				    mDrawStart = offset;
				    label.alignment = NGUIText.Alignment.Left;
			    }
                    else if(textWidth < mDrawStart)
                    {
                        mDrawStart = textWidth;
                        label.alignment = NGUIText.Alignment.Left;
                    }
                    else
                    {
                        // The visible start moves right only when the text up to the cursor
                        // overflows, and right alignment then keeps the caret at the label's edge.
                        textWidth = label.CalculateOffsetToFit(fullText.Substring(0, offset));
                        if (textWidth > mDrawStart)
                        {
                            mDrawStart = textWidth;
                            label.alignment = NGUIText.Alignment.Right;
                        }
                    }

                    if(mDrawStart != 0)
                        fullText = fullText.Substring(mDrawStart, fullText.Length - mDrawStart);
            }
            else
            {
                mDrawStart = 0;
                label.alignment = mAlignment;
            }
        }

        // Update the label's text
        label.text = fullText;

        if (!selected)
            Cleanup();
        else
        {
            // Selection indices refer to the full string, so they are shifted by the scroll
            // amount: with mSelectionStart 12 and mDrawStart 5, the caret is drawn at index 7 of
            // the visible text.
            int cursor = mSelectionStart - mDrawStart;
            int selection = mSelectionEnd - mDrawStart;

            if (mBlankTex == null)
            {
                // A 2×2 white texture, created once and shared by the caret and the highlight,
                // which are coloured through caretColor and selectionColor.
                mBlankTex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                for (int y = 0; y < 2; ++y)
                    for (int x = 0; x < 2; ++x)
                        mBlankTex.SetPixel(x, y, Color.white);
                mBlankTex.Apply();
            }

            if (cursor != selection)
            {
                if (mHighlight == null)
                {
                    // The highlight widget is only created when a selection exists, and it is
                    // disabled again below when the selection collapses.
                    mHighlight = NGUITools.AddWidget<UITexture>(label.cachedGameObject, int.MaxValue);
                    mHighlight.name = "Input Highlight";
                    mHighlight.mainTexture = mBlankTex;
                    mHighlight.fillGeometry = false;
                    mHighlight.pivot = label.pivot;
                    mHighlight.SetAnchor(label.cachedTransform);
                }
                else
                {
                    mHighlight.pivot = label.pivot;
                    mHighlight.mainTexture = mBlankTex;
                    mHighlight.MarkAsChanged();
                    mHighlight.enabled = true;
                }
            }

            if (mCaret == null)
            {
                mCaret = NGUITools.AddWidget<UITexture>(label.cachedGameObject, int.MaxValue);
                mCaret.name = "Input Caret";
                mCaret.mainTexture = mBlankTex;
                mCaret.fillGeometry = false;
                mCaret.pivot = label.pivot;
                mCaret.SetAnchor(label.cachedTransform);
            }
            else
            {
                mCaret.pivot = label.pivot;
                mCaret.mainTexture = mBlankTex;
                mCaret.MarkAsChanged();
                mCaret.enabled = true;
            }

            // A selection range is drawn as a highlight behind the selected text.
            if (cursor != selection)
            {
                label.PrintOverlay(cursor, selection,
                    mCaret.geometry, mHighlight.geometry, caretColor,
                    selectionColor);
            }
            else
            {
                label.PrintOverlay(cursor, selection,
                    mCaret.geometry, null, caretColor,
                    selectionColor);

                if (mHighlight != null) mHighlight.enabled = false;
            }
            mNextBlink = RealTime.time + 0.5f;
            mLastAlpha = label.finalAlpha;

        }
	}

	/// <summary>
	/// Handle the specified event.
	/// </summary>

	protected override void OnSelect (bool isSelected)
	{
		if (isSelected)
		{
			// Label encoding is turned off while focused, so markup the user types is shown as
			// plain characters.
			if (label != null) label.supportEncoding = false;
			if (mOnGUI == null) mOnGUI = gameObject.AddComponent<UIInputOnGUI>();
            OnSelectEvent();
            ExecuteOnChange();
        }
		else
		{
			if (mOnGUI != null)
			{
                GameObject.Destroy(mOnGUI);
				mOnGUI = null;
			}
            OnDeselectEvent();
		}
	}
}
