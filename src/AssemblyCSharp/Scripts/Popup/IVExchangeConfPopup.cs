/*
 * A confirmation popup for spending points on an exchange item. ShowPopup instantiates the prefab,
 * stores the exchange parameters and shows the popup; Start then wires the buttons and fills the
 * labels from those parameters. Minus and plus change the quantity, which is bounded by the points
 * held and the item's remaining exchange limit. Exchange posts a request and waits for it; on
 * success a done popup replaces this one. Each exit path ends by passing selectedAction to the
 * callback and destroying the popup, and an item of type 5 first plays a full-screen join effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class IVExchangeConfPopup : BasePopup {

	public enum Action {
		Cancel = 0
	,	ExchangeDone
	}

	private class RequestParamItemExchangeDo {
		public int exid { get; set; }
		public int num { get; set; }
	}

	public class ParamItemExchange {
		public int mypt { get; set; }
		public PointCardWindow.IVExchangeItem item { get; set; }
		public Sprite sprite { get; set; }
		public int num { get; set; }
	}

	[SerializeField]
	[Header("ItemInfo")]
	private Image	imgItemIcon;

	[SerializeField]
	private Text	lblItemName;

	[SerializeField]
	private Text	lblItemInfo;

	[SerializeField]
	private Text	lblNeedPoint;

	[SerializeField]
	private Text	lblPeriod;

	[SerializeField]
	private Text	lblExNumCaution;

	[SerializeField]
	private Text	lblExNum;
	
	[SerializeField]
	private Text	lblPointTitle;

	[SerializeField]
	private Text	lblMyPoint;

	[SerializeField]
	[Header("Buttons")]
	private UGUIMenuButton	btnExchange;

	[SerializeField]
	private UGUIMenuButton	btnCancel;

	[SerializeField]
	private UGUIMenuButton	btnMinus;

	[SerializeField]
	private UGUIMenuButton	btnPlus;

	[SerializeField]
	[Header("Popups")]
	private UGUIPanel	popupSelf;

	[SerializeField]
	private IVExDonePopup	popupItemExDone;

	private static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

	private int selectedAction = 0;

	private int exchangeItemNum = 1;

	private int exchangeNeedPoint = 0;

	private ParamItemExchange	exchangeParam;

	/// <summary>
	/// Marked obsolete with error set to true, so any call to Show fails to compile and callers
	/// must use ShowPopup, which sets exchangeParam before showing.
	/// </summary>
	[System.Obsolete("use ShowPopup()", true)]
	public new	void Show(PopupActCallBack callBack ) {}

	private		void	ShowInside(PopupActCallBack callBack ) {
		base.Show(callBack);
	}

	public static void	ShowPopup(Transform parent, ParamItemExchange param, PopupActCallBack callBack) {
		var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVExchangeConfPopup"));
		var popup = go.GetComponent<IVExchangeConfPopup>();

		popup.transform.SetParent(parent);
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		popup.transform.SetAsLastSibling();

		// Start runs after this method returns, so exchangeParam is already set when
		// InitComponents reads it.
		popup.exchangeParam = param;
		popup.ShowInside(callBack);
	}

	protected override void Awake() {
		base.Awake();
		popupItemExDone.gameObject.SetActive(false);
	}

	void	Start () {
		FindLockClick();
		InitComponents();
	}

	protected override	void	GetComponentInsts() {
		viewAnimator = GetComponentInChildren<Animator>();
	}

	private	void	InitComponents() {
		if (btnExchange != null) {
			btnExchange.onClick = OnClickExchange;
		}
		if (btnCancel != null) {
			btnCancel.onClick = OnClickCancel;
		}
		if (btnMinus != null) {
			btnMinus.onClick = OnClickMinus;
		}
		if (btnPlus != null) {
			btnPlus.onClick = OnClickPlus;
		}

		if (exchangeParam != null) {
			imgItemIcon.sprite = exchangeParam.sprite;
			lblItemName.text = exchangeParam.item.name;
			lblItemInfo.text = exchangeParam.item.info;
			lblPeriod.text = exchangeParam.item.end;

			// At this point exchangeItemNum is still its initial 1, so minus checks quantity 0,
			// which CanExchange always rejects.
			btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
			btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
			SetExchangeNumber(exchangeItemNum = 1);
			btnExchange.IsEnable = CanExchange(exchangeItemNum);

			lblPointTitle.text = "所持限定製造Pt";
			lblMyPoint.text = string.Format("{0:#,0}Pt", exchangeParam.mypt);

			// これで交換できる回数はあと何回？
			if(exchangeParam.item.max > 0) {
				// A max of 0 skips this block, so no caution text is shown. With max 5 and now 3,
				// remained is 2 and the caution reports that 2 more can be exchanged.
				int remained = exchangeParam.item.max - exchangeParam.item.now;
				if(remained > 0) {
					lblExNumCaution.text = "※このアイテムはあと" + remained + "個まで交換可能です。";
				}
				else {	// もうこれ以上交換できない
					lblExNumCaution.text = "※このアイテムはすでに交換上限数に達しています。";
					btnExchange.IsEnable = false;
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the total cost fits in the points held. With pt 300 and mypt 1000,
	/// quantity 3 costs 900 and passes, while quantity 4 costs 1200 and fails. Quantities of zero
	/// or less are always rejected.
	/// </summary>
	private	bool	CanExchange(int itemNum) {
		if (itemNum <= 0) {
			return (false);
		}

		var needPoint = exchangeParam.item.pt * itemNum;

		// 一枚の値段 * 枚数 <= あるポイント

		if (exchangeParam.mypt >= needPoint) {
			return (true);
		}
		
		return (false);
	}

	/// <summary>
	/// The cost and labels are updated for every quantity. If the points cannot cover the quantity,
	/// the method returns early and leaves the minus and plus states unchanged.
	/// </summary>
	private	void	SetExchangeNumber(int itemNum) {
		exchangeItemNum = itemNum;
		exchangeNeedPoint = exchangeParam.item.pt * itemNum;

		lblExNum.text = string.Format("{0}個", exchangeItemNum);
		// Unlike the points-held label, the cost has no group separators, so 1200 shows as 1200Pt
		// rather than 1,200Pt.
		lblNeedPoint.text = string.Format("{0}{1}", exchangeNeedPoint, "Pt");

		if (CanExchange(itemNum) == false) {
			return;
		}

		btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
		btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);      

		// 交換制限数に達したらそれ以上交換できない
		if(exchangeParam.item.max != 0 && (exchangeParam.item.max - exchangeParam.item.now) <= exchangeItemNum)
			btnPlus.IsEnable = false;
	}

	public	override void	Hide() {
		viewAnimator.Play(HashIDPopupFadeOut);
	}
	/// <summary>
	/// Cancel and error exits end here after the fade-out. Because selectedAction starts at 0,
	/// these exits report Cancel.
	/// </summary>
	public	void	FinishHideAnimationPopup() {
		base.FinishHideAnimation();
		if (PopUpActCallBack != null) {
			PopUpActCallBack(selectedAction);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	private	void	OnClickMinus(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		SetExchangeNumber(exchangeItemNum - 1);
	}

	private	void	OnClickPlus(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		SetExchangeNumber(exchangeItemNum + 1);
	}

	/// <summary>
	/// Clicks are locked before the request starts so that a second press cannot post a duplicate
	/// exchange.
	/// </summary>
	private	void	OnClickExchange(ClickableObj sender) {
		LockClick();
		StartCoroutine(WaitForRequestItemExchangeDo());
	}

	private	void	OnClickCancel(ClickableObj sender) {
		selectedAction = (int)Action.Cancel;

		LockClick();
		Hide();
	}

	private	IEnumerator	WaitForRequestItemExchangeDo() {
		var param = new RequestParamItemExchangeDo();
		param.exid = exchangeParam.item.exid;
		param.num = exchangeItemNum;
		// OnCloseErrorPopup is handed to the network manager, and on that path it closes this
		// popup.
		var isSuccess = netManager.PostRequest(WWWDef.APIType.InvExchangeDo, param, OnCloseErrorPopup);
		if (isSuccess) {
			LockClick();
			loadPanel.ShowUp(0.0f);
			while (netManager.WWWState != WWWDef.WWWState.Finish) {
				yield return null;
			}

			loadPanel.Hide(0.0f);

			switch(netManager.Result) {
			case WWWDef.Result.Success:
				// The chosen quantity is copied into the shared parameter object so the done popup
				// can show it. This popup's panel is hidden rather than destroyed, because the
				// done popup's close callback still runs here.
				selectedAction = (int)Action.ExchangeDone;
				exchangeParam.num = exchangeItemNum;
				popupItemExDone.Show(exchangeParam, OnCloseDonePopup);
				popupSelf.IsVisible = false;
				break;
			case WWWDef.Result.TimeOut:
			case WWWDef.Result.SurverError:
			default:
				// Any result other than Success unlocks clicks so the user can retry with the same
				// quantity.
				UnlockClick();
				break;
			}
		}
	}

	private	void	OnCloseErrorPopup() {
		loadPanel.Hide(0.0f);
		Hide();
	}
	
	/// <summary>
	/// For item type 5, the callback and the destroy are deferred until OnClickEffectDone.
	/// </summary>
	private	void	OnCloseDonePopup(int actTag = 0) {
		// キャラを交換したら、初登場のキャラ演出を行ってから元の画面に戻る（bgm:esa）
		if( exchangeParam.item.type == 5)
			StartCoroutine(WaitForJoinNewChara());
		else {
			if (PopUpActCallBack != null) {
				PopUpActCallBack(selectedAction);
			}
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// These fields are filled by WaitForJoinNewChara and read by OnClickEffectDone. The two arrays
	/// share indices, so each canvas's earlier enabled state can be restored.
	/// </summary>
	Canvas[]	listCanvas = null;
	bool[]		canvasEnables = null;

	GameObject	goCommonUI = null;
	GameObject	goCharaEffect = null;

	Sprite		spriteJoinChara = null;
	AudioClip	voiceJoinChara = null;

	private	IEnumerator WaitForJoinNewChara() {
		yield return WaitForLoadAssetBundles();

		// All canvases are captured before the effect hides them. Restoring recorded states,
		// rather than enabling every canvas, keeps canvases that were already off hidden.
		listCanvas = FindObjectsOfType<Canvas>();
		canvasEnables = new bool[listCanvas.Length];
		goCommonUI = GameObject.Find("CommonUI");
		goCharaEffect =	LoadCharaJoinEffect();

		soundManager.PlaySE(Resources.Load("Sounds/JINGLE/jingle_getunit") as AudioClip);

		// 画面全体消す、 メニューリストも
		mainFunction.HideMenuList();
		var idx = 0;
		foreach(var canvas in listCanvas) {
			canvasEnables[idx++] = canvas.enabled;
			canvas.enabled = false;
		}
		goCommonUI.SetActive(false);

		yield return new WaitForSeconds(3.0f);
		
		// キャラの声を再生
		if (voiceJoinChara != null) {
			soundManager.PlayVoice(voiceJoinChara);
		}
		yield return new WaitForSeconds(2.0f);

		// The prefab's own OK component is swapped for a UGUIMenuButton, so pressing OK routes
		// into OnClickEffectDone. The button is shown only after the 3 and 2 second waits.
		var goButton = goCharaEffect.transform.Find("images/messageCanvas/btnOK").gameObject;
		Destroy(goButton.GetComponent<SHPUnitGetOKBtn>());
		var btnComp = goButton.AddComponent<UGUIMenuButton>();
		btnComp.onClick = OnClickEffectDone;
		goButton.SetActive(true);
	}

	/// <summary>
	/// Both bundles must be loaded before LoadCharaJoinEffect runs, because it reads
	/// spriteJoinChara. The first sprite of the stand-image bundle and the clip at index 3 of the
	/// voice bundle are kept before the loader list is released.
	/// </summary>
	private	IEnumerator WaitForLoadAssetBundles() {
		var bundles = new List<string>();
		var assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, exchangeParam.item.img_cid);
		bundles.Add(assetName);
		assetName = VoiceDef.GetVoiceAssetName(exchangeParam.item.voice_cid, VoiceDef.VoiceClass._usualy_voice, 0);
		bundles.Add(assetName);
		
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		do {
			yield return null;
		} while (bundleManager.UpdateLoadState() != ABDef.LoadState.Success);
		
		spriteJoinChara = bundleManager.LoaderList[bundles[0]].GetBundleAssets<Sprite>()[0];
		voiceJoinChara = bundleManager.LoaderList[bundles[1]].GetBundleAssets<AudioClip>()[3];

		bundleManager.ReleaseLoaderList();
	}

	private	GameObject	LoadCharaJoinEffect() {
		var go = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));

		// キャラがシルエットで登場
		var imgObj_silhouette = go.transform.Find("images/chara/silhouetteImg") as Transform;
		var spriteRenderer_sil = imgObj_silhouette.GetComponent<SpriteRenderer>();
		// Both the silhouette and the character renderer receive the same stand sprite.
		spriteRenderer_sil.sprite = spriteJoinChara;

		// スタンド絵に置き換え
		var imgObj_chara = go.transform.Find("images/chara/charaImg") as Transform;
		var spriteRenderer = imgObj_chara.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = spriteJoinChara;

		// 獲得しました！の表記を出す
		var lblMsg = go.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>();
		lblMsg.text = exchangeParam.item.name_cid + "を獲得しました！";

		return go;
	}

	/// <summary>
	/// Audio and screen state are restored before the callback fires. The loaded sprite texture and
	/// voice clip are unloaded, and the fields are cleared.
	/// </summary>
	private	void	OnClickEffectDone(ClickableObj sender) {
		// スタンド絵の声があれば止める
		if(voiceJoinChara != null) {
			soundManager.StopVoice();
		}
		
		// 画面全体を戻す
		int idx = 0;
		foreach(var canvas in listCanvas) {
			canvas.enabled = canvasEnables[idx++];
		}
		goCommonUI.SetActive(true);

		// スプライトやオーディオ類を削除
		if (spriteJoinChara != null) {
			Resources.UnloadAsset(spriteJoinChara.texture);
			spriteJoinChara = null;
		}

		if( voiceJoinChara != null) {
			Resources.UnloadAsset(voiceJoinChara);
			voiceJoinChara = null;
		}

		Resources.UnloadUnusedAssets();

		Destroy(goCharaEffect);

		// 終了
		if (PopUpActCallBack != null) {
			PopUpActCallBack(selectedAction);
		}
		Destroy(gameObject);
	}
}
