/*
 * Runs the PvP main screen. Start wires the buttons and starts WaitForLoadUnit, which pulls the
 * player's face banners, the leader's voice and the first reward icon from asset bundles, then
 * calls Prepare. Prepare builds the battle-cost icons, fills the record, rank and class-up labels
 * and the ally banner row, then the panel-in animations play. WaitForLoadEnemyUnit does the same
 * loading for the rival and then SetBtlStartData shows the enemy panel. The face sprites are
 * cached in dictBundles by the loader and read by CreateUserUnitInfoData, so every banner must be
 * built after its load finishes. Update counts down battle-cost recovery and lets a click on the
 * skip area end the battle intro.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using Quarotor.Common.Resource.PackedAsset;
using static Quarotor.Common.Resource.ABDef;
using Quarotor.Common.GUI;

public class PVPMainManager : BaseModal
{
	/// <summary>
	/// The view is looked up on the MainCamera-tagged object on first use. UpdateData,
	/// SetUserUnitBanner and SetBtlStartData also read the field pvpView directly, so the property
	/// must already have been read once (WaitForLoadUnit does this) before they run.
	/// </summary>
	private PVPView pvpView;
	public PVPView PvPView {
		get {
			if (pvpView == null)
			{
				pvpView = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<PVPView>();
			}
			return pvpView;
		}
	}

	private Text refCautionStr;
	public Text CautionStr{
		get{
			if (refCautionStr == null) {
				// The text is resolved by child path on first access and cached, so renaming that
				// child in the prefab breaks this getter.
				refCautionStr = transform.FindChild ("PlayerPanel/RecordClassInfo/Cautionstr").GetComponent<Text> ();
			}
			return refCautionStr;
		}
	}

	#region ユニットみるぼたん
	[SerializeField]
	private Image imgHidePlayerPanel;

	[SerializeField]
	[Header("Button")]
	private UGUIMenuButton btnClose;	
	[SerializeField]
	private UGUIMenuButton btnStory;
	[SerializeField]
	private UGUIMenuButton btnMirrorBtlConf;	
	[SerializeField]
	private UGUIMenuButton btnBattle;
	[SerializeField]
	private UGUIMenuButton btnRanking;
	[SerializeField]
	private UGUIMenuButton btnRule;
	[SerializeField]
	private UGUIMenuButton btnItemExchange;
	[SerializeField]
	public UGUIMenuButton btnBtlCostRepair;
	[SerializeField]
	private UGUIMenuButton btnUnitRepair;
	private void InitBtn()
	{
		btnBattle.onClick = OnClickBtlConf;
		btnRanking.onClick = OnClickRanking;
		btnRule.onClick = OnClickRule;
		btnItemExchange.onClick = OnClickItemEx;
		btnBtlCostRepair.onClick = OnClickBCRecovery;
		btnStory.onClick = OnClickStory;
		btnClose.onClick = OnClickClose;
		btnUnitRepair.onClick = OnClickUnitRepair;
	}
	#endregion

	#region ステータス表示
	[SerializeField]
	[Header("Player Status")]
	private PVPUnitRow playerUnitRow;
	Transform refEnemyPanelTra;
	public Transform EnemyPanelTra{
		get{
			if (refEnemyPanelTra == null) {
				refEnemyPanelTra = transform.FindChild ("EnemyInfo");
			}
			return refEnemyPanelTra;
		}
	}
	/// <summary>
	/// The record-panel getters below all resolve their children under this transform, so they
	/// depend on the same prefab hierarchy.
	/// </summary>
	Transform refPlayerRecordTra;
	public Transform PlayerRecordTra{
		get{
			if (refPlayerRecordTra == null) {
				refPlayerRecordTra = transform.FindChild ("PlayerPanel/RecordClassInfo");
			}
			return refPlayerRecordTra;
		}
	}
	Text refWinPCT;
	public Text WinPCT{
		get{
			if (refWinPCT == null) {
				refWinPCT = PlayerRecordTra.FindChild ("WinPCT/UserPCT").GetComponent<Text> ();
			}
			return refWinPCT;
		}
	}
	Text refWinTxt;
	public Text WinTxt{
		get{
			if (refWinTxt == null) {
				refWinTxt = PlayerRecordTra.FindChild ("WinPCT/UserWinNum").GetComponent<Text> ();
			}
			return refWinTxt;
		}
	}
	Text refLoseTxt;
	public Text LoseTxt{
		get{
			if (refLoseTxt == null) {
				refLoseTxt = PlayerRecordTra.FindChild ("WinPCT/UserLoseNum").GetComponent<Text> ();
			}
			return refLoseTxt;
		}
	}
	Text refAllCombatTxt;
	public Text AllCombatTxt{
		get{
			if (refAllCombatTxt == null) {
				refAllCombatTxt = PlayerRecordTra.FindChild ("WinPCT/UserBattleNum").GetComponent<Text> ();
			}
			return refAllCombatTxt;
		}
	}

	Image refClassImg;
	public Image ClassImg{
		get{
			if (refClassImg == null) {
				refClassImg = PlayerRecordTra.FindChild ("Class/UserClass").GetComponent<Image> ();
			}
			return refClassImg;
		}
	}
	Text refCoinNumTxt;
	public Text CoingNumTxt{
		get{
			if (refCoinNumTxt == null) {
				refCoinNumTxt = PlayerRecordTra.FindChild ("ItemExchange/CoinNum").GetComponent<Text> ();
			}
			return refCoinNumTxt;
		}
	}
	#endregion

	#region ランク表示
	[SerializeField]
	[Header("Rank")]
	private Text lblSelectionPoint;
	[SerializeField]
	private Text lblRankTitle;
	[SerializeField]
	private Text lblRanking;

	[SerializeField]
	private Image imgHideRankPanel;
	#endregion

	#region 昇格
	[SerializeField]
	[Header("ClassUP")]
	private Text lblClsUPTitle;
	[SerializeField]
	private Text lblClsUPNum;
	#endregion

	#region ランク報酬
	[SerializeField]
	[Header("Reward")]
	private Text lblRewardTitle;
	[SerializeField]
	private Image imgReward;
	[SerializeField]
	private Text lblRewardName;
	[SerializeField]
	private Image imgHideRewardPanel;
	#endregion

	#region 戦闘コスト
	[SerializeField]
	[Header("SE")]
	private AudioClip SparkSE;

	Text refBCRecoveryTime;
	public Text BCRecoveryTime{
		get{
			if (refBCRecoveryTime == null) {
				// The recovery countdown label lives under the battle-cost root, next to the icons
				// that CreateBattleCost adds there.
				refBCRecoveryTime = BCRootTra.FindChild ("BCTime").GetComponent<Text> ();
			}
			return refBCRecoveryTime;
		}
	}

	Transform refBCRootTra;
	public Transform BCRootTra{
		get{
			if (refBCRootTra == null) {
				refBCRootTra = transform.FindChild ("BottomBtns/BC");
			}
			return refBCRootTra;
		}
	}
	/// <summary>
	/// Holds one icon per point of maximum battle cost. Icon i shows the on sprite when i is below
	/// life.now and the off sprite otherwise.
	/// </summary>
	List<Image> BattleCostList = new List<Image>();
	#endregion

	#region エフェクトステージング
	/// <summary>
	/// Only the ally banners that received a member are added here; empty slots and enemy banners
	/// are not.
	/// </summary>
	List<UnitBannerInfo> userBannerList = new List<UnitBannerInfo>();
	Animator refMainAnimator;
	public Animator MainAnimator{
		get{
			if (refMainAnimator == null) {
				refMainAnimator = GetComponent<Animator> ();
			}
			return refMainAnimator;
		}
	}
	Animator refBaseBGAnimator;
	public Animator BaseBGAnimator{
		get{
			if (refBaseBGAnimator == null) {
				// The background animator lives outside this modal under CanvasBase, so this
				// lookup fails if that object is missing from the scene.
				refBaseBGAnimator = GameObject.Find ("CanvasBase").transform.FindChild ("BasePanel/commonUI" ).GetComponent<Animator> ();
			}
			return refBaseBGAnimator;
		}
	}

	Quarotor.Common.GUI.ClickableObj refSkipArea;
	public Quarotor.Common.GUI.ClickableObj SkipArea{
		get{
			if (refSkipArea == null) {
				refSkipArea = transform.FindChild ("SkipArea").GetComponent<ClickableObj>();
			}
			return refSkipArea;
		}
	}
	#endregion

	#region
	/// <summary>
	/// Seconds left until one battle-cost point recovers, counted down in UpdateTime while isTimer
	/// is true.
	/// </summary>
	private float recoveryTime;
	private bool isTimer;
	/// <summary>
	/// The class-up reward icon loaded by WaitForLoadCharaFace and shown by SetClassUP. OnDestroy
	/// unloads its texture.
	/// </summary>
	private UnityEngine.Sprite spriteClassUpItem;
	#endregion

	#region NG表示部分
	/// <summary>
	/// The NG panel currently shown, if any, parented next to this modal. CheckNGUnit replaces it.
	/// </summary>
	private Transform ngPanelTransform;
	#endregion

	#region UnitVoice定義部
	private UnitVoiceManager leaderVoice = new UnitVoiceManager();
	#endregion

    #region 定義部

    /// <summary>
    /// The cache is created in the constructor, so it already exists when Start's coroutine and
    /// OnDestroy use it.
    /// </summary>
    public PVPMainManager()
    { 
        dictBundles = new Dictionary<string, CharaFaceImg>();
    }

    /// <summary>
    /// Maps a member's img name to its faces, and each CharaFaceImg maps a capped damage-state
    /// number to one FaceDiff.
    /// </summary>
    private Dictionary<string, CharaFaceImg> dictBundles;

    private class CharaFaceImg
    {
        public string key;
        public Dictionary<int, FaceDiff> dictFacies = new Dictionary<int, FaceDiff>();
    }

    private class FaceDiff
    {
        public Sprite sprite;
        /// <summary>
        /// assetPath doubles as the key into bundleManager.LoaderList when the loaded sprite is
        /// picked up.
        /// </summary>
        public string assetPath;
    }

    /// <summary>
    /// The state hashes are computed once so that Animator.Play can take ints instead of hashing
    /// strings on every call.
    /// </summary>
    private readonly int HashIDPanelIn = Animator.StringToHash("PanelIn");
    private readonly int HashIDPanelOut = Animator.StringToHash("PanelOut");
    private readonly int HashIDBtlIn = Animator.StringToHash("BtlIn");
#endregion

    #region MonoBehaiviour

    /// <summary>
    /// The buttons are wired before loading starts. Prepare and the panel-in animations run only
    /// after the coroutine finishes, and the clicks stay locked until then.
    /// </summary>
    protected override void Start() {
		base.Start ();
		InitBtn ();
        StartCoroutine(WaitForLoadUnit());
    }

	/// <summary>
	/// The countdown ticks every frame. A click released on the skip area jumps straight to the end
	/// of the battle-intro performance.
	/// </summary>
	void Update() {
		UpdateTime ();
		if (SkipArea.ActionClickUp ()){
			CallBackBtlEndPerform ();
		}
	}

    /// <summary>
    /// Unloads the texture of the class-up icon and of every cached face sprite, then empties both
    /// levels of the cache.
    /// </summary>
    void OnDestroy() {
        if (leaderVoice != null)
        {
            leaderVoice.UnloadAllVoices();
        }

        if (spriteClassUpItem != null)
        {
            UnityEngine.Resources.UnloadAsset(spriteClassUpItem.texture);
        }

        if (dictBundles.Count > 0)
        {
            foreach(var charaDict in dictBundles.Values)
            {
                if (charaDict.dictFacies.Count > 0)
                {
                    foreach(var bundle in charaDict.dictFacies.Values)
                    {
                        if (bundle.sprite != null) {
                            UnityEngine.Resources.UnloadAsset(bundle.sprite.texture);
                        }
                    }
                    charaDict.dictFacies.Clear();
                }
            }
            dictBundles.Clear();
        }
    }
#endregion
#region 生成破棄
	/// <summary>
	/// Creates life.max icons under BCRootTra, so PVPDef.BattleCostPos needs at least that many
	/// entries. Every call appends to BattleCostList, and Prepare is the only caller.
	/// </summary>
	void CreateBattleCost() {
		for (int i = 0; i < PvPView.resPVPBase.life.max; i++) {
			Image bcObj = Instantiate (Resources.Load<Image>("Prefabs/PVPView/BC")) as Image;
			bcObj.transform.SetParent (BCRootTra);
			bcObj.transform.localScale = Vector3.one;
			bcObj.GetComponent<RectTransform>().sizeDelta = PVPDef.BattleCostSize;
			bcObj.transform.localPosition = PVPDef.BattleCostPos [i];
			BattleCostList.Add (bcObj);
		}
	}

	/// <summary>
	/// The cost-repair button is enabled only when no battle cost is left. Example: now 2, max 5
	/// restarts the timer at life.recovery seconds, turns icons 0 and 1 on and icons 2 to 4 off.
	/// BattleCostList must already hold max icons.
	/// </summary>
	private void SetTimer() {
		if (PvPView.resPVPBase.life.now != 0) {
			btnBtlCostRepair.IsEnable = false;
		} else {
			btnBtlCostRepair.IsEnable = true;
		}

		if (PvPView.resPVPBase.life.now < PvPView.resPVPBase.life.max) {
			recoveryTime = PvPView.resPVPBase.life.recovery;
			// The cast truncates the seconds, so 59.9 is shown as 59.
			BCRecoveryTime.text = PVPView.ConvertTimeSpanToString ((int)recoveryTime);
			isTimer = true;
		} else {
			recoveryTime = 0;
			BCRecoveryTime.text = PVPView.ConvertTimeSpanToString ((int)recoveryTime);
			isTimer = false;
		}

		for (int i = 0; i < PvPView.resPVPBase.life.now; i++) {
			BattleCostList [i].sprite = Resources.Load<Sprite> ("Images/PVPView/bp_icon_on");
		}
		for (int i = PvPView.resPVPBase.life.now; i < PvPView.resPVPBase.life.max; i++) {
			BattleCostList [i].sprite = Resources.Load<Sprite> ("Images/PVPView/bp_icon_off");
		}
	}
#endregion

#region 表示切り替え
	/// <summary>
	/// Refreshes the whole screen from resPVPBase. The repair balloon is only ever switched on
	/// here, never hidden.
	/// </summary>
	public void UpdateData() {
		// start able?  set start button
		SetTimer ();
		// start button able
		btnBattle.IsEnable = IsCheckStart ();

        if (pvpView.resPVPBase.repair != null
            && pvpView.resPVPBase.repair.flg > 0)
        {
            SetActiveUnitRepairBaloon(btnUnitRepair, true);
        }

		SetRank (pvpView.resPVPBase.info);
		SetClassUP (pvpView.resPVPBase.info);
		CoingNumTxt.text = "×" + PvPView.resPVPBase.info.medal.ToString ("N0");
		// The class index info.idx picks the icon path directly, so it must be within
		// ClassImgPathList.
		ClassImg.sprite = Resources.Load<Sprite> (PVPDef.ClassImgPathList[PvPView.resPVPBase.info.idx]);
		CautionStr.text = "※月曜の" + PvPView.resPVPBase.cool.start + "から" + PvPView.resPVPBase.cool.end + "はクールタイムとなりますので戦競を行えません";
		WinTxt.text = PvPView.resPVPBase.info.win.ToString ("N0") + "勝"; 
		AllCombatTxt.text = PvPView.resPVPBase.info.total.ToString ("N0") + "回"; 
		// Losses are derived, not sent. Example: total 10 and win 7 give "3敗".
		int loseNum = PvPView.resPVPBase.info.total - PvPView.resPVPBase.info.win; 
		LoseTxt.text = loseNum.ToString ("N0") + "敗";

		// When win is 0 the guard skips the division, which also covers total being 0. Example:
		// win 7 of 9 gives 77.7, floored to "77%".
		if (PvPView.resPVPBase.info.win != 0) {
			float pct = (float)PvPView.resPVPBase.info.win / (float)PvPView.resPVPBase.info.total * 100;
			pct = Mathf.FloorToInt (pct);
			WinPCT.text = (pct + "%");
		} else {
			WinPCT.text = "0%";
		}
	}

	/// <summary>
	/// Class index 1 is the only one that shows a ranking. For any other class the hide panel
	/// covers the rank area, and the title and ranking labels are left as they were.
	/// </summary>
	void SetRank(PVPInfo info) {
		lblSelectionPoint.text = info.point.ToString ("N0");
		if (info.idx != 1) {
			imgHideRankPanel.enabled = true;
		} else {
			imgHideRankPanel.enabled = false;
			lblRankTitle.enabled = true;
			lblRanking.enabled = true;
			lblRanking.text = info.ranking.ToString ("N0") + "位";
		}
	}

	/// <summary>
	/// This is the mirror of SetRank. Outside class 1 it shows the points still needed, for example
	/// rankup 500 minus point 320 gives 180. It also shows the first reward, so rwd must not be
	/// empty for those classes.
	/// </summary>
	void SetClassUP(PVPInfo info) {
		if (info.idx != 1) {
			lblClsUPTitle.enabled = true;
			lblClsUPNum.enabled = true;
			lblRewardTitle.enabled = true;
			lblRewardName.enabled = true;
			imgReward.enabled = true;
			imgHideRewardPanel.enabled = false;
			int num = info.rankup - info.point;
			lblClsUPNum.text = num.ToString ("N0");
			lblRewardName.text = PvPView.resPVPBase.rwd [0].name;
			imgReward.sprite = spriteClassUpItem;
		} else {
			lblClsUPTitle.enabled = false;
			lblClsUPNum.enabled = false;
			lblRewardTitle.enabled = false;
			lblRewardName.enabled = false;
			imgReward.enabled = false;
			imgHideRewardPanel.enabled = true;
		}
	}

	/// <summary>
	/// When the countdown drops below zero, one point is added to the local life.now and SetTimer
	/// either restarts the countdown at life.recovery or stops it once life.now reaches max. The
	/// start button is then re-evaluated.
	/// </summary>
	private void UpdateTime() {
		if (isTimer) {
			recoveryTime -= Time.deltaTime;
			BCRecoveryTime.text = PVPView.ConvertTimeSpanToString((int)recoveryTime);
			if (recoveryTime < 0) {
				PvPView.resPVPBase.life.now++;
				SetTimer ();
				btnBattle.IsEnable = IsCheckStart ();
			}
		}
	}

	/// <summary>
	/// Six empty slots numbered 1 to 6 are created first. Each member then fills slot idx - 1, so
	/// every member idx must be between 1 and 6. The slot whose idx equals unit.leader is flagged
	/// as leader. Faces come from dictBundles, so WaitForLoadUnit must have cached them.
	/// </summary>
	private void SetUserUnitBanner() {
		playerUnitRow.SetPlayerName(Quarotor.Foundation.SingletonMonoBehaviour<AppData>.Instance.playerPersonalData.name);
		playerUnitRow.SetPlayerLV(Quarotor.Foundation.SingletonMonoBehaviour<AppData>.Instance.playerPersonalData.lv);
		playerUnitRow.SetPlayerTitle(Quarotor.Foundation.SingletonMonoBehaviour<AppData>.Instance.playerPersonalData.title);
		playerUnitRow.SetUnitName (PvPView.resPVPBase.unit.name);
		List<UnitBannerInfo> list = new List<UnitBannerInfo> ();
		for (int i = 0; i < 6; i++) {
			UnitBannerInfo unitPanel = Instantiate (Resources.Load<UnitBannerInfo> ("Prefabs/PVPView/charaBanner")) as UnitBannerInfo;
			unitPanel.transform.SetParent (playerUnitRow.TransUnitPanels);
			unitPanel.transform.localScale = Vector3.one;
			unitPanel.transform.localPosition = PVPDef.BannerPos [i];
			unitPanel.SetUnitData ((i + 1), null);
			list.Add(unitPanel);
		}
		for (int i = 0; i < pvpView.resPVPBase.unit.member.Count; i++) {
            UnitInfoData data = CreateUserUnitInfoData(PvPView.resPVPBase.unit.member[i]);
			int idx = PvPView.resPVPBase.unit.member [i].idx;
			if (idx == PvPView.resPVPBase.unit.leader) {
				data.leader = 1;
			}
			list [idx - 1].SetUnitData (idx, data);
			list [idx - 1].ChangeTxtColor (PVPDef.PVPColorIndex.ally);
			userBannerList.Add (list [idx - 1]);
		}
	}

	/// <summary>
	/// Builds the rival panel the same way as the ally row, with enemy colours and without
	/// recording the banners. It then slides the base background out and plays the battle-in
	/// animation. It needs the rival faces cached by WaitForLoadEnemyUnit.
	/// </summary>
	public void SetBtlStartData() {
		PVPUnitRow enemy = Instantiate (Resources.Load<PVPUnitRow> ("Prefabs/PVPView/EnemyPanel")) as PVPUnitRow;
		enemy.SetTransform (EnemyPanelTra);
		enemy.SetPlayerName(PvPView.resPVPBtlConf.rival.name);
		enemy.SetPlayerLV(PvPView.resPVPBtlConf.rival.lv);
		enemy.SetPlayerTitle(PvPView.resPVPBtlConf.rival.title);
		enemy.SetUnitName (PvPView.resPVPBtlConf.rival.unit.name);

		List<UnitBannerInfo> list = new List<UnitBannerInfo> ();
		for (int i = 0; i < 6; i++) {
			UnitBannerInfo unitPanel = Instantiate (Resources.Load<UnitBannerInfo> ("Prefabs/PVPView/charaBanner")) as UnitBannerInfo;
			unitPanel.transform.SetParent (enemy.TransUnitPanels);
			unitPanel.transform.localScale = Vector3.one;
			unitPanel.transform.localPosition = PVPDef.BannerPos [i];
			unitPanel.SetUnitData ((i + 1), null);
			list.Add(unitPanel);
		}

		for (int i = 0; i < pvpView.resPVPBtlConf.rival.unit.member.Count; i++) {
			UnitInfoData data = CreateUserUnitInfoData(PvPView.resPVPBtlConf.rival.unit.member[i]);
			int idx = PvPView.resPVPBtlConf.rival.unit.member [i].idx;
			if (idx == PvPView.resPVPBtlConf.rival.unit.leader) {
				data.leader = 1;
			}
			list [idx - 1].SetUnitData (idx, data);
			list [idx - 1].ChangeTxtColor (PVPDef.PVPColorIndex.enemy);
		}

		BaseBGAnimator.Play (HashIDPanelOut);
		MainAnimator.Play (HashIDBtlIn);
	}

	/// <summary>
	/// Copies the member's stats into a fresh UnitInfoData. Only the first skill is shown.
	/// </summary>
	private UnitInfoData CreateUserUnitInfoData(UnitMember memData) {
		UnitInfoData data = new UnitInfoData ();
		data.lv = memData.lv;
		data.kind = memData.kind;
		data.hp = memData.hp;
		data.hp_max = memData.hp_max;
		data.state = memData.state;
		data.mrg = memData.mrg;

		if (memData.skill.Count > 0) {
			data.skillName = memData.skill [0].title;
			data.skillDetail = memData.skill [0].info;
		}

        // The damage state is capped at 3 to pick a cached face. The dictionary lookup throws if
        // WaitForLoadCharaFace did not store this exact image and state pair, so both caps must
        // give the same key.
        int img_num = (int)UnitDef.GetCurrentStateWithOnlyHP(memData.hp, memData.hp_max);
        if (img_num > 3) { img_num = 3; }
        data.faceImg = dictBundles[memData.img].dictFacies[img_num].sprite;
	    
		return data;
	}
#endregion

#region NG重複判定、表示
	/// <summary>
	/// 出撃不能判定
	/// </summary>
	private void CheckNGUnit() {
		// The old panel is removed first, so at most one NG panel exists. The cooldown message
		// takes precedence over the unit NG message and gets its own position.
		if (ngPanelTransform != null) {
			GameObject.Destroy (ngPanelTransform.gameObject);
		}

		if (PvPView.resPVPBase.info.is_open == 0) {
			this.ngPanelTransform = CreateNGPanel ("クールタイム中です");
			ngPanelTransform.localPosition = PVPDef.CoolTimeNGPanelPos;
		} else if (PvPView.resPVPBase.unit.check.ng_num > 0) {
			this.ngPanelTransform = CreateNGPanel (PvPView.resPVPBase.unit.check.msg);
		}
	}

	public void DestroyNGUnitPanel() {
		// Removes the current NG panel if there is one. The field is left pointing at the
		// destroyed object.
		if ( ngPanelTransform != null) {
			GameObject.Destroy (ngPanelTransform.gameObject);
		}
	}
#endregion

#region 出撃判定
	/// <summary>
	/// Sortie needs three things: the event open, no NG units and at least one battle-cost point.
	/// It returns false as soon as one check fails.
	/// </summary>
	bool IsCheckStart() {
		if (PvPView.resPVPBase.info.is_open == 0) { 
			return false;
		}
		if (PvPView.resPVPBase.unit.check.ng_num > 0) { 
			return false;
		}
		if (PvPView.resPVPBase.life.now < 1) { 
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only disables things during the cooldown. Nothing here turns them back on.
	/// </summary>
	void SetCoolTimePanel() {
		if (PvPView.resPVPBase.info.is_open == 0) {
			imgHidePlayerPanel.enabled = true;
			coin3D.gameObject.SetActive (false);
			btnRanking.IsEnable = false;
			btnItemExchange.IsEnable = false;
		}
	}

	private Transform CreateNGPanel(string ngReasonStr) {
		// The warning prefab is shared with the repair-line view. Parenting it to this modal's
		// parent makes it a sibling of the modal rather than a child.
		Transform ngPanel = Instantiate (Resources.Load<Transform> ("Prefabs/RepairLineView/HoldUnitNumOver")) as Transform;

		ngPanel.SetParent(transform.parent);
		ngPanel.localScale = Vector3.one;
		ngPanel.localPosition = PVPDef.NGPanelPos;
		ngPanel.FindChild ("str").GetComponent<Text> ().text = ngReasonStr;
		return ngPanel;
	}
#endregion

#region ユニット呼び出し
	/// <summary>
	/// The order matters. The cost icons must exist before UpdateData, because SetTimer indexes
	/// BattleCostList. recoveryTime is then overwritten with life.remain, so the first countdown
	/// runs from the seconds actually remaining, not the full recovery interval.
	/// </summary>
	private void Prepare() {
		SetCoolTimePanel ();
		CreateBattleCost ();
		UpdateData ();
		recoveryTime = PvPView.resPVPBase.life.remain;
		SetUserUnitBanner ();
	}

	[SerializeField]
	[Header("Coing")]
	private Transform coin3D;
	[SerializeField]
	private Image coinImage;

	/// <summary>
	/// Shows either the 3D coin or the flat coin image, never both.
	/// </summary>
	public void ShowCoin3D(bool isShow3D = true)
	{
		coin3D.gameObject.SetActive(isShow3D);
		coinImage.gameObject.SetActive(!isShow3D);
	}

	/// <summary>
	/// Picks one of two sortie lines at random from the leader voices cached during
	/// WaitForLoadUnit.
	/// </summary>
	private void PlayLeaderVoice()
	{
        // Play Leader Voice
        if (MathUtil.GetRandomBool())
        {
            soundManager.PlayVoice(leaderVoice.GetVoiceClip(VoiceDef.VoiceType._sortie1));
        }
        else
        {
            soundManager.PlayVoice(leaderVoice.GetVoiceClip(VoiceDef.VoiceType._sortie2));
        }
	}
#endregion
#region クリック関数
	/// <summary>
	/// Locks the clicks and the main menu buttons and hides the repair button before the view's
	/// state changes.
	/// </summary>
	private void OnClickBtlConf(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();	
		LockClick ();
		mainFunction.LockMenuBtn(true);
        btnUnitRepair.gameObject.SetActive(false);
		PvPView.pvpstate = 1;
	}

	/// <summary>
	/// Each popup handler locks clicks before asking the view for its popup by number. BtnUnlock is
	/// the public way to release the lock afterwards.
	/// </summary>
	private void OnClickRanking(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		LockClick ();
		PvPView.DoPopupShow (2);
	}
	private void OnClickRule(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		LockClick ();
		PvPView.DoPopupShow (3);
	}
	private void OnClickItemEx(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		LockClick ();
		PvPView.DoPopupShow (4);
	}
	private void OnClickBCRecovery(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		LockClick ();
		PvPView.DoPopupShow (5);
	}
	private void OnClickStory(ClickableObj sender) {
		(sender as UGUIMenuButton).Prepare();
		LockClick ();
		PvPView.DoPopupShow (7);
	}
	private void OnClickClose(ClickableObj sender)
    {
		(sender as UGUIMenuButton).Prepare();
		LockClick ();
		PvPView.DoBackView ();
	}

    private void OnClickUnitRepair(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        LockClick();
		PvPView.DoPopupShow (8);
    }

	public void BtnUnlock() {
		UnlockClick ();
	}

	/// <summary>
	/// Switches the view state without locking clicks, unlike the other handlers.
	/// </summary>
	private void OnClickBtlMirrirConf(ClickableObj sender) {
		PvPView.pvpstate = 6;
	}

	/// <summary>
	/// Shows the NG panel, then at most one popup. The tutorial flag opens the rule popup (the same
	/// number as the Rule button) in place of the start notice.
	/// </summary>
	public void CallbackEndPanelIn()
    {
        CheckNGUnit();
        if (PvPView.resPVPBase.tuto == 1)
        {
			PvPView.DoPopupShow(3);
        }
		else if (PvPView.resPVPBase.info.start_noticed == 0)
		{
            PvPView.DoPopupShow(6);
        }
    }
	/// <summary>
	/// Turns on the thunder effect found under "root", plays the spark sound, and enables and
	/// unlocks the skip area so that Update can detect a click on it.
	/// </summary>
	public void CallBackBtlStart() {
		Transform root = GameObject.Find ("root").transform;
		root.FindChild ("PvP_thunder_eff").gameObject.SetActive (true);
		Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.PlaySE (SparkSE);
		SkipArea.GetComponent<BoxCollider2D> ().enabled = true;
		SkipArea.SetLock (false);
	}
	/// <summary>
	/// The skip collider is disabled first so a second click cannot trigger this again. The
	/// animator is stopped, the view moves to the next step and the leader speaks.
	/// </summary>
	public void CallBackBtlEndPerform() {
		PvPView.SetIsLockClickableObj (true);
		SkipArea.GetComponent<BoxCollider2D> ().enabled = false;
		MainAnimator.Stop ();
		PvPView.pvpstep = 17;
		// Play Leader Voice
		PlayLeaderVoice();
	}

	/// <summary>
	/// 艤装バルーン表示
	/// </summary>
	/// <param name="btn">Button.</param>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void SetActiveUnitRepairBaloon(UGUIMenuButton btn, bool flag) {
		// The Action animation plays whether the flag shows or hides the balloon.
		GameObject baloon = btn.transform.Find ("baloon").gameObject;
		baloon.SetActive (flag);
		Animator balAnimator = baloon.GetComponent<Animator> ();
		balAnimator.Play ("Action");
	}
	#endregion
	#region データロード
	/// <summary>
	/// Only faces are loaded for the rival, with no voice and no reward. Faces already in
	/// dictBundles, including those shared with the player's unit, are not fetched again.
	/// </summary>
	public IEnumerator WaitForLoadEnemyUnit()
    {
		LockClick ();
		PvPView.ShowLoadCircle ();
        yield return WaitForLoadCharaFace(PvPView.resPVPBtlConf.rival.unit.member);
		UnlockClick ();
		PvPView.HideLoadCircle ();
		SetBtlStartData ();
	}

	private IEnumerator WaitForLoadUnit() {
		LockClick ();
		PvPView.ShowLoadCircle ();

        // The leader's voice is taken from list position leader - 1. An empty member list skips
        // the voice load.
        string leaderName = null;
        RewardItem rwd = null;
        if (PvPView.resPVPBase.unit.member.Count > 0
            && PvPView.resPVPBase.unit.member[PvPView.resPVPBase.unit.leader - 1] != null)
        {
            leaderName = PvPView.resPVPBase.unit.member[PvPView.resPVPBase.unit.leader - 1].voice;
        }
        if (PvPView.resPVPBase.rwd.Count > 0)
        {
            rwd = PvPView.resPVPBase.rwd[0];
        }
        yield return WaitForLoadCharaFace(PvPView.resPVPBase.unit.member, leaderName, rwd);

		UnlockClick ();
		PvPView.HideLoadCircle ();

		Prepare ();

		// Both animators are started together once the data is on screen.
		BaseBGAnimator.Play (HashIDPanelIn);
		MainAnimator.Play (HashIDPanelIn);
	}

	/// <summary>
	/// Collects the bundle paths to load in a fixed order: the missing faces first (index-aligned
	/// with imgNameList and stateList), then the leader voice if any, then the reward icon if any.
	/// After one load, the results are read back in that same order.
	/// </summary>
	public IEnumerator WaitForLoadCharaFace(List<UnitMember> memberList, string unitVoiceName = null, RewardItem rwd = null)
    {
        List<string> bundles = new List<string>();
        List<string> imgNameList = new List<string>();
        List<int> stateList = new List<int>();
        int index = 0;

        UnitDef.UnitState memState;
        bool isDiff = false;
        foreach (UnitMember mem in memberList) {
            isDiff = false;
            memState = UnitDef.GetCurrentStateWithOnlyHP(mem.hp, mem.hp_max);
            // The state is capped at BadlyDamaged so that every worse state shares one banner
            // image.
            if (((int)memState) > (int)UnitDef.UnitState.BadlyDamaged)
            {
                memState = UnitDef.UnitState.BadlyDamaged;
            }

            // Known pairs are skipped. The entry is stored before loading, so a second member with
            // the same image and state in this list is skipped too and its path is queued only
            // once.
            if (dictBundles.ContainsKey(mem.img))
            {
                if (dictBundles[mem.img].dictFacies.ContainsKey((int)memState))
                {
                    continue;
                }
                else
                {
                    isDiff = true;
                }
            }
            imgNameList.Add(mem.img);
            stateList.Add((int)memState);

            CharaFaceImg charaDict = new CharaFaceImg();
            charaDict.key = string.Copy(mem.img);

            FaceDiff bundle = new FaceDiff();
            // Example: img "abc" gives "/Images/Character/Banner158x78/abc_Banner158x78" followed
            // by the state suffix.
            bundle.assetPath = "/" + "Images/Character/Banner158x78" + "/" + mem.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(memState);

            // For an image already cached, only the new state is added, which keeps the faces
            // loaded earlier.
            if (isDiff) {
                dictBundles[mem.img].dictFacies[(int)memState] = bundle;
            } else {
                charaDict.dictFacies[(int)memState] = bundle;
                dictBundles[charaDict.key] = charaDict;
            }

            bundles.Add(bundle.assetPath);
        }

        if (!String.IsNullOrEmpty(unitVoiceName))
        {
            string assetName = VoiceDef.GetVoiceAssetBaseName(unitVoiceName);
            int mrg = 0;

			assetName = assetName + VoiceDef.VoiceClass._leader_voice;
            // mrg comes from the first member whose voice matches, and stays 0 if none does.
            for (int i = 0; i < memberList.Count; i++)
            {
                if (String.Equals(unitVoiceName, memberList[i].voice))
                {
                    mrg = memberList[i].mrg;
                    break;
                }
            }
			assetName = VoiceDef.ConvertAssetBaseName(assetName, mrg);
			assetName = VoiceDef.GetVoiceRootPath(unitVoiceName) + assetName;
            bundles.Add(assetName);
        }

        // Item for CLASSUP
        if (rwd != null)
        {
            string assetName = CommonRes.GetItemIconsBundlePath(rwd.type, rwd.id);
            bundles.Add(assetName);
        }


        LoadState state = LoadState.Connecting;
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        // The load state is polled once per frame until it leaves Connecting.
        do
        {
            yield return null;
            state = bundleManager.UpdateLoadState();
        } while (state == LoadState.Connecting);

        if (state == LoadState.Success)
        {
            // After this loop, index equals the number of queued faces, which is exactly where the
            // optional voice entry sits in bundles.
            for (index=0; index < imgNameList.Count; index++)
            {
                dictBundles[imgNameList[index]].dictFacies[stateList[index]].sprite = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
            }
        }

        if (state == LoadState.Success && !String.IsNullOrEmpty(unitVoiceName))
        {
            int mrg = 0;
            for (int i = 0; i < memberList.Count; i++)
            {
                if (String.Equals(unitVoiceName, memberList[i].voice))
                {
                    mrg = memberList[i].mrg;
                    break;
                }
            }

            // index is advanced only after the voice is read, so the reward lookup below lands on
            // the next path.
            leaderVoice.CreateVoiceDict(bundleManager.LoaderList[bundles[index]].Bundle, VoiceDef.VoiceClass._leader_voice, unitVoiceName, mrg);
            index++;
        }

        if (state == LoadState.Success && rwd != null)
        {
            spriteClassUpItem = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
            index++;
        }

        // The loaders are released only after every asset has been taken from LoaderList, because
        // the lookups above need them.
        bundleManager.ReleaseLoaderList();
	}
#endregion
}
