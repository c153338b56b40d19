/*
 * Runs the shop's purchase-confirmation popup for the item currently selected in the shop list
 * panel. Start fills in the price caption, name, description, grouped contents, price and icon,
 * and locks the main menu buttons until OnDestroy releases them. OK or Cancel records the choice
 * in action and plays the out animation, and FinishAnim later turns that choice into a ShopView
 * state code. Detail buttons for units or equipment appear only when the item's contents include
 * them, and each opens a child popup that blocks clicks until its Close method runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

//＜このクラスの役割＞ショップ画面購入確認ポップアップ管理クラス
public class SHPVMConfirmPopup : BasePopup
{
	private enum PopupAction
	{
		Cancel = 0,
		OK,
	}

	//######################[SerializeField]######################
	[SerializeField] [Header("Price")] private Text txtCaptionPrice;
	[SerializeField] private Image imgMixiPointIcon;			//mixi決済時に表示するmixiポイントのアイコン
	[SerializeField] private Text txtItemPrice;
	[SerializeField] [Header("Item")] private Text txtItemName;
	[SerializeField] private Text txtItemInfo;
	[SerializeField] private Text txtItemNum;
	[SerializeField] private Image imgItemIcon;
	[SerializeField] private ScrollRect scrItem;
	[SerializeField] private RectTransform captionNum;
	[SerializeField] [Header("Button")] private UGUIMenuButton btnOK;
	[SerializeField] private UGUIMenuButton btnCancel;
	[SerializeField] private UGUIMenuButton btnUnitDetail;
	[SerializeField] private UGUIMenuButton btnEquipDetail;

	private int buyCount = 0;
	/// <summary>
	/// Defaults to Cancel, so FinishAnim treats the popup as cancelled unless OK was clicked.
	/// </summary>
	private PopupAction action = PopupAction.Cancel;
	//##################################################################

	private ShopView  refShopView;
	private ShopView  shopView {
		get {
			// Looked up on the main camera on first use and then cached.
			if (refShopView == null) {
				refShopView = Camera.main.GetComponent<ShopView> ();
			}
			return refShopView;
		}
	}
	
	private ShopListDisp panel;
	private ShopListDisp Panel {
		get {
			if (panel == null) {
				// Found by scene path on first use and then cached.
				panel = GameObject.Find ("Canvas/ShopViewPanel").GetComponent<ShopListDisp> ();
			}
			return panel;
		}
	}

	private void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
		// Wires the button handlers before anything else runs.
		GetComponentInsts ();
		//--------------
		//購入予定のアイテムの情報を取得
		SHPItem item = Panel.GetSelectedItem ();
		// If nothing is selected, setup stops here, so the menu lock below is never applied.
		if (item == null) {
			DebugEx.Log ("アイテム選択エラー");
			return;
		}
		
		//アイテムの内容物にユニット・装備が含まれていたら詳細ボタンアクティブ、個数テキスト座標を調整
		SetButtonState(item);

		//決済サービスに合わせて値段ラベルの表示を修正
		WWWDef.MarketType type = WWWDef.MarketType.QooApp;
		// The type is fixed to QooApp just above, so only that case's caption is used and the mixi
		// icon and "pt" suffix stay off.
		switch(type)
		{
			default:
			case WWWDef.MarketType.None:
			case WWWDef.MarketType.Rakuten:
				txtCaptionPrice.text = "金 額";
				break;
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
		}

		//表示する文字列をセット
		txtItemName.text = item.name;
		txtItemInfo.text = item.info;
		Vector2 size = txtItemInfo.rectTransform.sizeDelta;
		// Sets the description's rect height to the text's preferred height so the scroll content
		// fits the whole text.
		size.y = txtItemInfo.preferredHeight;
		txtItemInfo.rectTransform.sizeDelta = size;
		StartCoroutine(WaitStrReflection());
		txtItemNum.text = GetStringItemInfo (item);
		// The "N0" format adds group separators and drops decimals, so 1200 shows as "1,200" in a
		// culture that uses commas.
		txtItemPrice.text = item.price.ToString ("N0");
		if(type == WWWDef.MarketType.Mixi){
			txtItemPrice.text += "pt";
		}
		
		//CSV内でのアイテム名の「.」を「*」に変換した名前でPicTexturePathsの中のDictionaryを探して、
		//もしnullだったら「.」で探して見つかったテクスチャを0.1f縮小して設定、もし見つからなかったらエラー
		imgItemIcon.sprite = SHPResourceManager.Instance.GetDicIcon(CommonRes.GetShopIconBundlePath(item));

		Panel.RefreshFontTexture();
		
		// Paired with OnDestroy, which releases this lock.
		mainFunction.LockMenuBtn (true);
	}
	
	private void OnDestroy(){
		if(mainFunction != null){
			mainFunction.LockMenuBtn (false);
		}
	}
	
	//ボタンロック
	private void SetButtonsLock (bool isLock) {
		btnOK.IsEnable = !isLock;
		btnCancel.IsEnable = !isLock;
	}

	private string GetStringItemInfo (SHPItem item) {
		//同種類のアイテム数をまとめた文字列を生成して返す
		string info = string.Empty;
		Dictionary<string, int> dic = new Dictionary<string, int> ();
		// Sums num per name, so details A×1, A×2, B×5 give "A 3個" and "B 5個" on separate lines.
		foreach (SHPItemDetail data in item.detail) {
			if (dic.ContainsKey (data.name)) {
				//ユニット
				dic [data.name] += data.num;
			} else {
				//ユニット以外
				dic.Add (data.name, data.num);
			}
		}
		int i = 0;
		foreach (KeyValuePair<string, int> pair in dic) {
			info += pair.Key + " " + pair.Value + "個";
			// Adds a newline after every entry except the last, so the result has no trailing line
			// break.
			info += (i < dic.Keys.Count-1) ? "\n" : string.Empty;
			i++;
		}
		return info;
	}

	public void FinishAnim () {
		// Reads the choice set by OnClickOK or OnClickCancel: OK sets state 10, and Cancel sets 11
		// and unlocks the shop panel screen.
		if (action == PopupAction.OK) {
			shopView.shpstat = 10;
		}
		else if (action == PopupAction.Cancel) {
			shopView.shpstat = 11;
			Panel.IsLockScreen = false;
		}
		else {
			shopView.shpstat = 11;
			Panel.IsLockScreen = false;
			DebugEx.Log ("Error Popup Action");
		}
	}
	
	#region Touch
	/// <summary>
	/// Calls the base setup first, assigns handlers only to buttons set in the inspector, then
	/// calls FindLockClick.
	/// </summary>
	protected override void GetComponentInsts(){
		base.GetComponentInsts();
		if(btnCancel != null){
			btnCancel.onClick = OnClickCancel;
		}
		
		if(btnOK != null){
			btnOK.onClick = OnClickOK;
		}
		
		if(btnUnitDetail != null){
			btnUnitDetail.onClick = OnClickUnitDetail;
		}
		
		if(btnEquipDetail != null) {
			btnEquipDetail.onClick = OnClickEquipDetail;
		}
			
		FindLockClick();
	}
	
	private void OnClickOK(ClickableObj sender) {
		// Locks clicks before the out animation starts; action is only read later by FinishAnim.
		LockClick();
		viewAnimator.Play ("SHPConfirmPopup@Out");
		action = PopupAction.OK;
	}

	private void OnClickCancel(ClickableObj sender) {
		LockClick();
		viewAnimator.Play ("SHPConfirmPopup@Out");
		action = PopupAction.Cancel;
	}

	private void OnClickUnitDetail(ClickableObj sender) {
		// The lock stays until ClosePopupUnitDetail calls UnlockClick.
		LockClick();
		CreatePopupUnitDetail();
	}
	
	private void OnClickEquipDetail(ClickableObj sender) {
		LockClick();
		CreatePopupEquipDetail();
	}
	#endregion

	#region アイテム情報に関する判定・要素設定

	//ユニットが含まれているか判定する
	private bool IsContainCharacter (SHPItem item) {
		foreach (var data in item.detail) {
			// Counts as a unit only if it is of kind CHAR and UODef.IsRemodelingMaterialUnit is
			// false for its img_cid.
			if (data.kind == eEquipKind.CHAR && !UODef.IsRemodelingMaterialUnit(data.img_cid)) {
				return true;
			}
		}
		return false;
	}
	
	//装備が含まれているか判定する
	private bool IsContainEquipment (SHPItem item) {
		foreach (var data in item.detail) {
			// Any one of the four kinds ARMS, SKILL, PETBASIS or PETAUXIILIARY enables the
			// equipment detail button.
			if (data.kind == eEquipKind.ARMS || data.kind == eEquipKind.SKILL || data.kind == eEquipKind.PETBASIS || data.kind == eEquipKind.PETAUXIILIARY) {
				return true;
			}
		}
		return false;
	}
	
	//アイテム情報に合わせて各アクティブ状態の調整をする
	private void SetButtonState (SHPItem item) {
		// アイテム情報がおかしければ何もしない
		if (item != null && item.detail != null && item.detail.Length <= 0) return;
		
		// Set when either detail button is activated; the layout shifts below run once, whether
		// one or both buttons are shown.
		bool containCorE = false;
		//ユニット詳細
		if (IsContainCharacter(item)) {
			//アクティブに切り替え
			btnUnitDetail.gameObject.SetActive(true);
			containCorE = true;
		}
		//装備詳細
		if (IsContainEquipment (item)) {
			//アクティブに切り替え
			btnEquipDetail.gameObject.SetActive(true);
			containCorE = true;
		}
		//どっちかのボタンが有効
		if (containCorE) {
			//全体を横にずらす
			RectTransform rectCaption = txtCaptionPrice.transform.parent.parent.GetComponent<RectTransform> ();
			Vector2 pos = rectCaption.anchoredPosition;
			// The price caption group, the item scroll area and the count caption each move 120
			// units left to make room for the detail buttons.
			pos.x -= 120f;
			rectCaption.anchoredPosition = pos;
			//アイテム 詳細の位置を調整
			RectTransform rectScroll = scrItem.GetComponent<RectTransform> ();
			pos = rectScroll.anchoredPosition;
			pos.x -= 120f;
			rectScroll.anchoredPosition = pos;
			//個数 表記を横にずらす
			pos = captionNum.anchoredPosition;
			pos.x -= 120f;
			captionNum.anchoredPosition = pos;
			//ユニットだけまたは装備だけなら追加したボタンをちょっと上か下に移動する
			if (btnUnitDetail.gameObject.activeSelf && !btnEquipDetail.gameObject.activeSelf) {
				//ユニットの方を上に移動
				pos = btnUnitDetail.GetComponent<RectTransform> ().anchoredPosition;
				// When only the unit button shows, its anchored y drops by 40; when only the
				// equipment button shows, its anchored y rises by 40.
				pos.y -= 40f;
				btnUnitDetail.GetComponent<RectTransform> ().anchoredPosition = pos;
			}
			if (btnEquipDetail.gameObject.activeSelf && !btnUnitDetail.gameObject.activeSelf) {
				//装備の方を下に移動
				pos = btnEquipDetail.GetComponent<RectTransform> ().anchoredPosition;
				pos.y += 40f;
				btnEquipDetail.GetComponent<RectTransform> ().anchoredPosition =pos;
			}
		}
	}

	//[ボタン] ユニット詳細ポップアップ表示
	private GameObject CreatePopupUnitDetail () {
		CharacterInfoPopup prefab = Resources.Load<CharacterInfoPopup> ("Prefabs/Common/Popup/CharacterInfoPopup");
		CharacterInfoPopup popup = Instantiate (prefab) as CharacterInfoPopup;
		// Parented next to this popup with worldPositionStays false, so the prefab keeps its
		// authored local layout.
		popup.transform.SetParent (transform.parent, false);
		popup.name = "CharacterInfoPopup";
		// Passes the panel's current selection again, not a cached copy.
		popup.Init (Panel.GetSelectedItem ());
		return popup.gameObject;
	}
	//ユニット詳細ポップアップ閉じる
	public void ClosePopupUnitDetail () {
		//ショップリストScrollViewのContent下限界のフォント残り対策
		//ViewPanel直下のViewModelPanel＞直下のポップアップをデストロイ→Panelの知らない親から見つける事はできない
		CharacterInfoPopup popup = transform.parent.GetComponentInChildren<CharacterInfoPopup> ();
		// Takes the first CharacterInfoPopup found under this popup's parent.
		GameObject.Destroy (popup.gameObject);
		
		//ロック解除
		UnlockClick();
		
		//ボタン未押下状態
		btnEquipDetail.IsUsed = false;
		// Both detail buttons are cleared so either can be pressed again.
		btnUnitDetail.IsUsed = false;
	}
	
	//[ボタン] 装備詳細ポップアップ表示
	private GameObject CreatePopupEquipDetail () {
		GameObject prefab = Resources.Load <GameObject> ("Prefabs/Common/Popup/EquipmentInfoPopup");
		GameObject popup = Instantiate (prefab) as GameObject;
		popup.transform.SetParent (transform.parent, false);
		//ダミーでも良いな
		new BattalionUnit_Equip_Arms().CreateDummy();
		// Initialised with the same selected item that this popup shows.
		popup.GetComponent<EquipmentInfoPopup> ().Init(Panel.GetSelectedItem ());
		return popup;
	}
	//装備詳細ポップアップ閉じる
	public void ClosePopupEquipDetail () {
		//ショップリストScrollViewのContent下限界のフォント残り対策
		//ViewPanel直下のViewModelPanel＞直下のポップアップをデストロイ→Panelの知らない親から見つける事はできない
		//ユニット詳細ポップアップをまだ押している場合コンポーネントを取ろうとしてエラー出る→装備詳細ボタンリスト押してる判定で閉じる対応
		EquipmentInfoPopup popup = transform.parent.GetComponentInChildren<EquipmentInfoPopup> ();
		// Takes the first EquipmentInfoPopup found under this popup's parent, then unlocks clicks
		// as the unit version does.
		GameObject.Destroy (popup.gameObject);

		UnlockClick();

		//ボタン未押下状態
		btnEquipDetail.IsUsed = false;
		btnUnitDetail.IsUsed = false;
	}
	#endregion

	/// <summary>
	/// ScrollViewの生成位置を変更させるコルーチン
	/// テキスト長を変えたら、テキストが生成されてからVerticalNormalizedPositionを設定しないと100%にならない
	/// </summary>
	private IEnumerator WaitStrReflection () {
		//0.3秒の猶予時間
		yield return new WaitForSeconds (0.3f);
		//Unityに文字列が反映されてから先頭行に移動
		scrItem.verticalNormalizedPosition = 1f;
	}
}
