/*
 * Drives the raid home screen: it asks the server for raid, unit, cost and alarm data, loads the
 * face and SD sprites and the leader voice that data names, and then builds the player row, the
 * unit banner, the cost panel and a scrolling list of boss panels. Every server call goes through
 * WaitForConnect, which runs RequestConnect to send the request for a ReqCategory, polls
 * netManager until it finishes, and hands success to SuccessProcess to apply the response. Button
 * handlers, popup callbacks and the public Show/Req methods called from popups each start one of
 * these requests or open a popup. They all share one pattern: click input and the menu are locked
 * when an action starts and released only when its popup closes or its request completes. Loaded
 * sprites are cached in dictFaceBundles and dictSDBundles so later loads fetch only missing
 * images, and OnDestroy unloads their textures.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.Sound;
using Quarotor.Common.Purchase;
using Quarotor.Common.GUI;

namespace Quarotor.Raid{
	[RequireComponent(typeof(Animator))]
	public class RaidMainWindow : BaseWindow {
		public enum RaidAction{
			Cancel=0,
			Yes
		}
		/// <summary>
		/// Found lazily on the object tagged MainCamera and cached after the first lookup; popups
		/// are parented under its TransPopupCanvas and it owns the loading circle and scene
		/// changes.
		/// </summary>
		private RaidView refRaidView;
		private RaidView raidView{
			get{
				if(refRaidView==null){
					refRaidView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RaidView>();
				}
				return refRaidView;
			}
		}
		private Animator refAnimator;
		public Animator animator{
			get{
				if(refAnimator==null){
					refAnimator = GetComponent<Animator>();
				}
				return refAnimator;
			}
		}
		/// <summary>
		/// Hashed once so each window-show Play call uses an int rather than hashing the state name
		/// again.
		/// </summary>
		private readonly int HashWindowShow = Animator.StringToHash("ShowWindow");
		/// <summary>
		/// BaseInfo, BossListUpdate, CostUpdate and UnitInfoUpdate all post to the same RaidHome
		/// API; they differ only in how SuccessProcess uses the response.
		/// </summary>
		private enum ReqCategory{
			BaseInfo=0,
			BossListUpdate,
			RwdRecieve,
			Relief,
			Record,
			Combat,
			Repair,	
			CostUpdate,
			UnitsRepairDo,
			UnitInfoUpdate
		}
		[SerializeField][Header("btn")]
		private UGUIMenuButton btnRepair;
		[SerializeField]
		private UGUIMenuButton btnSPEquipMake;
		[SerializeField]
		private UGUIMenuButton btnUpdate;
		[SerializeField]
		private UGUIMenuButton btnRule;
		[SerializeField]
		private UGUIMenuButton btnRaidInfo;
		[SerializeField]
		private UGUIMenuButton btnUnitsRepair;
		[SerializeField]
		private UGUIMenuButton btnFriend;
		[SerializeField][Header("Player Status")]
		private PVPUnitRow playerUnitRow;
		[SerializeField]
		private CreateUnitBanner unitPanels;
		[SerializeField]
		private Image imgNotice;
		/// <summary>
		/// Response of the RaidHome API, read by JsonUtil.Deserialize. unit.leader is used as a
		/// 1-based index into unit.member, so leader 1 names member[0].
		/// </summary>
		private class ResRaidBase{
			public List<InPopRaidBoss> raids{get;set;}
			public RaidAlarm alarm{get;set;}
			public CostInfo life{get;set;}
			public PVPUnitInfo unit{get;set;}
			public BCPurchase purchase{get;set;}
			public int tuto{get;set;}
			public int request_num{get;set;}
			public ResRepairUnitsAll repair{get;set;}
		}
		/// <summary>
		/// One boss entry of the raid list. id is sent as rbid in reward, relief and battle
		/// requests, and bossimg is the key into dictSDBundles.
		/// </summary>
		public class InPopRaidBoss{
			public int id{get;set;}
			public bool join{get;set;}
			public int enc{get;set;}
			public string name{get;set;}
			public string bossname{get;set;}
			public int lv{get;set;}
			public string bossimg{get;set;}
			public int hpnow{get;set;}
			public int hpmax{get;set;}
			public int dmg{get;set;}
			public int stat{get;set;}
			public int open{get;set;}
			public int limit{get;set;}
			public int entry{get;set;}
		}
		[SerializeField][Header("Raid")]
		private ScrollRect scrRaid;
		private class ResRaidRecord{
			public RaidRecord result{get;set;}
			public List<RaidBossRecord> bosses{get;set;}
		}
		public class RaidRecord{
			public int maxlv{get;set;}
			public int encount{get;set;}
			public int encrare{get;set;}
			public int battle{get;set;}
			public int relief{get;set;}
			public int finish{get;set;}
			public string sdt{get;set;}
			public string edt{get;set;}
		}
		public class RaidBossRecord{
			public int id{get;set;}
			public string name{get;set;}
			public string nicknm{get;set;}
			public string type{get;set;}
			public string img{get;set;}
			public string voice{get;set;}
			public string sdt{get;set;}
			public string edt{get;set;}
		}
		public class ResRaidBtl{
			public PVPPlayerInfo player{get;set;}
			public RaidEnemyInfo enemy_info{get;set;}
			public int rbdid{get;set;}
		}
		/// <summary>
		/// Request body that names a raid boss by id; the relief request extends it so its body
		/// carries both rbid and rescue.
		/// </summary>
		private class ReqRaidID{
			public int rbid{get;set;}
		}
		private class ReqRaidRelief : ReqRaidID{
			public int rescue{get;set;}
		}
		public class RaidCharaSD{
			public string key;
			public string assetPath;
			public Sprite sprite;
		}
		/// <summary>
		/// Exposes the SD cache so the record modal can look up boss sprites that WaitForLoadSD has
		/// filled.
		/// </summary>
		public Dictionary<string,RaidCharaSD> DictSDBundles{get{return dictSDBundles;}}
		/// <summary>
		/// Face banners keyed by character image name, then by the clamped HP state, so one
		/// character can hold a sprite for each damage level already seen.
		/// </summary>
		private Dictionary<string,CharaFaceImg> dictFaceBundles = new Dictionary<string,CharaFaceImg>();
		private Dictionary<string,RaidCharaSD> dictSDBundles = new Dictionary<string,RaidCharaSD>();
		private class CharaFaceImg{
			public string key;
			public Dictionary<int,FaceDiff> dictFacies = new Dictionary<int, FaceDiff>();
		}
		private class FaceDiff{
			public Sprite sprite;
		    public string assetPath;
		}
		/// <summary>
		/// Holds the leader's voice clips once WaitForLoadCharaFace has loaded them;
		/// PlayLeaderVoice reads them and OnDestroy unloads them.
		/// </summary>
		private UnitVoiceManager leaderVoice = new UnitVoiceManager();
		private List<RaidBossPanel> raidBossPnlList = new List<RaidBossPanel>();
		private List<InPopRaidBoss> resRaidInfoList = new List<InPopRaidBoss>();
		[SerializeField]
		private Transform transRaidBossPnls;
		[SerializeField]
		private CostPanel raidCostPanel;
		private RaidBossPanel selectRaid;
		private RaidBossPanel selectedRaid;
		/// <summary>
		/// Visibility level for the next relief request, stored by ReqRelief because RequestConnect
		/// only receives the category.
		/// </summary>
		private int raidReliefOpen;
		/// <summary>
		/// The boss panel the player acted on; its RaidBossInfo.id is read when building reward,
		/// relief and battle requests, so it must be set before those are sent. The reward and
		/// relief success paths clear it.
		/// </summary>
		private RaidBossPanel selectedRaidPnl;
		private Transform ngPanelTransform;
		private string cautionTxt;
		/// <summary>
		/// Last full RaidHome response. BaseInfo and UnitInfoUpdate replace it, while CostUpdate
		/// overwrites only its life field.
		/// </summary>
		private ResRaidBase resRaidBase;
		public RaidBossPanel SelectRaid{get{return selectRaid;}}
		public RaidBossPanel SelectedRaid{get{return selectedRaid;}}
		public RaidBossPanel SelectedRaidPnl{
			get{
				return selectedRaidPnl;
			}
			set{
				selectedRaidPnl = value;
			}
		}
		protected override void Start(){
			base.Start();
			InitComponents();
			// The first request loads all screen data; the window animation only plays once that
			// request has succeeded.
			StartCoroutine(WaitForConnect(ReqCategory.BaseInfo));
		}
		private void SetPlayerData(){
 			playerUnitRow.SetPlayerName(AppData.Instance.playerPersonalData.name);
			playerUnitRow.SetPlayerLV(AppData.Instance.playerPersonalData.lv);
			playerUnitRow.SetPlayerTitle(AppData.Instance.playerPersonalData.title);
			// The unit name is applied only when the response has one, so an empty name leaves
			// whatever the row already shows.
			if(!string.IsNullOrEmpty(resRaidBase.unit.name)){
              playerUnitRow.SetUnitName(resRaidBase.unit.name);
            }
		}
		private void InitComponents(){
			SetBtns();
		}
		/// <summary>
		/// Unloads the textures of every cached face and SD sprite and then empties both caches, so
		/// the memory is freed when the window goes away.
		/// </summary>
		private void OnDestroy(){
			if(leaderVoice!=null){
				leaderVoice.UnloadAllVoices();
			}
			if(dictFaceBundles.Count>0){
				foreach(CharaFaceImg charaInfo in dictFaceBundles.Values){
					if(charaInfo.dictFacies.Count>0){
						foreach(FaceDiff bundle in charaInfo.dictFacies.Values){
							if(bundle.sprite!=null){
								Resources.UnloadAsset(bundle.sprite.texture);
							}
						}
						charaInfo.dictFacies.Clear();
					}
				}
				dictFaceBundles.Clear();
			}
			if(dictSDBundles.Count>0){
				foreach(RaidCharaSD bundle in dictSDBundles.Values){
					if(bundle.sprite!=null){
						Resources.UnloadAsset(bundle.sprite.texture);
					}
				}
				dictSDBundles.Clear();
			}
		}
		/// <summary>
		/// Builds the unit banner with a face sprite for each member chosen by current HP, which
		/// requires WaitForLoadCharaFace to have cached that image and state first or the
		/// dictionary lookup throws.
		/// </summary>
		private void SetUnit(List<UnitMember> memList,int leaderIdx=0){
			List<Sprite> lstSprite = new List<Sprite>();
			for(int i=0 ; i<memList.Count ; i++){
				// States above 3 are folded into 3, so a member whose state is 5 uses the face
				// stored under key 3; the loaders fold high states the same way so the keys agree.
				int state = (int)UnitDef.GetCurrentStateWithOnlyHP(memList[i].hp,memList[i].hp_max);
				if(state>3){
					state = 3;
				}
				lstSprite.Add(dictFaceBundles[memList[i].img].dictFacies[state].sprite);
			}
			unitPanels.CreateUnit(resRaidBase.unit.member,lstSprite,leaderIdx);
		}
		/// <summary>
		/// Same sprite selection as SetUnit, but refreshes existing banner entries instead of
		/// creating them; used after a unit info update.
		/// </summary>
		private void UpdateUnit(List<UnitMember> memList,int leaderIdx=0){
			List<Sprite> lstSprite = new List<Sprite>();
			for(int i=0 ; i<memList.Count ; i++){
				int state = (int)UnitDef.GetCurrentStateWithOnlyHP(memList[i].hp,memList[i].hp_max);
				if(state>3){
					state = 3;
				}
				lstSprite.Add(dictFaceBundles[memList[i].img].dictFacies[state].sprite);
			}
			unitPanels.UpdateUnit(resRaidBase.unit.member,lstSprite,leaderIdx);
		}
		/// <summary>
		/// Destroys the old boss panels and creates one panel per entry of resRaidInfoList, stacked
		/// downward 165 units apart. The content height is set to fit them: three bosses sit at
		/// offsets 0, -165 and -330 and give a height of 495. Each boss SD sprite must already be
		/// in dictSDBundles.
		/// </summary>
		private void UpdateRaidBoss(){
			ClearRaidBoss();
			Vector3 pos = RaidDef.raidBossBasePos;
			float height=0;
			foreach(InPopRaidBoss resRIL in resRaidInfoList){
				RaidBossPanel rbPrefab = GameObject.Instantiate(Resources.Load<RaidBossPanel>("Prefabs/RaidView/RaidBossPanel"));
				rbPrefab.SetTransform(pos,transRaidBossPnls,this);
				pos.y -= 165;
				height += 165;
				rbPrefab.SetInfo(resRIL,dictSDBundles[resRIL.bossimg].sprite);
				// The panel calls CallbackBossPanelEnd when its time runs out, so this window
				// removes it and closes the gap.
				rbPrefab.SetEndTimeProcess(CallbackBossPanelEnd);
				raidBossPnlList.Add(rbPrefab);
			}
			Vector2 tmpScrSize = scrRaid.content.sizeDelta;
			tmpScrSize.y = height;
			scrRaid.content.sizeDelta = tmpScrSize;
			// Scrolls back to the top after the list is rebuilt.
			scrRaid.verticalNormalizedPosition = 1f;
			FindLockClick();
		}
		/// <summary>
		/// Re-stacks the remaining panels without recreating them. With three panels and the middle
		/// one removed, the third moves from -330 to -165 and the content height shrinks to 330.
		/// </summary>
		private void PlacementBossPanels(){
			Vector3 pos = RaidDef.raidBossBasePos;
			float height=0;
			foreach(RaidBossPanel raidBossPnl in raidBossPnlList){
				raidBossPnl.transform.localPosition = pos;
				pos.y -= 165;
				height += 165;
			}
			Vector2 tmpScrSize = scrRaid.content.sizeDelta;
			tmpScrSize.y = height;
			scrRaid.content.sizeDelta = tmpScrSize;
			scrRaid.verticalNormalizedPosition = 1f;
		}
		/// <summary>
		/// Shows a warning panel when the unit check reports at least one problem, replacing any
		/// panel already shown, and removes the panel when the count is zero.
		/// </summary>
		private void CheckNG(CheckInfo ngCheck){
           	if(ngCheck.ng_num>0){
            	if(ngPanelTransform!=null) Destroy(ngPanelTransform.gameObject);
            	ngPanelTransform = CreateNGPanel(ngCheck.msg);
          	}
          	else if(ngPanelTransform!=null){
            	Destroy(ngPanelTransform.gameObject);
          	}
        }
		/// <summary>
		/// The panel is parented to this window's parent, not to the window, so it sits beside the
		/// window at PVPDef.NGPanelPos. The prefab must have a child named str holding a Text.
		/// </summary>
		private Transform CreateNGPanel(string ngReasonStr){
            Transform ngPnl = GameObject.Instantiate<Transform>(Resources.Load<Transform>("Prefabs/RepairLineView/HoldUnitNumOver"));
            ngPnl.SetParent(transform.parent);
            ngPnl.localScale = Vector3.one;
            ngPnl.localPosition = PVPDef.NGPanelPos;
            Text txtNG = ngPnl.FindChild("str").GetComponent<Text>();
            txtNG.text = ngReasonStr;
			return ngPnl;
		}
		/// <summary>
		/// ボスパネル・ターン終了時の処理
		/// </summary>
		private void CallbackBossPanelEnd(RaidBossPanel sender){
			// The panel is removed from the list before it is destroyed and the rest are
			// repositioned, so later layout passes never touch it.
			raidBossPnlList.Remove(sender);
			Destroy(sender.gameObject);
			PlacementBossPanels();
		}
		/// <summary>
		/// レイドボスリストを空にしてレイドボスパネルを削除
		/// </summary>
		private void ClearRaidBoss() {
			// Panels may already have been destroyed elsewhere; Unity destroyed objects compare
			// equal to null, so those entries are skipped.
			if(raidBossPnlList!=null){
				foreach(RaidBossPanel raidBossPnl in raidBossPnlList){
					if(raidBossPnl!=null){
						Destroy(raidBossPnl.gameObject);
					}
				}
			}
			raidBossPnlList = new List<RaidBossPanel>();
		}
		/// <summary>
		/// 討伐開始可能か
		/// </summary>
		/// <returns>開始可能かどうか</returns>
		private bool IsCheckRaidStart(){
			// NGチェック
			if(resRaidBase.unit.check.ng_num>0){
				cautionTxt = resRaidBase.unit.check.msg;
				return false;
			}
			// A cost of 0 blocks the start; any value of 1 or more passes.
			if(resRaidBase.life.now<1){
				cautionTxt = "共闘コストが不足しています";
				return false;
			}
			// cautionTxt is a side effect read by ShowBtlConfPopup, so it is cleared here to keep
			// an older message from showing.
			cautionTxt = null;
			return true;
		}
		private void PlayLeaderVoice(){
			// Picks one of the two sortie clips with equal odds.
			if(MathUtil.GetRandomBool()){
				soundManager.PlayVoice(leaderVoice.GetVoiceClip(VoiceDef.VoiceType._sortie1));
				return ;
			}
			soundManager.PlayVoice(leaderVoice.GetVoiceClip(VoiceDef.VoiceType._sortie2));
		}
		#region ボタン押下時
		/// <summary>
		/// ボタンセット
		/// </summary>
		private void SetBtns(){
			// Each button is checked for null, so a button left unassigned in the inspector just
			// gets no handler.
			if(btnRepair != null) btnRepair.onClick = OnClickRepair;
			if(btnSPEquipMake != null) btnSPEquipMake.onClick = OnClickSPEquipMake;
			if(btnUpdate != null) btnUpdate.onClick = OnClickUpdate;
			if(btnRule != null) btnRule.onClick = OnClickRule;
			if(btnRaidInfo != null) btnRaidInfo.onClick = OnClickRecord;
			if(btnUnitsRepair != null) btnUnitsRepair.onClick = OnClickUnitsRepair;
			if(btnFriend != null) btnFriend.onClick = OnClickFriend;
		}
		/// <summary>
		/// Opens the cost purchase popup; clicks and the menu stay locked until CallbackClosePopup
		/// releases them with action 0.
		/// </summary>
		private void OnClickRepair(ClickableObj sender) {
			(sender as UGUIMenuButton).Prepare();
			LockClick();
			mainFunction.LockMenuBtn(true);
			// The popup keeps a reference to this window and the purchase item from the last
			// RaidHome response, so it can call ReqRepair to start the payment.
			RaidCostPopup cPopup = Instantiate(Resources.Load<RaidCostPopup>("Prefabs/RaidView/Popup/PopupRCPurchaseConf"));
			cPopup.SetTransform(raidView.TransPopupCanvas);
			cPopup.raidMainWindow = this;
			cPopup.SetPurchaseItem(resRaidBase.purchase);
			cPopup.Show(CallbackClosePopup);
			popupObject = cPopup.gameObject;
		}
		private void OnClickSPEquipMake(ClickableObj sender){
			LockClick();
			mainFunction.LockMenuBtn(true);
			// Hands control to the raid view to load the limited equipment screen; the locks set
			// here are not released in this window.
			raidView.LoadLimitedEquip();
		}
		/// <summary>
		/// アップデートボタン催事
		/// </summary>
		private void OnClickUpdate(ClickableObj sender){
			(sender as UGUIMenuButton).Prepare();
			LockClick();
			mainFunction.LockMenuBtn(true);
			// Refreshes only the boss list; the BossListUpdate success path unlocks clicks and,
			// through the shared tail of SuccessProcess, the menu.
			StartCoroutine(WaitForConnect(ReqCategory.BossListUpdate));
		}
		/// <summary>
		/// ルールボタンクリック時イベント
		/// </summary>
		private void OnClickRule(ClickableObj sender) {
			(sender as UGUIMenuButton).Prepare();
			LockClick();
			mainFunction.LockMenuBtn(true);
			RaidRulePopup Popup = Instantiate(Resources.Load<RaidRulePopup>("Prefabs/RaidView/Popup/RaidRulePopup"));
			Popup.SetTransform(raidView.TransPopupCanvas);
			Popup.Show(CallbackClosePopup);
			popupObject = Popup.gameObject;
		}
		private void OnClickRecord(ClickableObj sender){
			(sender as UGUIMenuButton).Prepare();
			LockClick();
			mainFunction.LockMenuBtn(true);
			// The record modal opens only after the server replies and the boss SD images have
			// loaded.
			StartCoroutine(WaitForConnect(ReqCategory.Record));
		}
		/// <summary>
		/// 部隊編成ボタンクリック時イベント
		/// </summary>
		private void OnClickUnitsRepair(ClickableObj sender){
			(sender as UGUIMenuButton).Prepare();
			LockClick();
			mainFunction.LockMenuBtn(true);
			RepairBattalionPopup popup = Instantiate(Resources.Load<RepairBattalionPopup>("Prefabs/Common/Popup/RepairBattalionConfPopup"));
			popup.transform.SetParent(raidView.TransPopupCanvas);
			// The popup receives the repair data and unit name from the last RaidHome response and
			// later reports back through NotifyCloseUnitsRepair.
			popup.Init(RepairBattalionPopup.TargetScene.RaidView,resRaidBase.repair,resRaidBase.unit.name);
			popup.Show(CallbackClosePopup);
			popupObject = popup.gameObject;
		}
		private void OnClickFriend(ClickableObj sender){
			LockClick();
			mainFunction.LockMenuBtn(true);
			// Hands control to the raid view to load the friend screen; the locks set here are not
			// released in this window.
			raidView.LoadFriendView();
		}
		/// <summary>
		/// 報酬受け取りポップアップ表示
		/// </summary>
		public void ShowRewardPopup(){
			LockClick();
			mainFunction.LockMenuBtn(true);
			// Sends the reward request for SelectedRaidPnl; the reward popup opens once the
			// response arrives.
			StartCoroutine(WaitForConnect(ReqCategory.RwdRecieve));
		}
		/// <summary>
		/// 救援要請ポップアップ表示
		/// </summary>
		public void ShowReliefPopup(){
			LockClick();
			mainFunction.LockMenuBtn(true);
			RaidReliefPopup rPopup = Instantiate(Resources.Load<RaidReliefPopup>("Prefabs/RaidView/Popup/RaidReliefPopup"));
			rPopup.SetTransform(raidView.TransPopupCanvas);
			rPopup.raidMainWindow = this;
			rPopup.Show(CallbackClosePopup);
			// The popup's buttons reflect the current visibility of the selected boss, so
			// SelectedRaidPnl must be set before this is called.
			rPopup.SetBtnState(SelectedRaidPnl.RaidBossInfo.open);
			rPopup.ShowPopup();
			popupObject = rPopup.gameObject;
		}
		/// <summary>
		/// 討伐ポップアップ表示
		/// </summary>
		public void ShowBtlConfPopup(){
			LockClick();
			mainFunction.LockMenuBtn(true);
			RaidBtlConfPopup confPopup = Instantiate(Resources.Load<RaidBtlConfPopup>("Prefabs/RaidView/Popup/RaidBtlConfPopup"));
			confPopup.SetTransform(raidView.TransPopupCanvas);
			confPopup.raidMainWindow = this;
			confPopup.Show(CallbackClosePopup);
			confPopup.ShowPopup();
			// Arguments are evaluated left to right, so IsCheckRaidStart sets cautionTxt before it
			// is read for the second argument.
			confPopup.CheckStart(IsCheckRaidStart(),cautionTxt);
			popupObject = confPopup.gameObject;
		}
		/// <summary>
		/// On a first visit (tuto equal to 1) the rule popup opens automatically, and the unit
		/// check warning is shown either way.
		/// </summary>
		public void CallbackShowWindow(){
			if(resRaidBase.tuto==1){
				OnClickRule(btnRule);
			}
			CheckNG(resRaidBase.unit.check);
		}
		/// <summary>
		/// Action 0 (Cancel) releases the click and menu locks. Any other action leaves them
		/// locked, because a request started from the popup will release them when it completes.
		/// The popup object is destroyed in every case.
		/// </summary>
		private void CallbackClosePopup(int act){
			switch(act){
			case 0:
				UnlockClick();
				mainFunction.LockMenuBtn(false);
				break;
			case 1:
				break;
			default:
				break;
			}
			if(popupObject != null) {
				Destroy(popupObject);
				popupObject = null;
			}
		}
		/// <summary>
		/// モーダル閉じた時のコールバック処理
		/// </summary>
		/// <param name="closeModal">モーダルのインスタンス</param>
		private void CallBackCloseModal(BaseModal closeModal){			
			UnlockClick();
			mainFunction.LockMenuBtn(false);
			if(popupObject != null) {
				Destroy(popupObject);
				popupObject = null;
			}
		}
		/// <summary>
		/// リカバリーポイント払ったとき
		/// </summary>
		private void CallbackCostRevive(){
			// Adds one to the locally held cost so IsCheckRaidStart sees it before the next
			// RaidHome refresh; called by the cost panel through delegateCallRevive.
			resRaidBase.life.now += 1;
			//復活ボタン消す👻
			btnRepair.IsEnable = false;
		}
		#endregion
		#region 部隊編成ポップアップからの呼び出し
		/// <summary>
		/// 部隊編成ポップアップを閉じたときの処理
		/// </summary>
		/// <param name="act">ポップアップの選択内容</param>
		public void NotifyCloseUnitsRepair(RepairBattalionPopup.Action act){
			if(act==RepairBattalionPopup.Action.Yes){
				StartCoroutine(WaitForConnect(ReqCategory.UnitsRepairDo));
			}
			else{
				UnlockClick();
				mainFunction.LockMenuBtn(false);
			}
			if(popupObject != null) {
				Destroy(popupObject);
				popupObject = null;
			}
		}
		/// <summary>
		/// 部隊編成結果ポップアップを閉じたときの処理
		/// </summary>
		public void NotifyCloseUnitsRepairResult(){
			// Reloads the unit data from RaidHome after the repair result is dismissed; the
			// UnitInfoUpdate path then refreshes the banner and unlocks.
			StartCoroutine(WaitForConnect(ReqCategory.UnitInfoUpdate));
			if(popupObject != null) {
				Destroy(popupObject);
				popupObject = null;
			}
		}
		/// <summary>
		/// Continues the Repair flow that RequestConnect started. On success a CostUpdate request
		/// refreshes the cost from the server; on failure the status, phase, detail and message go
		/// to the log and the loading circle and locks are released.
		/// </summary>
		public void OnPaymentResult(ResultPayment result){
			if(result.status == ResultPayment.Status.Success){
				StartCoroutine(WaitForConnect(ReqCategory.CostUpdate));
			}
			else{
				string msg = string.Format("status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}",result.status,result.phase,result.statDetail,result.msg);
				raidView.HideLoadCircle();
				mainFunction.LockMenuBtn(false);
				UnlockClick();
				DebugEx.Log(msg);
			}
		}
		#endregion
		#region サーバリクエスト
		/// <summary>
		/// 報酬の受信
		/// </summary>
		/// <param name="idx">何も理解せず放り込まれる変数</param>
		public void ReqRwdRecieve(int idx){
			StartCoroutine(WaitForConnect(ReqCategory.RwdRecieve));
		}
		public void ReqRepair(){
			StartCoroutine(WaitForConnect(ReqCategory.Repair));
		}
		/// <summary>
		/// 救援要請パケット送信
		/// </summary>
		/// <param name="openState">公開範囲</param>
		public void ReqRelief(int openState){
			// The value must be stored before the coroutine starts, since RequestConnect reads it
			// when it builds the body.
			raidReliefOpen = openState;
			StartCoroutine(WaitForConnect(ReqCategory.Relief));
		}
		/// <summary>
		/// 討伐開始パケット送信
		/// </summary>
		public void ReqCombat(){
			StartCoroutine(WaitForConnect(ReqCategory.Combat));
		}
		#endregion
		/// <summary>
		/// サーバと通信する
		//全てのリクエストで使用する共通処理クラス
		/// </summary>
		/// <returns>コルーチン返却</returns>
		private IEnumerator WaitForConnect(ReqCategory reqCategory){
			raidView.ShowLoadCircle();
			mainFunction.LockMenuBtn(true);
			bool isSuccess = false;
			isSuccess = RequestConnect(reqCategory);
			if(!isSuccess){
				yield break;
			}
			while(netManager.WWWState != WWWDef.WWWState.Finish){
				yield return null;
			}
			WWWDef.Result result = netManager.Result;
			switch(result){
			case WWWDef.Result.Success:
				// Yielding the nested coroutine makes this coroutine wait until all asset loading
				// in SuccessProcess is done.
				yield return SuccessProcess(reqCategory);
				break;
			default:
				raidView.ConectionErrorProcess();
				break;
			}
		}
		/// <summary>
		/// 選択したリクエストカテゴリを送信
		/// </summary>
		/// <param name="category">リクエストカテゴリ</param>
		/// <returns>リクエスト結果</returns>
		private bool RequestConnect(ReqCategory category){
			// Returns whether a request was sent. Reward, relief and battle requests need
			// SelectedRaidPnl set; Repair needs the purchase data from the last RaidHome response.
			switch(category){
			case ReqCategory.BaseInfo:
			case ReqCategory.BossListUpdate:
			case ReqCategory.CostUpdate:
			case ReqCategory.UnitInfoUpdate:
				return netManager.PostRequest(WWWDef.APIType.RaidHome);
			case ReqCategory.RwdRecieve:
				ReqRaidID rwdRecieveID = new ReqRaidID();
				rwdRecieveID.rbid = SelectedRaidPnl.RaidBossInfo.id;
				return netManager.PostRequest<ReqRaidID>(WWWDef.APIType.RaidGetReward,rwdRecieveID);
			case ReqCategory.Relief:
				ReqRaidRelief reliefReq = new ReqRaidRelief();
				reliefReq.rbid = SelectedRaidPnl.RaidBossInfo.id;
				reliefReq.rescue = raidReliefOpen;
				return netManager.PostRequest<ReqRaidRelief>(WWWDef.APIType.RaidRescue,reliefReq);
			case ReqCategory.Record:
				return netManager.PostRequest(WWWDef.APIType.RaidRecord);
			case ReqCategory.Combat:
				ReqRaidID req = new ReqRaidID();
				req.rbid = SelectedRaidPnl.RaidBossInfo.id;
				return netManager.PostRequest<ReqRaidID>(WWWDef.APIType.RaidBattleStart,req);
			case ReqCategory.Repair:
				// Copies the purchase data into a StoreItem and picks the payment path from
				// WWWDef.IsVMPaymentOnBuyItem; the result arrives later through OnPaymentResult.
				StoreItem item = new StoreItem();
				item.gno = resRaidBase.purchase.gno;
				item.name = resRaidBase.purchase.name;
				item.num = resRaidBase.purchase.num;
				item.price = resRaidBase.purchase.price;
				item.sku = resRaidBase.purchase.sku;
				if(WWWDef.IsVMPaymentOnBuyItem){
					//決済モジュールから課金処理(vm決済)。
					Purchase.Instance.RequestVMtoItemPayment(item,OnPaymentResult);
				}else{
					//決済モジュールから課金処理(通常処理)。
					Purchase.Instance.RequestPayment(item, OnPaymentResult);
				}
				// Returns false so WaitForConnect does not wait on netManager, which sends nothing
				// for a payment.
				return false;
			case ReqCategory.UnitsRepairDo:
				return netManager.PostRequest(WWWDef.APIType.RepairUnitDo);
			default:
				return false;
			}
		}
		/// <summary>
		/// 成功した際のレスポンス結果の加工処理
		/// </summary>
		/// <param name="category">リクエストされたカテゴリ</param>
		/// <returns>コールチーン返却</returns>
		private IEnumerator SuccessProcess(ReqCategory category){
			switch(category){
			case ReqCategory.BaseInfo:
				resRaidBase = JsonUtil.Deserialize<ResRaidBase>(netManager.GetReponsJSON());
				// On the first load the order matters: face and voice assets must load before
				// SetUnit reads dictFaceBundles, and boss SD images must load before
				// UpdateRaidBoss reads dictSDBundles.
				mainFunction.SetRaidAlarm(resRaidBase.alarm);
				resRaidInfoList = resRaidBase.raids;
				imgNotice.enabled = (resRaidBase.request_num>0)?true:false;
				if(resRaidBase.unit.member.Count>0){
					// leader is 1-based, so leader 1 takes the voice of member[0].
					yield return WaitForLoadCharaFace(resRaidBase.unit.member,resRaidBase.unit.member[resRaidBase.unit.leader-1].voice);
				}
				raidCostPanel.delegateCallRevive = CallbackCostRevive;
				raidCostPanel.CreateCost(resRaidBase.life);
				SetPlayerData();
				SetUnit(resRaidBase.unit.member,resRaidBase.unit.leader);
				List<string> imgList = new List<string>();
				foreach(InPopRaidBoss resRIL in resRaidInfoList){
					imgList.Add(resRIL.bossimg);
				}
				yield return WaitForLoadSD(imgList);
				UpdateRaidBoss();
				// The repair button is disabled while any cost remains, so buying a refill is
				// offered only when the cost is 0.
				if(resRaidBase.life.now>0){
					btnRepair.IsEnable = false;
				}
				if(resRaidBase.repair!=null && resRaidBase.repair.flg>0){
					SetActiveUnitRepairBaloon(btnUnitsRepair,true);
				}
				animator.Play(HashWindowShow);
				break;
			case ReqCategory.BossListUpdate:
				// Only the alarm and boss list are taken from this response; resRaidBase keeps its
				// earlier unit, cost and purchase data.
				ResRaidBase resBossListUpdate = JsonUtil.Deserialize<ResRaidBase>(netManager.GetReponsJSON());
				mainFunction.SetRaidAlarm(resBossListUpdate.alarm);
				resRaidInfoList = resBossListUpdate.raids;
				List<string> imgUpList = new List<string>();
				foreach(InPopRaidBoss resRIL in resRaidInfoList){
					imgUpList.Add(resRIL.bossimg);
				}
				yield return WaitForLoadSD(imgUpList);
				UpdateRaidBoss();
				UnlockClick();
				break;
			case ReqCategory.UnitInfoUpdate:
				// Replaces the whole cached response and loads only faces for HP states not yet
				// cached, without reloading the leader voice.
				resRaidBase = JsonUtil.Deserialize<ResRaidBase>(netManager.GetReponsJSON());
				if(resRaidBase.unit.member.Count>0){
					yield return WaitForLoadCharaFaceDiffs(resRaidBase.unit.member);
				}
				UpdateUnit(resRaidBase.unit.member,resRaidBase.unit.leader);
				CheckNG(resRaidBase.unit.check);
				SetActiveUnitRepairBaloon(btnUnitsRepair,false);
				UnlockClick();
				break;
			case ReqCategory.RwdRecieve:
				ResRaidReward resReward = JsonUtil.Deserialize<ResRaidReward>(netManager.GetReponsJSON());
				RaidRewardPopup rwdPopup = GameObject.Instantiate(Resources.Load<RaidRewardPopup>("Prefabs/RaidView/Popup/RaidRewardPopup"));
				rwdPopup.SetTransform(raidView.TransPopupCanvas);
				rwdPopup.Show(CallbackClosePopup);
				// The reward popup shows the selected boss with its cached SD sprite, and the
				// selection is then cleared.
				rwdPopup.SetResData(SelectedRaidPnl.RaidBossInfo,resReward,dictSDBundles[SelectedRaidPnl.RaidBossInfo.bossimg].sprite);
				popupObject = rwdPopup.gameObject;
				SelectedRaidPnl = null;
				yield break;
			case ReqCategory.Relief:
				DonePopup popupReliefDone = GameObject.Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
				popupReliefDone.SetTransform(raidView.TransPopupCanvas);
				popupReliefDone.Show(CallbackClosePopup);
				popupReliefDone.SetMsg("救援要請を行いました");
				popupObject = popupReliefDone.gameObject;
				SelectedRaidPnl = null;
				raidView.HideLoadCircle();
				yield break;
			case ReqCategory.Combat:
				ResRaidBtl resCombat = JsonUtil.Deserialize<ResRaidBtl>(netManager.GetReponsJSON());
				raidView.HideLoadCircle();
				PlayLeaderVoice();
				raidView.LoadSceneCombat(resCombat);
				yield break;
			case ReqCategory.Record:
				ResRaidRecord resRecord = JsonUtil.Deserialize<ResRaidRecord>(netManager.GetReponsJSON());
				List<string> imgRecordList = new List<string>();
				// Boss images from the record are loaded into the shared SD cache, which the modal
				// reads through DictSDBundles.
				foreach(RaidBossRecord resRcd in resRecord.bosses){
					imgRecordList.Add(resRcd.img);
				}
				yield return WaitForLoadSD(imgRecordList);
				RaidRecordModal recordPopup = GameObject.Instantiate(Resources.Load<RaidRecordModal>("Prefabs/RaidView/RaidRecordModal"));
				recordPopup.Show(raidView.TransPopupCanvas,CallBackCloseModal);
				recordPopup.SetResData(resRecord.result,resRecord.bosses,DictSDBundles);
				popupObject = recordPopup.gameObject;
				raidView.HideLoadCircle();
				yield break;
			case ReqCategory.CostUpdate:
				ResRaidBase resCostUpdate = JsonUtil.Deserialize<ResRaidBase>(netManager.GetReponsJSON());
				// Only the cost is copied into the cached response; everything else stays as it
				// was.
				resRaidBase.life = resCostUpdate.life;
				raidCostPanel.UpdateCost(resCostUpdate.life);
				btnRepair.IsEnable = false;
				DonePopup popup = GameObject.Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
				popup.SetTransform(raidView.TransPopupCanvas);
				popup.Show(CallbackClosePopup);
				popup.SetMsg("共闘コストが回復しました。");
				popupObject = popup.gameObject;
				raidView.HideLoadCircle();
				yield break;
			case ReqCategory.UnitsRepairDo:
				RepairBattalionResultPopup unitRepairResultPopup = Instantiate(Resources.Load<RepairBattalionResultPopup>("Prefabs/Common/Popup/RepairBattalionResultPopup"));
				unitRepairResultPopup.Init(RepairBattalionResultPopup.TargetView.Raid,raidView.TransPopupCanvas);
				// Clicks stay locked while the result popup is open; NotifyCloseUnitsRepairResult
				// later starts the unit refresh that unlocks them.
				LockClick();
				raidView.HideLoadCircle();
				yield break;
			}
			raidView.HideLoadCircle();
			mainFunction.LockMenuBtn(false);
		}
		/// <summary>
		/// キャラフェイス絵のアセットバンドルのロード待機
		/// </summary>
		/// <returns>コルーチン</returns>
		public IEnumerator WaitForLoadCharaFace(List<UnitMember> memberList,string unitVoiceName=null){
			List<string> bundles = new List<string>();
			List<string> imgNameList = new List<string>();
			List<int> stateList = new List<int>();
            UnitDef.UnitState memState = UnitDef.UnitState.None;
			int i=0;
			bool isDiff = false;
			foreach(UnitMember mem in memberList){
				isDiff = false;
                memState = UnitDef.GetCurrentStateWithOnlyHP(mem.hp,mem.hp_max);
                if((int)memState>3){
                    memState = UnitDef.UnitState.BadlyDamaged;
                }
				// A known image with an unseen state becomes a new entry in the existing
				// dictionary (isDiff); an unknown image gets a new CharaFaceImg.
				if(dictFaceBundles.ContainsKey(mem.img)){
					if(dictFaceBundles[mem.img].dictFacies.ContainsKey((int)memState)){
						continue;
					}
					else{
						isDiff = true;
					}
				}
				imgNameList.Add(mem.img);
				stateList.Add((int)memState);
				CharaFaceImg charaDict = new CharaFaceImg();
				charaDict.key = string.Copy(mem.img);
				FaceDiff bundle = new FaceDiff();
		        // Asset path is the image name plus the banner size and the suffix for the state.
		        bundle.assetPath = "/Images/Character/Banner158x78/" + mem.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(memState);
				if(isDiff){
					dictFaceBundles[mem.img].dictFacies[(int)memState] = bundle;
				}
				else{
					charaDict.dictFacies[(int)memState] = bundle;
					dictFaceBundles[charaDict.key] = charaDict;
				}
		        bundles.Add(bundle.assetPath);
			}
			if(!string.IsNullOrEmpty(unitVoiceName)){
				string voiceName = VoiceDef.GetVoiceAssetBaseName(unitVoiceName);
				int mrg=0;
				voiceName += VoiceDef.VoiceClass._leader_voice;
				for(int j=0 ; j<memberList.Count ; j++){
					// The leader's mrg value comes from the first member with a matching voice and
					// defaults to 0 when none matches; it is used to build the voice asset name.
					if(unitVoiceName.Equals(memberList[j].voice)){
						mrg = memberList[j].mrg;
						break;
					}
				}
				voiceName = VoiceDef.ConvertAssetBaseName(voiceName,mrg);
				voiceName = VoiceDef.GetVoiceRootPath(unitVoiceName) + voiceName;
				bundles.Add(voiceName);
			}
			ABDef.LoadState state = ABDef.LoadState.Connecting;
			bundleManager.LoadAssetBundles(bundles.ToArray(),true);
			//アセットバンドルリストがアクティブになる前に処理が走るのを防ぐためにワンフレCO間の空き時間を用意している
			do{
	            yield return null;
				state = bundleManager.UpdateLoadState();
			}while(state==ABDef.LoadState.Connecting);
			// Sprites are filled in only on success; each face takes the first Sprite of its
			// bundle.
			if(state == ABDef.LoadState.Success){
				for(i=0 ; i<imgNameList.Count ; i++){
					dictFaceBundles[imgNameList[i]].dictFacies[stateList[i]].sprite = bundleManager.LoaderList[bundles[i]].GetBundleAssets<Sprite>()[0];
				}
			}
			if(state == ABDef.LoadState.Success && !string.IsNullOrEmpty(unitVoiceName)){
				int mrg = 0;
				for(int j=0 ; j<memberList.Count ; j++){
					if(unitVoiceName.Equals(memberList[j].voice)){
						mrg = memberList[j].mrg;
						break;
					}
				}
				// After the face loop, i equals the number of faces, so bundles[i] is the voice
				// path appended last.
				leaderVoice.CreateVoiceDict(bundleManager.LoaderList[bundles[i]].Bundle,VoiceDef.VoiceClass._leader_voice,unitVoiceName,mrg);
				i++;
			}
			// Releases the loader list after the sprites and clips have been taken, for both
			// success and failure.
			bundleManager.ReleaseLoaderList();
		}
		/// <summary>
		/// Registers an SD entry for each new image name, loads those bundles, and on success fills
		/// every cached entry still lacking a sprite by its asset path. A name repeated in the list
		/// is requested only once, since the first one is added to the cache before the check runs
		/// again.
		/// </summary>
		public IEnumerator WaitForLoadSD(List<string> imgNameList){
			List<string> bundles = new List<string>();
			foreach(string imgName in imgNameList){
				if(!dictSDBundles.ContainsKey(imgName)){
					RaidCharaSD bundle = new RaidCharaSD();
					bundle.key = string.Copy(imgName);
		        	bundle.assetPath = "/Images/Character/SD/" + imgName + "_sd";
					dictSDBundles[bundle.key] = bundle;
		        	bundles.Add(bundle.assetPath);
				}
			}
			ABDef.LoadState state = ABDef.LoadState.Connecting;
			bundleManager.LoadAssetBundles(bundles.ToArray(),true);
			//アセットバンドルリストがアクティブになる前に処理が走るのを防ぐためにワンフレCO間の空き時間を用意している
			do{
	            yield return null;
				state = bundleManager.UpdateLoadState();
			}while(state==ABDef.LoadState.Connecting);
			if(state == ABDef.LoadState.Success){
				foreach(RaidCharaSD bundle in dictSDBundles.Values){
					if(bundle.sprite==null){
						bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
					}
				}
			}
			bundleManager.ReleaseLoaderList();
		}
		/// <summary>
		/// Same face caching and load as WaitForLoadCharaFace without the voice, used when the unit
		/// changes after the first load.
		/// </summary>
		public IEnumerator WaitForLoadCharaFaceDiffs(List<UnitMember> memberList){
			List<string> bundles = new List<string>();
			List<string> imgNameList = new List<string>();
			List<int> stateList = new List<int>();
            UnitDef.UnitState memState = UnitDef.UnitState.None;
			int i=0;
			bool isDiff = false;
			foreach(UnitMember mem in memberList){
				isDiff = false;
                memState = UnitDef.GetCurrentStateWithOnlyHP(mem.hp,mem.hp_max);
                if((int)memState>3){
                    memState = UnitDef.UnitState.BadlyDamaged;
                }
				if(dictFaceBundles.ContainsKey(mem.img)){
					if(dictFaceBundles[mem.img].dictFacies.ContainsKey((int)memState)){
						continue;
					}
					else{
						isDiff = true;
					}
				}
				imgNameList.Add(mem.img);
				stateList.Add((int)memState);
				CharaFaceImg charaDict = new CharaFaceImg();
				charaDict.key = string.Copy(mem.img);
				FaceDiff bundle = new FaceDiff();
		        bundle.assetPath = "/Images/Character/Banner158x78/" + mem.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(memState);
				if(isDiff){
					dictFaceBundles[mem.img].dictFacies[(int)memState] = bundle;
				}
				else{
					charaDict.dictFacies[(int)memState] = bundle;
					dictFaceBundles[charaDict.key] = charaDict;
				}
		        bundles.Add(bundle.assetPath);
			}
			ABDef.LoadState state = ABDef.LoadState.Connecting;
			bundleManager.LoadAssetBundles(bundles.ToArray(),true);
			//アセットバンドルリストがアクティブになる前に処理が走るのを防ぐためにワンフレCO間の空き時間を用意している
			do{
	            yield return null;
				state = bundleManager.UpdateLoadState();
			}while(state==ABDef.LoadState.Connecting);
			if(state == ABDef.LoadState.Success){
				for(i=0 ; i<imgNameList.Count ; i++){
					dictFaceBundles[imgNameList[i]].dictFacies[stateList[i]].sprite = bundleManager.LoaderList[bundles[i]].GetBundleAssets<Sprite>()[0];
				}
			}
			bundleManager.ReleaseLoaderList();
		}
		/// <summary>
		/// Needs a child named baloon with an Animator on the button; its Action animation is
		/// played whether the balloon is shown or hidden.
		/// </summary>
		private void SetActiveUnitRepairBaloon(UGUIMenuButton btn,bool flag){
			GameObject baloon = btn.transform.Find("baloon").gameObject;	
			baloon.SetActive(flag);
			Animator anima = baloon.GetComponent<Animator>();
			anima.Play("Action");
		}
	}
}
