/*
 * Shows a ring item and the selected unit in a popup, lets the player spend the ring on that unit
 * through a server request, then plays the ring and marriage movies before closing. SetSelectUnit
 * loads the kind images and starts a coroutine that loads the card sprite and only then shows the
 * popup. A use click posts the request and polls until it finishes. On success the reply replaces
 * the selected unit, the stand image and voice are loaded, and the movies run in a callback chain
 * that ends in Hide. SetInfo must run before any use click, since UpdateInfo and
 * WaitForReqMarriage read ringInfo, and SetModal must run before a successful request, since
 * ReadResponse calls the modal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MasterDataTable;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using UnityEngine.UI;

public class MariagePopup : BasePopup {

	//------------
	// メンバ
	//------------
	// Unit
	[SerializeField]
	[Header("Unit")]
	private Image imgUnitCard;
	[SerializeField] private Image imgKindNormal;
	[SerializeField] private Image imgKindMarriage;

	// Item
	[SerializeField]
	[Header("Item")]
	private Text lblItemName;
	[SerializeField] private Text lblItemInfo;
	[SerializeField] private Text lblItemHoldNum;
	[SerializeField] private Text lblUseNum;
	[SerializeField] private Image imgItemIcon;

	// ボタン
	[SerializeField][Header("Button")] private UGUIMenuButton btnUse;
	[SerializeField] private UGUIMenuButton btnCancel;

	[Space]
	[SerializeField] private Text lblLabelTitle;

	//------------
	// 情報
	//------------
	// 消費情報
	private RingInfo ringInfo { get { return refRingInfo; } }
	/// <summary>
	/// Assigned only in SetInfo and read through ringInfo, so it is null until SetInfo runs.
	/// </summary>
	private RingInfo refRingInfo;
	private CheckInfo checkInfo { get { return refCheckInfo; } }
	private CheckInfo refCheckInfo;

	//------------
	// Txture
	//------------
	private Sprite charaCardSprite;
	/// <summary>
	/// Filled only by WaitForLoadMarriage after a successful request; OnDestroy unloads its
	/// texture.
	/// </summary>
	private Sprite charaStandSprite;

	//------------
	// Voice
	//------------
	private UnitVoiceManager marriageVoice = new UnitVoiceManager();

	//------------
	// 選択中のユニットデータ
	//------------
	private BattalionMember selectedUnit;
	public BattalionMember SelectedUnit {
		get { return selectedUnit; }
	}

	//------------
	// 選択中ボタン情報
	//------------
	// ng
	private Transform transNGPanel;

	//------------
	// 親modal
	//------------
	private MariageModal marriageModal;

	//------------
	// 演出
	//------------
	private CreateRingMovieCtrl createRingEff;
	private MarriageMovieCtrl marriageEff;

	/// <summary>
	/// Stays None unless the request succeeds, so the hide callback receives 0 after a cancel or an
	/// error and 1 after use.
	/// </summary>
	private ActType actType = ActType.None;
	public enum ActType {
		None,
		Used,
	}

	//----------------------------------------------
	// 継承メソッド
	//----------------------------------------------
	/// <summary>
	/// Start
	/// </summary>
	void Start() {
		InitBtns();
		FindLockClick();
	}

	/// <summary>
	/// Releases what this popup loaded itself, the voice clips and the textures behind both bundle
	/// sprites, whenever they exist.
	/// </summary>
	void OnDestroy() {
		if (marriageVoice != null) {
			marriageVoice.UnloadAllVoices();
		}
		if (charaCardSprite != null) {
			Resources.UnloadAsset(charaCardSprite.texture);
		}
		if (charaStandSprite != null) {
			Resources.UnloadAsset(charaStandSprite.texture);
		}
	}

	public void SetInfo(RingInfo ring, CheckInfo check, Sprite ringIcon) {
		refRingInfo = ring;
		refCheckInfo = check;

		imgItemIcon.sprite = ringIcon;

		UpdateInfo();
	}

	public void SetSelectUnit(BattalionMember mem) {
		selectedUnit = mem;

		// kindはだぶることないのでそのまま取得
		imgKindNormal.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(this.SelectedUnit.kind -1, 0));
		// The kind is shifted down by one before lookup, e.g. kind 3 reads index 2; the second
		// argument picks the normal (0) or marriage (1) image.
		imgKindMarriage.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(this.SelectedUnit.kind - 1, 1));

		// The popup is not shown here; WaitForLoadConnect calls ShowPopup once the card has
		// loaded.
		StartCoroutine(WaitForLoadConnect());
	}

	public void SetModal(MariageModal modal) {
		marriageModal = modal;
	}

	//--------------------------------
	// Common
	//--------------------------------
	/// <summary>
	/// 情報の更新
	/// </summary>
	private void UpdateInfo() {
		lblItemName.text = ringInfo.name;
		lblItemInfo.text = ringInfo.info;
		lblItemHoldNum.text = ringInfo.num + "個";
		lblUseNum.text = ringInfo.need_num + "個";

		// 使用ボタン
		btnUse.IsEnable = (ringInfo.flg > 0) ? true : false;

		// Only multi-ring uses prefix the current title text, e.g. need_num 2 turns the title into
		// "生成した" plus the old title.
		if (ringInfo.need_num > 1) {
			lblLabelTitle.text = string.Format("生成した{0}", lblLabelTitle.text);
		}

		// ng判定
		CheckNG();
	}

	/// <summary>
	/// ngチェック
	/// </summary>
	private void CheckNG() {
		// ngメッセージがあればNG
		if (string.IsNullOrEmpty(ringInfo.msg) == false) {
			// The ring message wins; the check message is shown only when the ring message is
			// empty, so at most one message appears.
			CreateNGPanel(ringInfo.msg);
			return;
		}
		if (string.IsNullOrEmpty(checkInfo.msg) == false) {
			CreateNGPanel(checkInfo.msg);
			return;
		}
	}

	/// <summary>
	/// NG panel
	/// </summary>
	/// <param name="ngMsg">Ng message.</param>
	private void CreateNGPanel(string ngMsg) {
		// The panel is instantiated once and reused, so later calls only replace its text.
		if (transNGPanel == null) {
			transNGPanel = (Transform)Instantiate(Resources.Load<Transform>("Prefabs/RepairLineView/HoldUnitNumOver"));
			transNGPanel.SetParent(this.transform);
			transNGPanel.localScale = Vector3.one;
			transNGPanel.localPosition = new Vector3(290.0f, 50.0f, 0.0f);
		}
		transNGPanel.FindChild("str").GetComponent<Text>().text = ngMsg;
	}
		
	//--------------------------------
	// end Act
	//--------------------------------
	protected override void FinishHideAnimProcess() {
		// The enum is passed as an int, None as 0 and Used as 1, so the caller can tell a cancel
		// from a use.
		if (PopUpActCallBack != null) {
			PopUpActCallBack((int)actType);
		}
	}

	//--------------------------------
	//	EventAnimation
	//--------------------------------
	private void PlayCreateRing() {
		// The menu BGM stops for the creation movie; PlayMarriage starts the marriage BGM
		// afterwards.
		soundManager.StopBGM();
		createRingEff = Instantiate(Resources.Load<CreateRingMovieCtrl>("Prefabs/UnitOrganizationView/Marriage/MarriageRingCreateEff"));
		createRingEff.SetTransform(transform.parent);
		// When the creation movie ends, EndCreateRing runs and chains straight into PlayMarriage.
		createRingEff.CallBackPopupAct(EndCreateRing);
		Sprite genseki = null;
		Sprite ring = null;
		// An mg_f of 1 selects the ruby gem and ring; any other value selects emerald.
		if (this.SelectedUnit.mg_f == 1) {
			genseki = Resources.Load<Sprite>("Images/UnitOrganizationView/Marriage/genseki_ruby");
			ring = Resources.Load<Sprite>("Images/UnitOrganizationView/Marriage/ring_ruby");
		} else {
			genseki = Resources.Load<Sprite>("Images/UnitOrganizationView/Marriage/genseki_emerald");
			ring = Resources.Load<Sprite>("Images/UnitOrganizationView/Marriage/ring_emerald");
		}
		createRingEff.SetRingSprite(genseki, ring);
		createRingEff.PlayAnimation();
	}

	private void EndCreateRing(int actTag = 0) {
		if (createRingEff != null) {
			Destroy(createRingEff.gameObject);
		}
		PlayMarriage();
	}

	private void PlayMarriage() {
		soundManager.PlayBGM(GenAudioRes.BGMClips.Marriage);
		marriageEff = Instantiate(Resources.Load<MarriageMovieCtrl>("Prefabs/UnitOrganizationView/Marriage/MarriageMovie"));
		marriageEff.SetTransform(transform.parent);
		// This prefab is scaled to 100 in every axis after being placed under the parent.
		marriageEff.transform.localScale = new Vector3(100.0f, 100.0f, 100.0f);
		marriageEff.CallBackPopupAct(EndMarriageEff);
		// Stand sprite and voice come from WaitForLoadMarriage; if that load did not succeed, the
		// sprite is still null here.
		marriageEff.SetUnitSprite(charaStandSprite);
		marriageEff.SetUnitName(this.SelectedUnit.name);
		marriageEff.SetUnitVoice(marriageVoice.GetVoiceClip(VoiceDef.VoiceType._marriage));
		marriageEff.PlayAnimation();
	}

	/// <summary>
	/// The main menu BGM is restored and the voice stopped only when the movie exists, but Hide
	/// runs in every case.
	/// </summary>
	private void EndMarriageEff(int actTag = 0) {
		if (marriageEff != null) {
			soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
			soundManager.StopVoice();
			Destroy(marriageEff.gameObject);
		}
		Hide();
	}

	//----------------------------------------------
	// イベント
	//----------------------------------------------
	/// <summary>
	/// ボタン初期化
	/// </summary>
	private void InitBtns() {
		btnUse.onClick = OnClickUse;
		btnCancel.onClick = OnClickCancel;
	}

	/// <summary>
	/// 指輪を付けるボタン
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnClickUse(ClickableObj sender) {
		//----- 多重クリック防止 -----
		LockClick();
		// Clicks are locked before the coroutine starts, so repeated taps cannot send a second
		// request.
		StartCoroutine(WaitForReqMarriage());
	}

	/// <summary>
	/// じゃあやめるボタン
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnClickCancel(ClickableObj sender) {
		// The NG panel is removed before hiding, so it does not outlive the popup's own hide.
		LockClick();
		if (transNGPanel != null) {
			//----- NGでも多重クリック防止 -----
			Destroy(transNGPanel.gameObject);
		}

		Hide();
	}

	//--------------------------------
	// api連携指輪つける
	//--------------------------------
	private class ReqParamMariage {
		public int ucid { get; set; }		// 持ち主
		public int iid { get; set; }		// 指輪
	}

	/// <summary>
	/// Builds the ring id and unit id payload, posts it, waits for the reply, then either starts
	/// the movies or hides.
	/// </summary>
	private IEnumerator WaitForReqMarriage() {
		ReqParamMariage param = new ReqParamMariage();
		param.iid = (int)ringInfo.iid;
		param.ucid = (int)SelectedUnit.uid;

		bool isSuccess = netManager.PostRequest<ReqParamMariage>(WWWDef.APIType.OrganizationMarriageDo, param);
		if (isSuccess == false) {
			yield break;
		}
		// The loading panel appears only after the request has been accepted.
		loadPanel.ShowUp(0.0f);

		// Polls once per frame until the network manager reports Finish, whatever the result.
		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}
		loadPanel.Hide(0.0f);

		WWWDef.Result res = netManager.Result;
		switch (res) {
		case WWWDef.Result.Success:
			//----- 成功 -----
			this.actType = ActType.Used;

			// The response replaces selectedUnit before loading, so the stand image and voice use
			// the updated unit data.
			ReadResponse(netManager.GetReponsJSON());
			yield return WaitForLoadMarriage();

			// A val below 100 first plays the ring-creation movie, e.g. 80 plays creation then
			// marriage, while 100 plays only the marriage movie.
			if (ringInfo.val < 100) {
				// 指輪を生成して上げて使用する
				PlayCreateRing();
			} else {
				// すでに指輪があるので使うだけ
				PlayMarriage();
			}
			break;

		// Any non-success result hides without setting actType, so the callback receives None.
		default:
			//----- ERROR -----
			Hide();
			break;
		}
	}

	/// <summary>
	///  WaitForConnect
	/// </summary>
	private IEnumerator WaitForLoadConnect() {
		loadPanel.ShowUp(0.0f);

		// カード
		yield return WaitForLoadCard();
		// If the card bundle failed to load, the sprite is left unchanged, which is null on a
		// first load.
		imgUnitCard.sprite = charaCardSprite;

		loadPanel.Hide(0.0f);
		ShowPopup();
	}

	//--------------------------------
	// 内部メソッド
	//--------------------------------
	/// <summary>
	/// ユニット情報更新
	/// </summary>
	/// <param name="jsonStr"> レスポンスJSON</param>
	private void ReadResponse(string jsonStr) {
		// The reply is read as an UpdateMember whose mem becomes the selected unit and is pushed
		// to the parent modal.
		var res = JsonUtil.Deserialize<UpdateMember>(jsonStr);
		selectedUnit = res.mem;

		marriageModal.SetSelectUnit(this.SelectedUnit);
	}

	//-----------------------------------------
	// ロード関連
	//-----------------------------------------
	private IEnumerator WaitForLoadCard() {
		// With no unit selected nothing is loaded and the card sprite keeps its previous value.
		if (SelectedUnit == null) {
			yield break;
		}

		List<string> bundles = new List<string>();
		string assetName = UnitDef.GetNormalCardPath((UnitDef.UnitRank)SelectedUnit.rank, SelectedUnit.img);
		bundles.Add(assetName);

		// load
		ABDef.LoadState state = ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		// The do-while yields one frame before the first state check, then repeats while the state
		// is still Connecting.
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);
		if (state == ABDef.LoadState.Success) {
			int deco = 0;
			charaCardSprite = bundleManager.LoaderList[bundles[deco]].GetBundleAssets<Sprite>()[0];
		}
		// The loader list is released on both success and failure, after any sprite has been taken
		// from it.
		bundleManager.ReleaseLoaderList();
	}

	private IEnumerator WaitForLoadMarriage() {
		if (SelectedUnit == null) {
			yield break;
		}

		List<string> bundles = new List<string>();
		// The stand image goes in at index 0 and the voice bundle at index 1; deco walks the
		// loaders in that same order.
		string assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, SelectedUnit.img);
		bundles.Add(assetName);
		VoiceDef.VoiceClass usualyVC = VoiceDef.VoiceClass._usualy_voice;
		assetName = VoiceDef.GetVoiceAssetName(SelectedUnit.voice, usualyVC, 1);
		bundles.Add(assetName);

		// load
		ABDef.LoadState state = ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);
		if (state == ABDef.LoadState.Success) {
			int deco = 0;
			charaStandSprite = bundleManager.LoaderList[bundles[deco]].GetBundleAssets<Sprite>()[0];
			deco++;

			// voice
			marriageVoice.CreateVoiceDict(bundleManager.LoaderList[bundles[deco]].Bundle, VoiceDef.VoiceClass._usualy_voice, SelectedUnit.voice, 1);
			deco++;
		}
		bundleManager.ReleaseLoaderList();
	}
}
