/*
 * Popup that shows an embedded web view fitted to the screen area between two anchor transforms,
 * and loads URL each time it opens. The close button, or the back button while the popup has focus
 * and input defence is off, closes the web view and then the panel.
 */
using UnityEngine;

public class PanelPopupWebView : UIPopupPanel
{
    public GameObject btnClose;
    public WebViewObject webView;

    public Transform[] transPos;

    private string URL;
    private string moreInfoURL;
    // Use this for initialization
    protected override void OnIn(bool isFirstCall)
    {
        if (isFirstCall)
        {
            UIEventListener.Get(btnClose).onClick = OnClickFunction;
        }

        webView.Init(null, null, null);
        webView.ClearView();
        Play();

    }

    private void Play()
    {
        PrefabManager.Instance.UI2DCamera.orthographic = true;

        // transPos[0] is the top-left corner and transPos[1] the bottom-right; margins count from
        // each screen edge, so the top margin is Screen.height minus the screen y, e.g. 1080 minus
        // 900 gives 180.
        Vector3 startpos = PrefabManager.Instance.UI2DCamera.WorldToScreenPoint(transPos[0].position);
        Vector3 endpos = PrefabManager.Instance.UI2DCamera.WorldToScreenPoint(transPos[1].position);

        webView.SetMargins(
            (int)startpos.x,
            (int)(Screen.height - startpos.y),
            (int)(Screen.width - endpos.x),
            (int) endpos.y
        );

        webView.LoadURL(URL);
        webView.SetVisibility(true);
    }

    protected override void OnOut()
    {
    }

    private void OnClickFunction(GameObject go)
    {
        if(go == btnClose)
        {
            webView.CloseView();
            Out();
        }
    }

    protected override void OnUpdate()
    {
        if(UIPopupPanelManager.IsActiveInputDefence == false &&
            InputHelper.IsPressedBackButton &&
            IsFocus)
        {
            webView.CloseView();
            Out();
        }
    }
}
