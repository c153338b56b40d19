/*
 * Fills one row of the shop list from a product (SHPItem), an owned item (SHPOwnItem) or the first
 * detail of a bought product, and clears and hides the row when there is nothing to show. Product
 * rows are clickable unless flg is 0, and owned rows are left disabled. Each fill stores an id in
 * selectedItemID. ActionDone hands that id to the ShopListDisp found under Canvas/ShopViewPanel,
 * so a row must be filled before it is clicked; after Clear the id is -1.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using static Quarotor.Common.Network.WWWDef;

// 商店画面ロウボタン
public class SHPRowButton : UGUIMenuButton
{
    public enum ButtonState {
        Enable,
        Unable
    }
    
    private enum Purchasable
    {
        Unable, // 購入不可
        Enable,  // 購入可能
    }

    // 商品一覧パネル制御クラス
    private ShopListDisp panel;
    /// <summary>
    /// Looked up by path on first use and cached in panel, so the scene must contain
    /// Canvas/ShopViewPanel with a ShopListDisp by the time the first row action runs.
    /// </summary>
    private ShopListDisp Panel
    {
        get
        {
            return panel ??
                   (panel = GameObject.Find("Canvas/ShopViewPanel").GetComponent<ShopListDisp>());
        }
    }

    // 画像サンプル用
    [SerializeField]
    List<Sprite> iconSample;

    public Image imgItem;			// アイコン画像					テクスチャジェネレータ管理
	public Text txtItemName;		// アイテム名					テクスチャジェネレータ管理
	public Text txtItemKindName;	// アイテム分類(資源 等)		テクスチャジェネレータ管理
	public Text txtItemInfo;		// 商品効果説明説明				テクスチャジェネレータ管理
	public Text txtItemPrice;		// 値段							テクスチャジェネレータ管理
	public Text txtItemLimit;		// 購入限界制限数				テクスチャジェネレータ管理
	public Text txtItemNowMax;		// 現在の購入数					テクスチャジェネレータ管理
	public GameObject goBtn;		// テクスチャ付きボタン			マテリアル実装

    [SerializeField]
    public Image imgMixiPointIcon;

    /// <summary>
    /// Set only by SetValue(SHPItem): Unable when flg is 0, Enable otherwise.
    /// </summary>
    public ButtonState state;       // 状態(購入不可能/可能)

    // Buy or Equip API 結果判定用参照ShopItem
    public int selectedItemID = 0;
	
	/// <summary>
	/// A null item clears and hides the row. Otherwise the kind label comes from
	/// GetNewKindName(dtl_kind), so dtl_kind must be one of that method's keys or the lookup
	/// throws.
	/// </summary>
	public void SetValue(SHPItem item)
	{
		if (item == null) {
            Clear();
            return;
        }
        DebugEx.Log(item.no.ToString());

        imgItem.sprite = SHPResourceManager.Instance.GetDicIcon( CommonRes.GetShopIconBundlePath( item ) );

        txtItemName.text = item.name;
        txtItemKindName.text = SHPUtil.GetNewKindName(item.dtl_kind);
        txtItemInfo.text = item.info;
        // N0 adds group separators and drops decimals, e.g. price 12345 becomes 12,345 in a
        // culture that uses commas.
        txtItemPrice.text = item.price.ToString("N0");

        // The market type is fixed on this line, so only its own case runs and the price gets
        // TxtUnitQap appended; the other branches are not reached.
        MarketType marketType = MarketType.QooApp;
        switch( marketType )
        {
            case MarketType.Yabage:
                txtItemPrice.text += SHPUtil.TxtUnitYm;
                break;
            case MarketType.Rakuten:
                txtItemPrice.text += SHPUtil.TxtUnitRktn;
                break;
            case MarketType.Nijiyome:
                txtItemPrice.text += SHPUtil.TxtUnitNiji;
                break;
            case MarketType.Mixi:
                imgMixiPointIcon.gameObject.SetActive(true);
                txtItemPrice.text = "  " + item.price.ToString("N0");
                txtItemPrice.text += "pt";
                break;
            case MarketType.Gesoten:
                txtItemPrice.text += SHPUtil.TxtUnitGstn;
                break;
            case MarketType.GameCity:
                txtItemPrice.text += SHPUtil.TxtUnitGcity;
                break;
            case MarketType.Hangame:
                txtItemPrice.text += SHPUtil.TxtUnitHang;
                break;
            case MarketType.QooApp:
                txtItemPrice.text += SHPUtil.TxtUnitQap;
                break;
        }

        selectedItemID = item.idx;

        goBtn.SetActive(false);

        // Enabled first; the flg branch below then sets the final value together with the colours
        // and state.
        IsEnable = true;
        this.gameObject.SetActive(true);

		// フラグが0だとボタンを無効に、色を灰色に変更
		if (item.flg == 0) {
			IsEnable = false;

            imgItem.color = Color.gray;
            txtItemKindName.color = Color.gray;

			goBtn.SetActive (false);

			state = ButtonState.Unable;
		} else {
			IsEnable = true;

            imgItem.color = Color.white;
            txtItemKindName.color = Color.white;

			goBtn.SetActive (false);

			state = ButtonState.Enable;
		}

        Image selfImage = this.GetComponent<Image>();
        // Both the row image and its imgOverlay child get the product background. Find returns
        // null when the child is missing, so the row must have a child named imgOverlay.
        selfImage.sprite = Resources.Load<Sprite>(SHPUtil.ProductPanelImagePath);

        Image childImage = this.transform.Find("imgOverlay").GetComponent<Image>();
        childImage.sprite = Resources.Load<Sprite>(SHPUtil.ProductPanelImagePath);

        // 購入制限数
        if ( item.max <= 0 )
		{
			// A max of 0 or less means no limit, so the counter text is blanked.
			txtItemLimit.text = SHPUtil.TxtPurchaseNoLimit;
			txtItemNowMax.text = null;
		}
		else
		{
            // The label comes from GetPurchaseUnitNum, which changes the wording for goods numbers
            // 3003 and 3004.
            txtItemLimit.text = SHPUtil.GetPurchaseUnitNum( item.no );
            // Example: now 3 and max 5 show 3/5 in dark grey; now 5 and max 5 turn the counter
            // red.
            txtItemNowMax.text = item.now + "/" + item.max;

            // 値が一杯の時は文字色変更
            if ( item.now >= item.max )
            {
                txtItemNowMax.color = Color.red;
            }
            else
            {
                txtItemNowMax.color = new Color32(50, 50, 50, 255);
            }
		}
	}

    /// <summary>
    /// Shows an owned item: the price slot holds a count label followed by own_num, the row is left
    /// disabled and its button image gets defaultColor.
    /// </summary>
    public void SetValue( SHPOwnItem own )
    {
        // なにも値がない時は無視
        if ( own == null )
        {
            Clear();
            return;
        }

        DebugEx.Log(CommonRes.GetItemIconsBundlePath(own.kind, own.id));
        // The icon path depends on both kind and id; the two logs around this line print that same
        // path.
        imgItem.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetItemIconsBundlePath(own.kind, own.id));
        DebugEx.Log(own.kind + ", " + own.id + " : " + CommonRes.GetItemIconsBundlePath(own.kind, own.id));


        txtItemName.text = own.name;
        txtItemKindName.text = SHPUtil.GetNewKindName(own.kind);
        txtItemInfo.text = own.content;
        txtItemPrice.text = "個数: " + own.own_num.ToString();
        // The id here is own.idx.
        selectedItemID = own.idx;

        goBtn.SetActive(false);

        // Hidden here so that a row reused after a product fill does not keep the point icon.
        imgMixiPointIcon.gameObject.SetActive(false);

        IsEnable = false;
        ButtonImage.color = defaultColor;
        this.gameObject.SetActive(true);

        imgItem.color = Color.white;
        txtItemKindName.color = Color.white;

        Image selfImage = this.GetComponent<Image>();
        // Owned rows use ItemPanelImagePath instead of the product background.
        selfImage.sprite = Resources.Load<Sprite>(SHPUtil.ItemPanelImagePath);

        Image childImage = this.transform.Find("imgOverlay").GetComponent<Image>();
        childImage.sprite = Resources.Load<Sprite>(SHPUtil.ItemPanelImagePath);

        // 所持品には関係ないので、制限数は空にする
        txtItemLimit.text = string.Empty;
        txtItemNowMax.text = string.Empty;
    }

    // 購入画面アイテム表示
    public void SetItemDoneValue( SHPItem item )
    {
        // item and item.detail must be non-null with at least one element; only a null first
        // element falls back to Clear.
        SHPItemDetail detail = item.detail[0];
        if ( detail == null )
        {
            Clear();
            return;
        }

        imgItem.sprite = SHPResourceManager.Instance.GetDicIcon( CommonRes.GetShopIconBundlePath( item ) );

        txtItemName.text = item.name;
        txtItemKindName.text = SHPUtil.GetNewKindName(item.dtl_kind);
        txtItemInfo.text = item.info;
        txtItemPrice.text = "個数: " + item.detail[0].num;

        // Unlike the other fills, the id comes from the first detail's idx, not from the item.
        selectedItemID = detail.idx;

        isEnable = false;
        // Color is a struct, so the overlay colour is copied, its alpha set to 0 and assigned
        // back, leaving the overlay fully transparent.
        overlayColor = OverlaySprite.color;
        overlayColor.a = 0;
        OverlaySprite.color = overlayColor;


        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the icon and every text, sets selectedItemID to -1, hides the point icon and
    /// deactivates the row; both SetValue overloads call it for null input.
    /// </summary>
    public void Clear()
	{
		imgItem.sprite = null;
		txtItemName.text = null;
		txtItemKindName.text = null;
		txtItemInfo.text = null;
		txtItemPrice.text = null;
		txtItemLimit.text = null;
		txtItemNowMax.text = null;

        selectedItemID = -1;

        imgMixiPointIcon.gameObject.SetActive(false);

        IsEnable = false;
        this.gameObject.SetActive(false);
	}


    // 押されたとき処理
    protected override void OnClickUp()
    {
        // The lock is set before base.OnClickUp runs.
        SetIsLockClickableObj(true);

        base.OnClickUp();
    }

    // 選択された商品をパネルへ通知
    protected override void ActionDone()
    {
        // Passes the id from the most recent fill, or -1 after Clear.
        Panel.ActionSelBtn(TYPE.ROWBTN, selectedItemID);

        Panel.DBGPageInfo();

        // base.Prepare and then base.OnPointerEnter run only after the panel has handled the
        // selection.
        base.Prepare();
        base.OnPointerEnter();
    }

}
