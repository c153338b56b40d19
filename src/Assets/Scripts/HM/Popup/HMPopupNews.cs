/*
 * Shows one news item as a popup with an image loaded from an asset bundle. Show stores the
 * callback through the base class, then Init copies the NewsInfo fields and starts
 * WaitForLoadNewsImg. That coroutine builds the bundle path from the url plus a market suffix and
 * polls the bundle manager each frame, giving up after 30 seconds. If the item has a link, the
 * image becomes a button. Closing goes through NotifyExit: when IsCheck is set, it first posts the
 * item id to the HiddenNews API and waits for the reply, then plays the out animation. When that
 * animation ends, BattalionDissolveAnimationEnd passes the chosen action as an int to the stored
 * callback.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>
/// お知らせポップアップ
/// </summary>
public class HMPopupNews : BasePopup
{
	/// <summary>
    /// お知らせ画像格納先
    /// </summary>
    private const string BaseEventDir = "/Images/Event/";

    /// <summary>
    /// タイムアウト
    /// </summary>
    private const float TimeOutSeconds = 30f;

	/// <summary>
    /// 表示制御フラグ
    /// </summary>
    public enum CheckBoxType
    {
        /// <summary>
        /// 有効
        /// </summary>
        Active = 0,

        /// <summary>
        /// 無効
        /// </summary>
        Inactive = 1,
    }

    /// <summary>
    /// リクエスト用スキーマ
    /// </summary>
    public class JsonRequestNews
    {
        /// <summary>
        /// お知らせID
        /// </summary>
        public int nid;
    }
	
	/// <summary>
    /// アクション指定
    /// </summary>
    public enum NewsLink
    {
		/// <summary>
        /// なし
        /// </summary>
        None = 0,
		
		/// <summary>
        /// ショップ
        /// </summary>
        ToShop = 9,
    }

	/// <summary>
    /// Main MonoBehaviour参照
    /// </summary>
    private HomeView main;

    /// <summary>
    /// チェックボックス
    /// </summary>
    private HMCCheckBoxBtn checkBox;

	/// <summary>
    /// 閉じるボタン
    /// </summary>
    private HMEventNewsCloseBtn btnClose;

    /// <summary>
    /// お知らせID
    /// </summary>
    private int nid = -10000;

    /// <summary>
    /// Base asset name taken from NewsInfo; WaitForLoadNewsImg appends the market suffix to it.
    /// </summary>
    private string url;
    /// <summary>
    /// Action attached to the image; anything other than None makes the image clickable after it
    /// loads.
    /// </summary>
    private NewsLink newsLink;
    private UnityEngine.UI.Image imgPopup;
    private UGUIMenuButton btnImagePopup;
    private UnityEngine.UI.Text txtTitle;
    private string assetName;
    private string bundleName;
    /// <summary>
    /// Not set inside this class; when true, NotifyExit sends the HiddenNews request before
    /// closing.
    /// </summary>
    public bool IsCheck;
    /// <summary>
    /// Init resets this to None and only an image click changes it, so closing by any other path
    /// reports None (0) to the callback.
    /// </summary>
    private NewsLink selectedAction;

	#region Property
	
	/// <summary>
    /// MainMonoBehaviour 参照
    /// </summary>
    public HomeView Main
    {
        get
        {
            if (this.main == null)
            {
                // Looked up by scene object name on first access and cached afterwards.
                this.main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            
            return this.main;
        }
    }

	/// <summary>
    /// チェックボタン
    /// </summary>
    public HMCCheckBoxBtn CheckBox
    {
        get
        {
            if (this.checkBox == null)
            {
                // Found under the popup's own hierarchy on first access, then cached.
                this.checkBox = transform.Find("popup/btnCheckBox").GetComponent<HMCCheckBoxBtn>();
            }

            return this.checkBox;
        }
    }

	/// <summary>
    /// 閉じるボタン
    /// </summary>
    public HMEventNewsCloseBtn ButtonClose
    {
        get
        {
            if (this.btnClose == null)
            {
                this.btnClose = transform.Find("popup/btnClose").GetComponent<HMEventNewsCloseBtn>();
            }
            
            return this.btnClose;
        }
    }

	/// <summary>
    /// プラットフォーム別サフィックス
    /// </summary>
    private static readonly string[] PFSuffix =
    {
        string.Empty,
        "_rktn",
        "_ym",
        "_ios",
        "_njym",
        "_mixi",
        "_gstn",
        "_gc",
        "_hang",
        "_qap"
    };

    /// <summary>
    /// プラットフォームディレクトリ
    /// </summary>
    private static string PlatformPath
    {
        // The directory is always the QooApp market's, whatever platform runs the game.
        get { return WWWDef.ToMarketDir(WWWDef.MarketType.QooApp); }
    }

	#endregion

	#region abstract メソッド

	/// <summary>
    /// awake時の処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.imgPopup = transform.Find("popup/webViewObj").GetComponent<UnityEngine.UI.Image>();
        if (this.imgPopup != null)
        {
            this.btnImagePopup = this.imgPopup.gameObject.GetComponent<UGUIMenuButton>();
            if (this.btnImagePopup != null)
            {
                // The click handler is wired once here; the button stays disabled and its overlay
                // hidden until a linked image finishes loading.
                this.btnImagePopup.onClick = this.OnClickLinkAction;
                this.btnImagePopup.enabled = false;
                this.btnImagePopup.OverlaySprite.gameObject.SetActive(false);
            }
        }

        // txtTitle must be found here because Init writes the title into it, so Awake has to run
        // before Show.
        txtTitle = transform.Find("popup/txtCaption").GetComponent<UnityEngine.UI.Text>();
    }
	
	#endregion

    #region リクエストレスポンス送受信

	/// <summary>
    /// お知らせ更新フラグリクエスト送信
    /// </summary>
    private void RequestUpdateFlag()
    {
        var request = new JsonRequestNews();
        request.nid = this.nid;

        // Sends the id stored by Init; if Init never ran, the field keeps its initial -10000.
        this.netManager.PostRequest(WWWDef.APIType.HiddenNews, request);

        // The loading panel stays up until one of the response handlers hides it.
        this.loadPanel.ShowUp(0f);

        this.StartCoroutine(this.WaitForUpdateFlag());
    }
	
	/// <summary>
    /// お知らせフラグ更新データ待機
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator WaitForUpdateFlag()
    {
        // Polls the shared network manager once per frame until the request finishes.
        while (this.netManager.WWWState != WWWDef.WWWState.Finish)
        {
            yield return null;
        }

        // Only Success, TimeOut and SurverError are handled; any other result leaves the loading
        // panel up and the popup open.
        switch (this.netManager.Result)
        {
            case WWWDef.Result.Success:
                this.OnResponseUpdateFlag();
                break;

            case WWWDef.Result.TimeOut:
            case WWWDef.Result.SurverError:
                this.OnWWWError();
                break;
        }
    }
	
	/// <summary>
    /// お知らせフラグ更新データ入手時
    /// </summary>
    private void OnResponseUpdateFlag()
    {
        // A success and an error both end the same way, so the popup closes whatever the server
        // answered.
        this.loadPanel.Hide(0f);

        this.ExitAnimation();
    }
	
	/// <summary>
    /// お知らせフラグ更新通信エラー時
    /// </summary>
    private void OnWWWError()
    {
        this.loadPanel.Hide(0f);

        this.ExitAnimation();
    }

    #endregion

	#region 遷移向け処理

	/// <summary>
    /// ポップアップ終了通知
    /// </summary>
    public void NotifyExit(){
        if (this.IsCheck)
        {
            // お知らせフラグの更新
            this.RequestUpdateFlag();
        }
        else
        {
            this.ExitAnimation();
        }
    }

	/// <summary>
    /// ダイアログ終了
    /// </summary>
    public void ExitAnimation()
    {
        this.loadPanel.Hide(0f);
        // The checkbox is hidden before the out animation plays, so it is not shown while the
        // popup dissolves.
        this.CheckBox.gameObject.SetActive(false);
        this.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }

	/// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="callBack">遷移向けコールバック</param>
    /// <param name="info">表示情報</param>
    public void Show(NewsInfo info, PopupActCallBack callBack)
    {
        // The base class stores the callback before Init starts loading, so a later close can
        // always reach it.
        base.Show(callBack);
        this.Init(info);
    }

	/// <summary>
    /// モジュール初期化
    /// </summary>
    private void Init(NewsInfo info)
    {  
        // A null info leaves the title, id and image untouched and starts no load.
        if(info != null)    
        {
            this.nid = info.nid;
            this.url = info.url;
            // The int is cast without a check, so any value other than 0 counts as a link and
            // enables the image button.
            this.newsLink = (NewsLink) info.link;
            this.txtTitle.text = info.title;
            this.selectedAction = NewsLink.None;

            // Only type 1 hides the checkbox; any other value leaves its current state.
            if (info.type == (int)CheckBoxType.Inactive)
            {
                this.CheckBox.gameObject.SetActive(false);
            }

            // The close button stays disabled until the image loads or the load times out.
            this.ButtonClose.IsEnable = false;

            this.StartCoroutine(this.WaitForLoadNewsImg());
        }
    }

	/// <summary>
    /// 破片アニメーション終了時
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        if (this.PopUpActCallBack != null)
        {
            // The callback gets 0 for no action or 9 for the shop link.
            PopUpActCallBack((int) this.selectedAction);
        }
    }

	/// <summary>
    /// お知らせ画像待機
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator WaitForLoadNewsImg()
    {
        float timeoutCounter = 0f;
        var bundles = new System.Collections.Generic.List<string>();
        // Example: url "n1" with suffix "_x" gives asset "n1_x" and bundle "/Images/Event/" +
        // PlatformPath + "News/n1_x".
        this.assetName
            = this.url
              + GetPFSuffix(WWWDef.MarketType.QooApp);
        this.bundleName
            = BaseEventDir
              + PlatformPath
              + "News/" + this.assetName;
        bundles.Add(this.bundleName);

        this.loadPanel.ShowUp(0f);
        this.ButtonClose.IsEnable = false;

        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // This is a do-while, so at least one frame passes before the load state is first checked.
        do
        {
            // Frame times add up toward the 30-second limit; at 60 fps that is about 1800 frames.
            timeoutCounter += Time.deltaTime;
            if(timeoutCounter >= TimeOutSeconds)
            {
                // On timeout the popup stays open with no image, and the close button is enabled
                // again so the user can still leave.
                timeoutCounter = 0f;

                this.loadPanel.Hide(0f);
                this.ButtonClose.IsEnable = true;

                bundleManager.ReleaseLoaderList();
                yield break;
            }

            yield return null;

        } while (bundleManager.UpdateLoadState() != ABDef.LoadState.Success );

        // The sprite is taken from the loader keyed by bundleName, which must happen before
        // ReleaseLoaderList below.
        this.imgPopup.sprite = bundleManager.LoaderList[this.bundleName].GetAsset<Sprite>(this.assetName);
        this.imgPopup.gameObject.SetActive(true);

        if (this.newsLink != NewsLink.None)
        {
            // The overlay reuses the loaded sprite, and Prepare runs only after the button is
            // enabled.
            this.btnImagePopup.OverlaySprite.sprite = this.imgPopup.sprite;
            this.btnImagePopup.enabled = true;
            this.btnImagePopup.OverlaySprite.gameObject.SetActive(true);
            this.btnImagePopup.Prepare();
        }
        else
        {
            this.btnImagePopup.enabled = false;
            this.btnImagePopup.OverlaySprite.gameObject.SetActive(false);
        }

        // The loader list is released only once the sprite has been assigned.
        bundleManager.ReleaseLoaderList();
        this.ButtonClose.IsEnable = true;

        timeoutCounter = 0f;

        this.loadPanel.Hide(0f);
    }

    #endregion

	#region コールバック

	/// <summary>
    /// リンクアクションコールバック
    /// </summary>
    /// <param name="sender">ボタンオブジェクト</param>
    private void OnClickLinkAction(ClickableObj sender)
    {
        // The action is recorded before NotifyExit, so the IsCheck request still runs before the
        // animation.
        this.selectedAction = this.newsLink;
        this.NotifyExit();
    }

	#endregion

	#region private static メソッド

	/// <summary>
    /// プラットフォーム別サフィックス取得
    /// </summary>
    /// <param name="type">マーケット種別</param>
    /// <returns>プラットフォーム別サフィックス</returns>
    private static string GetPFSuffix(WWWDef.MarketType type)
    {
        // The array is indexed by the enum's numeric value, so its order must match MarketType; a
        // value past its end throws IndexOutOfRangeException.
        return PFSuffix[(int)type];
    }

	#endregion
}
