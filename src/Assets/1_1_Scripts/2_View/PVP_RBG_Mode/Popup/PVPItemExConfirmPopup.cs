/// <summary>
/// ＰＶＰアイテム交換 確認ポップアップ
/// </summary>
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using static Quarotor.Common.Resource.ABDef;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player choose how many units of one PVP exchange item to buy, sends the exchange
/// request and shows the result. ShowPopup creates the popup from a prefab and stores the exchange
/// parameters before Start reads them, and the plus and minus buttons move the count within the
/// range CanExchange allows. A successful request switches to the done popup. Closing the done
/// popup either reports back at once or, for character items, first runs a full-screen character
/// join sequence. The callback receives selectedAction, which stays Cancel unless the exchange
/// request succeeds.
/// </summary>
public class PVPItemExConfirmPopup : BasePopup {

    /// <summary>
    /// Action タグ 定義
    /// </summary>
    public enum Action
    {
        /// <summary>
        /// キャンセル
        /// </summary>
        Cancel = 0,

        /// <summary>
        /// 交換完了
        /// </summary>
        ExchangeDone,
    }

	/// <summary>
	/// キャラの交換アイテム種別
	/// </summary>
	private const int ItemTypeChara = 5;

	/// <summary>
	/// 選択したアクションの情報
	/// </summary>
	private int selectedAction = (int)Action.Cancel;

	/// <summary>
	/// View Ｎx/Ｖx Animator Hash ID
	/// </summary>
	private static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

	#region components

	/// <summary>
	/// 交換するボタン
	/// </summary>
	[SerializeField,Header("Buttons")]
	private UGUIMenuButton btnExchange = null;

	/// <summary>
	/// 交換をキャンセルするボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnCancel = null;

	/// <summary>
	/// 交換個数を１つ減らすボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnMinus = null;

	/// <summary>
	/// 交換個数を１つ増やすボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnPlus = null;


	/// <summary>
	/// アイテムのアイコン
	/// </summary>
	[SerializeField, Header("Item data")]
	private Image imgItemIcon = null;

	/// <summary>
	/// アイテムの名前
	/// </summary>
	[SerializeField]
	private Text lblItemName = null;

	/// <summary>
	/// アイテムの説明
	/// </summary>
	[SerializeField]
	private Text lblItemInfo = null;

	/// <summary>
	/// 必要なコイン
	/// </summary>
	[SerializeField,Space(5f)]
	private Text lblNeedCoins = null;

	/// <summary>
	/// 所有コイン
	/// </summary>
	[SerializeField]
	private Text lblMyCoin = null;

	/// <summary>
	/// 交換個数
	/// </summary>
	[SerializeField]
	private Text lblItemNum = null;

	/// <summary>
	/// コイン名
	/// </summary>
	[SerializeField, Header("Etc display")]
	private Text lblCoinName = null;

	/// <summary>
	/// 確認ポップアップ
	/// </summary>
	[SerializeField, Header("Popups")]
	private UGUIPanel popupSelf = null;

	/// <summary>
	/// アイテム交換完了ポップアップ
	/// </summary>
	[SerializeField]
	private PVPItemExDonePopup popupItemExDone = null;
	#endregion

	#region member values

	/// <summary>
	/// 交換するアイテムの本数
	/// </summary>
	private int exchangeItemNum = 1;

	/// <summary>
	/// 交換に必要なコイン
	/// </summary>
	private int exchangeNeedCoins = 0;

	/// <summary>
	/// 交換関連の情報
	/// </summary>
	private ParamItemExchange exchangeParam = null;

	/// <summary>
	/// 交換するアイテムのリクエストパラメータ
	/// </summary>
	class RequestParamItemExchangeDo
	{
		/// <summary>
		/// exid comes from the chosen item and num from the count selected when the request is
		/// sent.
		/// </summary>
		public int exid { get; set; }
		public int num { get; set; }
	}

	/// <summary>
	/// アイテム交換用情報
	/// </summary>
	public class ParamItemExchange
	{
		/// <summary>
		/// mycoin is the coin count the modal had when the popup opened, and this popup never
		/// changes it.
		/// </summary>
		public int mycoin { get; set; }
		public PVPItemExModal.PVPExchangeItem item { get; set; }
		public Sprite sprite { get; set; }
		/// <summary>
		/// Set only after a successful exchange, for the done popup's count label.
		/// </summary>
		public int num { get; set; }
	}

	/// <summary>
	/// listCanvas and canvasEnables are parallel arrays: each canvas's enabled state is saved at
	/// the same index before the join sequence disables it, and restored from that index
	/// afterwards.
	/// </summary>
	private Canvas[] listCanvas;
	private bool[] canvasEnables;
	private GameObject goCommonUI = null;
	private GameObject goCharaEffect = null;
	/// <summary>
	/// Loaded in WaitForLoadAssetBundles and unloaded in OnClickEffectDone; the voice stays null
	/// for a character without a voice bundle.
	/// </summary>
	private Sprite spriteJoinChara = null;
	private AudioClip voiceJoinChara = null;
	#endregion

	/// <summary>
	/// 使用不可。ShowPopup() を使用してください。
	/// </summary>
	[System.Obsolete("use ShowPopup()",true)]
	public new void Show(PopupActCallBack callBack)
	{
	}

	/// <summary>
	/// 自身のポップアップを表示します。
	/// </summary>
	/// <param name="callBack">閉じた際のコールバック</param>
	private new void ShowInside(PopupActCallBack callBack)
	{
		// Reaches the base Show, which callers cannot use because the public overload is marked
		// obsolete as an error.
		base.Show(callBack);
	}

	/// <summary>
	/// 交換する商品の情報をもとに確認ポップアップを表示する
	/// </summary>
	/// <param name="param">必要な交換情報</param>
	/// <param name="callBack">閉じた際のコールバック</param>
	public static void ShowPopup(Transform parent, ParamItemExchange param, PopupActCallBack callBack)
	{
		// Each call creates a new instance from the prefab.
		var instance = Instantiate(Resources.Load<PVPItemExConfirmPopup>("Prefabs/PVPView/Popup/PVPItemExConfirmPopup"));
		instance.transform.SetParent(parent);
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		instance.transform.SetAsLastSibling();
		// Set right after instantiation so that Start, which runs later, finds the parameters when
		// it builds the display.
		instance.exchangeParam = param;
		instance.ShowInside(callBack);
	}

	protected override void Awake()
	{
		base.Awake();
		// The done popup is a child that stays inactive until the exchange succeeds.
		popupItemExDone.gameObject.SetActive(false);
	}

	void Start()
	{
		FindLockClick();
		InitComponents();
	}

	protected override void GetComponentInsts()
	{
		viewAnimator = GetComponentInChildren<Animator>();
	}

	private void InitComponents()
	{
		if (btnExchange != null)
		{
			btnExchange.onClick = OnClickExchange;
		}
		if (btnCancel != null)
		{
			btnCancel.onClick = OnClickCancel;
		}
		if (btnMinus != null)
		{
			btnMinus.onClick = OnClickMinus;
		}
		if (btnPlus != null)
		{
			btnPlus.onClick = OnClickPlus;
		}
		if (exchangeParam != null)
		{
			imgItemIcon.sprite = exchangeParam.sprite;
			lblItemName.text = exchangeParam.item.name;
			lblItemInfo.text = exchangeParam.item.info;
			// The count starts at one unit; when even one unit is unaffordable, SetExchangeNumber
			// changes nothing, so the lines below still set the buttons.
			SetExchangeNumber(exchangeItemNum = 1);
			// Minus is disabled at one unit because zero is rejected, and plus depends on whether
			// two units fit the coins.
			btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
			btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
			lblMyCoin.text = string.Format("×{0:#,0}", exchangeParam.mycoin);
		}
		// コイン名の設定
		if (lblCoinName != null)
		{
			lblCoinName.text = "チャレンジメダル";
		}
	}

	private bool CanExchange(int itemNum)
	{
		// Counts below one are rejected.
		if (itemNum <= 0)
		{
			return false;
		}
		// 交換に必要な数を確認する
		int needCoins = exchangeParam.item.coin * itemNum;
		if (exchangeParam.mycoin < needCoins)
		{
			// 足りぬぅうう
			return false;
		}
		return true;
	}

	/// <summary>
	/// 交換数の指定
	/// </summary>
	private void SetExchangeNumber(int itemNum)
	{
		// 交換するアイテムを決定する
		if (!CanExchange(itemNum))
		{
			// An invalid count leaves the current count, cost and labels unchanged.
			return;
		}
		exchangeItemNum = itemNum;
		exchangeNeedCoins = exchangeParam.item.coin * itemNum;
		// 表示を切り替える
		lblItemNum.text = string.Format("{0}個", exchangeItemNum);
		lblNeedCoins.text = string.Format("{0}", exchangeNeedCoins);
		// Both buttons are recomputed for the new count, so neither can step to a count
		// CanExchange rejects.
		btnMinus.IsEnable = CanExchange(exchangeItemNum - 1);
		btnPlus.IsEnable = CanExchange(exchangeItemNum + 1);
	}

	/// <summary>
	/// 数を減らす処理内容
	/// </summary>
	private void OnClickMinus(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		// 交換数を１つ減らす
		SetExchangeNumber(exchangeItemNum - 1);
	}

	/// <summary>
	/// 数を増やす時の処理内容
	/// </summary>
	private void OnClickPlus(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		// 交換数を１つ増やす
		SetExchangeNumber(exchangeItemNum + 1);
	}

	/// <summary>
	/// 交換する時の処理内容
	/// </summary>
	private void OnClickExchange(ClickableObj sender)
	{
		// Input is locked before the request, and on success it stays locked because the done
		// popup takes over.
		LockClick();
		// アイテム交換処理を行わせる
		StartCoroutine(WaitForRequestItemExchangeDo());
	}

	/// <summary>
	/// キャンセルする時の処理内容
	/// </summary>
	private void OnClickCancel(ClickableObj sender)
	{
		// キャンセルしたタグを設定する
		selectedAction = (int)Action.Cancel;
		LockClick();
		// 自身のポップアップを閉じる
		Hide();
	}

	/// <summary>
	/// 交換処理を行うコルーチン
	/// </summary>
	private IEnumerator WaitForRequestItemExchangeDo()
	{
		// リクエストのパラメータを作成する
		var param = new RequestParamItemExchangeDo();
		param.exid = exchangeParam.item.exid;
		param.num = exchangeItemNum;
		bool isSuccess = netManager.PostRequest<RequestParamItemExchangeDo>(
			WWWDef.APIType.PVPItemExchangeDo,
			param,
			OnCloseErrorPopup);
		// False means the request was not started, so nothing more happens here.
		if (!isSuccess)
		{
			yield break;
		}
		LockClick();
		loadPanel.ShowUp();
		// Polls once per frame until the request finishes.
		while (netManager.WWWState != WWWDef.WWWState.Finish)
		{
			yield return null;
		}
		loadPanel.Hide();
		switch (netManager.Result)
		{
		case WWWDef.Result.Success:
			// 成功したタグを設定する
			selectedAction = (int)Action.ExchangeDone;
			// The chosen count is stored on the shared parameter object so the done popup can show
			// it.
			exchangeParam.num = exchangeItemNum;
			popupItemExDone.Show(exchangeParam, OnCloseDonePopup);
			// Only the confirm panel is hidden; this object stays alive to receive the done
			// popup's close.
			popupSelf.IsVisible = false;
			yield break;
		case WWWDef.Result.TimeOut:
		case WWWDef.Result.SurverError:
			// ポップアップからの呼び出しなので、エラー処理いらず
			break;
		}
		// ロックの解除
		UnlockClick();
	}

	/// <summary>
	/// IDから付与キャラIDに変換する
	/// </summary>
	private static string ConvNoToCharaID(int id)
	{
		// The quotient by 10000 picks the prefix, e.g. id 12345 gives 1 and "wg_12345"; values
		// with no matching case fall back to the same prefix as 1.
		int type = id / 10000;
		switch (type)
		{
		case 1:	return string.Format("wg_{0}", id);
		case 2: return string.Format("bg_{0}", id);
		case 4: return string.Format("dg_{0}", id);
		case 5: return string.Format("mg_{0}", id);
		default:
			// 本当はありえない
			return string.Format("wg_{0}", id);
		}
	}

	/// <summary>
	/// キャラゲットの演出を行わせる
	/// </summary>
	private IEnumerator WaitForJoinNewChara()
	{
		// The stand sprite and the optional voice have to be loaded before the effect is built
		// from them.
		yield return WaitForLoadAssetBundles();

		// 演出を作成し、上層にImageの写し
		// 文章の差し替え
		// ボイスの再生
		listCanvas = FindObjectsOfType<Canvas>();
		canvasEnables = new bool[listCanvas.Length];
		goCommonUI = GameObject.Find ("CommonUI");
		// The canvases were collected before this instantiation, so any canvas inside the effect
		// is not in the list and is not disabled by the loop below.
		goCharaEffect = LoadCharaJoinEffect();
		soundManager.PlaySE(UnityEngine.Resources.Load<AudioClip>("Sounds/JINGLE/jingle_getunit"));
		mainFunction.HideMenuList();
		int idx = 0;
		foreach (Canvas canvas in listCanvas)
		{
			// Each canvas's previous state is saved before it is disabled, so OnClickEffectDone
			// can restore it exactly.
			canvasEnables[idx++] = canvas.enabled;
			canvas.enabled = false;
		}
		goCommonUI.SetActive (false);
		// 3秒後、ボイス再生
		yield return new WaitForSeconds(3f);
		// A character without a voice bundle skips the voice but still waits the same times.
		if (voiceJoinChara != null)
		{
			soundManager.PlayVoice(voiceJoinChara);
		}
		// ボタンの有効化大丈夫時間が経過したら
		// 2秒後、OK可能
		yield return new WaitForSeconds(2f);
		// The effect's own OK component is swapped for a UGUIMenuButton, so the press goes to
		// OnClickEffectDone, which ends the sequence.
		GameObject btnEffect =	goCharaEffect.transform.Find("images/messageCanvas/btnOK").gameObject;
		Destroy (btnEffect.GetComponent<SHPUnitGetOKBtn>());
		btnEffect.AddComponent<UGUIMenuButton>().onClick = OnClickEffectDone;
		btnEffect.SetActive(true);

		// 上記演出のOkボタンを押した際にコールバックを呼び出させる
		// ついでに演出を消す
	}

	/// <summary>
	/// Listの内容
	/// ・[0] : ImageのBundlePath
	/// [option]
	/// ・[1] : VoiceのBundlePath
	/// </summary>
	private IEnumerator WaitForLoadAssetBundles()
	{
		// add list
		List<string> bundles = new List<string>();
		string charaId = ConvNoToCharaID (exchangeParam.item.id);
		// Only wg_ and bg_ characters load a voice bundle, so bundles holds one or two paths.
		bool isExistVoice = charaId.StartsWith ("wg_") || charaId.StartsWith ("bg_");
		voiceJoinChara = null;
		// stand
		bundles.Add (string.Format("/Images/Character/stand/{0}_standl_n", charaId));
		if (isExistVoice) {
			// voice
			bundles.Add(string.Format("/Voices/{0}_voices/{0}_usualy_voice", charaId));
		}
		// demand
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		// Polls each frame until the load reports success.
		do
		{
			yield return null;
		}
		while (bundleManager.UpdateLoadState() != LoadState.Success);
		// loaded
		spriteJoinChara = bundleManager.LoaderList[bundles[0]].GetBundleAssets<Sprite>()[0];
		if (isExistVoice) {
			voiceJoinChara = bundleManager.LoaderList [bundles[1]].GetBundleAssets<AudioClip> () [3];
		}
		// close
		bundleManager.ReleaseLoaderList();
	}

	private GameObject LoadCharaJoinEffect()
	{
		// The silhouette and the character image get the same sprite, and the message text appends
		// to the item name.
		var effect = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));
		effect.transform.Find ("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;
		effect.transform.Find ("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = spriteJoinChara;
		effect.transform.Find ("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = exchangeParam.item.name + "を獲得しました！";
		return effect;
	}

	private void OnClickEffectDone(ClickableObj sender)
	{
		// ボイスを止める
		if (voiceJoinChara != null)
		{
			soundManager.StopVoice();
		}
		// Undoes what WaitForJoinNewChara did, restoring the menu list, the canvases and CommonUI
		// before the assets are released.
		mainFunction.DispMenuList();
		int idx = 0;
		foreach (Canvas canvas in listCanvas)
		{
			canvas.enabled = canvasEnables[idx++];
		}
		goCommonUI.SetActive (true);
		// オブジェクトを削除する
		// キャラ画像を削除する
		// ボイスを削除する
		if (spriteJoinChara != null)
		{
			Resources.UnloadAsset(spriteJoinChara.texture);
			spriteJoinChara = null;
		}
		if (voiceJoinChara != null)
		{
			Resources.UnloadAsset(voiceJoinChara);
			voiceJoinChara = null;
		}
		Resources.UnloadUnusedAssets();
		Destroy(goCharaEffect);
		// 次に移動
		if (PopUpActCallBack != null)
		{
			// The callback receives ExchangeDone here, because this path only follows a successful
			// exchange.
			PopUpActCallBack(selectedAction);
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// エラー表示を終える時の処理内容
	/// </summary>
	private void OnCloseErrorPopup()
	{
		// This is only reached before any successful exchange, so selectedAction is still Cancel
		// when the popup closes.
		loadPanel.Hide();
		Hide();
	}

	private void OnCloseDonePopup(int actTag = 0)
	{
		// Character items run the join sequence, which reports back and destroys the popup in
		// OnClickEffectDone; other items report back at once.
		if (exchangeParam.item.type == ItemTypeChara)
		{
			StartCoroutine(WaitForJoinNewChara());
		}
		else
		{
			if (PopUpActCallBack != null)
			{
				PopUpActCallBack(selectedAction);
			}
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// 自身のポップアップを消します
	/// </summary>
	public override void Hide()
	{
		// 閉じるアニメーション再生後に消す
		viewAnimator.Play(HashIDPopupFadeOut);
	}

	/// <summary>
	/// アニメーションを終える時の処理内容
	/// </summary>
	public void FinishHideAnimationPopup()
	{
		// Runs the base cleanup first, then reports selectedAction and destroys the popup.
		base.FinishHideAnimation();
		// 終了アニメーション後に終了処理
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack(selectedAction);
		}
		Destroy(this.gameObject);
	}
}
