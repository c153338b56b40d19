/*
 * Runs the character-dictionary screen as a state machine that Update advances once per frame. It
 * requests the list from the server, spawns the list root prefab, and then, when a character is
 * selected, requests that character's detail. It waits for the detail's asset bundles to load,
 * then opens a detail popup and, on request, a standing-picture panel. Network completion is
 * polled through netManager, and while isConnecting is set, Update does no further work. Other
 * scripts steer the flow by writing the public cdstat, cdStand and clickCharaID fields, while
 * popups and stands switch canvas raycasters so only the top layer takes input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Models;
using Quarotor.GenesisWars.Network;
using Quarotor.GenesisWars.Unit;
using UnityEngine.UI;

//****************************************************************************
// クラス名    ： CharaDictionaryView
// 概  要      ： キャラ図鑑画面のView
// 注意事項    ： なし
// 作成日時    ： 2017/07/XX
//============================================================================
// システム名  ： GenesisWars
//****************************************************************************
public class CharaDictionaryView : BaseView {

	#region 定数
	public const int CHARA_DICT_VIEW_STAT_NONE              = 0;            // 保留状態なし
	#endregion

	#region インスペクター設定用変数
	[SerializeField]
	private CharaDictionaryDisp winCharaDictionaryDisp;			// キャラ図鑑winオブジェクト
	#endregion

	#region 変数
	/// <summary>
	/// Set by PostRequest and cleared on success or by ConectionErrorProcess; while true, Update
	/// returns before any screen step runs.
	/// </summary>
	private bool				isConnecting = false;			// 通信中フラグ
	private string				connectResultData;				// 通信受取データ

	/// <summary>
	/// 0 before the first unblocked frame, 1 while the list screen runs, 5 once DoBackView sends
	/// the screen to HomeView.
	/// </summary>
	private int                 cdmode              = 0;
	/// <summary>
	/// Current step of DoCharaDictionaryDisp: 10 init, 14 parse list, 15 spawn list, 11 wait for a
	/// selection, 16 load detail assets, 12 popup shown, 13 spawn stand.
	/// </summary>
	private int                 cdstep              = 0;
	/// <summary>
	/// Public so other scripts can signal: 1 starts a detail request, 5 marks it in flight, 10
	/// marks an error; any nonzero value while a popup is open and no stand exists makes Update
	/// delete the popup.
	/// </summary>
	public  int                 cdstat              = 0;
	/// <summary>
	/// 2 asks step 12 to open the stand panel; any nonzero value while a stand is open makes Update
	/// delete it.
	/// </summary>
	public  int					cdStand				= 0;
	[HideInInspector] public int clickCharaID				= 0;		// 選択しているキャラID
	[HideInInspector] public int clickUnitID				= 0;		// 選択しているユニットID
	[HideInInspector] public int clickUnitMGFlag       	= 0;		// 選択しているユニットMGフラグ
	[HideInInspector] public int stateNum					= 0;		// 表示キャラクター数
	
	private GameObject          backBtnObj;                             // back用のゲームオブジェクト
	[HideInInspector] public GameObject popupObj;					// 詳細ポップアップ用のゲームオブジェクト
	private GameObject			standObj;							// 立ち絵用のゲームオブジェクト
	private CDResourceManager   refResourceManager;

	private GameObject          refCanvasObj;							// キャンバスのオブジェクト参照用
	private GraphicRaycaster    refCanvasGR;							// キャンバスのGraphicレイキャスト参照用
	private GameObject          refCanvasPopup;							// キャンバスポップアップのオブジェクト参照用
	private GraphicRaycaster    refCanvasPopGR;							// キャンバスポップアップのGraphicレイキャスト参照用
	private GraphicRaycaster	refGlobalGR;							// グローバルのGraphicレイキャスト参照用
	private GameObject          refCanvasStand;						// 立ち絵のオブジェクト参照用
	[HideInInspector]
	public CDDefine.CDResourceLoadStep rdlStep	= CDDefine.CDResourceLoadStep.initData;			// リソース読み込みステップ
	#endregion

	#region 通信受け取り用変数
	[SerializeField]
	private ResCDList refJSONData = null;	// キャラ全般情報
	public ResCDList resCDList = new ResCDList();
	public ResCDDetail resCDDetail = new ResCDDetail();
	#endregion
	

	#region プロパティ
	public CDResourceManager ResourceManager {
		get {
			if (refResourceManager == null) {
				// Fetched once from this GameObject and cached for later calls.
				refResourceManager = GetComponent<CDResourceManager>();
			}
			return refResourceManager;
		}
	}

	// キャンバスオブジェクト
	private GameObject CanvasObj {
		get {
			if (refCanvasObj == null) {
				// GameObject.Find returns null when no active object has this name, in which case
				// the lookup is retried on the next access.
				refCanvasObj = GameObject.Find("Canvas");
			}
			return refCanvasObj;
		}
	}
	
	// GraphicRaycaster
	private GraphicRaycaster CanvasGR {
		get {
			if (refCanvasGR == null) {
				refCanvasGR = CanvasObj.GetComponent<GraphicRaycaster>();
			}
			return refCanvasGR;
		}
	}

	// キャンバスポップアップ オブジェクト
	public GameObject CanvasPopup {
		get {
			if (refCanvasPopup == null) {
				refCanvasPopup = GameObject.Find("Canvas_Popup");
			}
			return refCanvasPopup;
		}
	}

	// キャンバスポップアップ Graphicraycaster
	public GraphicRaycaster CanvasPopGR {
		get {
			if (refCanvasPopGR == null) {
				refCanvasPopGR = CanvasPopup.GetComponent<GraphicRaycaster>();
			}
			return refCanvasPopGR;
		}
	}

	// グローバル Graphicraycaster
	public GraphicRaycaster GlobalGR {
		get {
			if (refGlobalGR == null) {
				// The path form matches mainFunctionCanvas only as a child of GlobalBox.
				refGlobalGR = GameObject.Find("GlobalBox/mainFunctionCanvas").GetComponent<GraphicRaycaster>();
			}
			return refGlobalGR;
		}
	}

	// キャンバス 立ち絵 オブジェクト
	public GameObject CanvasStand {
		get {
			if (refCanvasStand == null) {
				refCanvasStand = GameObject.Find("Canvas_CharaStand");
			}
			return refCanvasStand;
		}
	}
	#endregion

	// MonoBehaviourイベント ---------------------------------

	#region Awake
	protected override void Awake() {
		base.Awake();
	}
	#endregion

	#region Use this for initialization
	void Start () {
		cdmode = 0;
		cdstep = 0;
		cdstat = 0;

		// BGM
		soundManager.PlayBGM(GenAudioRes.BGMClips.RepairLine);
	}
	#endregion
	
	#region Update
	void Update() {

		// 通信失敗時
		if (netManager.WWWState == WWWDef.WWWState.Finish) {

			if (netManager.Result == WWWDef.Result.SurverError
			    || netManager.Result == WWWDef.Result.None
			    || netManager.Result == WWWDef.Result.TimeOut) {

				ConectionErrorProcess();
			}

			// 通信成功時
			if (netManager.Result == WWWDef.Result.Success) {
				connectResultData = netManager.GetReponsJSON();
				isConnecting = false;
			}
		}

		// 通信中はここから先に進まない
		if (isConnecting) {
			return;
		}
		
		// First unblocked frame: opens the window and sends the list request, and the state
		// machine below still runs this frame, moving step 10 to 14, so parsing waits for the next
		// unblocked frame.
		if (cdmode == 0) {
			cdmode = 1;
			cdstep = 10;
			SwitchView (cdmode);
			PostRequest (WWWDef.APIType.CharaDictionaryList);
		}

		// While a stand exists, the state machine is frozen; Destroy takes effect at frame end,
		// after which Unity's null comparison makes standObj read as null and the flow resumes.
		if (standObj != null) {
			if (cdStand != 0) {
				DeleteStand();
			}
			return;
		}
		else if (popupObj != null) {
			if (cdstat != 0) {
				DeletePopup();
			}
		}

		if (cdmode == 1) {
			DoCharaDictionaryDisp ();
		}
	}
	#endregion

	// 独自メソッド ------------------------------------------

	#region キャラ図鑑制御
	private void DoCharaDictionaryDisp() {
		switch (cdstep) {
		// ------------------------
		// 初期化
		// ------------------------
		case 10:
			cdstep = 14;
			cdstat = 0;
			break;
		// ------------------------
		// リストデータ受取
		// ------------------------
		case 14:
			// Reached only after isConnecting was cleared, so connectResultData holds the list
			// reply.
			ResJSONCDList();
			cdstep = 15;
			cdstat = 0;
			break;

		// ------------------------
		// 配置
		// ------------------------
		case 15:
			cdstep = 11;
			cdstat = 0;
			GameObject obj = Instantiate((GameObject) Resources.Load("Prefabs/CharaDictionary/CharaDictionaryRoot"));
			// SetParent keeps the world transform by default, so the scale is reset to one
			// afterwards.
			obj.transform.SetParent(CanvasObj.transform);
			obj.transform.localScale = Vector3.one;
			break;

		// ------------------------
		// 操作
		// ------------------------
		case 11:
			switch (cdstat) {
				// 一覧から詳細へ
				case 1:
					// cdstat 1 arrives from outside once clickCharaID is set, and PostRequest
					// sends that ID as chid.
					cdstep = 11;
					cdstat = 5;
					PostRequest (WWWDef.APIType.CharaDictionaryDetail);
					break;

				case 5:
					// Reached only after the reply; a failed reply has already set cdstat to 10
					// through ConectionErrorProcess, so this case is left.
					if (netManager.Result != WWWDef.Result.Success) {
						return;
					}
				
					cdstep = 16;
					cdstat = 0;
					ResJSONCDDetail ();
					// Resetting rdlStep makes ResourceInfoDataLoad restart its sequence for each
					// new detail.
					rdlStep = CDDefine.CDResourceLoadStep.initData;
					break;
			}
			break;

		// ------------------------
		// 読み込み
		// ------------------------
		case 16:
			// Returns false for several frames while the bundles load.
			if (!ResourceInfoDataLoad()) {
				return;
			}

			// 詳細ポップアップ表示
			CreatePopup ((GameObject) Resources.Load("Prefabs/CharaDictionary/CharaInfoPopRoot"));

			// 操作系無効
			SetIsLockClickableObj(false);

			// ローディングアイコン非表示
			HideLoadCircle();				

			// 終了
			cdstep = 12;
			cdstat = 0;
			break;

		// ------------------------
		// 表示
		// ------------------------
		case 12:
			// cdStand 2 moves to step 13, which spawns the stand and returns here.
			switch (cdStand) {
				case 2:
					cdstep = 13;
					cdStand = 0;
					break;
			}

			switch (cdstat) {
				// エラー
				case 10:
					// After an error, go back to waiting for a new selection.
					cdstep = 11;
					cdstat = 0;
					break;
			}

			break;

		// ------------------------
		// 立ち絵表示
		// ------------------------
		case 13:
			// CreateStand does nothing if a stand exists or Canvas_CharaStand is missing, yet the
			// step still returns to 12.
			cdstep = 12;
			CreateStand((GameObject) Resources.Load("Prefabs/CharaDictionary/CharaInfoStandRoot"));
			break;
		}
	}

	// 戻る
	public void DoBackView(){
		// Only the list mode leaves; any other mode ignores the back request.
		switch (cdmode) {
		// 一覧
		case 1:
			cdmode = 5;
			SwitchView (cdmode);
			// 一覧に戻る
			break;
		}
	}

	// ボイス再生
	public void DoVoiceBtn(AudioClip voiceData){
		soundManager.PlayVoice (voiceData);
	}

	// ボイス再生ストップ
	public void DoStopVoiceBtn(){
		soundManager.StopVoice ();
	}

	// リソースデータが取得できるかチェック
	public bool ResourceInfoDataLoad()
	{
		// Advances one stage per call: initData to getData, then issue LoadBundlesDetail, then
		// poll IsDetailLoadFinished, then return true; so true comes on the fourth call at the
		// earliest, and every later call keeps returning true until rdlStep is reset.
		switch (rdlStep) {

		case CDDefine.CDResourceLoadStep.initData :
			rdlStep = CDDefine.CDResourceLoadStep.getData;
			break;

		case CDDefine.CDResourceLoadStep.getData :
			ResourceManager.LoadBundlesDetail(resCDDetail.detail);

			rdlStep = CDDefine.CDResourceLoadStep.waitResponce;
			break;

		case CDDefine.CDResourceLoadStep.waitResponce :
			if (ResourceManager.IsDetailLoadFinished(resCDDetail.detail)) {
				rdlStep = CDDefine.CDResourceLoadStep.receiveData;
			}
			break;

		case CDDefine.CDResourceLoadStep.receiveData :
			return true;
		}
		
		return false;
	}

	#region キャラの立ち絵の制御
	// 立ち絵パネル生成
	private void CreateStand(GameObject _standObj) {
		if (standObj == null) {
			if (CanvasStand != null) {
				standObj = Instantiate (_standObj);
				standObj.transform.SetParent (CanvasStand.transform);
				standObj.transform.localScale = Vector3.one;
				// With the popup canvas raycaster off, the stand is the only input target above
				// the list.
				CanvasPopGR.enabled = false;
			}
		}
	}

	// ポップアップ生成
	private void CreatePopup(GameObject _popupObj) {
		if (popupObj == null) {
			GameObject canvasPop = GameObject.Find ("Canvas_Popup");
			if (canvasPop != null) {
				popupObj = Instantiate (_popupObj);
				popupObj.transform.SetParent (canvasPop.transform);
				popupObj.transform.localScale = Vector3.one;
				// The main and global canvases stop taking raycasts and the menu buttons lock
				// while the popup is shown; DeletePopup turns all three back.
				CanvasGR.enabled = false;
				GlobalGR.enabled = false;
				mainFunction.LockMenuBtn(true);
			}
		}
	}

	// 立ち絵パネル削除
	private void DeleteStand(){
		if (standObj != null) {
			CanvasPopGR.enabled = true;
			GlobalGR.enabled = true;
			Destroy (standObj);
		}
	}

	// ポップアップ削除
	private void DeletePopup(){
		if (popupObj != null) {
			CanvasGR.enabled = true;
			GlobalGR.enabled = true;
			mainFunction.LockMenuBtn(false);
			Destroy (popupObj);
		}
	}
	#endregion

	// 画面遷移
	private void SwitchView(int changeView) {
		// 5 loads HomeView directly; 1 opens the dictionary window; any other value closes it.
		switch (changeView) {
		// ホーム
		case 5:
			SceneManager.LoadScene("HomeView");
			break;
		default:
			// ボード
			if( changeView == 1){
				winCharaDictionaryDisp.Open();
			}
			else {
				winCharaDictionaryDisp.Close();
			}
			break;
		}
	}

	// JSONデータ
	private ResCDList JSONData {		
		get {
			return refJSONData;
		}
		set {
			refJSONData = value;
		}
	}
	
	public ResCDList ReadWriteJSON() {
		return JSONData;
	}

	// ポストリクエスト
	private void PostRequest(WWWDef.APIType type) {
		
		// Step 16 and ConectionErrorProcess are where the clickables unlock and the circle hides
		// again.
		SetIsLockClickableObj(true);
		
		ShowLoadCircle();

		switch (type) {
			case WWWDef.APIType.CharaDictionaryList :
				netManager.PostRequest (type);
				break;

			case WWWDef.APIType.CharaDictionaryDetail :
				// 図鑑詳細
				ReqDetail reqDetail = new ReqDetail();
				reqDetail.chid = clickCharaID;
				netManager.PostRequest<ReqDetail>(type, reqDetail);
				break;

			default :
				netManager.PostRequest (type);
				break;
		}

		// Set after sending, so the next Update stays blocked until the reply arrives.
		isConnecting = true;		// 通信中フラグON
	}

	// 図鑑一覧JSONデータ
	private void ResJSONCDList() {
		resCDList = new ResCDList ();
		resCDList = JsonUtil.Deserialize<ResCDList>(connectResultData);
		// Storing the list here makes ReadWriteJSON non-null, which changes how later errors are
		// handled.
		refJSONData	 = resCDList;
	}

	// クリック可能オブジェクトのOn/Off
	public void SetIsLockClickableObj (bool isLock) {		
		// FindObjectsOfType returns only active objects present now, so clickables spawned later
		// are not changed by this call.
		ClickableObj[] objects = FindObjectsOfType<ClickableObj>();
		foreach (ClickableObj obj in objects) {
			obj.SetLock(isLock);
		}
	}
	
	
	// 通信エラー時の処理
	private void ConectionErrorProcess() {
		
		// ノーネットワーク
		if (ReadWriteJSON() == null) {
			// With no list data, the screen has nothing to fall back to, so it fades back to
			// HomeView.
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.BlackOut, 0.1f);
			return;
		}

		// 作戦へ戻る
		cdstep = 11;
		// cdStand 10 and cdstat 10 make Update delete any open stand or popup, and step 11 then
		// idles until a new cdstat of 1 arrives.
		cdStand = 10;
		cdstat = 10;
		
		HideLoadCircle();
		SetIsLockClickableObj(false);
		netManager.InitParams();
		isConnecting = false;
	}

	public void ShowLoadCircle() {
		loadPanel.ShowUp(0f);
	}
	
	public void HideLoadCircle() {
		loadPanel.Hide(0f);
	}

	// 図鑑詳細JSONデータ
	public void ResJSONCDDetail() {
		resCDDetail = new ResCDDetail ();
		// Parses the same buffer as the list, so this must run only after the detail reply has
		// replaced connectResultData.
		resCDDetail = JsonUtil.Deserialize<ResCDDetail>(connectResultData);
	}
	#endregion
}
