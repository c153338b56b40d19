/*
 * At Start, adds a WebViewObject to the popup's webViewObj child, sets its margins to the screen
 * size and loads the notice page. Hide only makes the view invisible.
 */
using UnityEngine;

// お知らせポップアップ: お知らせのページをWebViewで表示する
public class PopupNoticeView : MonoBehaviour
{
    private const string NoticeURL = "https://help.example/notice/notice.html";
    private const float MarginWidth = 140.0f;	// 左右のマージンのサイズ
    private const float MarginTop = 120.0f;  	// 上のマージンのサイズ
    private const float MarginBottom = 120.0f;	// 下のマージンのサイズ
    WebViewObject webViewObject;

    void Start()
    {
        GameObject goWebView = transform.Find("popup/webViewObj").gameObject;
        if (goWebView)
        {
            webViewObject = (WebViewObject)goWebView.AddComponent(typeof(WebViewObject));
            webViewObject.Init();
            AdjustSize();
            webViewObject.SetVisibility(true);
            webViewObject.LoadURL(NoticeURL);
        }
    }

    public void Hide()
    {
        webViewObject.SetVisibility(false);
    }

    // 画面の大きさに合わせてWebViewのマージンを決める
    void AdjustSize()
    {
        float _adjustedScale = 1.0f;
        // Half the gap between the camera's pixel rect edge and the screen edge; this is added to
        // each margin.
        float _balanceWidth = (Screen.width - Camera.main.pixelRect.xMax) / 2.0f;
        float _balanceHeight = (Screen.height - Camera.main.pixelRect.yMax) / 2.0f;
        // The width a 1280:720 shape would need at the current height; e.g. at 1920x1080 it is
        // 1080 * 1280 / 720 = 1920.
        float _supposeMaxWidth = Screen.height * 1280.0f / 720.0f;
        // A screen narrower than that shape is scaled by width so that the margins still fit
        // across it.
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

        // Left, top, right and bottom margins. At 1920x1080 with the camera filling the screen,
        // scale is 1.5, so the sides get 210 and the top and bottom get 180.
        webViewObject.SetMargins(
            (int)(_adjustedScale * (MarginWidth + _balanceWidth)),
            (int)(_adjustedScale * (MarginTop + _balanceHeight)),
            (int)(_adjustedScale * (MarginWidth + _balanceWidth)),
            (int)(_adjustedScale * (MarginBottom + _balanceHeight))
        );
    }
}
