/*
 * Shows a purchase confirmation popup for the item currently selected in the shop list panel, and
 * reports the player's choice back to the shop view. Start fills in the caption, name,
 * description, merged contents, price and icon, then shows the unit and equipment detail buttons
 * that apply. When the payment mode needs it, it also fetches the owned balance. OK and Cancel
 * only record the choice and play the closing animation. FinishAnim then applies that recorded
 * choice to the shop view's state. The detail popups and the network request lock clicks, and the
 * matching close or unlock methods must release them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class SHPConfirmPopup : BasePopup
{
	private enum PopupAction
	{
		Cancel,
		OK,
	}
	
	[SerializeField] [Header("Price")]
	private Text txtCaptionPrice;
	
	[SerializeField]
	private Image imgMixiPointIcon;
	
	[SerializeField]
	private Text txtItemPrice;

	[SerializeField]
	private Text txtVMOwn;

	[SerializeField] [Header("Item")]
	private Text txtItemName;
	
	[SerializeField]
	private Text txtItemInfo;
	
	[SerializeField]
	private Text txtItemNum;
	
	[SerializeField]
	private Image imgItemIcon;
	
	[SerializeField]
	private ScrollRect scrItem;
	
	[SerializeField]
	private RectTransform captionNum;
	
	[SerializeField] [Header("Button")]
	private UGUIMenuButton btnOK;
	
	[SerializeField]
	private UGUIMenuButton btnCancel;
	
	[SerializeField]
	private UGUIMenuButton btnUnitDetail;
	
	[SerializeField]
	private UGUIMenuButton btnEquipDetail;
	
	private int buyCount;
	
	private int price;
	
	/// <summary>
	/// Defaults to Cancel, the first enum value, until OK or Cancel is clicked.
	/// </summary>
	private PopupAction action;

	private ShopView refShopView;
	
	private ShopListDisp panel;
	
	/// <summary>
	/// Looked up on the main camera on first use and cached afterwards.
	/// </summary>
	private ShopView ShopView
	{
		get
		{
			if(refShopView == null)
				refShopView = Camera.main.GetComponent<ShopView>();
			return refShopView;
		}
	}
	
	
	/// <summary>
	/// Found by its scene path on first use and cached; GetSelectedItem on this panel supplies the
	/// item for this popup and for both detail popups.
	/// </summary>
	private ShopListDisp Panel
	{
		get
		{
			if(panel == null)
				panel = GameObject.Find("Canvas/ShopViewPanel").GetComponent<ShopListDisp>();
			return panel;
		}
	}
	
	// Use this for initialization
	private void Start ()
	{			
		//PV送信
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
	
		// Must run before SetButtonState so the button handlers are wired before the detail
		// buttons are shown.
		GetComponentInsts();
		SHPItem selectItem = Panel.GetSelectedItem();
		if(selectItem == null) {
			DebugEx.Log("アイテム選択エラー");
			// Returning here leaves every field empty and skips the menu lock, so OnDestroy's
			// unlock has nothing to undo.
			return;
		}
		
		SetButtonState(selectItem);
		
		
		switch(WWWDef.NowMarket) {
			case WWWDef.MarketType.Yabage:
				txtCaptionPrice.text = "モバコイン";
				break;
			case WWWDef.MarketType.Nijiyome:
				txtCaptionPrice.text = "コイン";
				break;
			case WWWDef.MarketType.Mixi:
				txtCaptionPrice.text = "mixiポイント";
				imgMixiPointIcon.gameObject.SetActive(true);
				break;
			case WWWDef.MarketType.Gesoten:
				txtCaptionPrice.text = "ゲソコイン";
				break;
			case WWWDef.MarketType.GameCity:
				txtCaptionPrice.text = "GCコイン";
				break;
			case WWWDef.MarketType.Hangame:
				txtCaptionPrice.text = "ハンコイン";
				break;
			case WWWDef.MarketType.QooApp:
				txtCaptionPrice.text = "陸貨";
				break;
			default:
				txtCaptionPrice.text = "金 額";
				break;
		}
		
		txtItemName.text = selectItem.name;
		txtItemInfo.text = selectItem.info;
		
		// Grows the description rect to the text's preferred height so the scroll view can scroll
		// the full text.
		Vector2 size = txtItemInfo.rectTransform.sizeDelta;
		size.y = this.txtItemInfo.preferredHeight;
		txtItemInfo.rectTransform.sizeDelta = size;
		
		// After a 0.3 second delay, WaitStrReflection resets the scroll view to its top.
		StartCoroutine(WaitStrReflection());
		
		txtItemNum.text = GetStringItemInfo(selectItem);
		
		txtItemPrice.text = selectItem.price.ToString("N0");
		if(WWWDef.NowMarket == WWWDef.MarketType.Mixi) {
			txtItemPrice.text += "pt";
		}
		
		imgItemIcon.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetShopIconBundlePath(selectItem));
		
		// Cached so FinishAnim can compare it with the balance without the selected item.
		price = selectItem.price;
		
		if(WWWDef.IsVMPaymentOnBuyItem) {
			StartCoroutine(WaitRequestCurrentVM());
		}
		
		Panel.RefreshFontTexture();
		
		// Released again in OnDestroy.
		mainFunction.LockMenuBtn(true);
	}
	
	private void OnDestroy()
	{
		if(mainFunction != null) {
			mainFunction.LockMenuBtn(false);
		}
	}
	
	/// <summary>
	/// Sums the counts of details that share a name and writes one line per name, with no newline
	/// after the last line. For example, details A×2, A×3 and B×1 give "A 5個", a newline, then "B
	/// 1個".
	/// </summary>
	private string GetStringItemInfo(SHPItem item)
	{
		string info = string.Empty;
		Dictionary<string, int> dict = new Dictionary<string, int>();
		
		foreach(SHPItemDetail d in item.detail) {
			if(dict.ContainsKey(d.name)) {
				dict[d.name] += d.num;
			} else {
				dict.Add(d.name,d.num);
			}
		}
		
		int i = 0;
		foreach(KeyValuePair<string, int> p in dict) {
			info += p.Key+" "+p.Value+"個";
			info += (i < dict.Keys.Count-1)? "\n" : string.Empty;
			i++;
		}
		
		return info;
	}
	
	/// <summary>
	/// Applies the choice recorded by OnClickOK or OnClickCancel. OK moves the shop back to its
	/// list init state and notifies a shortage when the price exceeds the base info's current
	/// balance. Cancel and any other value return to the shop girl state and unlock the panel
	/// screen.
	/// </summary>
	public void FinishAnim()
	{
		if(action == PopupAction.OK) {
			ShopView.shpstat = SHPDefine.SHPGS_SHP_LIST_INIT;
			if(WWWDef.IsVMPaymentOnBuyItem && price > ShopView.ResponseBaseInfo.vm_now) {
				ShopView.NotifyShortageVmoney();
			}
		} else if(action == PopupAction.Cancel) {
			ShopView.shpstat = SHPDefine.SHPGS_SHP_SHOPGIRL_EFF;
			Panel.IsLockScreen = false;
		} else {
			ShopView.shpstat = SHPDefine.SHPGS_SHP_SHOPGIRL_EFF;
			Panel.IsLockScreen = false;
			DebugEx.Log("Error Popup Action");
		}
	}

	protected override void GetComponentInsts ()
	{
		base.GetComponentInsts ();
		
		if (btnCancel != null)
			btnCancel.onClick = OnClickCancel;
		if (btnOK != null)
			btnOK.onClick = OnClickOK;
		if (btnUnitDetail != null)
			btnUnitDetail.onClick = OnClickUnitDetail;
		if (btnEquipDetail != null)
			btnEquipDetail.onClick = OnClickEquipDetail;
		
		// LockClick and UnlockClick rely on the setup done here.
		FindLockClick();
	}
	
	private void OnClickOK(ClickableObj sender)
	{
		LockClick();
		
		viewAnimator.Play("SHPConfirmPopup@Out");
		action = PopupAction.OK;
	}	
	
	private void OnClickCancel(ClickableObj sender)
	{
		LockClick();
		
		viewAnimator.Play("SHPConfirmPopup@Out");
		action = PopupAction.Cancel;
	}		
	
	private void OnClickUnitDetail(ClickableObj sender)
	{
		LockClick();
		
		CreatePopupUnitDetail();
	}	
	
	private void OnClickEquipDetail(ClickableObj sender)
	{
		LockClick();
		
		CreatePopupEquipDetail();
	}	
	
	private bool IsContainCharacter(SHPItem item)
	{
		foreach(SHPItemDetail d in item.detail) {
			// Only kind 5 counts here, and remodeling material units are excluded, so such units
			// do not enable the unit detail button.
			if(d.kind == 5 && !UODef.IsRemodelingMaterialUnit(d.img_cid)) {
				return true;
			}
		}
		return false;
	}
	
	private bool IsContainEquipment(SHPItem item)
	{
		foreach(SHPItemDetail d in item.detail) {
			if(d.kind == 6 ||
				d.kind == 9 ||
				d.kind == 7 ||
				d.kind == 8) {
				return true;
			}
		}
		return false;
	}
	
	private void SetButtonState(SHPItem item)
	{
		// Returns early only when the detail array exists and is empty.
		if(item != null && item.detail != null && item.detail.Length <= 0)
			return;
		
		bool isActive = false;
		
		if(IsContainCharacter(item)) {
			btnUnitDetail.gameObject.SetActive(true);
			isActive = true;
		}
		if(IsContainEquipment(item)) {
			btnEquipDetail.gameObject.SetActive(true);
			isActive = true;
		}
		
		// With at least one detail button shown, the price group, item scroll and count caption
		// each move 120 left to make room. If only one button is shown, it moves toward the
		// middle. The unit button moves down 40 or the equipment button moves up 40.
		if(isActive) {
			RectTransform rt = txtCaptionPrice.transform.parent.parent.GetComponent<RectTransform>();
			Vector2 pos = rt.anchoredPosition;
			pos.x -= 120;
			rt.anchoredPosition = pos;
			
			pos = scrItem.GetComponent<RectTransform>().anchoredPosition;
			pos.x -= 120;
			scrItem.GetComponent<RectTransform>().anchoredPosition = pos;
			
			pos = captionNum.anchoredPosition;
			pos.x -= 120;
			captionNum.anchoredPosition = pos;
			
			if(btnUnitDetail.gameObject.activeSelf && !btnEquipDetail.gameObject.activeSelf) {
				pos = btnUnitDetail.GetComponent<RectTransform>().anchoredPosition;
				pos.y -= 40;
				btnUnitDetail.GetComponent<RectTransform>().anchoredPosition = pos;
			}
			
			if(btnEquipDetail.gameObject.activeSelf && !btnUnitDetail.gameObject.activeSelf) {
				pos = btnEquipDetail.GetComponent<RectTransform>().anchoredPosition;
				pos.y += 40;
				btnEquipDetail.GetComponent<RectTransform>().anchoredPosition = pos;
			}
		}
	}
	
	private GameObject CreatePopupUnitDetail()
	{
		CharacterInfoPopup unitPopupRes = Resources.Load<CharacterInfoPopup>("Prefabs/Common/Popup/CharacterInfoPopup");
		
		CharacterInfoPopup unitPopup = Instantiate(unitPopupRes) as CharacterInfoPopup;
		// Parented beside this popup, so ClosePopupUnitDetail can find it through
		// transform.parent.
		unitPopup.transform.SetParent(transform.parent,false);
		unitPopup.name = "CharacterInfoPopup";
		unitPopup.Init(Panel.GetSelectedItem());
		
		return unitPopup.gameObject;
	}
	
	/// <summary>
	/// Destroys the popup opened by OnClickUnitDetail and releases the click lock taken there. It
	/// also clears IsUsed on both detail buttons so either can be pressed again.
	/// </summary>
	public void ClosePopupUnitDetail()
	{
		CharacterInfoPopup popup = transform.parent.GetComponentInChildren<CharacterInfoPopup>();
		Destroy(popup.gameObject);
		
		UnlockClick();
		
		btnEquipDetail.IsUsed = false;
		btnUnitDetail.IsUsed = false;
	}
	
	private GameObject CreatePopupEquipDetail()
	{
		GameObject equipListPopupRes = Resources.Load("Prefabs/Common/Popup/EquipmentInfoPopup") as GameObject;
		GameObject equipListPopup = Instantiate(equipListPopupRes) as GameObject;
		equipListPopup.transform.SetParent(transform.parent,false);
		
		BattalionUnit_Equip_Arms arms = new BattalionUnit_Equip_Arms();
		arms.CreateDummy();
		
		EquipmentInfoPopup popup = equipListPopup.GetComponent<EquipmentInfoPopup>();
		
		popup.Init(Panel.GetSelectedItem());
		
		return equipListPopup;
	}
	
	public void ClosePopupEquipDetail()
	{
		// Searches this popup's siblings, where CreatePopupEquipDetail placed the popup.
		EquipmentInfoPopup popup = transform.parent.GetComponentInChildren<EquipmentInfoPopup>();
		Destroy(popup.gameObject);
		
		UnlockClick();
		
		btnEquipDetail.IsUsed = false;
		btnUnitDetail.IsUsed = false;
	}
	
	private IEnumerator WaitStrReflection()
	{
		yield return new WaitForSeconds(0.3f);
		scrItem.verticalNormalizedPosition = 1.0f;
	}
	
	/// <summary>
	/// Shows the loading panel and locks clicks, then polls the request state once per frame until
	/// it leaves Connecting. The owned balance is shown only on Success. Every other result leaves
	/// that row inactive, and all paths unlock clicks and hide the loader.
	/// </summary>
	private IEnumerator WaitRequestCurrentVM()
	{
		loadPanel.ShowUp();
		LockClick();

		netManager.PostRequest(WWWDef.APIType.VMInfo);
		
		while(netManager.WWWState == WWWDef.WWWState.Connecting) {
			yield return null;
		}
		
		switch(netManager.Result) {
			case WWWDef.Result.Success:
				VMOwnRes vmResponse = JsonUtil.Deserialize<VMOwnRes>(netManager.GetReponsJSON());

				if(txtVMOwn) {
					txtVMOwn.transform.parent.gameObject.SetActive(true);
					txtVMOwn.text = vmResponse.vm_now.ToString();
				}
				break;
			case WWWDef.Result.TimeOut:
				break;
			case WWWDef.Result.SurverError:
				break;
			default:
				break;
		}

		UnlockClick();
		loadPanel.Hide();
	}
	
	/// <summary>
	/// Releases the click lock taken by OK or Cancel and clears IsUsed on both buttons so the
	/// choice can be made again.
	/// </summary>
	public void UnlockOnStored()
	{
		UnlockClick();
		btnOK.IsUsed = false;
		btnCancel.IsUsed = false;
	}
}
