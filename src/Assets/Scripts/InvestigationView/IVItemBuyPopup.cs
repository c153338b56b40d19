/*
 * Runs a purchase dialog whose item data comes from the InvestigationView found on the MainCamera
 * object. Start fills the currency caption, icon and item text; SetItemInfo picks the fields from
 * wgMakeLineInfoData according to _ivstep and buyItemId. The plus and minus buttons step a count,
 * limited by LimitCount and the LimitPrice total, and ReloadButtonNumState keeps both buttons'
 * enabled state in line with it. Update polls the buttons every frame and reports cancel or buy
 * through ivstat. It also releases the menu lock that Start takes. When IsVMPaymentOnBuyItem is
 * set, a coroutine requests the current balance and shows it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class IVItemBuyPopup : BasePopup
{
    [SerializeField]
    private Sprite[] sprSample;

    /// <summary>
    /// Looked up once by name on the "MainCamera" object and then cached. Every item value this
    /// popup shows comes from this view's wgMakeLineInfoData.
    /// </summary>
    public InvestigationView _InvestigationView
    {
        get
        {
            if (refInvestigationView == null)
            {
                refInvestigationView = GameObject.Find("MainCamera").GetComponent<InvestigationView>();
            }
            return refInvestigationView;
        }
    }
    private InvestigationView refInvestigationView;
    /// <summary>
    /// Each UI property below finds its child by path on first use and caches the result. FindChild
    /// returns null for an unknown path, so renaming a child in the prefab breaks the matching
    /// property.
    /// </summary>
    public Text TxtItemName
    {
        get
        {
            if (txtItemName == null)
            {
                txtItemName = transform.FindChild("txtItemName").GetComponent<Text>();
            }
            return txtItemName;
        }
    }
    private Text txtItemName;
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
    private Text txtItemInfo;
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
    Text txtItemNum;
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
    Text txtItemPrice;
    public Image ImgItemIcon
    {
        get
        {
            if (imgItemIcon == null)
            {
                imgItemIcon = transform.FindChild("imgItemIcon/imgIcon").GetComponent<Image>();
            }
            return imgItemIcon;
        }
    }
    Image imgItemIcon;
    public UGUIMenuButton BtnNumPlus
    {
        get
        {
            if (btnNumPlus == null)
            {
                btnNumPlus = transform.FindChild("btnPlusNum").GetComponent<UGUIMenuButton>();
            }
            return btnNumPlus;
        }
    }
    UGUIMenuButton btnNumPlus;
    public UGUIMenuButton BtnNumMinus
    {
        get
        {
            if (btnNumMinus == null)
            {
                btnNumMinus = transform.FindChild("btnMinusNum").GetComponent<UGUIMenuButton>();
            }
            return btnNumMinus;
        }
    }
    UGUIMenuButton btnNumMinus;
    public IVPopupYesBtn LineBuyButton
    {
        get
        {
            if (refLineBuyButton == null)
            {
                refLineBuyButton = transform.FindChild("popupBuyBtn").GetComponent<IVPopupYesBtn>();
            }
            return refLineBuyButton;
        }
    }
    private IVPopupYesBtn refLineBuyButton;
    public IVPopupNoBtn CancelBtn
    {
        get
        {
            if (refCancelBtn == null)
            {
                refCancelBtn = transform.FindChild("popupCancelBtn").GetComponent<IVPopupNoBtn>();
            }
            return refCancelBtn;
        }
    }
    private IVPopupNoBtn refCancelBtn;

    public Text CaptionPriceTxt
    {
        get
        {
            if (refCaptionPrice == null)
            {
                // Uses the same child name, txtItemNum, as TxtItemNum, but the path goes under
                // CaptionPrice, so it is a different label.
                refCaptionPrice = transform.FindChild("CaptionPrice/txtItemNum").GetComponent<Text>();
            }
            return refCaptionPrice;
        }
    }
    private Text refCaptionPrice;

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
    private Image refImageMixiPointIcon;

    public Text LabelVMOwn
    {
        get
        {
            if (lblVMOwn == null)
            {
                lblVMOwn = transform.FindChild("DispOwnVM/lblCoin").GetComponent<Text>();
            }
            return lblVMOwn;
        }
    }
    private Text lblVMOwn;

    /// <summary>
    /// Upper count used together with LimitPrice. Only the default branch of SetItemInfo sets it,
    /// to 1.
    /// </summary>
    int LimitCount;
    /// <summary>
    /// Ceiling on the total (unitPrice * num), checked by ClickNumPlus and ReloadButtonNumState.
    /// </summary>
    int LimitPrice = 5000;
    /// <summary>
    /// Current count. Only the labels and the button state follow it; item.price keeps the unit
    /// price.
    /// </summary>
    int num;
    int unitPrice;

    SHPItem item = new SHPItem();

    /// <summary>
    /// Returns one fixed market, so the caption switch and the point-icon check in Start both
    /// depend on this value alone.
    /// </summary>
    public WWWDef.MarketType TargetMarket
    {
        get
        {
            return WWWDef.MarketType.QooApp;
        }
    }

    void Start()
    {
        item = new SHPItem();
        item.price = _InvestigationView.wgMakeLineInfoData.purchase.price;
        // The unit price is copied once here, so later count changes never alter item.price.
        unitPrice = item.price;
        item.name = _InvestigationView.wgMakeLineInfoData.purchase.name;
        item.info = "武器娘製造施設のライン数追加";


        // Picks the currency caption shown beside the price. Any market not listed gets the
        // generic label.
        switch (TargetMarket)
        {
            case WWWDef.MarketType.Yabage: CaptionPriceTxt.text = "モバコイン"; break;
            case WWWDef.MarketType.Nijiyome: CaptionPriceTxt.text = "コイン"; break;
            case WWWDef.MarketType.Mixi: CaptionPriceTxt.text = "mixiポイント"; break;
            case WWWDef.MarketType.Gesoten: CaptionPriceTxt.text = "ゲソコイン";break;
            case WWWDef.MarketType.GameCity: CaptionPriceTxt.text = "GCコイン";break;
            case WWWDef.MarketType.Hangame: CaptionPriceTxt.text = "ハンコイン";break;
            case WWWDef.MarketType.QooApp: CaptionPriceTxt.text = "陸貨";break;
            default: CaptionPriceTxt.text = "金額"; break;
        }

        // Must run before the point suffix is appended, because SetItemInfo overwrites
        // TxtItemPrice.text.
        SetItemInfo();

        if (TargetMarket == WWWDef.MarketType.Mixi)
        {
            ImageMixiPointIcon.gameObject.SetActive(true);
            TxtItemPrice.text += "pt";
        }

        // Default icon. The switch below replaces it for buyItemId 0 to 5, and any other id keeps
        // this one.
        ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(13);

        // Reads the backing field directly. It is already set, because _InvestigationView was used
        // earlier in Start.
        switch (refInvestigationView.buyItemId)
        {
            case 0:
                ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(13);
                break;
            case 1:
                ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(18);
                break;
            case 2:
                ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(15);
                break;
            case 3:
                ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(16);
                break;
            case 4:
                ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(19);
                break;
            case 5:
                ImgItemIcon.sprite = SHPUtil.GetDetailIconSprite(20);
                break;
        }
        // Locks the menu buttons while the popup is open. Update unlocks them on cancel or buy.
        MainFunction.Instance.LockMenuBtn(true);

        ReloadButtonNumState();

        // Without this flag, the balance row (LabelVMOwn's parent) is never activated by this
        // class.
        if (WWWDef.IsVMPaymentOnBuyItem)
        {
            StartCoroutine(WaitRequestCurrentVM());
        }
    }

    /// <summary>
    /// 所持量・値段を、ステップに応じて変更する
    /// </summary>
    public void SetItemInfo()
    {
        // Step 36 shows a shop item chosen by buyItemId. Every other step shows the line purchase
        // held in item.
        switch (_InvestigationView._ivstep)
        {
            case 36:
                string itemName = string.Empty;
                string itemInfo = string.Empty;
                int itemPrice = 0;
                int itemNum = 0;
                // buyItemId 1 maps to purchase_make[0], and ids 2 to 5 map to purchase_makesp[0]
                // to [3]. Any other id leaves the text empty and the price and count at 0.
                switch (_InvestigationView.buyItemId)
                {
                    case 1:
                        itemName = _InvestigationView.wgMakeLineInfoData.purchase_make[0].name;
                        itemInfo = _InvestigationView.wgMakeLineInfoData.purchase_make[0].info;
                        itemPrice = _InvestigationView.wgMakeLineInfoData.purchase_make[0].price;
                        itemNum = _InvestigationView.wgMakeLineInfoData.purchase_make[0].num;
                        break;
                    case 2:
                        itemName = _InvestigationView.wgMakeLineInfoData.purchase_makesp[0].name;
                        itemInfo = _InvestigationView.wgMakeLineInfoData.purchase_makesp[0].info;
                        itemPrice = _InvestigationView.wgMakeLineInfoData.purchase_makesp[0].price;
                        itemNum = _InvestigationView.wgMakeLineInfoData.purchase_makesp[0].num;
                        break;
                    case 3:
                        itemName = _InvestigationView.wgMakeLineInfoData.purchase_makesp[1].name;
                        itemInfo = _InvestigationView.wgMakeLineInfoData.purchase_makesp[1].info;
                        itemPrice = _InvestigationView.wgMakeLineInfoData.purchase_makesp[1].price;
                        itemNum = _InvestigationView.wgMakeLineInfoData.purchase_makesp[1].num;
                        break;
                    case 4:
                        itemName = _InvestigationView.wgMakeLineInfoData.purchase_makesp[2].name;
                        itemInfo = _InvestigationView.wgMakeLineInfoData.purchase_makesp[2].info;
                        itemPrice = _InvestigationView.wgMakeLineInfoData.purchase_makesp[2].price;
                        itemNum = _InvestigationView.wgMakeLineInfoData.purchase_makesp[2].num;
                        break;
                    case 5:
                        itemName = _InvestigationView.wgMakeLineInfoData.purchase_makesp[3].name;
                        itemInfo = _InvestigationView.wgMakeLineInfoData.purchase_makesp[3].info;
                        itemPrice = _InvestigationView.wgMakeLineInfoData.purchase_makesp[3].price;
                        itemNum = _InvestigationView.wgMakeLineInfoData.purchase_makesp[3].num;
                        break;
                }
                // Name and info use +=, so they are appended to whatever text the labels already
                // hold. Count and price replace their text.
                TxtItemName.text += itemName;
                // N0 formats with group separators for the current culture, for example 12000 as
                // "12,000".
                TxtItemPrice.text = itemPrice.ToString("N0");
                TxtItemInfo.text += itemInfo;
                TxtItemNum.text = itemNum.ToString() + "個";
                // This branch leaves num and LimitCount unchanged (0 at first), and the count
                // buttons then act on those values.
                break;

            default:
                // The count limit is 1 here. Because ReloadButtonNumState tests num != LimitCount,
                // a starting count of 1 leaves the plus button disabled.
                LimitCount = 1;
                TxtItemName.text += item.name;
                TxtItemInfo.text += item.info;
                // The starting count is the server's purchase.num, not a fixed 1.
                num = _InvestigationView.wgMakeLineInfoData.purchase.num;
                TxtItemNum.text = num.ToString() + "個";
                TxtItemPrice.text = item.price.ToString("N0");
                break;

        }

    }

    /// <summary>
    /// ボタンクリックでメソッドを呼び出す
    /// </summary>
    void Update()
    {
        // Cancel sets ivstat to 12 and buy sets it to 11; both release the menu lock. The plus and
        // minus branches return, so at most one count change happens per frame.
        if (CancelBtn.ClickAction())
        {
            _InvestigationView.ivstat = 12;
            MainFunction.Instance.LockMenuBtn(false);
        }
        if (LineBuyButton.ClickAction())
        {
            _InvestigationView.ivstat = 11;
            MainFunction.Instance.LockMenuBtn(false);
        }
        if (BtnNumPlus.ClickAction()){
            ClickNumPlus();
            return;
        }
        if (BtnNumMinus.ClickAction())
        {
            ClickNumMinus();
            return;
        }
    }

    void ClickNumPlus()
    {
        // Refuses only when both limits are reached. For example, with LimitCount 1 and unitPrice
        // 1000, steps are allowed up to num 5, where 5 * 1000 reaches 5000.
        if(num >= LimitCount && num*unitPrice >= LimitPrice){
            return;
        }
        num++;
        TxtItemNum.text = num.ToString() + "個";
        TxtItemPrice.text = (unitPrice * num).ToString("N0");
        ReloadButtonNumState();
    }
    void ClickNumMinus()
    {
        // Keeps the count at 1 or above.
        if (num <= 1)
        {
            return;
        }

        num--;
        TxtItemNum.text = num.ToString() + "個";
        TxtItemPrice.text = (unitPrice * num).ToString("N0");
        ReloadButtonNumState();
    }
    void ReloadButtonNumState(){
        // Minus is enabled for any count except 1. Plus needs num to differ from LimitCount and
        // the total to be below LimitPrice; for example, num 2, LimitCount 1 and unitPrice 1000
        // give 2000 < 5000, so plus is enabled.
        BtnNumMinus.IsEnable = (num != 1);
        BtnNumPlus.IsEnable = (num != LimitCount && (unitPrice * num) < LimitPrice);
    }

    /// <summary>
    /// 詳しくは課金時のIVModelを参照
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitRequestCurrentVM()
    {
        // The loading panel and the click lock cover the request, and both are released whatever
        // the result.
        loadPanel.ShowUp(0);
        LockClick();
        netManager.PostRequest(WWWDef.APIType.VMInfo, null);
        // Polls once per frame until the network manager leaves the Connecting state.
        while (netManager.WWWState == WWWDef.WWWState.Connecting)
        {
            yield return null;
        }
        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                VMOwnRes vmResponse = JsonUtil.Deserialize<VMOwnRes>(netManager.GetReponsJSON());
                // Only a successful response activates the balance row (the label's parent) and
                // fills it with vm_now. Time-out and server-error results leave the row as it was.
                LabelVMOwn.transform.parent.gameObject.SetActive(true);
                LabelVMOwn.text = vmResponse.vm_now.ToString();
                break;
            case WWWDef.Result.TimeOut:
                break;
            case WWWDef.Result.SurverError:
                break;
        }
        UnlockClick();
        loadPanel.Hide(0);
    }
}
