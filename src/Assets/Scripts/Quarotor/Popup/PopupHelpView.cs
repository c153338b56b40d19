/*
 * Shows a help page in a WebViewObject component that Start adds to the popup/webViewObj child.
 * Start sizes the margins to the screen, makes the view visible and loads the page. Show and Hide
 * then toggle visibility, and Show reloads the page with unscaled margins. Show and Hide rely on
 * Start having set webViewObject.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class PopupHelpView : MonoBehaviour
{
    private const string HelpURL = "https://help.example/help/help.html";
    private const float MarginWidth = 140.0f;	// 左右のマージンのサイズ (フルスクリーンサイズと640x960448表示の差を考えて少し広めに)
    private const float MarginTop = 120.0f;  	// 上のマージンのサイズ
    private const float MarginBottom = 120.0f;	// 下のマージンのサイズ
    WebViewObject webViewObject;

    private GameObject goWebView;
    void Start()
    {
        goWebView = transform.Find("popup/webViewObj").gameObject;
        if (goWebView)
        {
            webViewObject = (WebViewObject)goWebView.AddComponent(typeof(WebViewObject));
            webViewObject.Init();
            AdjustSize();
            webViewObject.SetVisibility(true);
            webViewObject.LoadURL(HelpURL);
        }
    }

    /// <summary>
    /// Unlike AdjustSize, these margins are the raw constants with no screen scaling or camera
    /// offset.
    /// </summary>
    public void Show()
    {
        webViewObject.SetMargins((int)MarginWidth, (int)MarginTop, (int)MarginWidth, (int)MarginBottom);
        webViewObject.SetVisibility(true);
        webViewObject.LoadURL(HelpURL);
    }

    public void Hide()
    {
        webViewObject.SetVisibility(false);
    }

    /// <summary>
    /// Scales margins from a 1280x720 reference. A screen narrower than 16:9 fits width, e.g.
    /// 1024x768 gives 768*1280/720 ≈ 1365 &gt; 1024, scale 0.8 and side margins of 112 plus the
    /// offset. Otherwise it fits height, e.g. 1920x1080 gives scale 1.5 and side margins of 210.
    /// </summary>
    void AdjustSize()
    {
        float _adjustedScale = 1.0f;
        // Half the gap between the screen's right or top edge and the camera's pixel rect; it is
        // added to each margin before scaling.
        float _balanceWidth = (Screen.width - Camera.main.pixelRect.xMax) / 2.0f;
        float _balanceHeight = (Screen.height - Camera.main.pixelRect.yMax) / 2.0f;
        float _supposeMaxWidth = Screen.height * 1280.0f / 720.0f;
        if (_supposeMaxWidth > Screen.width)
        {
            //高さに合わせず幅に合わせる
            _adjustedScale = Screen.width / 1280.0f;
        }
        else
        {
            //通常の高さに合わせる
            _adjustedScale = Screen.height / 720.0f;
        }

        webViewObject.SetMargins(
            (int)(_adjustedScale * (MarginWidth + _balanceWidth)),
            (int)(_adjustedScale * (MarginTop + _balanceHeight)),
            (int)(_adjustedScale * (MarginWidth + _balanceWidth)),
            (int)(_adjustedScale * (MarginBottom + _balanceHeight))
        );

    }
}
