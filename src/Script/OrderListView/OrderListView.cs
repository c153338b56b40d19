/*
 * Runs the order list screen as a per-frame state machine: Update first waits on any request sent
 * through PostRequest, then steps olmode and, inside the list mode, olstep, and each step after a
 * request reads the answer left in connectResultData. The list and popups report clicks by writing
 * the public olstat, orderInfo, clickOrderNum and clickAllOrderID, which the waiting step reads
 * and resets. The tutorial runs beside it in UpdateTutorial, called before the state machine on
 * each frame that is not waiting on a request.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using UnityEngine;

/// <summary>
/// 指令一覧画面
/// 指令情報を取得して指令一覧(OLManager)を出し、指令の概要ポップアップと報酬の受け取りを扱う
/// </summary>
public class OrderListView : BaseView
{
	// ポップアップ・指令一覧から返ってくるステータス (olstat)
	public const int OL_STAT_NONE	= 0;	// なし
	/// <summary>
	/// Each step that acts on one of these sets olstat back to OL_STAT_NONE, so a single click is
	/// handled once.
	/// </summary>
	public const int OL_STAT_ORDER	= 1;	// 指令が選ばれた (OLManager.OrderClick)
	public const int OL_STAT_REWARD	= 2;	// 報酬受け取りボタン (OLRewardBtn)
	public const int OL_STAT_CLOSE	= 10;	// ポップアップを閉じた (OLPopupCloseBtn)

	[SerializeField] private GameObject orderListPrefab;		// 指令一覧 (OLManager)
	[SerializeField] private GameObject popupInfoPrefab;		// 指令の概要ポップアップ (OLPopupInfo)
	[SerializeField] private GameObject popupRewardPrefab;		// 報酬受け取りポップアップ (OLPopupReward)

	/// <summary>
	/// Only OLGM_INIT and OLGM_ORDER_LIST are handled in Update; INIT lasts one frame.
	/// </summary>
	private int olmode = OLDefine.OLGM_INIT;					// メインモード
	/// <summary>
	/// Public so that ConectionErrorProcess and outside code can move the step.
	/// </summary>
	[HideInInspector] public int olstep = OLDefine.OLGS_INIT;	// メインモードの中のステップ
	[HideInInspector] public int olstat = OL_STAT_NONE;			// ポップアップ・指令一覧から返ってくるステータス

	[HideInInspector] public OrderInfo orderInfo;			// 選んだ指令
	/// <summary>
	/// Both numbers are only passed on to OLManager.ResievedOrder once the reward answer arrives.
	/// </summary>
	[HideInInspector] public int clickOrderNum;				// 選んだ指令の番号 (全指令の中)
	[HideInInspector] public int clickAllOrderID;			// 選んだ指令の番号 (全指令の中)

	// チュートリアル関連
	[HideInInspector] public bool						tutorialFlag = false;		// チュートリアルフラグ
	[HideInInspector] public GameObject					tutorialArrowObj;			// チュートリアル時の矢印
	[HideInInspector] public TutorialBase				tutorialPanel;				// チュートリアルのメッセージ用パネル
	/// <summary>
	/// This class sets only waitMessage, wait, rewardOrder and finish; selecteOrder and recieved
	/// are handled in UpdateTutorial but only reached through this public field.
	/// </summary>
	[HideInInspector] public OLDefine.OLTutorialStep	olTutorialStep = OLDefine.OLTutorialStep.none;
	/// <summary>
	/// Found only in tutorial mode; used by the finish step to unlock and poll the home button.
	/// </summary>
	private UGUIMenuButton btnHome;

	/// <summary>
	/// True from PostRequest until netManager reports Finish; while true, Update returns before the
	/// tutorial and the state machine.
	/// </summary>
	private bool isConnecting = false;			// 通信中
	/// <summary>
	/// Keeps the last successful answer; a failed request leaves the previous one in place.
	/// </summary>
	private string connectResultData = "";		// 通信の結果
	/// <summary>
	/// Never reset, so the operator image preload runs once per view.
	/// </summary>
	private OLDefine.OLResourceLoadStep rdlStep = OLDefine.OLResourceLoadStep.getData;

	private ResOrderBaseInfo jsonData;			// 指令情報
	private OLManager olManager;				// 指令一覧
	private GameObject popupObj;				// 表示中のポップアップ
	private OLResourceManager refResourceManager;

	/// <summary>
	/// リソース管理
	/// </summary>
	public OLResourceManager ResourceManager {
		get {
			// A missing component leaves the cache null, so each access retries GetComponent.
			if ( refResourceManager == null ) {
				refResourceManager = GetComponent<OLResourceManager>();
			}
			return refResourceManager;
		}
	}

	/// <summary>
	/// 指令情報 (OederBaseInfoで取得したもの)
	/// </summary>
	public ResOrderBaseInfo ReadWriteJSON() {
		return jsonData;
	}

	/// <summary>
	/// The first request is not sent here but on the first Update, in the OLGM_INIT case.
	/// </summary>
	void Start () {
		ShowLoadCircle();
		soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
		olmode = OLDefine.OLGM_INIT;
		olstep = OLDefine.OLGS_INIT;
		olstat = OL_STAT_NONE;
	}

	void Update () {
		// 通信中なら結果を待つ
		if ( isConnecting ) {
			if ( netManager.WWWState != WWWDef.WWWState.Finish ) {
				return;
			}
			// The lock and load circle are cleared before the result is checked, so both are
			// released on failure too.
			isConnecting = false;
			SetIsLockClickableObj(false);
			HideLoadCircle();
			if ( netManager.Result != WWWDef.Result.Success ) {
				ConectionErrorProcess();
				return;
			}
			// Falls through in the same frame, so the step that sent the request reads this answer
			// right away.
			connectResultData = netManager.GetReponsJSON();
		}

		if ( tutorialFlag ) {
			UpdateTutorial();
		}

		switch ( olmode ) {
			// INIT_LOAD is reached on the next frame, but the early return while connecting holds
			// it until the answer is in connectResultData.
			case OLDefine.OLGM_INIT:
				olmode = OLDefine.OLGM_ORDER_LIST;
				olstep = OLDefine.OLGS_INIT_LOAD;
				// 指令情報取得
				PostRequest(WWWDef.APIType.OederBaseInfo);
				break;
			case OLDefine.OLGM_ORDER_LIST:
				UpdateOrderList();
				break;
		}
	}

	private void UpdateOrderList() {
		switch ( olstep ) {
			case OLDefine.OLGS_INIT_LOAD:		// 指令情報を受け取った
				jsonData = JsonUtil.Deserialize<ResOrderBaseInfo>(connectResultData);
				// Only 1 turns the tutorial on; any other value leaves the flag as it was.
				if ( jsonData.tuto == 1 ) {
					tutorialFlag = true;
				}
				olstep = OLDefine.OLGS_INIT_RESOURCE_LOAD;
				break;

			case OLDefine.OLGS_INIT_RESOURCE_LOAD:	// リソースの読み込み中
				// Without the tutorial this returns true at once, so the list is built on the next
				// frame.
				if ( !ResourceDataLoad() ) {
					return;
				}
				olstep = OLDefine.OLGS_LIST_SEL_INIT;
				break;

			case OLDefine.OLGS_LIST_SEL_INIT:	// 指令一覧を出す
				GameObject listObj = Instantiate(orderListPrefab);
				// Parented with worldPositionStays false so the list keeps the prefab's local
				// layout under Canvas.
				listObj.transform.SetParent(GameObject.Find("Canvas").transform, false);
				olManager = listObj.GetComponent<OLManager>();
				HideLoadCircle();
				if ( tutorialFlag ) {
					UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto060);
					olManager.DisableOrderTab();
					SetTutorialPanel();
					btnHome = GameObject.Find("GlobalBox").transform.FindChild("mainFunctionCanvas/MainFunction/homeBtn").GetComponent<UGUIMenuButton>();
					mainFunction.DispMenuList();
					olTutorialStep = OLDefine.OLTutorialStep.waitMessage;
				}else{
					mainFunction.LockMenuBtn(false);
				}
				// Clears any click made while loading so it is not taken as a selection.
				olstat = OL_STAT_NONE;
				olstep = OLDefine.OLGS_LIST_SEL;
				break;

			case OLDefine.OLGS_LIST_SEL:		// 指令が選ばれるのを待つ
				if ( olstat == OL_STAT_ORDER ) {
					olstat = OL_STAT_NONE;
					// 報酬品のアイコンを読み込んでから概要を出す
					ShowLoadCircle();
					// The load circle stays up until the reward icons of the chosen order finish
					// loading in the next step.
					ResourceManager.StartPreloadIcons(orderInfo);
					olstep = OLDefine.OLGS_LIST_SEL_INFO;
				}
				break;

			case OLDefine.OLGS_LIST_SEL_INFO:	// 指令の概要
				// Until the popup exists the step only polls the icon preload; CreatePopup then
				// clears olstat so the popup starts from no click.
				if ( popupObj == null ) {
					if ( ResourceManager.IsPreloadIconsFinished(orderInfo) ) {
						HideLoadCircle();
						CreatePopup(popupInfoPrefab);
					}
					return;
				}
				if ( olstat == OL_STAT_CLOSE ) {
					DeletePopup();
					olstep = OLDefine.OLGS_LIST_SEL;
				}else if ( olstat == OL_STAT_REWARD ) {
					olstat = OL_STAT_NONE;
					olstep = OLDefine.OLGS_LIST_SEL_REWARD;
				}
				break;

			case OLDefine.OLGS_LIST_SEL_REWARD:	// 報酬を受け取る
				// Locks the reward button so a second click cannot send another request while the
				// popup stays open.
				popupObj.GetComponentInChildren<OLPopupInfo>().RewardBtnLock(true);
				ReqOrderGetReward req = new ReqOrderGetReward();
				req.id = orderInfo.id;
				// If this request fails, ConectionErrorProcess deletes the popup and returns to
				// LIST_SEL, or goes home when in the tutorial.
				PostRequest(WWWDef.APIType.OrderGetReward, req);
				olstep = OLDefine.OLGS_LIST_SEL_REWARD_CONNECT;
				break;

			case OLDefine.OLGS_LIST_SEL_REWARD_CONNECT:	// 報酬を受け取った
				ResOrderGetReward res = JsonUtil.Deserialize<ResOrderGetReward>(connectResultData);
				// With no mat in the answer the resource display keeps its old values.
				if ( res.mat != null ) {
					mainFunction.PlayerFuel = res.mat.fuel.ToString();
					mainFunction.PlayerAmmo = res.mat.amm.ToString();
					mainFunction.PlayerSteel = res.mat.steel.ToString();
				}
				// 受け取った指令を受け取り済みにし、受け取った後の指令情報で一覧を作り直す
				olManager.ResievedOrder(clickOrderNum, clickAllOrderID);
				jsonData.orders = res.orders;
				jsonData.prog = res.prog;
				olManager.UpdateOrderInfo();
				// 概要を閉じて受け取った報酬を出す
				DeletePopup();
				// DeletePopup unlocks the menu outside the tutorial and CreatePopup locks it
				// again, both clearing olstat.
				CreatePopup(popupRewardPrefab);
				olstep = OLDefine.OLGS_LIST_SEL_REWARD_END;
				break;

			case OLDefine.OLGS_LIST_SEL_REWARD_END:	// 受け取った報酬を閉じるのを待つ
				if ( olstat == OL_STAT_CLOSE ) {
					DeletePopup();
					olstep = OLDefine.OLGS_LIST_SEL;
				}
				break;
		}
	}

	// チュートリアルの進行
	private void UpdateTutorial() {
		// All menu buttons are locked on every tutorial frame, which is why the finish step
		// unlocks the home button again each frame after this.
		mainFunction.LockMenuBtnAll(true);
		switch ( olTutorialStep ) {
			case OLDefine.OLTutorialStep.waitMessage:		// 指令を選ぶまでのメッセージ
				// A page advances only when its message has finished and was clicked; when
				// TextIndex reaches the section's last page the arrow takes over.
				if ( tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction() ) {
					if ( tutorialPanel.TextIndex == (int)OLDefine.OLTutorialPageNum.first ) {
						tutorialPanel.Hide(false);
						tutorialArrowObj.SetActive(true);
						tutorialArrowObj.transform.localPosition = OLDefine.tutorialSelectOrderArrowPos;
						olManager.TargetOrderChange(0, false);
						// wait has no case below, so the tutorial idles until olTutorialStep is
						// moved from outside.
						olTutorialStep = OLDefine.OLTutorialStep.wait;
					}else{
						tutorialPanel.ShowNext();
					}
				}
				break;
			case OLDefine.OLTutorialStep.selecteOrder:		// 指令の概要のメッセージ
				// The message waits until the info popup exists, which needs the icon preload to
				// finish first.
				if ( popupObj != null && tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction() ) {
					if ( tutorialPanel.TextIndex == (int)OLDefine.OLTutorialPageNum.second ) {
						tutorialPanel.Hide(false);
						tutorialArrowObj.SetActive(true);
						popupObj.GetComponentInChildren<OLPopupInfo>().RewardBtnLock(false);
						olTutorialStep = OLDefine.OLTutorialStep.rewardOrder;
					}else{
						tutorialPanel.ShowNext();
					}
				}
				break;
			case OLDefine.OLTutorialStep.recieved:			// 報酬を受け取った後のメッセージ
				if ( tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction() ) {
					if ( tutorialPanel.TextIndex == (int)OLDefine.OLTutorialPageNum.third ) {
						tutorialPanel.Hide(true);
						tutorialArrowObj.SetActive(true);
						tutorialArrowObj.transform.localPosition = OLDefine.tutorialFinishArrowPos;
						mainFunction.AnlockTargetMenuBtn(btnHome);
						olTutorialStep = OLDefine.OLTutorialStep.finish;
					}else{
						tutorialPanel.ShowNext();
					}
				}
				break;
			case OLDefine.OLTutorialStep.finish:			// ホームへ
				mainFunction.AnlockTargetMenuBtn(btnHome);
				if ( btnHome.ClickAction() ) {
					UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto063);
					Destroy(tutorialArrowObj);
					Destroy(tutorialPanel);
					tutorialFlag = false;
					mainFunction.HideMenuList();
					mainFunction.LockMenuBtnAll(false);
					sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE_BLACK_L0_3_000_5, 0.1f);
				}
				break;
		}
	}

	// リソースの読み込み (チュートリアルのオペレーター画像)
	private bool ResourceDataLoad() {
		// Only the tutorial needs the operator image, so without it loading is done at once.
		if ( !tutorialFlag ) {
			return true;
		}
		// Each call advances at most one step: the first call starts the preload and returns
		// false, a call that sees it finished moves to receiveData and still returns false, so
		// true comes on the third call at the earliest.
		switch ( rdlStep ) {
			case OLDefine.OLResourceLoadStep.getData:
				ResourceManager.StartPreloadOperator();
				rdlStep = OLDefine.OLResourceLoadStep.waitResponce;
				break;
			case OLDefine.OLResourceLoadStep.waitResponce:
				if ( ResourceManager.IsPreloadOperatorFinished() ) {
					rdlStep = OLDefine.OLResourceLoadStep.receiveData;
				}
				break;
			case OLDefine.OLResourceLoadStep.receiveData:
				return true;
		}
		return false;
	}

	// チュートリアルのメッセージと矢印を表示する
	private void SetTutorialPanel() {
		tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/OrderListTutorial"));
		tutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		// SetParent keeps the world position, so scale and local position are set back afterwards.
		tutorialPanel.transform.localScale = Vector3.one;
		tutorialPanel.transform.localPosition = Vector3.zero;
		tutorialPanel.ShowAndInit(TutorialDef.Section.OrderList, ResourceManager.GetTutorialSprite());
		tutorialArrowObj = Instantiate(Resources.Load<GameObject>(TutorialDef.TutorialFocusArrow));
		tutorialArrowObj.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
		tutorialArrowObj.transform.localScale = Vector3.one;
		// Hidden until the first message page ends.
		tutorialArrowObj.SetActive(false);
	}

	// ポップアップを出す
	private void CreatePopup(GameObject prefab) {
		olstat = OL_STAT_NONE;
		popupObj = Instantiate(prefab);
		// The menu stays locked while any popup is open.
		popupObj.transform.SetParent(GameObject.Find("Canvas_Popup").transform, false);
		mainFunction.LockMenuBtn(true);
	}

	// ポップアップを消す
	private void DeletePopup() {
		olstat = OL_STAT_NONE;
		if ( popupObj != null ) {
			Destroy(popupObj);
			popupObj = null;
		}
		// In the tutorial the menu stays locked after a popup closes.
		if ( !tutorialFlag ) {
			mainFunction.LockMenuBtn(false);
		}
	}

	// 通信する
	private void PostRequest(WWWDef.APIType type, object param = null) {
		SetIsLockClickableObj(true);
		ShowLoadCircle();
		// Without a parameter the overload without one is used.
		if ( param == null ) {
			netManager.PostRequest(type);
		}else{
			netManager.PostRequest(type, param);
		}
		isConnecting = true;
	}

	// 通信で成功以外の値が帰ってきた時の処理
	private void ConectionErrorProcess() {
		// The network manager is reset before deciding where to go.
		netManager.InitParams();
		// No order data means the first fetch failed, so there is no list to return to.
		if ( jsonData == null || tutorialFlag ) {
			// 指令情報がない・チュートリアル中ならホームへ
			olstep = OLDefine.OLGS_INIT;
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE_BLACK_L0_3_000_5, 0.1f);
			return;
		}
		// ポップアップを消して指令の選択に戻る
		DeletePopup();
		olstep = OLDefine.OLGS_LIST_SEL;
	}

	public void ShowLoadCircle() {
		loadPanel.ShowUp(0.0f);
	}

	public void HideLoadCircle() {
		loadPanel.Hide(0.0f);
	}

	/// <summary>
	/// 指令情報取得 (OederBaseInfo) で受け取るデータ
	/// </summary>
	public class ResOrderBaseInfo {
		public List<OrderInfo> orders { get; set; }	// 指令
		public int tuto { get; set; }				// チュートリアルフラグ 1:チュートリアル中
		public int evnt { get; set; }				// 1:イベント開催中 (イベントタブを出す)
		public OrderProg prog { get; set; }			// 日時・週次・イベント指令の達成数
	}

	/// <summary>
	/// 日時・週次・イベント指令の数と達成数
	/// </summary>
	public class OrderProg {
		public int d_num { get; set; }
		public int d_cmp { get; set; }
		public int w_num { get; set; }
		public int w_cmp { get; set; }
		public int e_num { get; set; }
		public int e_cmp { get; set; }
	}

	/// <summary>
	/// 報酬受け取り (OrderGetReward) で送るデータ
	/// </summary>
	public class ReqOrderGetReward {
		public int id;		// 指令ID
	}

	/// <summary>
	/// 報酬受け取り (OrderGetReward) で受け取るデータ
	/// </summary>
	public class ResOrderGetReward {
		public Mat mat { get; set; }				// 受け取った後の所持資源
		public List<OrderInfo> orders { get; set; }	// 受け取った後の指令
		public OrderProg prog { get; set; }			// 受け取った後の達成数
	}
}
