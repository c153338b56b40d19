/*
 * Fills and runs a purchase confirmation popup. On Start it reads the item for the current buy id
 * from the InvestigationView on MainCamera and writes the name, info, detail counts, price and a
 * currency caption into its labels. It then locks the GUI menu buttons until the popup is
 * destroyed. When VM payment is on, it also fetches the current balance from the server. Update
 * lets only one of OK or Cancel take effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.Random;
using Quarotor.Common.Save;
using Quarotor.Common.Util;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class WGMakeConfirmPopup : BasePopup
{
	[SerializeField]
	private Text txtCaptionPrice;
	[SerializeField]
	private Image imgMixiPointIcon;
	[SerializeField]
	private Text txtItemName;
	[SerializeField]
	private Text txtItemInfo;
	[SerializeField]
	private Text txtItemNum;
	[SerializeField]
	private Text txtItemPrice;
	[SerializeField]
	private Image imgItemIcon;
	[SerializeField]
	private UGUIMenuButton btnNumPlus;
	[SerializeField]
	private UGUIMenuButton btnNumMinus;
	[SerializeField]
	private UGUIMenuButton btnOK;
	[SerializeField]
	private UGUIMenuButton btnCancel;

	//数量
	private int buyCount = 0;
	private PopupAction action = PopupAction.Cancel;
	private enum PopupAction
	{
		Cancel,OK
	}
	private InvestigationView main;
	private InvestigationView Main {
		get {
			return  main ?? (main = GameObject.Find("MainCamera").GetComponent<InvestigationView>());
		}
	}

	private Text lblVMOwn;
	public Text LabelVMOwn{
		get{
			// Resolved lazily by child path and cached after the first lookup.
			if(lblVMOwn == null)
				lblVMOwn = transform.FindChild("popup/DispOwnVM/lblCoin").GetComponent<Text>();
			return lblVMOwn;
		}
	}

	/// <summary>
	/// どのマーケットのフォーマットにするか
	/// </summary>
	/// <value>The pftype.</value>
	public WWWDef.MarketType TargetMarket{
		// Always returns the same constant, so Start always picks that one caption branch.
		get{
			return WWWDef.MarketType.QooApp;
		}
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent (this.GetType ().FullName);
		//yabageなら"モバコイン","niji"なら"コイン","mixi"なら"mixiポイント"
		Prepare (TargetMarket) ;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Prepare(WWWDef.MarketType pftype)
	{
		//アイテム情報を取得
		SHPItem item = new SHPItem();
		item = SetItemInfo();

		// Stops before any label is written or the menu is locked.
		if(item == null){
			DebugEx.Log("アイテム選択エラー");
			return;
		}

		//支払いの種類
		switch(pftype){
		// Only the caption text changes per market. One market also shows an extra point icon, and
		// unlisted markets fall back to a generic amount caption.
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
		case WWWDef.MarketType.Rakuten:
		case WWWDef.MarketType.None:
		default:
			txtCaptionPrice.text = "金 額";
			break;
		}

		//アイテム名.
		txtItemName.text = item.name;
		//アイテム説明.
		txtItemInfo.text = item.info;

		//詳細の個数表記.
		txtItemNum.text = string.Empty;
		// Builds one line per detail with a newline between entries but none after the last. For
		// example, details A×3 and B×1 give "A 3個\nB 1個".
		if(item.detail.Length>0){
			int i = 0;
			foreach(SHPItemDetail detail in item.detail){
				txtItemNum.text += detail.name + " " + detail.num + "個";
				if(i!=item.detail.Length-1){
					txtItemNum.text += "\n";
				}
				i++;
			}
		} else{
			DebugEx.Log("詳細なし");
		}
		//値段
		txtItemPrice.text = item.price.ToString("N0");
		if(pftype == WWWDef.MarketType.Mixi)
			txtItemPrice.text += "pt";
		//GUIメニューボタンのロック(解除はこのポップアップの各選択ボタンの解除処理時に行う)
		mainFunction.LockMenuBtn(true);
		// The balance request runs as a coroutine, so Prepare returns before the balance label is
		// filled.
		if(WWWDef.IsVMPaymentOnBuyItem)
			StartCoroutine(WaitRequestCurrentVM());
	}

	/// <summary>
	/// item情報を選択アイテムにより切り替え
	/// </summary>
	public SHPItem SetItemInfo(){
		SHPItem item = new SHPItem();
		InvestigationView Camera = GameObject.Find ("MainCamera").GetComponent<InvestigationView> ();
		// The item is filled only when the camera's step equals 36. Otherwise the blank new item
		// is returned as is.
		if(Camera._ivstep == 36)
		{
			// Id 1 reads purchase_make[0], and ids 2 to 5 read purchase_makesp[0] to [3]. Each id
			// sets its own detail icon, and any other id leaves the item blank.
			switch(Camera.buyItemId)
			{
			case 1:
				item.name = Camera.wgMakeLineInfoData.purchase_make[0].name;
				item.info = Camera.wgMakeLineInfoData.purchase_make[0].info;
				item.price = Camera.wgMakeLineInfoData.purchase_make[0].price;
				// A new array sized to dtl receives a copy of the entries, so later changes to the
				// item's array do not touch the camera's data.
				item.detail = new SHPItemDetail[Camera.wgMakeLineInfoData.purchase_make[0].dtl.Length];
				Camera.wgMakeLineInfoData.purchase_make[0].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(18);
				break;
			case 2:
				item.name = Camera.wgMakeLineInfoData.purchase_makesp[0].name;
				item.info = Camera.wgMakeLineInfoData.purchase_makesp[0].info;
				item.price = Camera.wgMakeLineInfoData.purchase_makesp[0].price;
				item.detail = new SHPItemDetail[Camera.wgMakeLineInfoData.purchase_makesp[0].dtl.Length];
				Camera.wgMakeLineInfoData.purchase_makesp[0].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(15);
				break;
			case 3:
				item.name = Camera.wgMakeLineInfoData.purchase_makesp[1].name;
				item.info = Camera.wgMakeLineInfoData.purchase_makesp[1].info;
				item.price = Camera.wgMakeLineInfoData.purchase_makesp[1].price;
				item.detail = new SHPItemDetail[Camera.wgMakeLineInfoData.purchase_makesp[1].dtl.Length];
				Camera.wgMakeLineInfoData.purchase_makesp[1].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(16);
				break;
			case 4:
				item.name = Camera.wgMakeLineInfoData.purchase_makesp[2].name;
				item.info = Camera.wgMakeLineInfoData.purchase_makesp[2].info;
				item.price = Camera.wgMakeLineInfoData.purchase_makesp[2].price;
				item.detail = new SHPItemDetail[Camera.wgMakeLineInfoData.purchase_makesp[2].dtl.Length];
				Camera.wgMakeLineInfoData.purchase_makesp[2].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(19);
				break;
			case 5:
				item.name = Camera.wgMakeLineInfoData.purchase_makesp[3].name;
				item.info = Camera.wgMakeLineInfoData.purchase_makesp[3].info;
				item.price = Camera.wgMakeLineInfoData.purchase_makesp[3].price;
				item.detail = new SHPItemDetail[Camera.wgMakeLineInfoData.purchase_makesp[3].dtl.Length];
				Camera.wgMakeLineInfoData.purchase_makesp[3].dtl.CopyTo(item.detail, 0);
				imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(20);
				break;
			}
		}
		return item;
	}

	void Update()
	{
		// Whichever of OK or Cancel is released first locks the other, so one choice wins.
		if(btnOK.ActionClickUp())
		{
			btnCancel.SetLock(true);
		}
		if(btnCancel.ActionClickUp())
		{
			btnOK.SetLock(true);
		}
	}

	void OnDestroy()
	{
		//何かしらのボタンを押して、このポップアップが消えた時にGUIメニューボタンのロックを解除する
		mainFunction.LockMenuBtn(false);
	}

	public void FinishAnim()
	{

	}

	protected override void GetComponentInsts ()
	{

	}

	/// <summary>
	/// Shows the loading panel and blocks clicks while the balance request is in flight. Both are
	/// released after every outcome, and timeout and server error leave the labels unchanged.
	/// </summary>
	private IEnumerator WaitRequestCurrentVM()
	{
		loadPanel.ShowUp();
		LockClick();
		
		netManager.PostRequest(WWWDef.APIType.VMInfo);
		// Polls once per frame until the request leaves the Connecting state.
		while (netManager.WWWState == WWWDef.WWWState.Connecting)
			yield return null;
		
		switch (netManager.Result)
		{
		case WWWDef.Result.Success:
			var vmResponse = JsonUtil.Deserialize<VMOwnRes> (netManager.GetReponsJSON());
			// Unity's object truth test skips the label when it is missing or destroyed. On
			// success the label's parent is also shown.
			if(LabelVMOwn)
			{
				LabelVMOwn.transform.parent.gameObject.SetActive(true);
				LabelVMOwn.text = vmResponse.vm_now.ToString();
			}
			break;
		case WWWDef.Result.TimeOut:
			break;
		case WWWDef.Result.SurverError:
			break;
		}
		UnlockClick();
		loadPanel.Hide ();
	}
}
