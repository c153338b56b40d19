/*
 * Shows the player's abilities split into tabs, with level-up, acquired-list, help and reset
 * actions. Start posts an ability-list request, and Update polls netManager each frame. When a
 * request finishes, Update dispatches on the stored api value to the matching handler, which sets
 * isLoadPhase so the row table is built over the next frames. Until the table is built, Update
 * skips the button listeners. Each child popup is created under this popup's parent, kept in
 * currentPopup, and sets isLockScreen, which freezes Update. The child then calls back one of the
 * Notify methods, which destroys it and either unlocks the screen or re-requests the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.SRPG.GUI;
using Quarotor.Common.GUI;
using System.Linq;
using UnityEngine.UI;

public class PlayerAbilityPopup : BasePopup
{
	#region 定数
	const string AbilityDataRowPrefabPath = "Prefabs/UnitOrganizationView/Organization/PvP/AbilityDataRow";
	const string PopupAbilityLvUpConfirmPrefabPath = "Prefabs/UnitOrganizationView/Organization/PvP/AbilityLvUpConfirmPopup";
	const string PopupAbilityLvUpResultPrefabPath = "Prefabs/UnitOrganizationView/Organization/PvP/AbilityLvUpResultPopup";
	const string PopupAbilityAcquiredListPrefabPath = "Prefabs/UnitOrganizationView/Organization/PvP/AbilityAcquiredListPopup";
	const string PopupAbilityHelpBannerPrefabPath = "Prefabs/UnitOrganizationView/Organization/PvP/AbilityHelpBannerPopup";
	const string SpriteTabOnPath = "Images/UnitOrganizationView/PvP/SkillTree/tab_on";
	const string SpriteTabOffPath = "Images/UnitOrganizationView/PvP/SkillTree/tab_off";

	const int MaxOfPagerGuide = 5; //ページリンク5ずつ
	#endregion

	#region 外部参照
	private Organization orgPopup;
	/// <summary>
	/// Found lazily by a fixed scene path and cached; the popup only needs it to ask Organization
	/// to destroy it after the exit animation.
	/// </summary>
	public Organization OrgPopup
	{
		get
		{
			if (orgPopup == null)
				orgPopup = GameObject
                    .Find("UnitOrganizationView/Canvas/Organization(Clone)")
					.GetComponent<Organization>();
			return orgPopup;
		}
	}

	private UnitOrganizationView view;
	/// <summary>
	/// Assumes this popup sits exactly two levels below the UnitOrganizationView object.
	/// </summary>
	public UnitOrganizationView View
	{
		get
		{
			if (view == null)
				view = this.transform.parent.parent.GetComponent<UnitOrganizationView>();
			return view;
		}
	}

	private Sprite sprTabOn;
	private Sprite SpriteTabOn
	{
		get
		{
			if (sprTabOn == null)
				sprTabOn = Resources.Load<Sprite> (SpriteTabOnPath);
			return sprTabOn;
		}
	}

	private Sprite sprTabOff;
	private Sprite SpriteTabOff
	{
		get
		{
			if (sprTabOff == null)
				sprTabOff = Resources.Load<Sprite> (SpriteTabOffPath);
			return sprTabOff;
		}
	}

	#endregion

	#region インナークラス

	/// <summary>
	/// Shape of the ability-list response; tuto equal to 1 starts the tutorial help, and reset is
	/// handed unchanged to the reset confirm popup.
	/// </summary>
	public class JsonResponseSkillList
	{
		public AbilityInfo[] list { get; set; }

		public PointInfo point { get; set; }

		public int tuto { get; set; }

		public AbilityResetInfo reset { get; set; }
	}

	/// <summary>
	/// type is the 1-based tab number: rows are filtered with type == menuIndex + 1.
	/// </summary>
	public class AbilityInfo
	{
		public int type { get; set; }
		public string name { get; set; }
		public int kind { get; set; }
		public int target { get; set; }
		public int lv { get; set; }
		public int max_lv { get; set; }
		public string info { get; set; }
		public int can_lv_up { get; set; }
		public int next_point { get; set; }
		public string next_info { get; set; }
		public int next_id { get; set; }
	}

	public class PointInfo
	{
		public int max { get; set; }

		public int remain { get; set; }
	}

	public class JsonRequestGetSkill
	{
		public int abid { get; set; }
	}

	public class AbilityResetInfo
	{
		public int flg;
		public Mat mat;
		public string lock_date;
		public int recover_pt;
	}

	public enum AbilityType
	{
		Attack,
		Defence,
		Other,
		Count
	}

	/// <summary>
	/// 読み込みフェイズ
	/// </summary>
	enum LoadPhase
	{
		None,
		InitLoad,		//スキルを取得し、
		Loading,		//読ませる
		SetPageInfo		//表示
	}
	/// <summary>
	/// DoLoadPhase cycles InitLoad to SetPageInfo and back, so the table is built on the second
	/// Update of a load phase.
	/// </summary>
	LoadPhase loadPhase = LoadPhase.InitLoad;
	#endregion

	#region 変数
	#region 読み込み情報
	/// <summary>
	/// スキル情報
	/// </summary>
	private JsonResponseSkillList dataRoot;
	private AbilityInfo[] skillList;
	/// <summary>
	/// 所持スキルPOINT
	/// </summary>
	private int ownPoint;
	/// <summary>
	/// Records which request is outstanding so OnRespondedWWW knows whether the finished response
	/// is a list or a reset.
	/// </summary>
	private WWWDef.APIType api;
	/// <summary>
	/// 通信の応答を受け取ったか
	/// </summary>
	bool isRespondedWWW = false;
	#endregion

	/// <summary>
	/// Rows of the current tab, in the same order as the filtered skillList; ListenClickSkillRows
	/// relies on that order to map a clicked row back to its ability.
	/// </summary>
	List<AbilityDataRow> rowList;

	#region inspector指定
	[SerializeField]
	List<UGUIMenuButton> btnTabMenues;
	
	[SerializeField]
	UGUIMenuButton btnAcquiredList;

	[SerializeField]
	UGUIMenuButton btnClose;

	[SerializeField]
	UGUIMenuButton btnHelp;	//ヘルプボタン

	[SerializeField]
	Text txtSkillPoint;

	#endregion

	/// <summary>
	/// 選択中のタブ
	/// </summary>
	int menuIndex = 0;

	/// <summary>
	/// 読込フェイズかどうか
	/// </summary>
	bool isLoadPhase = false;

    /// <summary>
    /// チュートリアルチェック
    /// </summary>
    bool isTutorial = false;

	/// <summary>
	/// 表示中のポップアップ
	/// </summary>
	GameObject currentPopup;


	/// <summary>
	/// 戦術リセットボタン
	/// </summary>
	[SerializeField]
	UGUIMenuButton btnResetAbilities;
	#endregion

	private void Start()
	{
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
		menuIndex = 0;
        loadPanel.ShowUp(0.0f);
		RequestWWWGetSkillList();
	}

	/// <summary>
	/// The order of checks matters: the tutorial and open child popups freeze everything, a pending
	/// request is waited for, and a finished response is handled before the load phase. Only a
	/// fully loaded screen listens for clicks.
	/// </summary>
	private void Update()
	{
        if (isTutorial) return;
		if (isLockScreen)
			return;
		
        WWWDef.WWWState status = netManager.WWWState;
        if (status == WWWDef.WWWState.Connecting) return;

		if (!isRespondedWWW && netManager.WWWState == WWWDef.WWWState.Finish) 
		{
			// A server error takes the same error path as any other non-success result.
			if (netManager.Result != WWWDef.Result.Success && netManager.Result != WWWDef.Result.SurverError) OnRespondedWWWError();

			if (netManager.Result == WWWDef.Result.SurverError) OnRespondedWWWError();

			if (netManager.Result == WWWDef.Result.Success) OnRespondedWWW();

			return;
		}

		if (isLoadPhase) 
		{
			DoLoadPhase();

			return;
		}

		ListenClickHelpBanner ();

		ListenClickAcquiredList();

		ListenClickTabMenues();

		ListenClickSkillRows();

		ListenClickClose();

		ListenClickResetAbilities ();
	}
		
	/// <summary>
	/// ×ボタンクリック
	/// </summary>
	void ListenClickClose () 
	{
		// Each listener uses the same two steps: on press-up the other buttons are locked so only
		// one can be in progress, and when the click action completes they are unlocked and the
		// action runs.
		if (this.btnClose.IsEnable && this.btnClose.ActionClickUp()) 
		{
			LockButtonsWithout (this.btnClose);
		}

		if (this.btnClose.ClickAction()) 
		{
			UnlockAnyButtons ();
			PlayExitAnim();
		}
	}

	/// <summary>
	/// 習得内容一覧リストボタン
	/// </summary>
	void ListenClickAcquiredList()
	{
		if (this.btnAcquiredList == null) return;

		if (this.btnAcquiredList.IsEnable && this.btnAcquiredList.ActionClickUp()) 
		{
			LockButtonsWithout (this.btnAcquiredList);
		}

		if (this.btnAcquiredList.ClickAction())
		{
			UnlockAnyButtons ();
			CreateAcquiredAbilityListPopup();
		}
	}

	/// <summary>
	/// ヘルプバナーをクイックで表示させる
	/// </summary>
	void ListenClickHelpBanner()
	{
		if (this.btnHelp == null) return;

		if (this.btnHelp.IsEnable && this.btnHelp.ActionClickUp()) 
		{
			LockButtonsWithout (this.btnHelp);
		}

		if (this.btnHelp.ClickAction())
		{
			UnlockAnyButtons ();
			CreateAbilityHelpPopup ();
		}
	}

	/// <summary>
	/// 各行のボタンを制御
	/// </summary>
	void ListenClickSkillRows()
	{
		if (rowList == null)
			return;

		int i = 0;
		foreach (var r in this.rowList)
		{
			if (r.ButtonStrength.IsEnable && r.ButtonStrength.ActionClickUp()) 
			{
				LockButtonsWithout (r.ButtonStrength);
			}

			if (r.ButtonStrength.ClickAction())
			{
				UnlockAnyButtons ();
                
				// Rebuilds the same filter used by SetTable. For example, with menuIndex 1 (type
				// 2) and a click on the third row (i = 2), the third type-2 ability in list order
				// is chosen.
				AbilityInfo aSkill = this.skillList.Where (ss => ss.type == this.menuIndex + 1).ToArray () [i];
				
				CreateAbilityLvUpConfirmPopup(aSkill);
				//強化ポップアップ
				isLockScreen = true;
				// Stops scanning the remaining rows once the confirm popup is open.
				return;
			}
			i++;
		}
	}

	/// <summary>
	/// タブをクリックする処理
	/// </summary>
	void ListenClickTabMenues()
	{
		if (btnTabMenues == null) return;

		int i = 0;
		foreach (var menu in this.btnTabMenues)
		{
			if (menu.IsEnable && menu.ActionClickUp()) 
			{
				LockButtonsWithout (menu);
			}

			if (menu.ClickAction())
			{
				UnlockAnyButtons ();
				menuIndex = i;
				// Tab i shows abilities of type i + 1 and rebuilds the whole table.
				SetTable (this.menuIndex + 1);
				return;
			}
			i++;
		}
	}

	void ListenClickResetAbilities()
	{
		if (this.btnResetAbilities == null) return;

		if (this.btnResetAbilities.IsEnable && this.btnResetAbilities.ActionClickUp()) 
		{
			LockButtonsWithout (this.btnResetAbilities);
		}

		if (this.btnResetAbilities.ClickAction())
		{
			UnlockAnyButtons ();
			CreateResetConfirmPopup ();
		}
	}

	#region WWW
	/// <summary>
	/// 通信完了時
	/// </summary>
	void OnRespondedWWW()
	{
		switch (api)
		{
		case WWWDef.APIType.AbilityList:
			OnRespondedWWWSkillList ();
			break;
		case WWWDef.APIType.AbilityReset:
			OnRespondedWWWAbilityReset ();
			break;
		}

        // For a list response the table is not built yet; DoLoadPhase hides the panel again once
        // it is.
        loadPanel.Hide();
	}

	/// <summary>
	/// 戦術リスト・PTの取得のレスポンスが来た
	/// </summary>
	void OnRespondedWWWSkillList()
	{
		DebugEx.Log ("スキル一覧レスポンス");
		var json = netManager.GetReponsJSON();

		this.dataRoot = JsonUtil.Deserialize<JsonResponseSkillList>(json);
		this.skillList = this.dataRoot.list;
		this.ownPoint = this.dataRoot.point.remain;

		// チュートリアルフラグチェック
        this.isTutorial = this.dataRoot.tuto == 1;
        if (this.isTutorial)
        {
            CreateAbilityHelpPopup();
        }

		this.isRespondedWWW = true;
		// Makes the following frames run DoLoadPhase, which builds the table for the current tab.
		this.isLoadPhase = true;
	}

	/// <summary>
	/// 失敗処理
	/// </summary>
	void OnRespondedWWWError()
	{
		// Marks the response handled so Update stops retrying, and clears the load phase so the
		// listeners run again.
		this.isRespondedWWW = true;
		this.isLockScreen = false;
		this.isLoadPhase = false;
		this.btnAcquiredList.IsEnable = false;
        loadPanel.Hide();
	}


	/// <summary>
	/// 戦術リセット
	/// </summary>
	void OnRespondedWWWAbilityReset()
	{
		// CreateResetResultPopup sets isLockScreen, but it is cleared again below. Because
		// isLoadPhase is still true from the reset request, the next frames rebuild the table from
		// the current skillList.
		CreateResetResultPopup ();

		this.isRespondedWWW = true;
		this.isLockScreen = false;
	}

	/// <summary>
	/// 通信開始
	/// </summary>
	void RequestWWWGetSkillList()
	{
		DebugEx.Log ("スキル一覧リクエスト");
		this.api = WWWDef.APIType.AbilityList;
		netManager.PostRequest(this.api, null);
		// Must be cleared after posting; otherwise Update would ignore the new response.
		this.isRespondedWWW = false;
		this.isLoadPhase = true;
        loadPanel.ShowUp(0.0f);
	}
	/// <summary>
	/// 通信開始
	/// </summary>
	void RequestWWWResetPlayerAbilities()
	{
		DebugEx.Log ("プレイヤーの戦術初期化リクエスト送信");
		this.api = WWWDef.APIType.AbilityReset;
		netManager.PostRequest(this.api, null);
		this.isRespondedWWW = false;
		// The load phase resumes with a rebuilt table once the response has been handled.
		this.isLoadPhase = true;
		this.isLockScreen = false;
        loadPanel.ShowUp(0.0f);
	}
	#endregion

	#region レイアウト
	/// <summary>
	/// skillType is 1-based. Old rows are cleared and the tab look and point text are refreshed;
	/// rows are created only when a list has been received.
	/// </summary>
	void SetTable(int skillType)
	{
		ClearTable ();
		ReloadFocusTabMenu (this.menuIndex);
		ReloadAbilityPoint (this.ownPoint);

		if(this.skillList != null)
			CreateDataRows(this.skillList.Where (ss => ss.type == skillType).ToArray ());
	}
	#endregion

	#region ビュー処理
	/// <summary>
	/// 自殺用
	/// </summary>
	public void PlayExitAnim()
	{
		var anim = this.GetComponent<Animator> ();
				anim.Play ("BattalionDissolvePopupOut");
	}
		
	public void BattalionDissolveAnimationEnd()
	{
		// The exit animation's end handler; Organization owns destroying this popup.
		OrgPopup.DestroyPlayerAbilityPopup ();
	}

	/// <summary>
	/// メニュータブ
	/// </summary>
	void ReloadFocusTabMenu(int menuIndex)
	{
		for(int i = 0; i < btnTabMenues.Count; i++)
		{
			// The selected tab is disabled, so clicking it again does nothing; the others stay
			// clickable.
			btnTabMenues[i].IsEnable = i == menuIndex ? false : true;
			btnTabMenues[i].ButtonImage.sprite = i == menuIndex ? SpriteTabOn : SpriteTabOff;
			btnTabMenues[i].OverlaySprite.sprite = i == menuIndex ? SpriteTabOn : SpriteTabOff;
			btnTabMenues[i].Label.color = i == menuIndex ? Color.white : Color.black;
		}
	}

	// タッチ操作中に他をタッチさせないためのもの
	// 焦点となっているボタン以外をロックする
	void LockButtonsWithout(UGUIMenuButton focusButton)
	{
		// Only the close, help, row and tab buttons are locked and unlocked here.
		if (focusButton != this.btnClose) this.btnClose.SetLock (true);
		if (focusButton != this.btnHelp) this.btnHelp.SetLock (true);
		if (this.rowList != null)
			foreach (var row in this.rowList)
				if (focusButton != row.ButtonStrength) row.ButtonStrength.SetLock (true);
		foreach (var tabMenu in this.btnTabMenues)
			if (focusButton != tabMenu) tabMenu.SetLock (true);
	}
	// なんかボタンの操作が確立したらアンロックする
	void UnlockAnyButtons()
	{
		this.btnClose.SetLock (false);
		this.btnHelp.SetLock (false);

		if (this.rowList != null)
			foreach (var row in this.rowList)
				row.ButtonStrength.SetLock (false);

		foreach (var tabMenu in this.btnTabMenues)
			tabMenu.SetLock (false);

	}
	#endregion

	#region ロジック
	/// <summary>
	/// 読み込みフェイズ
	/// </summary>
	private void DoLoadPhase()
	{
		DebugEx.Log (this.loadPhase.ToString ());
		switch (this.loadPhase)
		{
		case LoadPhase.InitLoad:
			//戦術リスト
			this.loadPhase = LoadPhase.SetPageInfo;
			break;
		case LoadPhase.SetPageInfo:
			//描画
			SetTable (this.menuIndex + 1);
			this.loadPhase = LoadPhase.InitLoad;
			isLoadPhase = false;
            loadPanel.Hide();
			break;
		}
	}
	#endregion

	#region スキルの行

	/// <summary>
	/// スキルの行を作る
	/// </summary>
	void CreateDataRows(AbilityInfo[] skillParam)
	{
		DebugEx.Log ("CREATE_DATAROWS");
		this.rowList = new List<AbilityDataRow> ();
		// Rows are stacked 100 units apart starting at y = 150, so row 3 lands at y = -150.
		Vector2 initPos = new Vector2(0, 150f);
		for (int i = 0; i < skillParam.Length; i++)
		{
			var data = skillParam[i];
			AbilityDataRow row = Instantiate (Resources.Load<AbilityDataRow> (AbilityDataRowPrefabPath));
			row.name = "AbilityDataRow" + i;
			// Parented while keeping world position, so scale is reset to one right after.
			row.transform.SetParent (this.transform.Find ("popup/Content/Table"));
			row.transform.localScale = Vector3.one;
			row.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (initPos.x, initPos.y -
				(i * 100f));
			row.SetData (data);
			this.rowList.Add (row);
		}
	}

	/// <summary>
	/// スキルの行の削除
	/// </summary>
	void ClearTable()
	{
		var table = this.transform.Find ("popup/Content/Table");
		// Finds existing rows by component, so only AbilityDataRow children are removed from the
		// table.
		var objs = table.GetComponentsInChildren<AbilityDataRow> ();
		foreach (var o in objs)
		{
			SafeDestroy (o.gameObject);
		}
	}

	/// <summary>
	/// 所持Pt更新
	/// </summary>
	/// <param name="abilityPoint">Ability point.</param>
	void ReloadAbilityPoint(int abilityPoint)
	{
		this.txtSkillPoint.text = abilityPoint.ToString ();
	}

	/// <summary>
	/// ポップアップを生成
	/// </summary>
	void CreateAbilityLvUpConfirmPopup(AbilityInfo selectedAbility)
	{
		if (selectedAbility == null) 
		{
			DebugEx.Log ("SELECTED SKILL IS NULL");
			return;
		}

		AbilityLvUpConfirmPopup popup = Instantiate (Resources.Load<AbilityLvUpConfirmPopup>(PopupAbilityLvUpConfirmPrefabPath));
		popup.name = "PopupAbilityLvUpConfirmPopup";
		popup.transform.SetParent (this.transform.parent);
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		// The confirm popup gets the current remaining points along with the chosen ability.
		popup.Init (this.ownPoint, selectedAbility);

		this.currentPopup = popup.gameObject;
		this.isLockScreen = true;
	}

	/// <summary>
	/// ポップアップを生成
	/// </summary>
	void CreateAbilityLvUpResultPopup()
	{
		AbilityLvUpResultPopup popup = Instantiate (Resources.Load<AbilityLvUpResultPopup>(PopupAbilityLvUpResultPrefabPath));
		popup.name = "PopupAbilityLvUpResultPopup";
		popup.transform.SetParent (this.transform.parent);
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

		this.currentPopup = popup.gameObject;
		this.isLockScreen = true;
	}

	/// <summary>
	/// ヘルプ
	/// </summary>
	void CreateAbilityHelpPopup()
	{
		AbilityHelpBannerPopup popup = Instantiate (Resources.Load<AbilityHelpBannerPopup>(PopupAbilityHelpBannerPrefabPath));
		popup.name = "PopupAbilityHelpPopup";
		popup.transform.SetParent (this.transform.parent);
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

		popup.Init ();
		this.currentPopup = popup.gameObject;
		this.isLockScreen = true;
	}

	/// <summary>
	/// 習得済みリスト
	/// </summary>
	void CreateAcquiredAbilityListPopup()
	{
		AbilityAcquiredListPopup popup = Instantiate (Resources.Load<AbilityAcquiredListPopup>(PopupAbilityAcquiredListPrefabPath));
		popup.name = "PopupAbilityAcquiredPopup";
		popup.transform.SetParent (this.transform.parent);
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

		popup.Init (this.skillList);
		this.currentPopup = popup.gameObject;
		this.isLockScreen = true;
	}

	/// <summary>
	/// ポップアップを閉じた時の処理
	/// </summary>
	public void NotifyAbilityListAcquiredPopupClose()
	{
		SafeDestroy (this.currentPopup);
		isLockScreen = false;
	}

	/// <summary>
	/// ポップアップを閉じた時の処理
	/// </summary>
	public void NotifyLvUpConfirmPopupClose(AbilityLvUpConfirmPopup.PopupAction popAction)
	{
		SafeDestroy (this.currentPopup);
		// On OK the confirm popup is replaced by the result popup and the screen stays locked; any
		// other action just unlocks.
		if (popAction == AbilityLvUpConfirmPopup.PopupAction.OK) 
		{
			CreateAbilityLvUpResultPopup ();
			isLockScreen = true;
		}
		else
		{
			isLockScreen = false;
		}
	}

	/// <summary>
	/// ポップアップを閉じた時の処理
	/// </summary>
	public void NotifyLvUpResultPopupClose(AbilityLvUpResultPopup.PopupAction popAction)
	{
		SafeDestroy (this.currentPopup);

		// Re-fetches the list so the new level and remaining points are shown.
		RequestWWWGetSkillList ();
		isLockScreen = false;
	}

	/// <summary>
	/// ヘルプを閉じる
	/// </summary>
	public void NotifyHelpPopupClose()
	{
		SafeDestroy (this.currentPopup);

		// The tutorial blocked Update before the table was built, so the load phase is re-armed to
		// build it.
		if (this.isTutorial) 
		{
			this.isLoadPhase = true;
		}

		isLockScreen = false;
		this.isTutorial = false;
	}

	#region リセット
	void CreateResetConfirmPopup(AbilityResetInfo res = null)
	{
		// リセット確認
		AbilityResetDetailConfirmPopup popup = Instantiate (Resources.Load<AbilityResetDetailConfirmPopup> ("Prefabs/UnitOrganizationView/Organization/Popup/AbilityResetDetailConfirmPopup"));
		popup.transform.SetParent (this.transform.parent, false);
		popup.transform .localScale = Vector3.one;
		popup.transform.localPosition = Vector3.zero;
		// Uses the reset block from the last list response, so dataRoot must already be loaded.
		popup.Init (this.dataRoot.reset);
		// Registers the callback that receives the chosen action as an int.
		popup.Show (NotifyCloseResetConfirmPopup);
		popup.ShowPopup ();
		this.currentPopup = popup.gameObject;
		this.isLockScreen = true;
	}

	/// <summary>
	/// リセット確認返答
	/// </summary>
	public void NotifyCloseResetConfirmPopup(int act)
	{
		SafeDestroy (this.currentPopup);
		if (act == (int)AbilityResetDetailConfirmPopup.Action.OK) 
		{
            // RequestWWWResetPlayerAbilities shows the load panel as well; the screen stays locked
            // until the reset response arrives.
            loadPanel.ShowUp(0.0f);
			RequestWWWResetPlayerAbilities ();
		} 
		else
		{
			isLockScreen = false;
		}
	}

	void CreateResetResultPopup()
	{
		// リセット結果
		AbilityResetResultPopup popup = Instantiate (Resources.Load<AbilityResetResultPopup> ("Prefabs/UnitOrganizationView/Organization/Popup/AbilityResetResultPopup"));
		popup.transform.SetParent (this.transform.parent, false);
		// Passing null makes Init only play the jingle, so no item row is added.
		popup.Init (null);
		popup.Show (NotifyCloseResetResultPopup);
		popup.ShowPopup ();
		this.currentPopup = popup.gameObject;
		this.isLockScreen = true;
	}

	/// <summary>
	/// リセットの結果返答
	/// </summary>
	public void NotifyCloseResetResultPopup(int act)
	{
		SafeDestroy (this.currentPopup);
		// After the result popup closes, the list is fetched again to show the reset levels and
		// points.
		RequestWWWGetSkillList ();
	}

	#region その他
	void SafeDestroy(GameObject obj)
	{
		// Unity performs the destroy at the end of the current frame, not immediately.
		UnityEngine.Object.Destroy (obj);
		obj = null;
	}
	#endregion
	#endregion
	#endregion
}
