// Stand-in for WebViewObject (in-game browser plugin, not available here): a component that holds
// the browser's state (initialized, URL, margins, visibility) and shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> m_callback;
    Action<string> m_errorCallback;
    Action<string> m_httpErrorCallback;
    bool m_isInitialized;
    string m_url;
    int m_marginLeft;
    int m_marginTop;
    int m_marginRight;
    int m_marginBottom;
    bool m_isVisible;

    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> httpErr = null)
    {
        m_callback = cb;
        m_errorCallback = err;
        m_httpErrorCallback = httpErr;
        m_isInitialized = true;
        m_url = null;
        m_isVisible = false;
    }

    public void LoadURL(string url)
    {
        // As the plugin does, an empty URL or a view that was never set up loads nothing.
        if (!m_isInitialized || string.IsNullOrEmpty(url))
        {
            return;
        }
        m_url = url;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        m_marginLeft = left;
        m_marginTop = top;
        m_marginRight = right;
        m_marginBottom = bottom;
    }

    public void SetVisibility(bool v)
    {
        if (!m_isInitialized)
        {
            return;
        }
        m_isVisible = v;
    }

    /// <summary>Clears the page shown, keeping the view.</summary>
    public void ClearView()
    {
        m_url = null;
    }

    /// <summary>Closes the view; Init must be called again before it loads anything.</summary>
    public void CloseView()
    {
        m_url = null;
        m_isVisible = false;
        m_isInitialized = false;
        m_callback = null;
        m_errorCallback = null;
        m_httpErrorCallback = null;
    }
}
