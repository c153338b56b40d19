/*
 * Drives the area-selection screen as a per-frame state machine, moving through regional area,
 * prefecture, sortie hex map and dispatch area selection. Update first polls the shared network
 * manager and stores a finished response in lblResult. It then runs the handler for the current
 * asmode, and each handler advances asstep. A step that calls PostRequest is always followed by a
 * step that parses lblResult, because Update does nothing while isConnecting is set. Choices from
 * the selection windows arrive through asstat and the public ID fields. Leaving for the
 * unit-select scene writes BackupTransition and AreaSelectData, which DoBackupLoad reads back on
 * return to resume the same mode.
 */
using UnityEngine;

using System;
using LitJson;

using Quarotor.Common.Network;
using Quarotor.Foundation;
using Quarotor.Common.GUI;

/// <summary>
/// エリア選択画面クラス
/// </summary>
public class AreaSelectView : BaseView
{

	/// <summary>
	/// 勢力チェンジ画面の演出時間
	/// </summary>
	public const float TIME_SEL_PRF_EFF = 1.0f;

	/// <summary>
	/// ステップ
	/// </summary>
	public const int AREA_SELECT_STAT_NONE = 0;		// 何もしていない
	/// <summary>
	/// First step of regional area selection (asmode 1); Update and DoBackView both restart that
	/// mode from this step.
	/// </summary>
	public const int AS_POPUP_BTN_OK = 10;			// OKボタンが押された

	/// <summary>
	/// Set by PostRequest and cleared in Update when the request finishes; while true, Update
	/// returns before running any step handler.
	/// </summary>
	private bool isConnecting;						// 通信中フラグ
	/// <summary>
	/// Raw JSON of the last successful response; every GetJSON* method deserializes from this one
	/// string, so it must be read before the next request replaces it.
	/// </summary>
	private string lblResult;						// 通信結果

	// エリア選択共通
	[SerializeField]
	private JurisdictionAreaSel winJurisdictionAreaSel;	// 地方エリア選択ウィンドウ制御クラス
	[SerializeField]
	private PrefecturesAreaSel winPrefecturesAreaSel;	// 都道府県エリア選択ウィンドウ制御クラス
	[SerializeField]
	private HexAreaSel winHexAreaSel;				// 出撃エリア選択ウィンドウ制御クラス
	[SerializeField]
	private ExpeditionAreaSel winExpeditionAreaSel;	// 派遣エリア選択ウィンドウ制御クラス
	public GameObject popupBGPrefab;				// 他オブジェクトロック背景

	/// <summary>
	/// 0 = not started, 1 = regional area, 2 = prefecture, 3 = sortie hex map, 4 = dispatch area; 5
	/// and 6 are passed only to SwitchView, for unit select and home.
	/// </summary>
	private int asmode;								// エリア選択の状態
	/// <summary>
	/// Holds 10–13 in mode 1, 20–22 in mode 2, 30–35 in mode 3 and 40–43 in mode 4.
	/// </summary>
	private int asstep;								// エリア選択のステップ
	/// <summary>
	/// Step handlers test it only for 0 (nothing chosen) or 1 (decided), and reset it to 0 after
	/// acting on a decision.
	/// </summary>
	public int asstat;								// ステップ毎のステート

	/// <summary>
	/// Instantiated once in Start as a persistent object that outlives scene loads; SwitchView(5)
	/// writes the mode, step and event flag into it.
	/// </summary>
	public GameObject backupTransitionPrefab;		// 画面遷移時に値引継ぎ

	/// <summary>
	/// While true, Update runs only DoBackupLoad, one bkstep per frame, until the saved mode is
	/// restored.
	/// </summary>
	private bool isBackupFirst;						// 遷移時のバックアップが動いているか
	/// <summary>
	/// 0 reads the saved mode, 1 posts the permission request and copies IDs, 2 parses the
	/// response, 3 clears the backup and shows the view.
	/// </summary>
	private int bkstep;								// バックアップロード処理のステップ

	/// <summary>
	/// Also read by PostRequest as the aid of the dispatch list request.
	/// </summary>
	public int selJrsAreaID;						// 選択した地方エリアのID
	public int selPrefectureID;						// 選択した都道府県のID
	/// <summary>
	/// Passed negated to the regional window's CreateScrollView; DoBackView sets it when returning
	/// from dispatch mode 4.
	/// </summary>
	private bool isSelectExpeditionTab;				// 派遣エリア選択タブで進行エリアのタブが選択されているフラグ

	/// <summary>
	/// Chooses between the event map request and the normal grid request in step 30, and selects
	/// the event voice line in step 31.
	/// </summary>
	private bool isSelectEventArea;					// イベント状態のフラグ

	// 派遣選択完了ポップ
	public GameObject popupExpeditionDonePrefab;
	/// <summary>
	/// Times the prefecture zoom effect: step 20 sets it to TIME_SEL_PRF_EFF and step 21 waits for
	/// IsEnd.
	/// </summary>
	public TimeTrigger stepTimer;
	/// <summary>
	/// While non-null, Update blocks all mode handlers until asstat becomes non-zero, then closes
	/// the popup.
	/// </summary>
	private GameObject popupObj;
	private GameObject popupBGObj;

	private TutorialBase tutorialPanel;
	private bool isTutorial;
	private TutorialResManager tutoResManager;
	private TutorialBase bossTutorialPanel;
	/// <summary>
	/// Starts at GetData (the enum default) and is reset to GetData whenever a tutorial preload
	/// finishes or is started.
	/// </summary>
	private ResourceLoadStep resourceLoadStep;

	public Jurisdiction jrsData = new Jurisdiction();			// 地方エリアデータ
	public HexMapGrid hexData = new HexMapGrid();				// 出撃エリアデータ
	public Dispatch dispatchData = new Dispatch();			// 派遣エリアデータ
	public EventHexMap eventHexMapData = new EventHexMap();		// イベントエリアデータ

	/// <summary>
	/// Phases of UpdateResourceLoadingPhase_Tutorial, with one phase advanced per call.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End
	}

	/// <summary>
	/// -1 means no hex cell chosen yet; a backup restore or an earlier choice sets it so step 31
	/// can preselect the cell.
	/// </summary>
	private int selMapID = -1;				// 選択したセルのID
	private int selExpdAreaID = -1;			// 選択した派遣地域のID

	// Sounds
	[SerializeField]
	private AudioClip[] seList = new AudioClip[1];
	/// <summary>
	/// Index 0 plays on entering regional selection, 1 on prefectures and 2 on the hex map; index 3
	/// is used for event areas only when the inspector array has more than three entries.
	/// </summary>
	[SerializeField]
	private AudioClip[] voiceList = new AudioClip[3];

	/// <summary>
	/// エリア選択のステップ
	/// </summary>
	public int ASstep
	{
		get { return this.asstep; }
	}

	/// <summary>
	/// イベントエリアを選択しているか
	/// </summary>
	public bool IsSelectEventArea
	{
		get { return this.isSelectEventArea; }
	}

	/// <summary>
	/// チュートリアル用リソース管理
	/// </summary>
	public TutorialResManager _TutoResManager
	{
		// Fetched lazily on first use and cached, so callers can use it before Start has run.
		get {
			if (this.tutoResManager == null) {
				this.tutoResManager = GetComponent<TutorialResManager>();
			}
			return this.tutoResManager;
		}
	}

	/// <summary>
	/// 開始呼び出し関数
	/// </summary>
	private void Start()
	{
		// BGM
		this.soundManager.PlayBGM(GenAudioRes.BGMClips.Sally);

		// 初期化
		this.netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		this.isConnecting = false;
		this.mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;

		// 変数の初期化
		this.asmode = 0;
		this.asstep = 0;
		this.asstat = 0;

		// Trigger
		this.stepTimer = new TimeTrigger ();

		// バックアップロード用オブジェクトの呼び出し
		GameObject bkobj = GameObject.Find("BackupTransition");
		// Creates the transition object only on the first entry; on return from another scene the
		// existing one keeps its saved mode.
		if (bkobj == null) {
			bkobj = Instantiate (backupTransitionPrefab);
			bkobj.name = "BackupTransition";
			bkobj.transform.GetComponent<BackupTransition> ().backupMode = 0;

			// 画面が遷移しても削除しない
			DontDestroyOnLoad (bkobj);
		}

		// 出撃時の引き渡し用オブジェクトの呼び出し
		GameObject asdataobj = GameObject.Find ("AreaSelectData");
		// An existing AreaSelectData means the player came back from the unit-select scene, so the
		// common UI and monitor animations are frozen instead of replaying.
		if (asdataobj == null) {
			// バックアップがなければ新規作成
			asdataobj = new GameObject ("AreaSelectData");
			asdataobj.AddComponent<AreaSelectData> ();
		} else {
			// 共通UIをロックする
			GameObject cmui = GameObject.Find("CommonUI");
			if (cmui != null) {
				cmui.GetComponent<Animator> ().enabled = false;
			}

			// モニタをロックする
			GameObject minitor = GameObject.Find("Monitor");
			// Only the direct children of the monitor's first child are searched for frameFade.
			if (minitor != null) {
				minitor.GetComponent<Animator> ().enabled = false;

				Transform childobj = minitor.transform.GetChild (0);
				for (int ii = 0; ii < childobj.transform.childCount; ii++) {
					Transform cchildobj = childobj.transform.GetChild (ii);
					if (cchildobj.name.Equals ("frameFade")) {
						cchildobj.GetComponent<Animation> ().enabled = false;
						cchildobj.GetComponent<SpriteRenderer> ().enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// 更新呼び出し関数
	/// </summary>
	private void Update()
	{
		// A finished request is handled once here, before any state logic, so that the step after
		// a PostRequest sees either lblResult filled or the view already redirected.
		if (this.netManager.WWWState == WWWDef.WWWState.Finish)
		{
			// On failure InitParams resets the manager, so this branch does not run again on the
			// next frame.
			if (this.netManager.Result != WWWDef.Result.Success) 
			{
				// 通信失敗時、通信ライブラリの停止フラグをfalseに
				this.netManager.InitParams ();
				isConnecting = false;

				// インタラクトロック解除
				SetIsLockClickableObj(false);

				HideLoadCircle ();

				GameObject bkobj = GameObject.Find("BackupTransition");
				// In the combat start tutorial, or when a backup exists (that is, after returning
				// from unit select), a failure goes straight home; otherwise DoBackView steps back
				// one level from the current asmode.
				if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
					if (bkobj != null) {
						Destroy (bkobj);
					}
					asmode = 6;
					SwitchView(asmode);
				} else {
					if(bkobj != null) {
						Destroy (bkobj);
						asmode = 6;
						SwitchView(asmode);
					} else {
						// ホーム画面遷移
						DoBackView();
					}
				}
				return;
			}
			// 通信結果を保存
			this.lblResult = this.netManager.GetReponsJSON();
			// Clearing the flag lets the waiting step run on this same frame, because the
			// isConnecting check comes after this block.
			isConnecting = false;

			// インタラクトロック解除
			SetIsLockClickableObj(false);

			HideLoadCircle ();
		}

		if (isConnecting) {
			return;
		}
			

		// Expedition tutorial dialogue, started by step 12; it takes over Update until the fifth
		// line (TextIndex 4) is clicked, then unlocks the buttons after a 0.5 s delay.
		if (isTutorial) {
			tutorialPanel.UpdateMessage();

			if (tutorialPanel.ClickAction()) {
				if (tutorialPanel.TextIndex == 4) {
					tutorialPanel.Hide(true);

					isTutorial = false;
					Invoke("TutorialAfterBtnUnlock", 0.5f);
				} else {
					tutorialPanel.ShowNext();
				}
			}
			return;
		}

		// 地方エリア選択表示
		if (this.asmode == 0)
		{
			// First frame only: asmode goes from 0 to 1, so this block never runs twice.
			this.mainFunction.HideMaterialInfo();
			// 地方エリア選択開始
			this.asmode = 1;
			// 地方エリア選択ウィンドウのアニメーション開始
			this.asstep = AS_POPUP_BTN_OK;
			this.isSelectExpeditionTab = false;

			// バックアップを見て画面遷移を行う
			GameObject bkobj = GameObject.Find("BackupTransition");
			// A non-zero backupMode means returning from unit select; DoBackupLoad then replaces
			// asmode with the saved mode.
			if (bkobj != null && bkobj.GetComponent<BackupTransition> ().backupMode != 0) {
				this.isBackupFirst = true;
				this.bkstep = 0;
			} else {
				if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
					// In the combat start tutorial the back button is marked used and disabled, so
					// the player cannot leave area selection.
					GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().IsUsed = true;
					GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().IsEnable = false;
					GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().enabled = false;
				}
				SwitchView(this.asmode);
			}
			return;
		}

		// バックアップロード時は処理を遮断
		if (this.isBackupFirst) {
			// Runs before the popup and mode checks, so nothing else advances until bkstep 3 calls
			// SwitchView.
			DoBackupLoad ();
			return;
		}

		// 画面遷移はポップアップ表示中は行わない
		if (this.popupObj != null) {
			// Closing happens only after a choice is reported through asstat; DeletePopup destroys
			// the popup after 0.5 s, so handlers stay blocked until then.
			if (this.asstat != AreaSelectView.AREA_SELECT_STAT_NONE) {
				// 選択されたらポップアップを閉じる
				DeletePopup ();
			}
			return;
		}

		// 地方エリアを選択するモード
		if (this.asmode == 1)
		{
			DoJurisdictionAreaSelect();
			return;
		}

		// 都道府県を選択するモード
		if (this.asmode == 2)
		{
			DoPrefecturesAreaSelect();
			return;
		}

		// 指定した地方、都道府県の出撃エリアを選択するモード
		if (this.asmode == 3)
		{
			DoHexAreaSelect();
			return;
		}

		// 指定した地方の派遣エリアを選択するモード
		if (this.asmode == 4)
		{
			DoExpedictionAreaSelect();
			return;
		}
	}

	/// <summary>
	/// バックアップロード処理
	/// </summary>
	private void DoBackupLoad()
	{
		// バックアップ情報の取得
		GameObject bkobj = GameObject.Find("BackupTransition");
		if (bkobj == null) {
			return;
		}

		// Each case runs on its own frame; case 2 runs only after the request from case 1 has
		// finished, because Update returns while isConnecting is set.
		switch (bkstep) {
		case 0:
			this.asmode = bkobj.GetComponent<BackupTransition> ().backupMode;
			this.bkstep = 1;
			break;
		case 1:
			// 引き渡し用オブジェクトがあれば取得
			GameObject asdataobj = GameObject.Find ("AreaSelectData");

			// Returning to the hex map sets step 30, so the grid data is requested again after the
			// view opens.
			if (this.asmode == 3) {
				// 一旦通信を挟んで、出撃をしていいかチェック
				this.PostRequest (WWWDef.APIType.SortieAllowList);
				this.asstep = 30;
				// 出撃エリアへ戻る際はイベントかどうかを取得
				this.isSelectEventArea = bkobj.GetComponent<BackupTransition> ().backupIsSelEvent;

				// 引き渡し用オブジェクトがあれば引き継ぎ
				if (asdataobj != null) {
					this.selJrsAreaID = AreaSelectData.Instance.selJrsAreaID;
					this.selPrefectureID = AreaSelectData.Instance.selPrefectureID;

					this.selMapID = AreaSelectData.Instance.selMapID;
				}
			}

			// A saved step of 40 shows the dispatch-complete popup first; any other saved step
			// goes straight to reloading the dispatch list at 41.
			if (this.asmode == 4) {
				// 一旦通信を挟んで、出撃をしていいかチェック
				this.PostRequest (WWWDef.APIType.SortieAllowList);

				int backSt = bkobj.GetComponent<BackupTransition> ().backupStep;
				if (backSt == 40) {
					this.asstep = 40;
				} else {
					this.asstep = 41;
				}
				// 引き渡し用オブジェクトがあれば引き継ぎ
				if (asdataobj != null) {
					this.selJrsAreaID = AreaSelectData.Instance.selJrsAreaID;
					this.selExpdAreaID = AreaSelectData.Instance.selExpdAreaID;
				}
			}

			this.bkstep = 2;
			break;
		case 2:
			// The permission response is parsed as regional area data, so jrsData is filled for
			// DoBackView to use later.
			if (this.asmode == 3) {
				GetJSONAreaData ();
			}

			if (this.asmode == 4) {
				GetJSONAreaData ();
			}

			this.bkstep = 3;
			break;
		case 3:
			// Clearing backupMode stops a later first frame of this view from restoring again; the
			// object itself stays for the next transition.
			bkobj.GetComponent<BackupTransition> ().backupMode = 0;
			this.isBackupFirst = false;
			SwitchView (this.asmode);
			break;
		}
	}

	/// <summary>
	/// 地方エリア選択の処理を行う
	/// </summary>
	private void DoJurisdictionAreaSelect()
	{
		// Each step runs once per frame, and the request posted in step 10 is parsed in step 11
		// once it completes.
		switch (this.asstep) {
		case AS_POPUP_BTN_OK:
			this.PostRequest (WWWDef.APIType.SortieAllowList);
			this.asstep = 11;
			GameObject tabBtnObj = GameObject.Find("tabArea");
			if (tabBtnObj != null) {
				// The animator speed is set to zero, which freezes the tab animation while the
				// request is running.
				tabBtnObj.transform.GetComponent<Animator> ().speed = 0.0f;
			}
			break;
		case 11:
			// Defaults to waiting at 13; a tutorial flag in the response redirects to 12 so assets
			// load before the dialogue.
			this.asstep = 13;
			this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			GetJSONAreaData ();
			winJurisdictionAreaSel.CreateMapOverall ();
			winJurisdictionAreaSel.CreateScrollView (!this.isSelectExpeditionTab);

			// When tuto is 1 the canvas, menu and all navigation buttons are locked until
			// TutorialAfterBtnUnlock runs.
			if (this.jrsData.tuto == 1) {
				SetCanvasLock (true);
				SetTutorialBtnLock (true);
				this.asstep = 12;
			} else {
				this.soundManager.StopVoice();
				this.soundManager.PlayVoice(this.voiceList[0]);
				MainFunction.Instance.LockMenuBtn(false);
			}
			break;
		case 12:
			// Returns false until the preload has gone through all three phases, so this step
			// repeats over several frames.
			if (!UpdateResourceLoadingPhase_Tutorial ()) {
				break;
			}
			SetTutorialPanel ();
			isTutorial = true;
			this.asstep = 13;
			break;
			// どちらかが選択されるまで待機
		case 13:
			// どちらかが選ばれたか
			if (this.asstat == 1) {
				// 出撃か派遣かでステップを分岐
				if (winJurisdictionAreaSel.IsSally) {
					// 通常出撃処理
					this.isSelectEventArea = false;

					// 選んだ地方エリアのIDを取得
					int selJrsIdx = -1;
					// Finds the array index of the chosen region by matching selJrsAreaID against
					// each area id; the code expects a match.
					for (int ii = 0; ii < this.jrsData.area.Length; ii++) {
						if (this.selJrsAreaID == this.jrsData.area [ii].id) {
							selJrsIdx = ii;
							break;
						}
					}

					// More than one prefecture opens prefecture selection; with exactly one,
					// pref[0] is used and the flow jumps straight to the hex map, also carrying
					// over the region's event flag.
					if (this.jrsData.area [selJrsIdx].pref.Length > 1) {
						// 都道府県が1つ以上あったら都道府県エリア選択を行う
						this.asmode = 2;
						this.asstep = 20;
						this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
						SwitchView (this.asmode);
						this.winPrefecturesAreaSel.CreateMapMagnificationEff (this.selJrsAreaID);
					} else {
						// 都道府県が1つだったら、指定地方の出撃エリア選択を行う
						this.selPrefectureID = this.jrsData.area [selJrsIdx].pref [0].id;
						// Sets step 30 so that DoHexAreaSelect starts by requesting map data for
						// selPrefectureID.
						this.asmode = 3;
						this.asstep = 30;
						this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;

						// 地方に大型イベントマップがあるかどうか
						if (this.jrsData.area [selJrsIdx].is_ev == 1) {
							// イベント検索を行うためのフラグを立てる
							this.isSelectEventArea = true;
						} else {
							this.isSelectEventArea = false;
						}

						SwitchView (this.asmode);
					}
				} else {
					// 派遣エリア選択処理
					this.asmode = 4;
					// Starts at 41 with no preselected area, which skips the completion popup of
					// step 40.
					this.asstep = 41;
					this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
					this.selExpdAreaID = -1;
					SwitchView (this.asmode);
				}
			}
			break;
		}
	}

	/// <summary>
	/// 都道府県の選択を行う
	/// </summary>
	private void DoPrefecturesAreaSelect()
	{
		switch (this.asstep) {
		case 20:
			// Step 20 builds the region group and starts a 1.0 s timer; step 21 opens the list
			// only after the timer ends, and step 22 waits for a choice.
			this.asstep = 21;
			this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			this.winPrefecturesAreaSel.CreateJrsAreaGroup(this.selJrsAreaID);
			stepTimer.Set (TIME_SEL_PRF_EFF);
			this.soundManager.StopVoice();
			this.soundManager.PlaySE(this.seList[0]);
			break;
		case 21:
			if (stepTimer.IsEnd()) {
				this.asstep = 22;
				this.winPrefecturesAreaSel.CreateScrollView ();
				this.soundManager.PlayVoice(this.voiceList[1]);
			}
			break;
		case 22:
			// どちらかが選ばれるまで待機
			if (this.asstat != AreaSelectView.AREA_SELECT_STAT_NONE) {
				// 決定されたら出撃エリア選択へ
				if (this.asstat == 1) {
					// 通常出撃処理
					this.asmode = 3;
					this.asstep = 30;
					this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
					SwitchView (this.asmode);
				}
			}
			break;
		}
	}

	/// <summary>
	/// 出撃エリアの選択を行う
	/// </summary>
	private void DoHexAreaSelect()
	{
		switch (this.asstep) {
		// Event areas need two requests in sequence: the event map (step 32) and then the normal
		// grid (step 31), each parsed on the step after it was posted.
		case 30:
			// 地方大型イベントマップがあるかどうかで通信を分ける

			if (this.IsSelectEventArea) {
				// 地方大型イベントマップ通信に
				this.PostRequest (WWWDef.APIType.EventSortieMap);
				this.asstep = 32;
			} else {
				// 通常通信に
				this.PostRequest (WWWDef.APIType.SortieAreaGlidList);
				this.asstep = 31;
			}
			break;
		// lblResult still holds the event map response here, so it must be parsed before the next
		// PostRequest replaces it.
		case 32:
			// イベントマップのJSONデータ取得
			this.GetJSONEventHexMapData ();

			// 通常通信処理へ
			this.PostRequest (WWWDef.APIType.SortieAreaGlidList);
			this.asstep = 31;
			break;
		case 31:
			// lblResult holds the SortieAreaGlidList response for selPrefectureID.
			this.GetJSONHexMapData();
			this.asstep = 33;
			this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			// The chip to preselect is chosen in this order: the previously chosen cell, then the
			// first-launch tutorial sortie id, then none.
			if (this.selMapID != -1) {
				winHexAreaSel.SelectedMapChipID = this.selMapID;
			} else if (appData.sortieStartData != null) { // 初回起動チュートリアル
				winHexAreaSel.SelectedMapChipID = appData.sortieStartData.sortieid;
			}
			winHexAreaSel.CreateHexMap(this.selPrefectureID);

			// イベントエリアならイベントマップ選択の音声再生
			this.soundManager.StopVoice();
			if (this.IsSelectEventArea && this.voiceList.Length > 3) {
				this.soundManager.PlayVoice(this.voiceList[3]);
			} else {
				this.soundManager.PlayVoice(this.voiceList[2]);
			}
			break;
		case 33:
			// どちらかが選ばれるまで待機
			if (this.asstat != AreaSelectView.AREA_SELECT_STAT_NONE) {
				// 決定されたら次の画面へ
				if (this.asstat == 1) {
					// 選んだセルのセルIDを格納
					this.selMapID = winHexAreaSel.SelectedMapChipID;
					// Boss tutorial runs only when both the response tuto flag is 1 and the boss
					// gauge check passes; otherwise the flow goes straight to unit select.
					if (this.hexData.tuto == 1 && this.winHexAreaSel.CheckDispBossGauge (true)) {
						this.resourceLoadStep = ResourceLoadStep.GetData;
						this.asstep = 34;
					} else {
						SwitchView (5);
						this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
					}
				}
			}
			break;
		case 34:
			// Preload phases advance one per frame; the panel is created only on the frame that
			// reports completion.
			if (UpdateResourceLoadingPhase_Tutorial() == false)
			{
				return;
			}
			SetBossTutorialPanel ();
			this.asstep = 35;
			break;
		case 35:
			bossTutorialPanel.UpdateMessage();

			// Each click advances one line; the arrow is shown at line index 2 and hidden at 3,
			// and the last line leaves for unit select.
			if (bossTutorialPanel.ClickAction()) {
				if (bossTutorialPanel.IsLastLine ()) {
					bossTutorialPanel.Hide (true);
					SwitchView (5);
					this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
				} else {
					bossTutorialPanel.ShowNext ();
					if (bossTutorialPanel.TextIndex == 2) {
						bossTutorialPanel.transform.FindChild ("FocusArrow").gameObject.SetActive(true);
					}
					if (bossTutorialPanel.TextIndex == 3) {
						bossTutorialPanel.transform.FindChild ("FocusArrow").gameObject.SetActive(false);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// 派遣エリアの選択を行う
	/// </summary>
	private void DoExpedictionAreaSelect()
	{
		switch (this.asstep) {
		// Shown after returning from a completed dispatch; Update then waits on the popup until
		// asstat changes, and only after that does step 41 run.
		case 40:
			this.selExpdAreaID = -1;
			// 派遣完了ポップアップ表示
			CreatePopupExpedictionDone();
			this.asstep = 41;
			this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			break;
		case 41:
			// HTTP通信
			this.PostRequest(WWWDef.APIType.DispatchList);
			// Posts DispatchList with aid = selJrsAreaID; step 42 parses it.
			this.asstep = 42;
			break;
		// Releases the canvas lock left by the completion popup, then rebuilds the list from fresh
		// data.
		case 42:
			// ポップアップのタッチ防止を解除
			SetCanvasLock(false);

			// JSONデータの取得
			this.asstep = 43;
			this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			GetJSONDispatchData();
			// 派遣エリア情報一覧の作成
			this.winExpeditionAreaSel.DeleteScrollView();
			this.winExpeditionAreaSel.CreateScrollView();
			// 派遣エリア情報表示の作成
			this.winExpeditionAreaSel.CreateExpeditionInfoObj(this.selJrsAreaID);
			// 派遣中の派遣地域を選択した状態にする
			if (this.selExpdAreaID != -1)
			{
				// Re-highlights the dispatch area kept from the backup, or from the last choice.
				this.winExpeditionAreaSel.SelectExpeditionNode(this.selExpdAreaID);
			
			}
			break;
		case 43:
			// どちらかが選ばれるまで待機
			if (this.asstat != AreaSelectView.AREA_SELECT_STAT_NONE)
			{
				// 決定されたら次の画面へ
				if (this.asstat == 1)
				{
					// 派遣処理
					this.selExpdAreaID = this.winExpeditionAreaSel.SelectedExpeditionID;
					// The chosen dispatch ID is stored before SwitchView(5), which writes it into
					// AreaSelectData.
					SwitchView(5);
					// 派遣情報のボタンが選択された時のシーン切り替え演出
					this.winExpeditionAreaSel.RenewExpeditionInfoMoveScene();
					this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
				}
			}
			break;
		}
	}

	/// <summary>
	/// 派遣完了ポップアップを生成
	/// </summary>
	private void CreatePopupExpedictionDone()
	{
		// The popup and its blocking background are created only when Canvas_Popup exists, but the
		// canvas and back-button locks are applied in either case.
		GameObject popupParentObj = GameObject.Find ("Canvas_Popup");
		if (popupParentObj != null) {
			SetPopupBG (true);
			this.popupObj = Instantiate (this.popupExpeditionDonePrefab);
			this.popupObj.transform.SetParent (popupParentObj.transform);
			UAEventSender.SendViewCallEvent ("ASPopupExpeditionDone");
			this.popupObj.transform.localScale = Vector3.one;
			this.popupObj.transform.localPosition = new Vector3 (this.popupObj.transform.localPosition.x, this.popupObj.transform.localPosition.y, 0.0f);
		}

		// ポップアップ表示中は前の画面をタッチ防止状態に
		SetCanvasLock (true);

		// 戻るボタン押せないように
		GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().IsUsed = true;
		GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().enabled = false;
	}

	/// <summary>
	/// ポップアップを削除
	/// </summary>
	private void DeletePopup()
	{
		// 背景を非表示に
		SetPopupBG (false);
		// ウインドウをアウトアニメーションで非表示に
		if (this.popupObj != null) {
			// The out animation has 0.5 s to play before the object is destroyed.
			this.popupObj.transform.GetComponent<Animator>().Play("ASPopup@Out");
			Destroy (this.popupObj, 0.5f);
		}

		// ポップアップ消えたら前の画面触れるように
		SetCanvasLock (false);

		// 戻るボタン押せるように
		GameObject.Find ("CommonUI").transform.FindChild ("backBtn").GetComponent<ASBackBtn> ().IsUsed = false;
		GameObject.Find ("CommonUI").transform.FindChild ("backBtn").GetComponent<ASBackBtn> ().enabled = true;
	}

	/// <summary>
	/// ポップアップを背景を制御
	/// </summary>
	/// <param name="isDisp">If set to <c>true</c> is disp.</param>
	private void SetPopupBG(bool isDisp)
	{
		GameObject popupParentObj = GameObject.Find ("Canvas_Popup");
		if (popupParentObj != null) {
			// Each call with true instantiates a new background; the false branch fades out and
			// destroys only the last one stored.
			if (isDisp) {
				// 他オブジェクトを操作できないように背景を生成
				this.popupBGObj = Instantiate (this.popupBGPrefab);
				this.popupBGObj.transform.SetParent (popupParentObj.transform);
			} else if(this.popupBGObj != null) {
				this.popupBGObj.transform.GetComponent<Animator> ().Play ("ASPopupBG@FadeOut");
				Destroy (this.popupBGObj, 0.5f);
			}
		}
	}

	/// <summary>
	/// キャンバス操作ロックを制御
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	private void SetCanvasLock(bool isLock)
	{
		GameObject canvasObj = GameObject.Find ("Canvas");
		if (canvasObj != null) {
			// Disabling the GraphicRaycaster stops the main canvas from receiving UI clicks, and
			// the menu buttons are locked with the same flag.
			canvasObj.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = !isLock;
		}
		mainFunction.LockMenuBtn(isLock);
	}

	/// <summary>
	/// Locks or unlocks the back button, the expedition tab and the regional area buttons together
	/// for the expedition tutorial.
	/// </summary>
	private void SetTutorialBtnLock(bool isLock)
	{
		GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().IsUsed = isLock;
		GameObject.Find("CommonUI").transform.FindChild("backBtn").GetComponent<ASBackBtn>().enabled = !isLock;
		GameObject.Find("expeditionTabBtn").GetComponent<ASExpeditionTabBtn>().IsUsed = isLock;
		GameObject.Find("expeditionTabBtn").GetComponent<ASExpeditionTabBtn>().enabled = !isLock;

		winJurisdictionAreaSel.SetUsedJrsAreaBtn(isLock);
	}

	/// <summary>
	/// Called through Invoke by name, 0.5 s after the expedition tutorial closes.
	/// </summary>
	private void TutorialAfterBtnUnlock()
	{
		SetCanvasLock(false);
		SetTutorialBtnLock(false);
	}

	/// <summary>
	/// Takes at least three calls: start preload, wait until finished, then report true once and
	/// reset to GetData so the next tutorial can reuse it.
	/// </summary>
	private bool UpdateResourceLoadingPhase_Tutorial()
	{
		switch (resourceLoadStep)
		{
		case ResourceLoadStep.GetData:
			ShowLoadCircle();

			this._TutoResManager.StartPreloadAssetBundles();

			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			if (this._TutoResManager.IsPreloadFinished())
			{
				resourceLoadStep = ResourceLoadStep.End;
			}
			break;
		case ResourceLoadStep.End:
			// Resetting here means a following call starts a new preload.
			resourceLoadStep = ResourceLoadStep.GetData;

			HideLoadCircle();
			return true;
		}

		return false;
	}

	/// <summary>
	/// インタラクトロック制御
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	private void SetIsLockClickableObj(bool isLock)
	{
		// インタラクト操作をロック
		ClickableObj[] genClickables = FindObjectsOfType<ClickableObj>();
		// Applies the lock to every ClickableObj in the scene, so it is used around each network
		// request and when leaving.
		foreach (ClickableObj clickable in genClickables) {
			clickable.SetLock(isLock);
		}
	}

	/// <summary>
	/// 戻るボタンタッチアップ
	/// </summary>
	public void ClickUpBackBtn()
	{
		// Sets the confirmation flag on the active window for modes 1–3; in mode 4 it does nothing
		// here.
		switch (this.asmode)
		{
		case 1:
			this.winJurisdictionAreaSel.isPushConfBtn = true;
			break;
		case 2:
			this.winPrefecturesAreaSel.isPushConfBtn = true;
			break;
		case 3:
			this.winHexAreaSel.isPushConfBtn = true;
			break;
		}
	}

	/// <summary>
	/// 前の画面に戻る処理
	/// </summary>
	public void DoBackView()
	{
		switch (this.asmode)
		{
		// From the top level the view goes home, and SwitchView(6) also deletes both persistent
		// transition objects.
		case 1:
			// 地方エリア選択の場合はホーム画面へ
			this.asmode = 6;

			// インタラクト操作ロック解除
			SetIsLockClickableObj(false);
			SwitchView(this.asmode);
			break;
		case 2:
		case 4:
			// 都道府県選択から戻る処理
			// 地方エリア選択へ戻る
			this.isSelectExpeditionTab = false;
			// Remembers that the player came from dispatch, so the regional list is rebuilt for
			// the expedition tab.
			if (this.asmode == 4) {
				this.isSelectExpeditionTab = true;
			}
			this.asmode = 1;
			this.asstep = AreaSelectView.AS_POPUP_BTN_OK;
			this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			SwitchView(this.asmode);

			break;
		case 3:
			// 出撃エリア選択から戻る処理
			int selJrsIdx = -1;
			// Uses the same region lookup as step 13 to decide whether the player arrived through
			// prefecture selection.
			for (int ii = 0; ii < this.jrsData.area.Length; ii++)
			{
				if (this.selJrsAreaID == this.jrsData.area[ii].id)
				{
					selJrsIdx = ii;
					break;
				}
			}

			// 都道府県が1つ以上あるかどうか
			if (this.jrsData.area [selJrsIdx].pref.Length > 1)
			{
				// 都道府県選択画面に遷移
				this.asmode = 2;
				this.asstep = 20;
				this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
			}
			else
			{
				// 都道府県がないので地方エリア選択のデータを初期化する
				this.isSelectExpeditionTab = false;
				// A single-prefecture region skipped prefecture selection, so going back returns
				// to regional selection.
				this.asmode = 1;
				this.asstep = AreaSelectView.AS_POPUP_BTN_OK;
				this.asstat = AreaSelectView.AREA_SELECT_STAT_NONE;
				SwitchView(this.asmode);
				return;
			}

			// インタラクト操作ロック解除
			SetIsLockClickableObj(false);
			SwitchView(this.asmode);
			break;
		}
	}

	/// <summary>
	/// キャプチャ用テクスチャを削除
	/// </summary>
	private void DeleteCapturreTexture()
	{
		// Removes the CaptureTex object if one exists, before either scene load in SwitchView.
		GameObject capTex = GameObject.Find ("CaptureTex");
		if (capTex != null) {
			Destroy (capTex);
		}
	}

	/// <summary>
	/// 切り替え先の画面に応じてシーン切り替えを行う
	/// 現在は切り替え時に使用しないウィンドウを制御する処理をここに記述
	/// </summary>
	/// <param name="changeView">Change view.</param>
	private void SwitchView(int changeView)
	{
		// 6 and 5 leave the scene; any other value only opens the matching window and closes the
		// rest.
		if (changeView == 6) {
			DeleteCapturreTexture ();
			sceneLoader.LoadNextScene("HomeView",SceneLoader.SwitchType.FADE);

			// バックアップで保持しているデータを削除
			GameObject bkobj = GameObject.Find("BackupTransition");
			// Deleting both objects makes the next entry start fresh at regional selection,
			// without a restore.
			if (bkobj != null) {
				Destroy (bkobj);
			}
			// AreaSelectDataも削除
			GameObject asdataobj = GameObject.Find ("AreaSelectData");
			if (asdataobj != null) {
				Destroy (asdataobj);
			}
		} else if (changeView == 5) {
			DeleteCapturreTexture ();
			// 共通UIギミックを作動させるためにバックアップ情報を作成
			GameObject bkobj = GameObject.Find ("BackupTransition");
			// The saved mode and step are what DoBackupLoad reads when the player returns; for
			// example, mode 4 with step 40 brings back the completion popup.
			if (bkobj != null) {
				bkobj.GetComponent<BackupTransition> ().backupMode = this.asmode;
				bkobj.GetComponent<BackupTransition> ().backupStep = this.asstep;
				bkobj.GetComponent<BackupTransition> ().backupIsSelEvent = this.isSelectEventArea;
			}

			// 出撃先指定画面用オブジェクトの作成
			if (this.asmode == 3) {
				// Only the hex and dispatch modes hand data to the next scene.
				CreateSelectAreaData ();
			}
			// 派遣先指定画面用オブジェクトの作成
			if (this.asmode == 4) {
				CreateExpeditionAreaData ();
			}
			// Loads SallyUnitSelectView directly with SceneManager rather than through
			// sceneLoader.
			this.sceneLoader.ReleaseCapture ();
			UnityEngine.SceneManagement.SceneManager.LoadScene("SallyUnitSelectView");
		} else {
			// The live icon is shown for mode 1 and hidden for mode 4; modes 2 and 3 leave it as
			// it was.
			SwitchViewNameDisp (changeView);

			// 地方エリア選択の場合
			if (changeView == 1) {
				// リブの生放送ボタン表示
				SetLiveIconVisible(true);
				this.winJurisdictionAreaSel.Open ();
			} else {
				this.winJurisdictionAreaSel.Close ();
			}

			// 都道府県エリア選択の場合
			if (changeView == 2) {
				this.winPrefecturesAreaSel.Open ();
				UAEventSender.SendViewCallEvent ("ASPrefecturesSelect");
			} else {
				this.winPrefecturesAreaSel.Close ();
			}

			// 出撃エリア選択の場合
			if (changeView == 3) {
				this.winHexAreaSel.Open ();
				UAEventSender.SendViewCallEvent ("ASHexAreaSelect");
			} else {
				this.winHexAreaSel.Close ();
			}

			// 派遣エリア選択の場合
			if (changeView == 4) {
				// リブの生放送ボタン非表示
				SetLiveIconVisible(false);
				this.winExpeditionAreaSel.Open ();
				UAEventSender.SendViewCallEvent ("ASExpedition");
			} else {
				this.winExpeditionAreaSel.Close ();
			}
		}
	}

	/// <summary>
	/// 切り替え先の画面に応じてシーン名を切り替える
	/// </summary>
	/// <param name="changeView">Change view.</param>
	private void SwitchViewNameDisp(int changeView)
	{
		GameObject sceneName = GameObject.Find ("sceneName");
		if (sceneName != null) {
			switch (changeView) {
			default:
				sceneName.GetComponent<TextMesh> ().text = "進行地域選択";
				break;
			case 4:
				sceneName.GetComponent<TextMesh> ().text = "派遣地域選択";
				break;
			}
		}

	}

	/// <summary>
	/// 出撃先指定画面用オブジェクトの作成
	/// </summary>
	private void CreateSelectAreaData()
	{
		// データ作成
		AreaSelectData asdata = AreaSelectData.Instance;
		// Copies the current selection into AreaSelectData, which DoBackupLoad reads back after
		// return.
		asdata.selJrsAreaID = this.selJrsAreaID;
		asdata.selPrefectureID = this.selPrefectureID;
		asdata.selMapID = this.selMapID;
		asdata.selMapChipType = this.winHexAreaSel.SelectedMapChipType;

		// Attaches the grid entry whose id equals selMapID; with no match, grid is not assigned
		// here.
		for (int ii = 0; ii < this.hexData.grid.Length; ii++) {
			if (this.selMapID == this.hexData.grid [ii].id) {
				asdata.grid = this.hexData.grid [ii];
				break;
			}
		}
	}

	/// <summary>
	/// 派遣先指定画面用オブジェクトの作成
	/// </summary>
	private void CreateExpeditionAreaData()
	{
		// データ作成
		AreaSelectData asdata = AreaSelectData.Instance;
		asdata.selJrsAreaID = this.selJrsAreaID;
		asdata.selExpdAreaID = this.selExpdAreaID;

		// Looks up the dispatch entry whose did equals selExpdAreaID, the same way the hex grid
		// lookup works.
		for (int ii = 0; ii < this.dispatchData.list_dispatch.Length; ii++) {
			if (this.selExpdAreaID == this.dispatchData.list_dispatch [ii].did) {
				asdata.dispatch = this.dispatchData.list_dispatch [ii];
				break;
			}
		}
	}

	/// <summary>
	/// リブの生放送ボタンの表示を切り替える
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	private void SetLiveIconVisible(bool isVisible)
	{
		// Only the SpriteRenderer is toggled, so the object stays active while hidden.
		GameObject liveIcon = GameObject.Find ("liveIcon");
		if (liveIcon != null) {
			liveIcon.GetComponent<SpriteRenderer> ().enabled = isVisible;
		}
	}

	/// <summary>
	/// Loads the expedition tutorial prefab from Resources and places it at the origin of the
	/// global UI canvas root.
	/// </summary>
	private void SetTutorialPanel()
	{
		this.tutorialPanel = Instantiate (Resources.Load<TutorialBase>("Prefabs/Tutorial/ExpeditionTutorial"));
		this.tutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		this.tutorialPanel.transform.localScale = Vector3.one;
		this.tutorialPanel.transform.localPosition = Vector3.zero;
		this.tutorialPanel.ShowAndInit(TutorialDef.Section.Expedition, _TutoResManager.GetOperatorSprite());
	}

	/// <summary>
	/// Starts the boss tutorial from step 34 when the parsed hex map data has tuto set to 1; it
	/// does not check the boss gauge.
	/// </summary>
	public bool CheckStartBossTutorial()
	{
		if (this.hexData.tuto == 1) {
			this.resourceLoadStep = ResourceLoadStep.GetData;
			this.asstep = 34;

			return true;
		}
		return false;
	}

	/// <summary>
	/// Same setup as SetTutorialPanel, using the boss tutorial prefab and section.
	/// </summary>
	private void SetBossTutorialPanel()
	{
		this.bossTutorialPanel = Instantiate (Resources.Load<TutorialBase>("Prefabs/Tutorial/BossTutorial"));
		this.bossTutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		this.bossTutorialPanel.transform.localScale = Vector3.one;
		this.bossTutorialPanel.transform.localPosition = Vector3.zero;
		this.bossTutorialPanel.ShowAndInit(TutorialDef.Section.Boss,_TutoResManager.GetOperatorSprite());
	}

	/// <summary>
	/// ローディングサークルを出す
	/// </summary>
	public void ShowLoadCircle()
	{
		// Shows the panel with a zero argument; HideLoadCircle is called when a request finishes
		// or a preload ends.
		this.loadPanel.ShowUp(0f);
	}

	/// <summary>
	/// ローディングサークルを消す
	/// </summary>
	public void HideLoadCircle()
	{
		this.loadPanel.Hide(0f);
	}

	/// <summary>
	/// 通信関数
	/// </summary>
	/// <param name="type">Type.</param>
	public void PostRequest(WWWDef.APIType type)
	{
		// インタラクト操作ロック
		SetIsLockClickableObj(true);

		ShowLoadCircle ();

		// Grid list and EquipListCW requests send the current prefecture ID, dispatch list
		// requests send the region ID, and every other type is posted with a null body.
		switch (type) {
		case WWWDef.APIType.SortieAreaGlidList:
		case WWWDef.APIType.EquipListCW:
			ASSortieAreaGlidList param = new ASSortieAreaGlidList();
			param.prefid = this.selPrefectureID;
			this.netManager.PostRequest<ASSortieAreaGlidList> (type, param);
			break;
		case WWWDef.APIType.DispatchList:
			ASDispatchList paramE = new ASDispatchList();
			paramE.aid = this.selJrsAreaID;
			this.netManager.PostRequest<ASDispatchList> (type, paramE);
			break;
		default:
			this.netManager.PostRequest (type, null);
			break;
		}
		// Set last, so Update skips all step logic from the next frame until this request
		// finishes.
		this.isConnecting = true;
	}

	/// <summary>
	/// 通信で取得した地方エリアのJSONデータを取得する
	/// </summary>
	public void GetJSONAreaData()
	{
		// 一旦削除しておく
		this.jrsData = new Jurisdiction();
		// JSON文字列から、構造体へ
		this.jrsData = JsonUtil.Deserialize<Jurisdiction>(this.lblResult);

		// 都道府県データの格納場所のidxでソートを行う
		int ii, jj;

		// 都道府県の順番をidxに従って入れ替える
		Pref sortPref = new Pref ();
		// Exchange sort of each region's prefectures, ascending by idx and in place; for example
		// idx [3,1,2] swaps to [1,3,2] and then [1,2,3].
		for (ii = 0; ii < this.jrsData.area.Length; ii++) {
			for (jj = 0; jj < this.jrsData.area [ii].pref.Length - 1; jj++) {
				for (int kk = jj + 1; kk < this.jrsData.area [ii].pref.Length; kk++) {
					if (this.jrsData.area [ii].pref [jj].idx > this.jrsData.area [ii].pref [kk].idx) {
						sortPref = this.jrsData.area [ii].pref [jj];
						this.jrsData.area [ii].pref [jj] = this.jrsData.area [ii].pref [kk];
						this.jrsData.area [ii].pref [kk] = sortPref;
					}
				}
			}
		}
	}

	/// <summary>
	/// 通信で取得した出撃エリアのJSONデータを取得する
	/// </summary>
	public void GetJSONHexMapData()
	{
		// 一旦削除しておく
		this.hexData = new HexMapGrid();
		// JSON文字列から、構造体へ
		this.hexData = JsonUtil.Deserialize<HexMapGrid>(this.lblResult);
	}

	/// <summary>
	/// 通信で取得した派遣エリアのJSONデータを取得する
	/// </summary>
	public void GetJSONDispatchData()
	{
		// 一旦削除しておく
		this.dispatchData = new Dispatch();
		// JSON文字列から、構造体へ
		this.dispatchData = JsonUtil.Deserialize<Dispatch>(this.lblResult);

		// 派遣エリアデータの格納場所のidxでソートを行う
		int ii, jj;

		// 派遣エリアの順番をidxに従って入れ替える
		List_Dispatch sortDispatch = new List_Dispatch ();
		// Same exchange sort over the dispatch list, ascending by idx, so the order shown follows
		// idx and not the response order.
		for (ii = 0; ii < this.dispatchData.list_dispatch.Length - 1; ii++) {
			for (jj = ii + 1; jj < this.dispatchData.list_dispatch.Length; jj++) {
				if (this.dispatchData.list_dispatch[ii].idx > this.dispatchData.list_dispatch[jj].idx) {
					sortDispatch = this.dispatchData.list_dispatch [ii];
					this.dispatchData.list_dispatch [ii] = this.dispatchData.list_dispatch [jj];
					this.dispatchData.list_dispatch [jj] = sortDispatch;
				}
			}
		}

	}

	/// <summary>
	/// 通信で取得したイベント出撃エリアのJSONデータを取得する
	/// </summary>
	public void GetJSONEventHexMapData()
	{
		// 一旦削除しておく
		this.eventHexMapData = new EventHexMap();
		// JSON文字列から、構造体へ
		this.eventHexMapData = JsonUtil.Deserialize<EventHexMap>(this.lblResult);
	}
}
