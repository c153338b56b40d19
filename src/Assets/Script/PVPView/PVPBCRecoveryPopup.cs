/*
 * Confirmation popup for buying a refill of the battle cost. Start wires the buy and cancel
 * buttons, fills the item name, count, price and icon from PvPView.resPVPBase.purchase, picks a
 * currency caption and locks the menu buttons. When WWWDef.IsVMPaymentOnBuyItem is set, it also
 * fetches the owned balance in a coroutine. Either button plays the PopupOut animation and records
 * the choice in isBuy, which CallBackPopupOut reads to either mark PvPView as done or send it
 * back. Child UI parts are found lazily by path under this transform and cached in their backing
 * fields.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Audio;
using UnityEngine.UI;
using Quarotor.Foundation;

/// <summary>
/// 戦競コスト購入確認ポップアップ
/// </summary>
public class PVPBCRecoveryPopup : BasePopup {

    #region プロパティ群
    /// <summary>
    /// PVPView
    /// </summary>
    private PVPView pvpView;
    /// <summary>
    /// PVPView
    /// </summary>
    public PVPView PvPView
    {
        get
        {
            // Searched once by the MainCamera tag, then reused from pvpView; the tagged object
            // must carry a PVPView component for the callbacks below to work.
            if (pvpView == null)
            {
                pvpView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>();
            }
            return pvpView;
        }
    }
    /// <summary>
    /// アイテム名 Txt
    /// </summary>
    private Text txtItemName;
    /// <summary>
    /// アイテム名 Txt
    /// </summary>
    public Text TxtItemName
    {
        get
        {
            if (txtItemName == null)
            {
                // Each of these lookups needs the named child under this popup; if FindChild finds
                // nothing, the following GetComponent call throws.
                txtItemName = transform.FindChild("txtItemName").GetComponent<Text>();
            }
            return txtItemName;
        }
    }
    /// <summary>
    /// アイテム情報 Txt
    /// </summary>
    private Text txtItemInfo;
    /// <summary>
    /// アイテム情報 Txt
    /// </summary>
    public Text TxtItemInfo
    {
        get
        {
            if (txtItemInfo == null)
            {
                txtItemInfo = transform.FindChild("txtItemInfo").GetComponent<Text>();
            }
            return txtItemInfo;
        }
    }
    /// <summary>
    /// アイテム個数 Txt
    /// </summary>
    private Text txtItemNum;
    /// <summary>
    /// アイテム個数 Txt
    /// </summary>
    public Text TxtItemNum
    {
        get
        {
            if (txtItemNum == null)
            {
                txtItemNum = transform.FindChild("txtItemNum").GetComponent<Text>();
            }
            return txtItemNum;
        }
    }
    /// <summary>
    /// アイテム料金 Txt
    /// </summary>
    private Text txtItemPrice;
    /// <summary>
    /// アイテム料金 Txt
    /// </summary>
    public Text TxtItemPrice
    {
        get
        {
            if (txtItemPrice == null)
            {
                txtItemPrice = transform.FindChild("txtItemPrice").GetComponent<Text>();
            }
            return txtItemPrice;
        }
    }
    /// <summary>
    /// アイテム画像
    /// </summary>
    private Image imgItemIcon;
    /// <summary>
    /// アイテム画像
    /// </summary>
    public Image ImgItemIcon
    {
        get
        {
            if (imgItemIcon == null)
            {
                // The icon Image sits one level deeper, on imgIcon inside imgItemIcon, not on
                // imgItemIcon itself.
                imgItemIcon = transform.FindChild("imgItemIcon/imgIcon").GetComponent<Image>();
            }
            return imgItemIcon;
        }
    }
    /// <summary>
    /// 購入ボタン
    /// </summary>
    private UGUIMenuButton refBuyButton;
    /// <summary>
    /// 購入ボタン
    /// </summary>
    public UGUIMenuButton BuyButton
    {
        get
        {
            if (refBuyButton == null)
            {
                refBuyButton = transform.FindChild("popupBuyBtn").GetComponent<UGUIMenuButton>();
            }
            return refBuyButton;
        }
    }
    /// <summary>
    /// キャンセルボタン
    /// </summary>
    private UGUIMenuButton refCancelBtn;
    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public UGUIMenuButton CancelBtn
    {
        get
        {
            if (refCancelBtn == null)
            {
                refCancelBtn = transform.FindChild("popupCancelBtn")
                    .GetComponent<UGUIMenuButton>();
            }
            return refCancelBtn;
        }
    }
    /// <summary>
    /// My Animator
    /// </summary>
    private Animator refMyAnimator;
    /// <summary>
    /// My Animator
    /// </summary>
    public Animator MyAnimator
	{
		get
		{
			if(refMyAnimator == null)
			{
				refMyAnimator = GetComponent<Animator>();
			}
			return refMyAnimator;
		}
	}
    private Text refCaptionPrice;
    /// <summary>
    /// 料金の表示テキスト
    /// </summary>
    public Text CaptionPriceTxt
    {
        get
        {
            if (refCaptionPrice == null)
            {
                // The currency caption is a child also called txtItemNum, but under CaptionPrice,
                // so it is a different object from the one TxtItemNum returns.
                refCaptionPrice = transform.FindChild("CaptionPrice/txtItemNum").GetComponent<Text>();
            }
            return refCaptionPrice;
        }
    }
    private Image refImageMixiPointIcon;
    /// <summary>
    /// mixi連携で表示するmixiポイントアイコン
    /// </summary>
    public Image ImageMixiPointIcon
    {
        get
        {
            if (refImageMixiPointIcon == null)
            {
                refImageMixiPointIcon = transform.FindChild("imgMixiPointIcon").GetComponent<Image>();
            }
            return refImageMixiPointIcon;
        }
    }
    private Text lblVMOwn;
    /// <summary>
    /// 所有VMを表示するラベル
    /// </summary>
    public Text LabelVMOwn
    {
        get
        {
            if (lblVMOwn == null)
            {
                // WaitRequestCurrentVM activates this label's parent, DispOwnVM, so lblCoin must
                // stay directly under that object.
                lblVMOwn = transform.FindChild("DispOwnVM/lblCoin").GetComponent<Text>();
            }
            return lblVMOwn;
        }
    }
    /// <summary>
    /// プラットフォーム毎の表示を切り替えたい場合に使用
    /// </summary>
    public WWWDef.MarketType TargetMarket
    {
        get
        {
            // Returns a fixed value, so the caption switch in Start takes the QooApp case and the
            // Mixi icon branch runs only if this returns Mixi.
            return WWWDef.MarketType.QooApp;
        }
    }
    #endregion

    #region 定数
    /// <summary>
	/// 閉じるアニメ ID
	/// </summary>
	private readonly int HashIDPopupOut = Animator.StringToHash("PopupOut");
    #endregion

    /// <summary>
    /// 戦競アイテム購入数
    /// </summary>
    private int num;

    /// <summary>
    /// 決定を押したかどうか
    /// </summary>
    private bool isBuy;

    void Start()
    {
        // Handlers are assigned rather than added, replacing any onClick already set on these
        // buttons.
        BuyButton.onClick = OnClickBuy;
        CancelBtn.onClick = OnClickCancel;

        // All four texts come from resPVPBase.purchase, which PvPView must have filled before this
        // popup starts; num and price are shown as plain integers.
        TxtItemName.text = PvPView.resPVPBase.purchase.name;
        TxtItemInfo.text = "戦競コストを最大まで回復させます。";
        TxtItemNum.text = PvPView.resPVPBase.purchase.num.ToString();
        TxtItemPrice.text = PvPView.resPVPBase.purchase.price.ToString();
        ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite((int)SHPDef.DetailIcon.AddBP);
        // Picks the currency word shown beside the price; None, Rakuten and any unlisted market
        // share the generic caption.
        switch (TargetMarket)
        {
            case WWWDef.MarketType.Yabage:
                CaptionPriceTxt.text = "モバコイン";
                break;
            case WWWDef.MarketType.Nijiyome:
                CaptionPriceTxt.text = "コイン";
                break;
            case WWWDef.MarketType.Mixi:
                CaptionPriceTxt.text = "mixiポイント";
                break;
            case WWWDef.MarketType.Gesoten:
                CaptionPriceTxt.text = "ゲソコイン";
                break;
            case WWWDef.MarketType.GameCity:
                CaptionPriceTxt.text = "GCコイン";
                break;
            case WWWDef.MarketType.Hangame:
                CaptionPriceTxt.text = "ハンコイン";
                break;
            case WWWDef.MarketType.QooApp:
                CaptionPriceTxt.text = "陸貨";
                break;
            case WWWDef.MarketType.None:
            case WWWDef.MarketType.Rakuten:
            default:
                CaptionPriceTxt.text = "金 額";
                break;
        }
        // For Mixi the price also gets a pt suffix, e.g. a price of 300 is shown as 300pt.
        if (TargetMarket == WWWDef.MarketType.Mixi)
        {       // mixi連携ならmixiポイントアイコン表示
            ImageMixiPointIcon.gameObject.SetActive(true);
            TxtItemPrice.text += "pt";
        }

        // The menu buttons stay locked for the popup's whole life; CallBackPopupOut is the only
        // place in this class that unlocks them.
        MainFunction.Instance.LockMenuBtn (true);
        if(WWWDef.IsVMPaymentOnBuyItem)
        {
            // The balance is fetched asynchronously, so the popup is already on screen while the
            // request runs.
            StartCoroutine(WaitRequestCurrentVM());
        }
    }

    /// <summary>
    /// 購入ボタンを押した時
    /// </summary>
    private void OnClickBuy (ClickableObj sender)
    {
        // Buy and cancel play the same closing animation; only isBuy differs, and CallBackPopupOut
        // reads it once PopupOut calls back.
        MyAnimator.Play(HashIDPopupOut);
        isBuy = true;
    }

    /// <summary>
    /// 戻るボタンを押した時
    /// </summary>
    private void OnClickCancel(ClickableObj sender)
    {
        MyAnimator.Play(HashIDPopupOut);
        isBuy = false;
    }

    /// <summary>
    /// コールバック PopupIn
    /// </summary>
    public void CallBackPopupIn ()
    {

    }

    /// <summary>
    /// コールバック PopupOut
    /// </summary>
    public void CallBackPopupOut ()
    {
        // Unlock first so the menu buttons work again whichever branch follows.
        MainFunction.Instance.LockMenuBtn (false);
        if (isBuy)
        {
            // On buy, the view is not sent back; only its state is set to PVP_VIEW_STAT_DONE. On
            // cancel, DoBackView returns to the previous screen.
            PvPView.pvpstate = PVPDef.PVP_VIEW_STAT_DONE;
        }
        else
        {
            PvPView.DoBackView();
        }
    }

    /// <summary>
    /// お金を持っているか通信して調べる
    /// </summary>
    /// <returns>いくら持っているか</returns>
    private IEnumerator WaitRequestCurrentVM ()
    {
        // The load panel and click lock cover the whole request and are removed at the end
        // whatever the result.
        loadPanel.ShowUp (0f);
        LockClick ();
        netManager.PostRequest (WWWDef.APIType.VMInfo, null);
        // Polls once per frame until the network manager leaves the Connecting state.
        while (netManager.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }
        // Only Success changes the UI; on TimeOut, SurverError or any other result the
        // owned-balance display is left as it was and no message is shown here.
        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                VMOwnRes vmResponse = JsonUtil.Deserialize<VMOwnRes> (netManager.GetReponsJSON());
                // Activates the parent so the balance appears only after a successful reply, e.g.
                // a vm_now of 1200 shows as 1200.
                LabelVMOwn.transform.parent.gameObject.SetActive(true);
                LabelVMOwn.text = vmResponse.vm_now.ToString ();
                break;
            case WWWDef.Result.TimeOut:
                break;
            case WWWDef.Result.SurverError:
                break;
        }
        UnlockClick ();
        loadPanel.Hide (0f);
    }
}
