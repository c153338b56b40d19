/*
 * Runs the sortie unit-selection screen as a per-frame state machine. Update polls the shared
 * network manager and, once a reply has finished, stores its JSON or handles the failure. It then
 * advances susmode (0 enter, 1 selecting, 2 leave for battle or expedition, 3 back to area
 * select), and DoSallyUnitSelect walks susstep 10 to 17. PostRequest sets isConnecting, so no step
 * runs while a request is in flight, and the following step reads connectResultData. The
 * BackupTransition object found on entry picks the path: backupMode 3 loads the combat scene and
 * backupMode 4 dispatches an expedition.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Network;

/// <summary>
/// Body for unit-list and combat-start requests; idx is one-based (selUnitID + 1) and sortieid is
/// the map ID selected in AreaSelectData.
/// </summary>
public class SallyUnitReq{
	public int idx;
	public int sortieid;
}

/// <summary>
/// Body for SortieStart requests, filled the same way as SallyUnitReq.
/// </summary>
public class SortieStartReq{
	public int idx;
	public int sortieid;
}

/// <summary>
/// Body for DispatchDo; did carries the selected expedition area ID rather than a map ID.
/// </summary>
public class ASDispatchDo{
	public int idx;
	public int did;
}

/// <summary>
/// 出撃時のユニットと装備の選択画面のビュー（窓無し）.
/// </summary>
public class SallyUnitSelectView : BaseView {

	//==========================================
	// メンバー変数
	//==========================================

	/// <summary>
	/// 出撃ユニット選択ステータス.
	/// </summary>
	public const int UNIT_SELECT_STAT_NONE = 0;

	/// <summary>
	/// 接続中フラグ.
	/// </summary>
	private bool isConnecting;

	/// <summary>
	/// 接続結果JSON.
	/// </summary>
	private string connectResultData;

	/// <summary>
	/// リクエストの種類
	/// </summary>
	private WWWDef.APIType requestType;

	/// <summary>
	/// The win sally unit sel.
	/// </summary>
	[SerializeField] private SallyUnitSel winSallyUnitSel;

	/// <summary>
	/// 出撃ユニット選択モード
	/// </summary>
	private int susmode;

	/// <summary>
	/// 出撃ユニット選択ステップ
	/// </summary>
	private int susstep;

	/// <summary>
	/// 出撃ユニット選択ステータス
	/// </summary>
	public int susstat;

	/// <summary>
	/// 選択されているユニット番号.
	/// </summary>
	public int selUnitID;

	/// <summary>
	/// 支援要請画像を表示.
	/// </summary>
	public bool isSupportRequest;

	/// <summary>
	/// 偵察タイプ 0ならなし.
	/// </summary>
	public int scoutType;

	/// <summary>
	/// backup側のマネージャが残るため、それを知らせるための信号流というか、それ.
	/// </summary>
	private GameObject backupObj;

	/// <summary>
	/// susres manager.
	/// </summary>
	private SUSResManager susResManager;

	/// <summary>
	/// チュートリアルパネル.
	/// </summary>
	private TutorialBase tutorialPanel;

	/// <summary>
	/// ResourceLoadの進行度.
	/// </summary>
	private ResourceLoadStep resourceLoadStep;

	/// <summary>
	/// The sally unit info data.
	/// </summary>
	public SallyUnitInfo sallyUnitInfoData = new SallyUnitInfo();
	
	/// <summary>
	/// The sally unit info data.
	/// </summary>
	public SortieStart sortieStartData = new SortieStart();

	/// <summary>
	/// ボイスリスト.
	/// </summary>
	[SerializeField] private AudioClip[] voiceList = new AudioClip[1];

	/// <summary>
	/// Looks up the SUSResManager on this GameObject only while the cached field is null, then
	/// returns the cached component.
	/// </summary>
	public SUSResManager _SUSResManager{
		get{
			if( susResManager == null ){
				susResManager = this.GetComponent<SUSResManager>();
			}
			return susResManager;
		}
	}

	//==========================================
	// メソッド
	//==========================================

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start () {

		// Update reads netManager on every frame, so it must be set here; Unity runs Start before
		// the first Update.
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;

		isConnecting = false;

		// メインの機能を取得
		mainFunction = SingletonMonoBehaviour<MainFunction> .Instance;

		// Mode 0 makes the first Update draw the materials and enter selection at step 10.
		susmode = 0;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update () {
		// ユニット選択ステータスの接続結果
		if (netManager.WWWState == WWWDef.WWWState.Finish) {
			// The manager is reset so this failed Finish state is not handled again next frame;
			// clicks are unlocked and the spinner hidden.
			if (netManager.Result != WWWDef.Result.Success) {
				netManager.InitParams ();
				isConnecting = false;
				SetIsLockClickableObj( false );
				// 通信失敗したのでRetryボタンを表示できるようアクションを変更する
				HideLoadCircle();
				// A failed battle start or dispatch keeps the user on the screen at step 13 with
				// the start button enabled again, so it can be pressed again; any other failed
				// request returns to area select through mode 3.
				switch (requestType) {
				case WWWDef.APIType.CombatStart:
				case WWWDef.APIType.DispatchDo:
					winSallyUnitSel.SetEnableBattleStartBtn (true);
					susstep = 13;
					susstat = 0;
					break;
				default:
					susmode = 3;// back select area scene!!
					susstat = 0;
					SwitchView (susmode);
					break;
				}
				// No step runs on a failed reply.
				return;
			} else {
				// In this same frame the step set when the request was posted (11, 14, 16 or 17)
				// reads connectResultData.
				connectResultData = netManager.GetReponsJSON ();
				isConnecting = false;
				SetIsLockClickableObj( false );
				// The spinner is hidden here only for the two start requests; after a unit-list
				// reply it stays up until preloading reaches its End phase.
				if (requestType == WWWDef.APIType.DispatchDo || requestType == WWWDef.APIType.CombatStart) {
					HideLoadCircle ();
				}
			}
		}

		if (isConnecting) {
			// 通信処理中はアップデート処理は無視する
			return;
		}

		// ゲームループ処理分岐
		if (susmode == 0) {
			mainFunction.DispMaterialInfo();// 材料情報描画
			susmode = 1; // 画面遷移
			susstep = 10;
			// backupObj may be null; then pressing start posts nothing and SwitchView(2) changes
			// no scene.
			backupObj = GameObject.Find("BackupTransition");
			SwitchView(susmode);
		} 
		
		if (susmode == 1) {
			DoSallyUnitSelect();// 出撃ユニット選択処理
		}
	}

	/// <summary>
	/// 出撃ユニット選択処理.
	/// </summary>
	private void DoSallyUnitSelect(){
		switch (susstep) {
		case 10:
			// With backupMode 4, unit index 1 is chosen, which PostRequest sends as idx 2.
			selUnitID = 0;// デフォルト
			if (backupObj != null) {
				if (backupObj.GetComponent<BackupTransition>().backupMode == 4) {
					selUnitID = 1;
				}
			}
			if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				PostRequest (WWWDef.APIType.TutorialCombatPlayerUnitList);
			} else {
				PostRequest (WWWDef.APIType.CombatPlayerUnitList);
			}
			susstep = 11;
			susstat = UNIT_SELECT_STAT_NONE;
			break;
		// Runs once the unit-list reply has arrived; it parses the reply and refreshes the
		// materials display.
		case 11:
			susstep = 12;
			GetJSONSallyUnitInfoData();
			break;
		case 12:
			// Step 12 repeats until preloading completes, which takes at least three calls
			// (GetData, WaitResponce, End).
			if(!UpdateResourceLoadingPhase()){
				return;
			}
			if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				tutorialPanel = Instantiate (Resources.Load<TutorialBase> ("Prefabs/Tutorial/TutorialSallyUnitSelect"));
				tutorialPanel.transform.SetParent (SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
				tutorialPanel.transform.localScale = Vector3.one;
				tutorialPanel.transform.localPosition = Vector3.zero;
				tutorialPanel.ShowAndInit (TutorialDef.Section.Sally, _SUSResManager.OperatorStandImage);
				( tutorialPanel.transform.FindChild ("FocusArrow") ).gameObject.SetActive(false);
				( GameObject.Find("CommonUI").transform.FindChild("backBtn")).GetComponent<SUSBackBtn>().IsUsed = true;
				( GameObject.Find("CommonUI").transform.FindChild("backBtn")).GetComponent<SUSBackBtn>().IsEnable = false;
				( GameObject.Find("CommonUI").transform.FindChild("backBtn")).GetComponent<SUSBackBtn>().enabled = false;
			}
			susstep = 13;
			susstat = UNIT_SELECT_STAT_NONE;
			// backupMode 3 gets the sally options with scouting reset to 0 and support request
			// off; any other mode gets the expedition options.
			if (backupObj != null) { // もしバックアップマネージャが存在していれば取得
				// sally回避＆偵察なし
				if (backupObj.GetComponent<BackupTransition>().backupMode == 3) {
					winSallyUnitSel.PrepareSallyOptionRightSpace ();
					isSupportRequest = false;
					scoutType = 0;
					winSallyUnitSel.ActionSelScout (scoutType);// 偵察状態を反映させる
				} else {
					winSallyUnitSel.PrepareExpeditionOptionRightSpace ();
				}
			}
			
			winSallyUnitSel.CreateDispUnit ();
			// Expedition mode hides the main unit tab, matching the unit index 1 chosen at step
			// 10.
			if (backupObj != null && backupObj.GetComponent<BackupTransition>().backupMode == 4) {
				winSallyUnitSel.HideMainUnitTab ();
			}
			// The battle start button starts disabled.
			winSallyUnitSel.SetEnableBattleStartBtn (false);
			winSallyUnitSel.PrepareDispUnit (selUnitID);
			winSallyUnitSel.CreateUnitInfo ();
			
			// The tutorial forces scout type 1 and support request on. It disables the battle
			// button and the three named scout buttons; the bike button keeps IsEnable.
			if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				scoutType = 1;
				winSallyUnitSel.ActionSelScout (scoutType);
				isSupportRequest = true;
				ScoutSelBtn[] scouts = FindObjectsOfType<ScoutSelBtn>();
				BattleStartBtn battleBtn = FindObjectOfType<BattleStartBtn>();
				battleBtn.IsEnable = false;
				battleBtn.enabled = false;
				foreach( ScoutSelBtn scout in scouts ){
					if( scout.name == "helicopter" ) {
						scout.IsUsed = true;
						scout.IsEnable = false;
						scout.enabled = false;
					}
					if( scout.name == "bike" ) {
						scout.IsUsed = true;
						scout.enabled = false;
					}
					if( scout.name == "noUse" ) {
						scout.IsUsed = true;
						scout.IsEnable = false;
						scout.enabled = false;
					}
					
				}
			}
			
			soundManager.StopVoice ();// ボイス停止＆消去
			
			// voiceList[1] plays only at an event point and only when the list holds a second
			// clip; otherwise voiceList[0] plays.
			if (backupObj != null && backupObj.GetComponent<BackupTransition>().backupIsSelEvent && voiceList.Length > 1) { // もし戦闘発生地点
				soundManager.PlayVoice (voiceList [1]);
			} else {
				soundManager.PlayVoice (voiceList [0]);
				break;
			}
			break;
		// Step 13 idles until susstat becomes 1 or 2. susstat is public, and no code in this class
		// sets it to either value.
		case 13:
			
			if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				if( !tutorialPanel.UpdateMessage() ){
					return;
				}
				
				// Example: with LineCount 5, the battle button and focus arrow come on when
				// TextIndex is 4. Once TextIndex reaches LineCount, normal susstat handling runs.
				if( tutorialPanel.LineCount > tutorialPanel.TextIndex ){
					if( tutorialPanel.LineCount - 1 == tutorialPanel.TextIndex ){
						BattleStartBtn battleBtn = FindObjectOfType<BattleStartBtn>();
						battleBtn.IsEnable = true;
						battleBtn.enabled = true;
						tutorialPanel.ShowNext();
						( tutorialPanel.transform.FindChild ("FocusArrow") ).gameObject.SetActive(true);
						return;
					}else{
						if( tutorialPanel.ClickAction() ){
							tutorialPanel.ShowNext();
						}
						return;
					}
				}
				
			}
			
			if (susstat != UNIT_SELECT_STAT_NONE) {
				
				switch (susstat) {
				case 1: // 出撃ユニット選択状態更新/未使用
					PostRequest (WWWDef.APIType.CombatPlayerUnitList);
					winSallyUnitSel.SetEnableBattleStartBtn (false);
					susstep = 14;
					susstat = UNIT_SELECT_STAT_NONE;
					break;
				case 2: // 出撃ボタンが押下された
					// Expedition mode posts DispatchDo and goes to step 17; other modes post
					// CombatStart and go to step 16. Without backupObj nothing is posted and the
					// press is just cleared.
					if (backupObj != null) {
						if (backupObj.GetComponent<BackupTransition> ().backupMode == 4) {
							//expedition だったら
							PostRequest (WWWDef.APIType.DispatchDo);
							susstep = 17;
						} else {
							PostRequest (WWWDef.APIType.CombatStart);
							susstep = 16;
						}
					}
					susstat = UNIT_SELECT_STAT_NONE;
					break;
				}
			}
			break;
		// Parses the refreshed unit list, then step 15 preloads assets and returns to step 13.
		case 14:
			susstep = 15;
			GetJSONSallyUnitInfoData();
			winSallyUnitSel.PrepareDispUnit(selUnitID);
			break;
		case 15:
			if(!UpdateResourceLoadingPhase()){
				return;
			}
			susstep = 13;
			winSallyUnitSel.CreateUnitInfo();
			break;
		// Builds sortieStartData from the reply. SwitchView(2) then hands that data to appData
		// before the combat scene loads.
		case 16:
			GetJSONSortieStartData();

			if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
				UAEventSender.SendTutorialEvent( UAEventSender.TutorialKey.Tuto040 );
			}

			soundManager.StopVoice ();
			soundManager.PlayVoice(SUSResManager.Instance.GetUnitVoice(true));
			susmode = 2;
			SwitchView (susmode);
			break;
		// The dispatch reply is not parsed; only the voice plays before SwitchView(2) returns to
		// area select.
		case 17:
			soundManager.StopVoice ();
			soundManager.PlayVoice(SUSResManager.Instance.GetUnitVoice(false));
			susmode = 2;
			SwitchView (susmode);
			susstat = 0;
			break;
		}
	}

	/// <summary>
	/// Renews the material disp.
	/// </summary>
	/// <param name="renewMat">Renew mat.</param>
	public void RenewMaterialDisp(Mat renewMat){

		// The material amounts are converted to strings for MainFunction's display properties.
		mainFunction.PlayerFuel = renewMat.fuel.ToString ();
		mainFunction.PlayerAmmo = renewMat.amm.ToString ();
		mainFunction.PlayerSteel = renewMat.steel.ToString ();
	}
	
	/// <summary>
	/// Dos the back view.
	/// </summary>
	public void DoBackView(){
		// Going back is only possible while selecting (mode 1).
		switch (susmode) {
		case 1:
			SwitchView (3);
			susstat = 0;
			break;
		}
	}
	
	/// <summary>
	/// Areaから来たら出撃ユニット選択からExpeditionArea選択に帰る
	/// </summary>
	private void DeleteObjFromExpeditionAreaSelect(){
		GameObject expeditionInfo = GameObject.Find ("expeditionInfo");
		if (expeditionInfo != null) {
			Destroy (expeditionInfo);
		}
	}
	
	/// <summary>
	/// ビューを切り替える.
	/// </summary>
	/// <param name="changeView">Change view.</param>
	private void SwitchView(int changeView) {
		// 2 leaves according to backupMode, 3 returns to area select, 1 opens the window and any
		// other value closes it.
		if (changeView == 2) {
			if (backupObj != null) {
				if (backupObj.GetComponent<BackupTransition>().backupMode == 3) {
					SetIsLockClickableObj( true );
					// appData must hold the sortie data before CombatView loads, because the scene
					// loads through LoadingView.
					appData.sortieStartData = sortieStartData;
					if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
						tutorialPanel.Hide( false );
					}
					LoadingView btnRef = Instantiate (Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
					btnRef.InitWithSceneName ("CombatView");
					if (appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
						Destroy (tutorialPanel.gameObject);
					}
					// 現在のマネージャが残らないように削除する
					Destroy (backupObj);
				}
				if (backupObj.GetComponent<BackupTransition>().backupMode == 4) {
					SetIsLockClickableObj( true );
					SceneManager.LoadScene ("AreaSelectView");// 切り替え
					// backupStep is set after LoadScene; Unity finishes a scene load on a later
					// frame, so this assignment runs first.
					backupObj.GetComponent<BackupTransition>().backupStep = 40;// unit_select 40
					DeleteObjFromExpeditionAreaSelect();
				}
			}
			return;
		} 
		if(changeView == 3){
			SetIsLockClickableObj( true );
			SceneManager.LoadScene ("AreaSelectView");// 切り替え
			DeleteObjFromExpeditionAreaSelect();
			return;
		}

		if(changeView == 1) {
			winSallyUnitSel.Open ();
		} else {
			winSallyUnitSel.Close ();
		}
	}

	/// <summary>
	/// リソースロード読み込み進行フェイズを更新
	/// </summary>
	/// <returns><c>true</c>, if resource loading phase was updated, <c>false</c> otherwise.</returns>
	private bool UpdateResourceLoadingPhase(){

		// Each call advances one phase: GetData shows the spinner and starts the preload,
		// WaitResponce polls for completion, and End hides the spinner. End returns true once and
		// resets to GetData, so steps 12 and 15 can reuse the cycle.
		switch (resourceLoadStep) {
		case ResourceLoadStep.GetData:
			ShowLoadCircle();
			_SUSResManager.StartPreloadAssetBundles();
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			if( _SUSResManager.IsPreloadFinished() ){
				resourceLoadStep = ResourceLoadStep.End;
			}
			break;
		case ResourceLoadStep.End:
			resourceLoadStep = ResourceLoadStep.GetData;
			HideLoadCircle();
			return true;
		}
		return false;
	}

	enum ResourceLoadStep{
		GetData,
		WaitResponce,
		End
	}

	/// <summary>
	/// インタラクト可能オブジェクトをロック.
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	private void SetIsLockClickableObj( bool isLock ){
		// Locks or unlocks every ClickableObj in the scene, so no other input is taken during
		// requests or scene changes.
		ClickableObj[] clickables = FindObjectsOfType<ClickableObj>();
		foreach( ClickableObj clickable in clickables ){
			clickable.SetLock( isLock );
		}
	}
	
	/// <summary>
	/// ロード中を表示する、ビューの共通機能が無くヘルパー関数
	/// </summary>
	public void ShowLoadCircle(){
		// A duration of 0 shows the panel at once.
		loadPanel.ShowUp (0.0f);
	}

	/// <summary>
	/// ロード中を削除する、ビューの共通機能が無くヘルパー関数
	/// </summary>
	public void HideLoadCircle(){
		loadPanel.Hide (0.0f);
	}
	
	/// <summary>
	/// 出撃ユニット選択情報を取得するリクエスト発行.
	/// </summary>
	/// <param name="type">Type.</param>
	public void PostRequest( WWWDef.APIType type ){
		// Input is locked and the spinner shown until Update sees the reply. requestType is kept
		// so that a failure can choose between retrying and going back.
		SetIsLockClickableObj( true );
		ShowLoadCircle();
		switch( type ){
		case WWWDef.APIType.CombatPlayerUnitList:
		case WWWDef.APIType.CombatStart:
			// 出撃ユニット選択情報取得
			SallyUnitReq body0 = new SallyUnitReq();
			// Example: selUnitID 0 is sent as idx 1.
			body0.idx = selUnitID + 1; // 保持はインデックスで行う
			// 出撃地点地图ID
			body0.sortieid = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
			netManager.PostRequest<SallyUnitReq> (type, body0);
			break;
		case WWWDef.APIType.SortieStart:
			// 出撃ボタンが押下されたとき
			SortieStartReq body1 = new SortieStartReq();
			body1.idx = selUnitID + 1; // 保持はインデックスで行う
			// 出撃地点地图ID
			body1.sortieid = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
			netManager.PostRequest<SortieStartReq> (type, body1);
			break;
		case WWWDef.APIType.DispatchDo:
			// 出撃ボタンが押下されたとき
			ASDispatchDo body2 = new ASDispatchDo();
			body2.idx = selUnitID + 1; // 保持はインデックスで行う
			// 出撃地点地图ID
			body2.did = SingletonMonoBehaviour<AreaSelectData>.Instance.selExpdAreaID;
			netManager.PostRequest<ASDispatchDo> (type, body2);
			break;
		}
		isConnecting = true;
		requestType = type;
	}

	/// <summary>
	/// SallyUnitInfos to JSON.
	/// </summary>
	public void GetJSONSallyUnitInfoData(){
		sallyUnitInfoData = new SallyUnitInfo ();
		// Replaces the unit info with the parsed reply; the mat field then updates the materials
		// display.
		sallyUnitInfoData = JsonUtil.Deserialize<SallyUnitInfo> (connectResultData);
		RenewMaterialDisp (sallyUnitInfoData.mat);
	}
	
	/// <summary>
	/// Sortie starts to JSON.
	/// </summary>
	public void GetJSONSortieStartData(){
		sortieStartData = new SortieStart ();
		sortieStartData = JsonUtil.Deserialize<SortieStart> (connectResultData);
		// The unit comes from the last unit-list reply, not from this start reply.
		sortieStartData.sallyUnit = sallyUnitInfoData.unit;// ユニット0
		
		// 選択されたグリッド
		sortieStartData.grid = SingletonMonoBehaviour<AreaSelectData>.Instance.grid;
		// 出撃ユニット番号
		sortieStartData.sally_unit_id = SingletonMonoBehaviour<AreaSelectData>.Instance.selUnitID;
		// 出撃地点地图ID
		sortieStartData.sortieid = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapID;
		// 地点タイプ
		sortieStartData.selMapChipType = SingletonMonoBehaviour<AreaSelectData>.Instance.selMapChipType;
		
		
		
		// Scout choice and carried items come from this screen's state; is_event stays at its
		// default false when there is no backupObj.
		sortieStartData.scout_type = scoutType;
		sortieStartData.items = sallyUnitInfoData.item;
		
		if (backupObj != null) {
			sortieStartData.is_event = backupObj.GetComponent<BackupTransition> ().backupIsSelEvent;
		}
	}
}

/// <summary>
/// 出撃ユニット選択状態データ
/// 出撃時のユニットと装備の選択画面のビューとサーバで連動するデータ.
/// </summary>
public class SallyUnitInfo
{
	public SortieItem item{get;set;} // 搬送備品種類
	public Mat mat{get;set;} // 燃料・資材情報
	public SallyUnit unit { get; set; } // 選択状態
	public SallyCheck chk { get; set; } // 出撃難易度判定
	public SallyLimit lmt { get; set; } // 出撃上限数
}

/// <summary>
/// サーバから取ってくるユニット内容情報.
/// </summary>
public class SortieItem
{
	public int scbike { get; set; }
	public int scheli { get; set; }
	public int spf2{ get; set; }
}

/// <summary>
/// サーバから取ってくるユニット内容情報.
/// </summary>
public class SallyUnit
{
	public int idx { get; set; }	// ユニットインデックス（１はじまり）
	public string selectUnitName { get; set; } // ユニット名
	public int act_num { get; set; } // 行動回数
	public int state { get; set; } // ユニット状態
	public int hq_life { get; set; } // ZODIAC勢力のHP
	public int hq_def { get; set; }	// ZODIAC勢力の防御力
	public List<UnitMember> member { get; set; } // 各人情報
}

/// <summary>
/// サーバから取ってくるイベント内容.
/// </summary>
public class SortieStart
{
	public int token { get; set; }	// token出撃を一意に識別
	public int token_rbid { get; set; } // 襲撃地点ID
	public int token_rbdid { get; set; } // 襲撃地点の変換テーブルキー
	public int raid_trg { get; set; }	// ボーナス値
	public Enemy_Unit enemy_unit { get; set; } // 相手ユニット情報
	public SallyUnit sallyUnit { get; set; } // 味方ユニット情報
	public Grid grid { get; set; } // 選択されたグリッド//phase
	public int sally_unit_id { get; set; } // 出撃ユニット番号
	public int sortieid { get; set; } // 出撃地点地图ID
	public int selMapChipType { get; set; } // 地点タイプ
	public int scout_type { get; set; } // 偵察タイプ
	public bool is_event { get; set; } // 支援要請フラグ
	public SortieTips word { get; set; } // 表示用テキスト
	public SortieItem items { get; set; } // 搬送備品種類
}

/// <summary>
/// サーバから取ってくるイベント内容（その2）.
/// </summary>
public class SortieTips
{
	public string img { get; set; } // 表示用キャラ名（立ち絵）
	public string speak { get; set; } // 表示用テキスト
}
