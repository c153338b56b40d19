/*
 * Modal for choosing a marriage ring for the selected unit. SetSelectUnit must come before
 * StartConnect, because the list request sends that unit's uid. StartConnect fetches the ring list
 * and check info, loads the icon bundles into dictItemIcons, clones the template button into a
 * three-column grid, fills the buttons, and then fades in. Clicking a ring opens a MariagePopup.
 * If the popup reports Used, the modal hides with ActType.Load. The close button fades the modal
 * out before hiding it. Hide passes the act and the unit to the close callback, and OnDestroy
 * unloads the icon textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

public class MariageModal : BaseModal {

	//------------
	// 定数
	//------------
	// col数
	private const int ShowColNum = 3;

	//------------
	// メンバ
	//------------
	[SerializeField] private UseRingButton btnItemBase;
	[SerializeField] private Quarotor.Common.GUI.UGUIMenuButton btnClose;

	[SerializeField] private CustomScrollRect scrRing;

	private MariagePopup popup;

	/// <summary>
	/// Replaced by ReadResponse and handed to each popup.
	/// </summary>
	private CheckInfo checkInfo = new CheckInfo();

	private List<RingInfo> listItem = new List<RingInfo>();
	private List<UseRingButton> listItemBtns = new List<UseRingButton>();

	/// <summary>
	/// Holds the own-item key and the display key of every ring, filled by WaitForLoadItem, read by
	/// GetItemIcon and released in OnDestroy.
	/// </summary>
	private Dictionary<string, ItemIconBundle> dictItemIcons = new Dictionary<string, ItemIconBundle>();

	private MariageModal.CloseAct delegateOnCloseAct;


	/// <summary>
	/// Stays None unless the popup reports Used, and is sent to the close callback as an int (None
	/// 0, Load 1).
	/// </summary>
	private MariageModal.ActType actType = ActType.None;

	public delegate void CloseAct(int act = 0, BattalionMember mem = null);

	//------------
	// stateanim
	//------------
	private static readonly int HashIDModalFadeIn = Animator.StringToHash("FadeIn");
	private static readonly int HashIDModalFadeOut = Animator.StringToHash("FadeOut");
	private Animator refAnimator;
	private Animator animator {
		get {
			if (refAnimator == null) {
				// Cached on first access.
				refAnimator = GetComponent<Animator>();
			}
			return refAnimator;
		}
	}

	//------------
	// 選択中のユニットデータ
	//------------
	private BattalionMember selectedUnit;
	public BattalionMember SelectedUnit {
		get { return selectedUnit; }
	}



	public void SetCloseAct(MariageModal.CloseAct callback) {
		delegateOnCloseAct = callback;
	}



	//----------------------------------------------
	// 継承
	//----------------------------------------------
	/// <summary>
	/// Start
	/// </summary>
	protected override void Start() {
		base.Start();

		if (btnClose != null) {
			btnClose.onClick = OnClickClose;
		}
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	void OnDestroy() {
		if (dictItemIcons.Count > 0) {
			foreach (ItemIconBundle bundle in dictItemIcons.Values) {
				if (bundle.sprite != null) {
					// Unloads each loaded icon texture, and then the entries are dropped.
					Resources.UnloadAsset(bundle.sprite.texture);
					bundle.sprite = null;
				}
			}
			dictItemIcons.Clear();
		}
	}

	public void SetSelectUnit(BattalionMember mem) {
		selectedUnit = mem;
	}

	public void StartConnect() {
		StartCoroutine(WaitForInitConenct());
	}

	private void CreateItemBtns() {
		if (btnItemBase != null) {
			listItemBtns = new List<UseRingButton>();
			// Clones copy the template's inactive state, so they stay hidden until UpdateItems
			// sets IsVisible.
			btnItemBase.IsVisible = false;

			Vector3 basePos = new Vector3(0.0f, -100.0f, 0.0f); 
			Vector3 pos = Vector3.zero;
		
			float colDistance = 270.0f;
			float rowDistance = -190.0f;

			// 指輪
			for(int i=0; i<listItem.Count; ++i) {
				UseRingButton btn = (UseRingButton)GameObject.Instantiate(btnItemBase);

				btn.transform.SetParent(btnItemBase.transform.parent);
				btn.transform.localScale = Vector3.one;

				pos.x = ((int)i % ShowColNum) * colDistance;
				// Example: i = 4 gives column 1 and row 1, so x = 270 and y = -190 + -100 = -290.
				pos.y = ((int)i / ShowColNum) * rowDistance + basePos.y;
				btn.transform.localPosition = pos;
				btn.onClick = OnClickItem;

				listItemBtns.Add(btn);
			}

			FindLockClick();
		}

		// 中央に
		scrRing.content.transform.localPosition = Vector3.zero;
	}

	private void UpdateItems() {
		for (int i=0; i < listItem.Count; ++i) {
			// Needs one button per item from CreateItemBtns, and every display key must already be
			// in dictItemIcons, since the dictionary indexer throws for a missing key.
			listItemBtns[i].SetUseItem(listItem[i], GetItemIcon(listItem[i].GetDispKey()));
			listItemBtns[i].IsVisible = true;
		};
	}

	/// <summary>
	/// ポップアップの表示
	/// </summary>
	private void ShowPopup() {
		animator.Play(HashIDModalFadeIn);
	}

	private void CallbackClosePopup(int act) {
		UnlockClick();
		// The popup is destroyed before its act is handled.
		Destroy(popup.gameObject);

		// Only Used closes the modal, and any other act leaves it open for another choice.
		switch ((MariagePopup.ActType)act) {
		case MariagePopup.ActType.Used:
			actType = ActType.Load;
			Hide();
			break;
		}
	}

	protected virtual void CloseModal() {
		StartCoroutine(WaitForClose());
	}

	/// <summary>
	/// modalを閉じるWait anim
	/// </summary>
	private IEnumerator WaitForClose() {
		LockClick();
		animator.Play(HashIDModalFadeOut);

		//----- 非表示アニメーション終了まで待つ -----
		while (true) {
			// Waits a frame before reading the state, then leaves once the fade-out's normalized
			// time reaches 1.
			yield return null;

			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
			if (currentState.normalizedTime >= 1.0f) {
				break;
			}
		}
		UnlockClick();
		Hide();
	}

	public override void Hide() {
		if (delegateOnCloseAct != null) {
			// The callback runs before the base Hide.
			delegateOnCloseAct((int)actType, SelectedUnit);
		}
		base.Hide();
	}

	//--------------------------------
	// イベント
	//--------------------------------
	/// <summary>
	/// 指輪ボタン
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnClickItem(Quarotor.Common.GUI.ClickableObj sender) {
		// Senders that are not a UseRingButton are ignored.
		UseRingButton castBtn = (object)sender as UseRingButton;
		if (castBtn != null) {

			// 確保
			castBtn.Prepare();
			// Clicks stay locked until CallbackClosePopup unlocks them.
			LockClick();

			// popup
			popup = Instantiate(Resources.Load<MariagePopup>("Prefabs/UnitOrganizationView/Organization/Popup/Marriage/MarriagePopup"));
			popup.SetTransform(transform.parent);
			popup.SetModal(this);
			// The popup gets the icon under the ring's own key, while the grid button shows the
			// display-key icon.
			popup.SetInfo(castBtn.itemInfo, checkInfo, GetItemIcon(castBtn.itemInfo.GetKey()));
			popup.SetSelectUnit(this.SelectedUnit);
			popup.Show(CallbackClosePopup);
		}
	}

	private void OnClickClose(Quarotor.Common.GUI.ClickableObj sender) {
		CloseModal();
	}

	//--------------------------------
	// API連携
	//--------------------------------
	/// <summary>
	/// 初期接続
	/// </summary>
	private IEnumerator WaitForInitConenct() {
		// 一覧取得
		yield return WaitForRequest(ItemReqCategory.ItemList);

		// The fade-in plays only after the request coroutine has finished.
		ShowPopup();
	}

	/// <summary>
	///  WaitForConnect
	/// </summary>
	private IEnumerator WaitForRequest(ItemReqCategory category) {
		loadPanel.ShowUp(0.0f);
		// On success both are undone at the end, and on error ConectionErrorProcess undoes them.
		LockClick();

		//--------------
		// request
		//--------------
		bool isSuccess = RequestConnect(category);
		if (isSuccess == false) {
			yield break;
		}

		// Polls the network manager every frame until the request has finished.
		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		WWWDef.Result res = netManager.Result;

		//--------------
		// result
		//--------------
		switch (res) {
		case WWWDef.Result.Success:
			//----- 成功 -----
			yield return SuccessProcess(category);
			break;

		default:
			//----- ERROR -----
			ConectionErrorProcess();
			yield break;
		}

		UnlockClick();
		loadPanel.Hide(0.0f);
	}

	/// <summary>
	/// リクエスト送信
	/// </summary>
	private bool RequestConnect(ItemReqCategory category) {
		switch (category) {
		case ItemReqCategory.ItemList:
		case ItemReqCategory.ReloadList:
			ReqItemListParam param = new ReqItemListParam();
			// The selected unit's uid is sent as ucid.
			param.ucid = (int)SelectedUnit.uid;
			return netManager.PostRequest<ReqItemListParam>(WWWDef.APIType.OrganizationMarriageItem, param);

		default:
			return false;
		}
	}

	/// <summary>
	/// Successの処理
	/// </summary>
	private IEnumerator SuccessProcess(ItemReqCategory category) {
		switch (category) {
		case ItemReqCategory.ItemList:
			// jsonパース
			ReadResponse(netManager.GetReponsJSON());
			// Icons must be loaded before the buttons are built, because UpdateItems reads them.
			yield return WaitForLoadItem();

			// 作成
			CreateItemBtns();
			// データセット
			UpdateItems();
			break;

		case ItemReqCategory.ReloadList:
			// jsonパース
			ReadResponse(netManager.GetReponsJSON());
			// データセット
			UpdateItems();
			// A reload only re-parses the list and refills the existing buttons, with no icon
			// loading or new buttons.
			break;

		default:
			yield break;
		}
	}

	//----------------------------------------------
	// 内部メソッド
	//----------------------------------------------
	/// <summary>
	/// 指輪リスト
	/// </summary>
	/// <param name="jsonStr"> レスポンスJSON</param>
	private void ReadResponse(string jsonStr) {
		var res = JsonUtil.Deserialize<ResUORingList>(jsonStr);
		// Both fields are replaced outright by the new response.
		listItem = res.mrg_item;
		checkInfo = res.check;
	}

	//----------------------------------------------
	// クラス
	//----------------------------------------------
	// レスポンスタイプ
	private enum ItemReqCategory {
		None,
		ItemList,
		ReloadList,
	}

	private enum ActType {
		None,
		Load
	}

	/// <summary>
	/// アイコンバンドル用
	/// </summary>
	private class ItemIconBundle {
		public string key;
		public string assetPath;
		public Sprite sprite;
	}

	// 指輪一覧リクエスト
	private class ReqItemListParam {
		public int ucid { get; set; }
	}

	//----------------------------------------------
	// アイテムアイコン
	//----------------------------------------------
	public Sprite GetItemIcon(string key) {
		// The dictionary indexer throws KeyNotFoundException for a key that was never registered.
		return dictItemIcons[key].sprite;
	}
		
	private IEnumerator WaitForLoadItem() {
		if (listItem == null) {
			yield break;
		}
		if (listItem.Count <= 0) {
			yield break;
		}

		// Each ring registers two keys, one for its own item id and one for its display id, and
		// only keys not yet present are queued, so an icon shared by several rings is loaded once.
		List<string> bundles = new List<string>();
		foreach (RingInfo item in listItem) {
			string key = item.GetKey();
			if (dictItemIcons.ContainsKey(key) == false) {
				ItemIconBundle bundle = new ItemIconBundle();
				bundle.key = key;
				bundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.iid);
				dictItemIcons[key] = bundle;

				bundles.Add(bundle.assetPath);
			}

			key = item.GetDispKey();
			if (dictItemIcons.ContainsKey(key) == false) {
				ItemIconBundle bundle = new ItemIconBundle();
				bundle.key = key;
				bundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.disp_id);
				dictItemIcons[key] = bundle;

				bundles.Add(bundle.assetPath);
			}
		}

		ABDef.LoadState state = ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		// Checks the load state once per frame until it is no longer Connecting.
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);

		// On any other state the entries stay with null sprites, and GetItemIcon returns null for
		// them.
		if (state == ABDef.LoadState.Success) {
			foreach (ItemIconBundle bundle in dictItemIcons.Values) {
				if (bundle.sprite == null) {
					// Takes the first Sprite in each bundle and fills only entries that are still
					// empty, so sprites loaded earlier are kept.
					bundle.sprite =  bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
				}
			}
		}
		bundleManager.ReleaseLoaderList();
	}
		
	//----------------------------------------------
	// error
	//----------------------------------------------
	private void ConectionErrorProcess () {
		// Closes the modal with the act current at that moment.
		loadPanel.Hide(0.0f);
		UnlockClick();
		Hide();
	}
}
