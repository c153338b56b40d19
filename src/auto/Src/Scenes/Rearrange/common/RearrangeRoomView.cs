/*
 * Runs the room rearrange screen as a mode and step machine polled from Update. It requests the
 * furniture list, preloads thumbnails and fills the list, then waits for rrstat to be set to buy
 * or place. Buying asks for confirmation in RRBuyingPopup before posting; placing posts at once.
 * After either response the data is reparsed, the placed furniture images are preloaded into the
 * room, and the list is refreshed. Every request goes through PostRequest; Update holds the steps
 * until the response is stored in connectResultData, and any failure sends the player home.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;

/// <summary>
/// 部屋の模様替え画面のView.
/// 家具の一覧を受け取って種類ごとに並べ、選んだ家具を購入・設置する.
/// 部屋はホームから持ってきた家具の表示(HomeFurnituresSetting)で、設置した家具に貼り替えて見せる.
/// </summary>
public class RearrangeRoomView : BaseView {

	// 画面のボタンから通知する状態(rrstat)
	public const int RR_VIEW_STAT_NONE		= 0;
	/// <summary>
	/// These equal FurnitureListDisp's button codes, so a list button code can be written straight
	/// into rrstat.
	/// </summary>
	public const int RR_VIEW_STAT_BUY		= FurnitureListDisp.RR_LIST_BTN_BUY;		// 購入
	public const int RR_VIEW_STAT_CHANGE	= FurnitureListDisp.RR_LIST_BTN_CHANGE;		// 設置

	// 購入・設置の結果を受け取った
	private const int RRGS_RESULT			= 14;
	// 設置中の家具の画像を部屋に貼っている
	private const int RRGS_ROOM_LOAD		= 15;

	/// <summary>
	/// A thumbnail bundle name is this prefix plus the furniture image name, e.g. img "abc" gives
	/// "thumbnail_abc".
	/// </summary>
	private const string ThumbPrefix		= "thumbnail_";

	[SerializeField]
	private FurnitureListDisp winFurnitureListDisp;
	[SerializeField]
	private UGUIMenuButton btnBack;
	[SerializeField]
	private Transform transPopupCanvas;

	/// <summary>
	/// The first Update moves from INIT to the furniture list at its first step.
	/// </summary>
	private int rrmode = RRDefine.RRGM_INIT;
	private int rrstep = RRDefine.RRGS_INIT;
	/// <summary>
	/// Set from outside. DoListDisp clears it as soon as it acts, so one press acts once.
	/// </summary>
	public int rrstat = RR_VIEW_STAT_NONE;

	/// <summary>
	/// True from PostRequest until a successful response has been stored.
	/// </summary>
	private bool isConnecting = false;
	private string connectResultData;

	private RearrangeResourceManager resourceManager;
	private RRBuyingPopup buyingPopup;

	// 家具一覧の通信結果
	public class ResRearrangeInfo
	{
		public RRHome home { get; set; }
		public List<RRFurniture> furniture { get; set; }
	}

	/// <summary>
	/// Replaced each time ReadRearrangeInfo parses a response.
	/// </summary>
	public ResRearrangeInfo RearrangeInfo { get; private set; }

	public RearrangeResourceManager ResourceManager {
		get { return resourceManager; }
	}

	void Start () {
		soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
		mainFunction.DispMenuList();
		mainFunction.DispPlayerInfo();
		resourceManager = GetComponent<RearrangeResourceManager>();
	}

	void Update () {
		// While a request is pending, nothing else in Update runs. The response is stored before
		// the step that reads it.
		if (isConnecting) {
			if (netManager.WWWState != WWWDef.WWWState.Finish) {
				return;
			}
			if (netManager.Result != WWWDef.Result.Success) {
				ConectionErrorProcess();
				return;
			}
			connectResultData = netManager.GetReponsJSON();
			isConnecting = false;
		}

		switch (rrmode) {
		case RRDefine.RRGM_INIT:
			rrmode = RRDefine.RRGM_FURNITURE_LIST;
			rrstep = RRDefine.RRGS_LIST_INIT;
			break;
		case RRDefine.RRGM_FURNITURE_LIST:
			DoFurnitureList();
			break;
		}
	}

	private void DoFurnitureList() {
		switch (rrstep) {
		// 家具一覧の取得
		case RRDefine.RRGS_LIST_INIT:
			// The player id is a fixed value here.
			RRGetInfoRequest reqInfo = new RRGetInfoRequest();
			reqInfo.pid = 1;		// プレイヤーID
			PostRequest<RRGetInfoRequest>(WWWDef.APIType.RearrangeListInfo, reqInfo);
			rrstep = RRDefine.RRGS_WWW_INIT;
			break;

		// 一覧を受け取り、家具のサムネイルを読み込む
		case RRDefine.RRGS_WWW_INIT:
			// The list response is parsed here because Update stored it in connectResultData
			// before calling this step.
			ReadRearrangeInfo();
			List<string> thumbs = new List<string>();
			foreach (RRFurniture fur in RearrangeInfo.furniture) {
				thumbs.Add(ThumbPrefix + fur.img);
			}
			resourceManager.StartPreloadABThumbs(thumbs);
			rrstep = RRDefine.RRGS_RESOURCE_INIT;
			break;

		case RRDefine.RRGS_RESOURCE_INIT:
			if (!resourceManager.IsPreloadABThumbs()) {
				return;
			}
			resourceManager.Release();
			winFurnitureListDisp.SetList();
			EndConnect();
			// The scene loader is closed only if it is still showing.
			if (sceneLoader.IsLoaderActive()) {
				sceneLoader.CloseLoader();
			}
			rrstep = RRDefine.RRGS_LIST_DISP;
			break;

		// 一覧の操作
		case RRDefine.RRGS_LIST_DISP:
			DoListDisp();
			break;

		// 購入の確認: ポップアップの答えを待つ
		case RRDefine.RRGS_FURNITURE_BUY_CONF:
			// Nothing happens here; CallbackBuyingPopup moves the step on.
			break;

		// 購入・設置の結果を受け取り、部屋を貼り替える
		case RRGS_RESULT:
			// Buy and place responses are both read as ResRearrangeInfo, which refreshes home and
			// furniture.
			ReadRearrangeInfo();
			HomeFurnituresSetting.Instance.StartPreload(RoomFurnitures());
			rrstep = RRGS_ROOM_LOAD;
			break;

		case RRGS_ROOM_LOAD:
			// Waits until HomeFurnituresSetting reports the room images loaded and set.
			if (!HomeFurnituresSetting.Instance.IsAutoSetOnPreloadFinished()) {
				return;
			}
			winFurnitureListDisp.SetList();
			EndConnect();
			rrstep = RRDefine.RRGS_LIST_DISP;
			break;
		}
	}

	private void DoListDisp() {
		if (btnBack.ClickAction()) {
			// RRGM_CHANGE_SCENE_HOME has no case in Update, so the screen idles while the scene
			// loads.
			rrmode = RRDefine.RRGM_CHANGE_SCENE_HOME;
			SetIsLockClickableObj(true);
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FadeInOut, 0.1f);
			return;
		}

		// The selected furniture is read once for both actions; for buying, it is shown in the
		// popup.
		RRFurniture fur = winFurnitureListDisp.SelectedFurniture;
		switch (rrstat) {
		case RR_VIEW_STAT_BUY:
			rrstat = RR_VIEW_STAT_NONE;
			SetIsLockClickableObj(true);
			buyingPopup = Instantiate(Resources.Load<RRBuyingPopup>("Prefabs/RearrangeRoomView/RRBuyingPopup"));
			buyingPopup.SetTransform(transPopupCanvas);
			buyingPopup.Show(CallbackBuyingPopup);
			buyingPopup.SetFurniture(fur);
			rrstep = RRDefine.RRGS_FURNITURE_BUY_CONF;
			break;

		case RR_VIEW_STAT_CHANGE:
			rrstat = RR_VIEW_STAT_NONE;
			RRExecuteRequest reqExecute = new RRExecuteRequest();
			reqExecute.pid = 1;		// プレイヤーID
			reqExecute.fid = fur.idx;
			reqExecute.kind = fur.kind;
			PostRequest<RRExecuteRequest>(WWWDef.APIType.RearrangeExecute, reqExecute);
			// Placing sends its request without a confirmation popup.
			rrstep = RRGS_RESULT;
			break;
		}
	}

	// 購入の確認ポップアップが閉じた
	private void CallbackBuyingPopup(int act) {
		// The popup is destroyed first. On 0 the input lock is released and the list resumes; any
		// other value posts the purchase.
		Destroy(buyingPopup.gameObject);
		buyingPopup = null;
		if (act == 0) {
			SetIsLockClickableObj(false);
			rrstep = RRDefine.RRGS_LIST_DISP;
			return;
		}
		RRBuyingRequest reqBuying = new RRBuyingRequest();
		// The furniture id is read from the selection at the moment of the answer.
		reqBuying.fid = winFurnitureListDisp.SelectedFurniture.idx;
		PostRequest<RRBuyingRequest>(WWWDef.APIType.RearrangeBuying, reqBuying);
		rrstep = RRGS_RESULT;
	}

	// 設置中の家具の画像名(部屋の各場所に設置中の家具の番号から引く)
	private HomeFurnitures RoomFurnitures() {
		// Copies each slot's furniture number and looks up its image name by that number.
		RRHome home = RearrangeInfo.home;
		HomeFurnitures furnitures = new HomeFurnitures();
		furnitures.wall = home.wall;
		furnitures.wall_img = FurnitureImg(home.wall);
		furnitures.floor = home.floor;
		furnitures.floor_img = FurnitureImg(home.floor);
		furnitures.desk = home.desk;
		furnitures.desk_img = FurnitureImg(home.desk);
		furnitures.window = home.window;
		furnitures.window_img = FurnitureImg(home.window);
		furnitures.deco = home.deco;
		furnitures.deco_img = FurnitureImg(home.deco);
		furnitures.chest = home.chest;
		furnitures.chest_img = FurnitureImg(home.chest);
		return furnitures;
	}

	private string FurnitureImg(int no) {
		RRFurniture fur = RearrangeInfo.furniture.Find(f => f.no == no);
		// Returns null when no furniture in the list has that number.
		return fur != null ? fur.img : null;
	}

	private void ReadRearrangeInfo() {
		RearrangeInfo = JsonUtil.Deserialize<ResRearrangeInfo>(connectResultData);
	}

	private void PostRequest<T>(WWWDef.APIType type, T param) {
		// Input is locked and the load panel shown before posting; EndConnect undoes both.
		SetIsLockClickableObj(true);
		loadPanel.ShowUp(0f);
		netManager.PostRequest<T>(type, param);
		isConnecting = true;
	}

	private void EndConnect() {
		loadPanel.Hide(0f);
		SetIsLockClickableObj(false);
	}

	// 通信エラー時: ホームへ戻る
	private void ConectionErrorProcess() {
		// Clearing the flag stops Update from polling. The new mode has no case in the switch, so
		// no step runs while the scene changes.
		isConnecting = false;
		rrmode = RRDefine.RRGM_CHANGE_SCENE_HOME;
		sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.BlackOut, 0.1f);
	}

	void OnDestroy() {
		// resourceManager is set only in Start, so it can still be null here.
		if (resourceManager != null) {
			resourceManager.ClearMemory();
		}
	}
}
