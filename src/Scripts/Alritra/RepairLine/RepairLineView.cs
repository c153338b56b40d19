/*
 * Runs a repair screen as a state machine driven from Update. The screen first requests repair
 * info from the server, then preloads resources and shows the unit panel. It then waits in an idle
 * step until a popup or panel writes a choice into rlstat. Every server call goes through
 * PostRequest and sets isConnecting; Update holds all step logic until a successful response is
 * copied into connectResultData, which the ResJSON methods then deserialize. A tutorial branch,
 * entered when the repair info has tuto set to 1, locks the menu and walks through messages and
 * arrows. The request and response classes at the end carry the bodies for the repair calls.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class RepairLineView : BaseView
{

	/// <summary>
	/// 行動選択結果用の定数
	/// </summary>
	public const int REPAIR_LINE_VIEW_STAT_NONE = 0;
	/// <summary>
	/// Seconds the tutorial wait step counts with Time.deltaTime before clicks are unlocked again;
	/// at 60 fps this is about 30 frames.
	/// </summary>
	private const float WaitTime = 0.5f;

	[SerializeField]
	private RepairCharaDisp	winRepairCharaDisp;		// 修復対象のキャラのウインドウの処理

	/// <summary>
	/// Set by PostRequest after every send and cleared in Update only on a Success result (or by
	/// ConectionErrorProcess), so no step advances before the response is stored.
	/// </summary>
	private bool isConnecting = false;				// 通信中
	/// <summary>
	/// Raw JSON of the latest successful response; every ResJSON method parses this same string, so
	/// each must run after its matching request and before the next one.
	/// </summary>
	private string connectResultData = "";			// 通信の結果を入れる場所
	/// <summary>
	/// Set before a payment request; while true, Update returns at its very first check, so network
	/// results and steps wait until OnPaymentResult clears it.
	/// </summary>
	private bool isPurchaseConnecting = false;		// 追加ライン通信中

	/// <summary>
	/// Zero only until the first Update, which sets it to 1, opens the view and posts RepairInfo;
	/// from then on 1 routes every frame to DoRepairCharaDisp.
	/// </summary>
	private int rlmode = 0;						// Build Lineのメインモード番号
	[HideInInspector]
	public int rlstep = 0;						// Build Lineのメインモードの中でのステップ番号
	/// <summary>
	/// Written by popups and panels. In step 11, values 1, 2 and 3 pick free repair, fast repair or
	/// adding a line. In confirm steps, 11 means OK and any other nonzero value means cancel.
	/// ConectionErrorProcess sets 12 so an open popup is closed.
	/// </summary>
	public int rlstat = REPAIR_LINE_VIEW_STAT_NONE;						// ポップアップから返ってくるステータス保持用

	private GameObject popupObj;				// ポップアップを保持しておく変数
	private GameObject repairPanelObj;

	// チュートリアル関連
	[HideInInspector] public bool						tutorialFlag = false;				// チュートリアルフラグ
	[HideInInspector] public GameObject					tutorialArrowObj;					// チュートリアル時の矢印
	[HideInInspector] public TutorialBase				tutorialPanel;						// チュートリアルのメッセージ用パネル
	[HideInInspector] public RLDefine.RLTutorialStep	rlTutorialStep;						// ロッカールームチュートリアルのステップ番号

	private UGUIMenuButton btnHome;

	// ウェイト用変数
	private bool			isWait;
	private float			time;

	/// <summary>
	/// Lazily filled caches for the properties below; a destroyed target compares equal to null in
	/// Unity, so it is looked up again.
	/// </summary>
	private GameObject		refCanvasObj;			// Canvasの参照
	private GraphicRaycaster refCanvasGRaycast;		// GraphicRaycasterの参照
	private RLRepairFactory	refRepairFactory;		// RLRepairFactoryの参照
	private RLUnitSet refRLUnitSet;					// refRLUnitSetの参照
	private RLResourceManager refResourceManager;	// RLResourceManagerの参照

	/// <summary>
	/// 使用する高速修理アイテムのタイプ
	/// </summary>
	[HideInInspector]
	public bool				isUnitFastRepairChack = false;	// 高速修復アイテムを使用するか
	/// <summary>
	/// Copied into ReqRepairDo.item: 0 on the free path (step 14), 1 on the fast path (step 19).
	/// </summary>
	private int				useFastRepairItem = 0;			// 使用する高速修理アイテムのタイプ

	/// <summary>
	/// 現在表示しているタブに配置されている格納庫番号
	/// </summary>
	[HideInInspector]
	public int				currentTabNo = 0; //0 = injured , 1 = lost

	/// <summary>
	/// Overwritten by FreeLineSerch when a RepairDo request is built, then passed to AnimSetLine
	/// once that request succeeds.
	/// </summary>
	[HideInInspector]
	public int freeLineNum = 1;			// 空いているラインの情報を保持しておくint

	/// <summary>
	/// 修理開始時の声
	/// </summary>
	[SerializeField] private AudioClip	repairArmSE;

	// ResourceLoadStep
	private RLDefine.RLResourceLoadStep rdlStep = RLDefine.RLResourceLoadStep.getData;

	/// <summary>
	/// Null until ResJSONRepairInfo replaces it with the parsed repair info; ConectionErrorProcess
	/// treats null as a reason to return to the home scene.
	/// </summary>
	[SerializeField] private RLJSON refJSONData;								// 通信で取得したデータを入れるクラス

	// それぞれのデータを入れるクラスたち

	public RLJSON				resRepairInfoData	= new RLJSON();

	/// <summary>
	/// Both are replaced by a fresh deserialized object on each ResJSON call.
	/// </summary>
	public ResRepairDo			resRepqirDoData		= new ResRepairDo();
	public ResUseFastItem		resUseFastItem		= new ResUseFastItem();

	/// <summary>
	/// Looks the canvas up by the name "Canvas"; GameObject.Find only sees active objects, so an
	/// inactive canvas returns null here.
	/// </summary>
	private GameObject	CanvasObj{
		get{
			if ( refCanvasObj == null ) {
				refCanvasObj = GameObject.Find("Canvas");
			}
			return refCanvasObj;
		}
	}

	/// <summary>
	/// ジェットコースター全てにあるGraphicRaycasterの参照
	/// </summary>
	public GraphicRaycaster		 CanvasGRaycast {
		get {
			if ( refCanvasGRaycast == null ) {
				refCanvasGRaycast = CanvasObj.GetComponent<GraphicRaycaster>();
			}
			return refCanvasGRaycast;
		}
	}

	/// <summary>
	/// 修理工場の見た目（各修理工場の機械アニメーション含む）を管理しているクラスのキャッシュ
	/// </summary>
	public RLRepairFactory RepairFactory {
		get {
			if ( refRepairFactory == null ) {
				// The lookup depends on the exact scene object name "RepaireFactory"; renaming
				// that object makes this throw.
				refRepairFactory = GameObject.Find("RepaireFactory").gameObject.GetComponent<RLRepairFactory>();
			}
			return refRepairFactory;
		}
	}

	/// <summary>
	/// 修復対象ユニットリストの参照
	/// </summary>
	public RLUnitSet UnitSet {
		get {
			if ( refRLUnitSet == null ) {
				refRLUnitSet = GameObject.Find("UnitList").GetComponent<RLUnitSet>();
			}
			return refRLUnitSet;
		}
	}

	/// <summary>
	/// RLResourceManagerの参照
	/// </summary>
	public RLResourceManager ResourceManager {
		get {
			if ( refResourceManager == null ) {
				// Expects an RLResourceManager on the same GameObject as this view.
				refResourceManager = GetComponent<RLResourceManager>();
			}
			return refResourceManager;
		}
	}

	/// <summary>
	/// ジェットコースターのBaseViewを継承しているためのBaseViewのAwakeを呼び出す処理
	/// </summary>
	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Build Lineのシーンが読み込まれ最初に実行される関数
	/// </summary>
	void Start () {
		// ローディングサークルを表示する
		ShowLoadCircle();
		// Zeroing rlmode makes the first Update open the view and send the RepairInfo request.
		rlmode = 0;
		rlstep = 0;
		rlstat = REPAIR_LINE_VIEW_STAT_NONE;
		// バックミュージックを変更
		soundManager.PlayBGM(GenAudioRes.BGMClips.RepairLine);
		// Update reads netManager from its first frame, so it must be assigned here; Unity runs
		// Start before the first Update.
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		// 通信中フラグをfalse
		isConnecting = false;
	}

	/// <summary>
	/// アームのSEを出す
	/// </summary>
	public void SetArmSE() {
		soundManager.PlaySE(repairArmSE);
	}

	/// <summary>
	/// 毎フレーム実行される関数
	/// </summary>
	void Update () {
		//課金通信中なら戻る
		if ( isPurchaseConnecting ) {
			return;
		}

		//通信(データ取得)が終了した時の処理
		if ( netManager.WWWState == WWWDef.WWWState.Finish ) {
			// On a finished request, input is unlocked and the spinner hidden. Error results go to
			// ConectionErrorProcess. Success stores the JSON and clears isConnecting, which lets
			// the step logic below resume.
			SetIsLockClickableObj(false);
			HideLoadCircle();
			// レスポンスの結果がServerErrorかネットワークエラーだったら
			if ( netManager.Result == WWWDef.Result.SurverError || netManager.Result == WWWDef.Result.NetworkError ) {
				// きちんと通信が完了していなかったら
				ConectionErrorProcess();
			}
			// 通信が成功していれば
			if ( netManager.Result == WWWDef.Result.Success ) {
				// 通信で帰ってきたデータをconnectResultDataにセットしておく
				connectResultData = netManager.GetReponsJSON();
				// 通信中でないようにする
				isConnecting = false;
			}
		}

		// 通信中なら
		if ( isConnecting ) {
			return;
		}

		// チュートリアルフラグがTrueならば
		// チュートリアルの実行
		if ( tutorialFlag ) {
			// Re-locks every menu button each frame while the tutorial runs.
			mainFunction.LockMenuBtnAll(true);
			switch ( rlTutorialStep ) {
				case RLDefine.RLTutorialStep.none:// 何もしていない状態
					break;
				case RLDefine.RLTutorialStep.selectUnit:
					// Messages advance on click; at message index 1 the panel hides, the arrow
					// points at the unit list, and WaitPrepare switches to the wait step for
					// WaitTime.
					if ( tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction() ) {
						if ( tutorialPanel.TextIndex == 1 ) {	// ユニット選択の後
							WaitPrepare();
							tutorialPanel.Hide(false);

							tutorialArrowObj.SetActive(true);
							tutorialArrowObj.transform.localPosition = RLDefine.tutorialUnitArrowPos;
						}else{
							tutorialPanel.ShowNext();
						}
					}
					break;
				case RLDefine.RLTutorialStep.popupChackWait:
					if ( tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction() ) {
						if ( tutorialPanel.TextIndex == 3 ) {	// フリー修理の後
							WaitPrepare();
							tutorialPanel.Hide(false);

							tutorialArrowObj.SetActive(true);
							tutorialArrowObj.transform.localPosition = RLDefine.tutorialFastItemArrowPos;
							// Requires the open popup to have a child named "popup" with
							// RLRepairUnitPop; its check button is enabled only at this point of
							// the tutorial.
							popupObj.transform.FindChild("popup").GetComponent<RLRepairUnitPop>().CheckBtn.CheckBtn.IsEnable = true;
						}else{
							tutorialPanel.ShowNext();
						}
					}
					break;
				case RLDefine.RLTutorialStep.popupStartWait:
					break;
				case RLDefine.RLTutorialStep.repairWait:
					break;
				case RLDefine.RLTutorialStep.repairEnd:
					if ( tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction() ) {
						// At message index 8 the tutorial ends: the step becomes finish, the arrow
						// points at the home button, only that button is unlocked, and
						// tutorialFlag is cleared so this switch stops running.
						if ( tutorialPanel.TextIndex == 8 ) {	// i-Podメンテナンスの後
							tutorialPanel.Hide(true);
							rlTutorialStep = RLDefine.RLTutorialStep.finish;
							tutorialArrowObj.SetActive(true);
							tutorialArrowObj.transform.localPosition = RLDefine.tutorialHomeArrowPos;
							mainFunction.AnlockTargetMenuBtn(btnHome);
							tutorialFlag = false;
						}else{
							tutorialPanel.ShowNext();
						}
					}
					break;
				case RLDefine.RLTutorialStep.wait:
					// The return skips the rest of Update, including the steps, until WaitTime has
					// passed; then clicks are unlocked and isWait cleared.
					if ( isWait ) {
						if (time < WaitTime) {
							time += Time.deltaTime;
							return;
						}
						SetIsLockClickableObj(false);
						isWait = false;
					}
					break;
				default:
					break;
			}
		}

		if ( rlTutorialStep == RLDefine.RLTutorialStep.finish ) {
			// btnHome is assigned only on the tutorial path in step 22, which is also the only way
			// to reach the finish step.
			if ( btnHome.ClickAction() ) {
				UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto072);
				Destroy(tutorialArrowObj);
				Destroy(tutorialPanel);
				mainFunction.HideMenuList();
				mainFunction.LockMenuBtnAll(false);
				sceneLoader.LoadNextScene(
					"HomeView",		// viewName
					SceneLoader.SwitchType.FADE_BLACK_L0_3_000_5,		// type
					0.1f				// delay
				);
			}
		}

		// アニメーションが終わり動作モードパネルが上がった
		if ( rlmode == 0 ) {
			// Runs once. The request sets isConnecting, but DoRepairCharaDisp still runs this
			// frame and moves step 10 to 21; later frames wait for the response.
			rlmode = 1;
			rlstep = 10;
			SwitchView(rlmode);
			HideLoadCircle();
			// 情報取得処理
			PostRequest(WWWDef.APIType.RepairInfo);
		}

		// ポップアップが表示されている場合はポップアップに情報処理を任せて戻る
		if ( popupObj != null ) {
			// ポップアップから返答があった場合はポップアップを削除
			if ( rlstat != REPAIR_LINE_VIEW_STAT_NONE ) {
				// rlstat is left as is, so on the next frame the current step reads the popup's
				// answer.
				DeletePopup();
			}
			// ポップアップが表示されている場合は中にいる子供に全て任せる。
			return ;
		}

		// BuildLine全画面停止処理
		if ( rlmode==1) {
			DoRepairCharaDisp();
			return;
		}
	}

	/// <summary>
	/// Steps: 10 → 21 parses info → 22 loads resources and builds the panel → 11 idle. From 11:
	/// choice 1 → 14 confirm → 15 free repair, or → 19 → 20 fast repair; choice 2 → 16 → 17 rapid
	/// item; choice 3 → 23 → 24 payment → 18, which idles until OnPaymentResult returns to 11.
	/// </summary>
	private void DoRepairCharaDisp(){
		switch ( rlstep ) {
			case 10:
				// データの読み込みをする
				rlstep = 21;
				rlstat = REPAIR_LINE_VIEW_STAT_NONE;
				break;

			case 21:	// 通信で取得したデータの解析が終わり、次の処理に行くためのステップ
				// 通信で取得した生のデータをクラスにセットする
				ResJSONRepairInfo();

				//ここでチュートリアルフラグをセットする
				if ( ReadWriteJSON().tuto == 1 ) {
					tutorialFlag = true;
				}

				rlstep = 22;
				rlstat = REPAIR_LINE_VIEW_STAT_NONE;
				break;
			case 22:		// リソースの読み込み中
				// Polled every frame until ResourceDataLoad reports that the preload is done.
				if ( !ResourceDataLoad() ) {
					return;
				}
				rlstep = 11;
				rlstat = REPAIR_LINE_VIEW_STAT_NONE;

				// 修理対象ユニットパネルをインスタンス化し子供にくっつける
				repairPanelObj = Instantiate(Resources.Load<GameObject>("Prefabs/RepairLineView/RepairPanel"));
				repairPanelObj.transform.SetParent(CanvasObj.transform);
				repairPanelObj.transform.localScale = Vector3.one;

				// 選択パネルを触れるようにする
				SetIsLockClickableObj(false);
				HideLoadCircle();

				// チュートリアル時の処理
				if ( tutorialFlag ) {
					// AF：チュートリアル開始
					UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto070);
					SetTutorialPanel();
					btnHome = GameObject.Find("GlobalBox").transform.FindChild("mainFunctionCanvas/MainFunction/homeBtn").GetComponent<UGUIMenuButton>();
					mainFunction.DispMenuList();
					rlTutorialStep = RLDefine.RLTutorialStep.selectUnit;
				}else{
					SingletonMonoBehaviour<MainFunction>.Instance.LockMenuBtn(false);
				}

				break;
			case 11:
				switch ( rlstat ) {
					case 1:
						rlstep = 14;
						rlstat = 0;

						// フリーフリー修理を使用しない
						isUnitFastRepairChack = false;

						// ユニット修理確認パネルを表示する
						// ポップアップを作る
						CreatePopup(winRepairCharaDisp.CreatePopupRepairConf());

						break;
					case 2:
						rlstep = 16;
						rlstat = 0;

						// ユニット修理アイテム使用確認パネルを表示する
						// ポップアップを作る
						CreatePopup(winRepairCharaDisp.CreatePopupRepairFastConf());

						break;
					case 3:
						rlstep = 23;
						rlstat = 0;

						// ユニット修理アイテム使用確認パネルを表示する
						// ポップアップを作る
						CreatePopup(winRepairCharaDisp.CreatePopupAddLineConf());

						break;
					default:
					break;
				}
				break;
			case 14:	// ユニット修理要求通信
				// Code 11 confirms; any other answer returns to idle. The lost tab sends a revive
				// event using the selected unit's cid.
				if ( rlstat == 11 ) {
					rlstep = 15;
					rlstat = 0;

					switch (currentTabNo) {
						case 0:
						break;
					case 1:

							UAEventSender.SendReviveUseEvent(UnitSet.lostUnitList[UnitSet.clickUnitNum].cid.ToString());
						break;
					}
					//選択しませんでしたの処理
					if ( isUnitFastRepairChack ) {
						// 高速修理アイテムが選択された場合の処理
						rlstep = 19;
					}else{
						// フリー修理を選択した場合
						useFastRepairItem = 0;
						PostRequest(WWWDef.APIType.RepairDo);
					}
				}else{
					rlstep = 11;
					rlstat = 0;
				}
				break;
			case 15:	// 修理通信を行い成功だったら
				// Waits for a Success result, then plays a random repair voice for injured units
				// only. It refreshes the list and applies the parsed RepairDo response; each
				// ResJSONRepairDo call parses connectResultData again.
				if ( netManager.Result != WWWDef.Result.Success ) {
					return;
				}

				rlstep = 11;
				rlstat = 0;

				switch (currentTabNo) {
					case 0: //ダメージを受けているユニット
					if ( MathUtil.GetRandomBool() ) {
						DoVoice(RLResourceManager.Instance.GetUnitVoice(ReadWriteJSON().repair_info.injured[UnitSet.clickUnitNum].cid, VoiceDef.VoiceType._repair1));
					}else{
						DoVoice(RLResourceManager.Instance.GetUnitVoice(ReadWriteJSON().repair_info.injured[UnitSet.clickUnitNum].cid, VoiceDef.VoiceType._repair2));
					}
					break;
				}

				// フリー修理
				UnitSet.ReloadUnitSelect();
				RepairFactory.AnimSetLine(1,ResJSONRepairDo(),freeLineNum);
				RepairFactory.UserHoldMaterialsUpdate(ResJSONRepairDo().mat);
				RepairFactory.UserHoldItemsUpdate(ResJSONRepairDo().item);
				RepairFactory.UserHoldUnitUpdate(ResJSONRepairDo().c_num);
				RepairFactory.ReviveDataUpdate(ResJSONRepairDo().rev);
				UnitSet.DeleteUnit();

				CanvasGRaycast.enabled = true;
				mainFunction.LockMenuBtn(false);

				break;
			case 19: // アイテム消費数を取得する為の通信を行う
				// Moves on once the current result is Success, then sends RepairDo with item 1;
				// step 20 applies it like step 15 but with animation code 6.
				if ( netManager.Result != WWWDef.Result.Success ) {
					return;
				}

				rlstep = 20;
				rlstat = 0;
				useFastRepairItem = 1;
				PostRequest(WWWDef.APIType.RepairDo);
				break;
			case 20:	// 修理通信を行い成功だったら
				if ( netManager.Result != WWWDef.Result.Success ) {
					return;
				}

				rlstep = 11;
				rlstat = 0;

				switch (currentTabNo) {
					case 0: //ダメージを受けているユニット
					if ( MathUtil.GetRandomBool() ) {
						DoVoice(RLResourceManager.Instance.GetUnitVoice(ReadWriteJSON().repair_info.injured[UnitSet.clickUnitNum].cid, VoiceDef.VoiceType._repair1));
					}else{
						DoVoice(RLResourceManager.Instance.GetUnitVoice(ReadWriteJSON().repair_info.injured[UnitSet.clickUnitNum].cid, VoiceDef.VoiceType._repair2));
					}
					break;
				}

				// 高速修理
				UnitSet.ReloadUnitSelect();
				RepairFactory.AnimSetLine(6,ResJSONRepairDo(),freeLineNum);
				RepairFactory.UserHoldMaterialsUpdate(ResJSONRepairDo().mat);
				RepairFactory.UserHoldItemsUpdate(ResJSONRepairDo().item);
				RepairFactory.UserHoldUnitUpdate(ResJSONRepairDo().c_num);
				RepairFactory.ReviveDataUpdate(ResJSONRepairDo().rev);
				UnitSet.DeleteUnit();

				CanvasGRaycast.enabled = true;
				mainFunction.LockMenuBtn(false);

				break;
			case 16:	// 高速修理を使用するかやめるかの確認
				// OKだったら
				if ( rlstat == 11 ) {
					rlstep = 17;
					rlstat = 0;
					PostRequest(WWWDef.APIType.RepairRapid);

					CanvasGRaycast.enabled = true;
					mainFunction.LockMenuBtn(false);
				}else{ // Cnacelなら
					rlstep = 11;
					rlstat = 0;
				}
				break;
			case 17:
				if ( netManager.Result != WWWDef.Result.Success ) {
					return;
				}

				rlstep = 11;
				rlstat = 0;

				RepairFactory.AnimSetLine(4,null , 0);
				RepairFactory.UserHoldItemsUpdate(ResJSONUseFastItem().item);
				break;

			case 23:	// ライン追加の確認をした後の処理
				// OKだったら
				if ( rlstat == 11 ) {
					rlstep = 24;
					rlstat = 0;

					// 追加ライン確認パネルを表示する
					// ポップアップを作る
					CreatePopup( Resources.Load<GameObject>("Prefabs/RepairLineView/Popup/PopupLineBuyConf") );

				}else{ // Cnacelなら
					rlstep = 11;
					rlstat = 0;
				}
				break;
			case 24:	// ライン追加の確認をした後の処理
				if ( rlstat == 11 ) {
					// The consumable StoreItem is built from the purchase fields of the repair
					// info. WWWDef.IsVMPaymentOnBuyItem picks which payment request to use, and
					// both report to OnPaymentResult. If an exception is thrown, canvas input and
					// the purchase flag are restored.
					try{
						CanvasGRaycast.enabled = false;
						StoreItem item = new StoreItem();
						item.sku	= ReadWriteJSON().purchase.sku;
						item.type	= StoreProductType.Consumable;
						item.num	= ReadWriteJSON().purchase.num;
						item.price	= ReadWriteJSON().purchase.price;
						item.name	= ReadWriteJSON().purchase.name;
						item.gno	= ReadWriteJSON().purchase.gno;
						isPurchaseConnecting = true;

						if ( WWWDef.IsVMPaymentOnBuyItem ) {
							SingletonMonoBehaviour<Purchase>.Instance.RequestVMtoItemPayment( item,OnPaymentResult );
						}else{
							SingletonMonoBehaviour<Purchase>.Instance.RequestPayment( item,OnPaymentResult );
						}
					} catch ( System.Exception e ) {
						DebugEx.Log(e.Message);
						CanvasGRaycast.enabled = true;
						isPurchaseConnecting = false;
					}
					rlstep = 18;
					rlstat = 0;
				}else{ // Cnacelなら
					rlstep = 11;
					rlstat = 0;
				}
				break;
			case 18:	// 追加ライン
				break;

			default:
				break;
		}
	}

	// リソースのロードを行う
	private bool ResourceDataLoad(){
		// Three-stage poll: start the preload, wait until IsPreloadFinished, then return true.
		// rdlStep is never reset, so later calls return true at once.
		switch (rdlStep) {
			case RLDefine.RLResourceLoadStep.getData:
				SetIsLockClickableObj(true);
				// ローディングサークルを表示する
				ShowLoadCircle();
				ResourceManager.StartPreloadAssetBundles(tutorialFlag);
				rdlStep = RLDefine.RLResourceLoadStep.waitResponce;
				break;

			case RLDefine.RLResourceLoadStep.waitResponce:
				if ( ResourceManager.IsPreloadFinished(tutorialFlag) ) {
					rdlStep = RLDefine.RLResourceLoadStep.receiveData;
				}
				break;

			case RLDefine.RLResourceLoadStep.receiveData:
				return true;
		}
		return false;
	}

	/// <summary>
	/// 引数のオブジェクトをポップアップに表示させる
	/// </summary>
	/// <param name="_popupObj">Popup obj.</param>
	private void CreatePopup(GameObject _popupObj) {
		//ポップアップオブジェクトの作成
		if ( popupObj == null ) {
			// Does nothing if a popup already exists or "Canvas_Popup" is not found. Otherwise it
			// instantiates a copy of the prefab, blocks the main canvas raycasts and locks the
			// menu.
			GameObject popupCanvasObj = GameObject.Find("Canvas_Popup");
			if ( popupCanvasObj != null ) {
				popupObj = Instantiate(_popupObj);
				popupObj.transform.SetParent(popupCanvasObj.transform);
				popupObj.transform.localScale = Vector3.one;
				//Canvasのタッチを受け付けなくする
				CanvasGRaycast.enabled = false;
				mainFunction.LockMenuBtn(true);
			}
		}
	}

	/// <summary>
	/// ポップアップを削除する
	/// </summary>
	private void DeletePopup(){
		if ( popupObj != null ) {
			Destroy(popupObj);
			// After an OK (11) the input stays blocked while the confirmed action goes on; steps
			// 15, 16 and 20 or the next popup decide when it returns.
			if ( rlstat != 11 ) {
				CanvasGRaycast.enabled = true;
				mainFunction.LockMenuBtn(false);
			}
		}
	}

	//BuildLineのViewを切り替え
	private void SwitchView(int changeView){
		// Update passes rlmode 1; only a value equal to Mode_RepairChara opens the window, and any
		// other closes it.
		if ( changeView == (int)RLDefine.RLmode.Mode_RepairChara ) {
			winRepairCharaDisp.Open();
		}else{
			winRepairCharaDisp.Close();
		}
	}

	// 引数の音をVoice音声用のサウンドに流す
	public void DoVoice(AudioClip voiceData) {
		soundManager.PlayVoice(voiceData);
	}

	// 引数の音をJingle音声用のサウンドに流す
	public void DoJingle() {
		soundManager.PlayJingle(GenAudioRes.JingleClip.GetUnit);
	}

	// ボイスをストップさせる
	public void DoStopVoice(){
		soundManager.StopVoice();
	}

	/// <summary>
	/// 空いているラインを探してfreeLineNumに入れる
	/// </summary>
	public int FreeLineSerch(){
		// Picks the first of four lines whose state is 1 and stores its idx. For example, states
		// 2,1,1,0 give lines[1].idx. It returns -1 when none matches, and it needs at least four
		// entries in lines.
		for ( int i = 0; i < 4; i++ ) {
			if ( ReadWriteJSON().repair_info.lines[i].state == 1 ) {
				freeLineNum = ReadWriteJSON().repair_info.lines[i].idx;
				return freeLineNum;
			}
		}
		DebugEx.LogError("Line Error");
		return -1;
	}

	// チュートリアルのメッセージと矢印を表示する
	private void SetTutorialPanel() {
		// チュートリアルパネルインスタンス化し背景画像と切り替える
		tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/RepairTutorial"));
		tutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		tutorialPanel.transform.localScale = Vector3.one;
		tutorialPanel.transform.localPosition = Vector3.zero;
		tutorialPanel.ShowAndInit(TutorialDef.Section.Repair,ResourceManager.GetTutorialSprite());
		tutorialArrowObj = Instantiate(Resources.Load<GameObject>("Prefabs/Tutorial/FocusArrow"));
		tutorialArrowObj.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
		tutorialArrowObj.transform.localScale = Vector3.one;
		tutorialArrowObj.transform.localPosition = RLDefine.tutorialUnitArrowPos;
		tutorialArrowObj.SetActive(false);
	}

	/// <summary>
	/// サーバーとの通信の入り口
	/// 通信を取るタイプに合わせて引数の届け先を変更し通信を送る
	/// </summary>
	/// <param name="type">Type.</param>
	public void PostRequest(WWWDef.APIType type){
		//クリッカブルオブジェクトのタッチを受け付けなくする
		SetIsLockClickableObj(true);
		// ローディングサークルを表示する
		ShowLoadCircle();
		// Locks clicks and shows the spinner before building the body; isConnecting is set after
		// any type is sent.
		switch ( type ) {

			case WWWDef.APIType.RepairDo:		// ユニット修理	テンプレートA	アニメーション（完了）
				ReqRepairDo reqRepairDo = new ReqRepairDo();
				reqRepairDo.item = useFastRepairItem;
				switch ( currentTabNo ) {
					case 0:
						// cid takes the uid of the clicked unit from the list for the current tab;
						// rv sends the tab number, 0 injured or 1 lost.
						reqRepairDo.cid = UnitSet.injuredUnitList[UnitSet.clickUnitNum].uid;
						break;
					case 1:
						reqRepairDo.cid = UnitSet.lostUnitList[UnitSet.clickUnitNum].uid;
						break;
				}
				reqRepairDo.idx = FreeLineSerch();
				reqRepairDo.rv = currentTabNo;

				netManager.PostRequest<ReqRepairDo>(type, reqRepairDo );
				break;


			case WWWDef.APIType.RepairRapid:	// 高速修理	テンプレートA	アニメーション（完了）
				ReqUseFastItem reqUseFastItem = new ReqUseFastItem();
				reqUseFastItem.lno = RepairFactory.targetLineIDX;
				// targetLineIDX is 1-based, hence the -1 for the list index. Line state 2 sends rv
				// 0 and state 3 sends rv 1; any other state leaves rv at its default 0.
				reqUseFastItem.cid = RepairFactory.lineInfoList[RepairFactory.targetLineIDX-1].repair_mem.uid;

				switch(RepairFactory.lineInfoList[RepairFactory.targetLineIDX-1].state){
					case 2: // injured
						reqUseFastItem.rv = 0;
						break;
					case 3:	// lost
						reqUseFastItem.rv = 1;
						break;
				}

				netManager.PostRequest<ReqUseFastItem>(type, reqUseFastItem );
				break;
			default:
				netManager.PostRequest(type);
				break;
		}
		isConnecting = true;
	}

	/// <summary>
	/// 通信で成功以外の値が帰ってきた時の処理
	/// </summary>
	private void ConectionErrorProcess() {
		// With no repair info yet, or during the tutorial, any error sends the player home.
		// Otherwise the code returns to idle with rlstat 12, resets the network manager, closes a
		// popup and restores input.
		if ( ReadWriteJSON() == null || ReadWriteJSON().tuto == 1) {
			//ロード中表示をOFF
			//チュートリアル中にロード失敗したらホームへ
			sceneLoader.LoadNextScene(
				"HomeView",						// viewName
				SceneLoader.SwitchType.FADE_BLACK_L0_3_000_5,	// type
				0.1f							// delay
			);
		}else{
			// ポップアップを消す
			rlstep = 11;
			rlstat = 12;
			netManager.InitParams();
			isConnecting = false;
			if ( popupObj != null ) {
				DeletePopup();
			}
			CanvasGRaycast.enabled = true;
			mainFunction.LockMenuBtn(false);
		}
	}

	/// <summary>
	/// 課金処理のクロージャ
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnPaymentResult( ResultPayment result )
	{
		// Every payment result returns to idle. Success changes the line and opens the completion
		// popup, which keeps input blocked until answered. A failure logs the status text and
		// unlocks input. The purchase flag is cleared in both cases.
		rlstep = 11;
		rlstat = 0;
		string msg = string.Format(
			"status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}",
			result.status,
			result.phase,
			result.statDetail,
			result.msg
		);
		if ( result.status == ResultPayment.Status.Success ) {
			RepairFactory.ChangeLine();
			CreatePopup( winRepairCharaDisp.CreatePopupAddLineConfDone() );

		}else{
			DebugEx.Log(msg);
			CanvasGRaycast.enabled = true;
			mainFunction.LockMenuBtn(false);
		}

		isPurchaseConnecting = false;

	}

	// JSONのプロパティに紐ずけ
	private RLJSON JSONData {
		get {
			return refJSONData;
		}
		set {
			refJSONData = value;
		}
	}

	// JSONクラスを取得(ゲーム共通の値はJSONクラスに入り、プロパティで取得する)
	public RLJSON ReadWriteJSON() {
		return JSONData;
	}

	/// <summary>
	/// 通信で受け取ったRepairInfoで取ってくるはずのクラスに入れる
	/// </summary>
	public void ResJSONRepairInfo() {
		// The parsed info becomes the object ReadWriteJSON returns, which later steps read for
		// tuto, repair_info and purchase.
		resRepairInfoData = new RLJSON();
		resRepairInfoData = ((RLJSON)JsonUtil.Deserialize<RLJSON>(connectResultData));
		refJSONData = resRepairInfoData;
	}

	/// <summary>
	/// 通信で受け取ったRepairDoで取ってくるはずのクラスに入れる
	/// </summary>
	public ResRepairDo ResJSONRepairDo() {
		resRepqirDoData = new ResRepairDo();
		resRepqirDoData = ((ResRepairDo)JsonUtil.Deserialize<ResRepairDo>(connectResultData));
		return resRepqirDoData;
	}

	/// <summary>
	/// 通信で受け取ったRepairRapidで取ってくるはずのクラスに入れる
	/// </summary>
	public ResUseFastItem ResJSONUseFastItem() {
		resUseFastItem = new ResUseFastItem();
		resUseFastItem = ((ResUseFastItem)JsonUtil.Deserialize<ResUseFastItem>(connectResultData));
		return resUseFastItem;
	}

	/// <summary>
	/// クリック処理を通すか制御します。
	/// </summary>
	/// <param name="isLock">true：操作不能、false：操作可能</param>
	public void SetIsLockClickableObj(bool isLock) {
		// FindObjectsOfType returns only active objects, so ClickableObj components activated
		// later keep their old lock state.
		ClickableObj[] clickableObjs = FindObjectsOfType<ClickableObj>();
		foreach ( ClickableObj cs in clickableObjs ) {
			cs.SetLock(isLock);
		}
	}

	/// <summary>
	/// チュートリアルのボタンを押した直後に、処理が終わるまで次に進まないようにする
	/// </summary>
	private void WaitPrepare() {
		// Switches the tutorial to the wait step and locks clicks; Update unlocks them after
		// WaitTime.
		isWait = true;
		time = 0.0f;
		rlTutorialStep = RLDefine.RLTutorialStep.wait;
		SetIsLockClickableObj(true);
	}

	/// <summary>
	/// ローディングサークルを出現させます。
	/// </summary>
	public void ShowLoadCircle() {
		loadPanel.ShowUp(0.0f);
	}
	
	/// <summary>
	/// ローディングサークルを消去させます。
	/// </summary>
	public void HideLoadCircle() {
		loadPanel.Hide(0.0f);
	}

	/// <summary>
	/// 引数を時間表記に変換する
	/// </summary>
	public static string ConvertTimeSpanToString(int ts) {
		// Splits seconds into zero-padded h:m:s. For 3725: h = 3600/3600 = 1, m = (3725−3600−5)/60
		// = 2, s = 5, giving "01:02:05". Hours of 100 or more print with more than two digits.
		int h = (int)((ts - (ts % 3600)) / 3600);
		int m = (int)((ts - (3600 * h) - (ts % 60)) / 60);
		int s = (int)(ts - ((3600 * h) + (60 * m)));

		string hh = h.ToString();
		string mm = m.ToString();
		string ss = s.ToString();
		if ( h <= 9 ) {
			hh = ("0" + hh);
		}
		if ( m <= 9 ) {
			mm = ("0" + mm);
		}
		if ( s <= 9 ) {
			ss = ("0" + ss);
		}

		return (hh + ":" + mm + ":" + ss);
	}
}

/// <summary>
/// ユニット修理 通信回
/// </summary>
public class ReqRepairDo {
	/// <summary>
	/// Built in PostRequest for RepairDo: item from useFastRepairItem, cid from the selected unit's
	/// uid, idx from FreeLineSerch, rv from currentTabNo.
	/// </summary>
	public int item;	// 使用するアイテム。1:高速修理。それ以外：無効	(使わなければ0かとれなければマイナス値を入れとけばOK)
	public int cid;		// 修理開始するユニットのユニットコード
	public int idx;		// 使用するラインの1~4を入れる
	public int rv;		// 0:injuery 1:lost

	public ReqRepairDo() {}
}

/// <summary>
/// Built in PostRequest for RepairRapid from RepairFactory's target line and that line's state.
/// </summary>
public class ReqUseFastItem {
	public int lno;		// ライン番号
	public int cid;		// ユニットコード
	public int rv;		// 0:injuery 1:lost

	public ReqUseFastItem() {}
}

// 高速修理 通信回


// 受け取る物

public class ResRepairDo {
//	時間
	public int time { get; set; }	// 実行すれば完了になる時刻
//	ライン番号
	public int lno { get; set; }	// ユニットを入渠させたライン
//	素材
	public HoldMaterials mat { get; set; }	// 消費した素材
//	アイテム
	public Items item { get; set; }	// アイテム。性能上不要と考え急速入渠した時以外返さない。アイテムが変わっていた時だけ返す
//	ユニット所持数
	public int c_num { get; set; }	// ユニット所持数	個数制限を超えて増えた時だけ返す
//	RV情報
	public ReviveData rev { get; set; }

	/// <summary>
	/// Parsed by ResJSONRepairDo; steps 15 and 20 pass the object to AnimSetLine and its mat, item,
	/// c_num and rev to the factory update methods.
	/// </summary>
	public ResRepairDo() {}
}

/// <summary>
/// Parsed by ResJSONUseFastItem in step 17, where only item is applied.
/// </summary>
public class ResUseFastItem {
	public Items item { get; set; }// アイテム　高速修理しか触らないので現在のアイテム所持数のみ

	public ResUseFastItem(){}
}
