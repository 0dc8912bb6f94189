/*
 * Opens a web page in a native web view laid over the screen. Initialize creates and loads the
 * view, OnOpenAnimationFinish makes it visible once the dialog has animated in, and
 * OnClickCloseButton hides and destroys it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class WebViewDialog : Dialog
{
    private WebViewObject webView;

    /// <summary>
    /// Shared callback that ignores every message from the page.
    /// </summary>
    private static Action<string> noop = msg => { };

    private void Start()
    {
    }

    public void Initialize(string url)
    {
        webView = CreateWebView(url);
    }

    private WebViewObject CreateWebView(string url)
    {
        WebViewObject webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        webViewObject.Init(noop, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");
        string parameter = "?apv=5&osType=" + AppDef.GetOsType();
        webViewObject.LoadURL(url + parameter);
        // Margins are screen fractions in pixels: on a 1080 by 1920 screen that gives 162 left and
        // right, 288 top and 384 bottom.
        int margin_left = (int)(Screen.width * 0.15f);
        int margin_top = (int)(Screen.height * 0.15f);
        int margin_bottom = (int)(Screen.height * 0.20f);
        webViewObject.SetMargins(margin_left, margin_top, margin_left, margin_bottom);
        return webViewObject;
    }

    public override void OnOpenAnimationFinish()
    {
        base.OnOpenAnimationFinish();

        webView.SetVisibility(true);
    }

    public void OnClickCloseButton()
    {
        CloseDialog();

        webView.SetVisibility(false);
        // The view sits on its own root GameObject, so it has to be destroyed here and does not go
        // away with the dialog.
        Destroy(webView.gameObject);
    }
}
