/*
 * Runs the post-battle result screen as a per-frame state machine. brmode picks the stage and
 * brstep the step within it, and each stage method moves on by timers, effect flags or the brstat
 * advance flag, then hands off through SwitchView. On the first frame the result for the current
 * combat mode is read from appData, its members are sorted by idx and the MVP is found. PvP goes
 * to the point stage and every other mode to the experience stage. Coroutines load reward and PvP
 * leader bundles and move brstep on when they finish, and OnDestroy unloads what they loaded.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Network.CombatResult;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Gen;
using Quarotor.Common.Audio;
using Quarotor.Common.UnityAnalytics;

public class BattleResultView : BaseView
{
	/// <summary>
	/// Values of brstat. NONE means the screen is still waiting. NEXT means the player or
	/// WaitForNext has asked to advance. CreateNextBtn and DeleteNextBtn set it back to NONE.
	/// </summary>
	public const int		BATTLE_RESULT_STAT_NONE = 0;
	public const int		BATTLE_RESULT_STAT_NEXT = 1;

	public const int		SPOIL_NONE = -1;

	/// <summary>
	/// Timeout used with stepTimer, after which a waiting step advances even with no click. The
	/// new-unit stage uses CharaVoiceNextStep instead.
	/// </summary>
	public const float		TIME_NEXT_STEP = 25f;
	private const float 	CharaVoiceNextStep = 50f;

	public const float		TIME_MVP_APPEAR = 1f;
	public const float		TIME_GET_EXP_NEXT_BTN = 1f;

	/// <summary>
	/// The capture stage shows each unit for TIME_GET_SPOIL_CHARA_EFF, or for the purgation value
	/// when IsPurgation reports true. It then plays the out animation for TIME_GET_SPOIL_FIN_EFF.
	/// </summary>
	public const float 		TIME_GET_SPOIL_CHARA_EFF = 3.75f;
	public const float 		TIME_GET_SPOIL_CHARA_PURGATION_EFF = 5f;
	public const float 		TIME_GET_SPOIL_FIN_EFF = 1.25f;

	/// <summary>
	/// The new-unit stage waits the voice wait, then the jingle wait, then another voice wait
	/// before the button appears. TIME_GET_NEW_CHARA_EFF is also reused for the PvP MVP and
	/// class-up waits.
	/// </summary>
	public const float 		TIME_GET_NEW_CHARA_JINGLE_WAIT = 3f;
	public const float 		TIME_GET_NEW_CHARA_VOICE_WAIT = 1f;
	public const float 		TIME_GET_NEW_CHARA_EFF = 1f;

	/// <summary>
	/// Area capture waits TIME_COMPLETE_EFF. When liberate.state is 3 it waits
	/// TIME_COUNTER_READY_EFF instead and then TIME_COUNTER_EFF for the counter animation.
	/// TIME_COUNTER_EFF is also the delay before the reward-item next button.
	/// </summary>
	public const float 		TIME_COMPLETE_EFF = 3f;
	public const float 		TIME_COUNTER_READY_EFF = 3.5f;
	public const float 		TIME_COUNTER_EFF = 1.5f;
	public const float 		TIME_OPEN_AREA_EFF = 2.5f;

	/// <summary>
	/// Wait lengths for the out animations that play before each stage hands off.
	/// </summary>
	public const float 		TIME_COMPLETE_FIN_EFF = 0.75f;
	public const float 		TIME_COUNTER_FIN_EFF = 0.75f;
	public const float 		TIME_OPEN_AREA_FIN_EFF = 0.75f;

	/// <summary>
	/// Three-phase loader state. UpdateResourceLoadingPhase and TutoResourceLoadingPhase each keep
	/// their own field of this type, so one load never moves the other's phase.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End,
	}

	/// <summary>
	/// These windows are opened and closed by SwitchView, except winGetPointDisp, which only
	/// DoGetPoint drives.
	/// </summary>
	[SerializeField] private BRGetExpDisp		winGetExpDisp		= null;
	[SerializeField] private BRGetSpoilsDisp	winGetSpoilsDisp	= null;
	[SerializeField] private BRGetCharaDisp		winGetCharaDisp		= null;
	[SerializeField] private BRCompliteDisp		winCompliteDisp		= null;
	[SerializeField] private BROpenAreaDisp		winOpenAreaDisp		= null;
	[SerializeField] private BRGetPointDisp 	winGetPointDisp 	= null;
	/// <summary>
	/// Parent for the panels instantiated at run time: the reward window and the raid appear,
	/// vanish and reward panels.
	/// </summary>
	[SerializeField] private Transform transCanvas;
	private BRGetRewardItem rewardWindow;
	private BRRaidReward raidRewardDisp;
	private BRRaidApper raidBossApper;
	private BRRaidBossVanish raidBossVanish;

	/// <summary>
	/// CreateNextBtn uses backHomeBtnPrefab when brmode is 4 or 5 and nextBtnPrefab for every other
	/// brmode.
	/// </summary>
	public GameObject nextBtnPrefab = null;
	public GameObject backHomeBtnPrefab = null;

	/// <summary>
	/// brmode holds a BR_VIEW_ID value cast to int and is 0 only before the first Update, which
	/// triggers the data load. brstep numbers the steps of each stage by tens: 10s experience, 20s
	/// capture, 30s new unit, 40s area capture, 50s area opening, 60s plus 610 PvP, 70s raid
	/// appearance, 80s raid reward, 90s reward items.
	/// </summary>
	int					brmode = 0;
	int					brstep = 0;
	/// <summary>
	/// Public so it can be set to NEXT from outside. Each wait on NEXT relies on CreateNextBtn
	/// having reset it first; otherwise a stale NEXT would skip straight through the step.
	/// </summary>
	public int			brstat = 0;
	
	/// <summary>
	/// stepTimer times player-facing waits and auto-advance timeouts, while effectWaitTimer times
	/// animations, so a step can run both at once.
	/// </summary>
	public TimeTrigger	stepTimer;
	public TimeTrigger effectWaitTimer;

	/// <summary>
	/// GetBattleResultData replaces these initial instances. Every non-PvP stage reads resultData,
	/// which for raid is built from raidResultData by GetConvertRaidToResultData.
	/// </summary>
	public ResCombatResult	resultData = new ResCombatResult();
	public ResPVPResult		pvpResultData = new ResPVPResult();
	public ResRaidResult	raidResultData = new ResRaidResult();

	public bool isWin;
	/// <summary>
	/// Index into the sorted member list; SetMVPCharaIndex keeps it at 0 for PvP.
	/// </summary>
	public int mvpCharaIdx = 0;
	public CombatDef.CombatMode combatMode;

	private GameObject nextBtnObj = null;

	public GameObject commonUIObj = null;

	/// <summary>
	/// Set when the home tutorial type is Combat. While brTutorialStep is getUnit, Update gives the
	/// frame to the tutorial panel instead of the stage methods.
	/// </summary>
	[HideInInspector] public bool tutorialFlag = false;
	[HideInInspector] public TutorialBase tutorialPanel;
	[HideInInspector] public BRDefine.BRTutorialStep brTutorialStep = BRDefine.BRTutorialStep.none;

	private Sprite spriteClassUpItem = null;
	/// <summary>
	/// Both sprite getters return the field as it is, which stays null until
	/// WaitForLoadItemAndLeader assigns it.
	/// </summary>
	public Sprite SpriteClassUpItem
	{
		get
		{
			if (spriteClassUpItem != null) return spriteClassUpItem;
			return null;
		}
	}
	private Sprite leaderImage = null;
	public Sprite LeaderImage
	{
		get
		{
			if (leaderImage != null) return leaderImage;
			return null;
		}
	}

	/// <summary>
	/// Voice clips for the PvP MVP. WaitForLoadItemAndLeader fills it, step 69 of DoGetPoint plays
	/// from it, and OnDestroy unloads it.
	/// </summary>
	private UnitVoiceManager leaderVoice = new UnitVoiceManager();
	public UnitVoiceManager LeaderVoice
	{
		get{ if (leaderVoice != null) return leaderVoice; return null; }
	}

	/// <summary>
	/// Found by name in Start and destroyed whenever this screen loads another scene.
	/// receiveSelMapChipData takes the grid chip type of the finished battle and is not set for
	/// raid.
	/// </summary>
	private GameObject receiveAreaSelectDataObj = null;
	public int receiveSelMapChipData;

	/// <summary>
	/// PlaySE indexes this list directly.
	/// </summary>
	[SerializeField]
	private List<AudioClip> seList = new List<AudioClip>();

	/// <summary>
	/// Only index 1 is played, in the counter path of DoCompDisp.
	/// </summary>
	[SerializeField]
	private AudioClip[] voiceList = new AudioClip[2];

	private BRUnitResManager brUnitResManager = null;
	public BRUnitResManager _BRUnitResManager
	{
		// Looks the component up once and caches it. If the GameObject has none, the getter
		// returns null and looks again on every call.
		get{ if (brUnitResManager == null) brUnitResManager = GetComponent<BRUnitResManager>(); return brUnitResManager; }
	}

	/// <summary>
	/// Handle of the WaitForNext coroutine in the reward-item stage, kept so a manual advance can
	/// stop the pending auto-advance.
	/// </summary>
	private Coroutine waitCorutine;

	private ResourceLoadStep resourceLoadStep;
	private ResourceLoadStep tutoLoadStep;

	/// <summary>
	/// One cache entry per reward key: the bundle path the icon comes from and the sprite taken
	/// from it, which stays null until a load succeeds.
	/// </summary>
	private class ItemIconBundle
	{
		public string key;
		public string assetPath;
		public Sprite sprite;
	}
	/// <summary>
	/// Filled by WaitForRewardItem. Entries persist across loads so each key is fetched once, and
	/// OnDestroy unloads their textures.
	/// </summary>
	private Dictionary<string, ItemIconBundle> dictItemIcons = new Dictionary<string, ItemIconBundle>();

	void Start()
	{
		soundManager.PlayBGM( GenAudioRes.BGMClips.GetItem );

		mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		brmode = 0;

		stepTimer = new TimeTrigger();
		effectWaitTimer = new TimeTrigger();

		combatMode = appData.combatMode;

		// May be null; SwitchView checks before destroying it.
		receiveAreaSelectDataObj = GameObject.Find("AreaSelectData");

		switch ( combatMode )
		{
		case CombatDef.CombatMode.pvp:
			receiveSelMapChipData = appData.pvpResultData.gridChipType; 

			break;
		case CombatDef.CombatMode.raid:
			break;
		default:
			receiveSelMapChipData = appData.combatResultData.gridChipType; 

			break;
		}

		// Unlocks every ClickableObj in the scene so input works on this screen.
		ClickableObj[] _clickObjs = FindObjectsOfType<ClickableObj>();
		foreach(var clickObj in _clickObjs) { clickObj.SetLock(false); }
	}

	/// <summary>
	/// Releases what the loading coroutines brought in: the class-up icon, the leader image, the
	/// leader voices and every cached reward icon. Icons whose load failed have a null sprite and
	/// are skipped.
	/// </summary>
	void OnDestroy()
	{
		if ( spriteClassUpItem != null) { Resources.UnloadAsset( spriteClassUpItem.texture ); }
		if ( leaderImage != null ) { Resources.UnloadAsset(leaderImage.texture); }

		if ( leaderVoice != null ) { leaderVoice.UnloadAllVoices(); }
		
		if(dictItemIcons.Count > 0)
		{
			foreach(var itemBundle in dictItemIcons.Values)
			{
				if(itemBundle.sprite != null)
				{
					Resources.UnloadAsset(itemBundle.sprite.texture);
					itemBundle.sprite = null;
				}
			}
			dictItemIcons.Clear();
		}
	}

	void Update ()
	{		
		// First frame only. Loads the result data, picks the starting stage and opens its window.
		// PvP starts at step 60, which idles until WaitForShowPVPItem finishes loading and sets
		// 61.
		if ( brmode == 0 )
		{
			GetBattleResultData();

			switch ( combatMode )
			{
			case CombatDef.CombatMode.pvp:
				brmode = (int)BR_VIEW_ID.SHOW_ITEM_PVP;
				brstep = 60;
				StartCoroutine( WaitForShowPVPItem() );
				break;
			case CombatDef.CombatMode.normal:
			case CombatDef.CombatMode.maneuver:
			case CombatDef.CombatMode.raid:
			default:
				brmode = (int)BR_VIEW_ID.GET_EXP;
				brstep = 10;
				break;
			}
			SwitchView( brmode );
			return;
		}

		// While the panel owns the getUnit step, no stage method runs, so DoGetCharaDisp stays at
		// step 33. It waits until a click lands while TextIndex is 2. stepTimer is then set to 1,
		// and step 33 waits that out before showing the button.
		if (tutorialFlag)
		{
			switch (brTutorialStep)
			{
			case BRDefine.BRTutorialStep.getUnit:
				// 演出進行中
				if (tutorialPanel.UpdateMessage())
				{
					// クリックアクション
					if (tutorialPanel.ClickAction())
					{
						// チュートリアルメッセージ終了
						if (tutorialPanel.TextIndex == 2)
						{
							tutorialPanel.Hide(false);
							// 次へボタンを出す
							stepTimer.Set(1.0f);
							// チュートリアル終了
							brTutorialStep = BRDefine.BRTutorialStep.none;
						}
						else
						{
							tutorialPanel.ShowNext();
						}
					}
				}
				return;
			// DoGetCharaDisp step 34 sets finish after it has already moved brmode on, so clearing
			// the flag here costs one frame in which no stage runs.
			case BRDefine.BRTutorialStep.finish:
				// チュートリアル終了
				tutorialFlag = false;
				return;
			}
		}

		// END_COMBAT, RETURN_PVP_SET and TO_RAID have no case because SwitchView has already
		// started their scene load.
		switch( brmode )
		{
		case (int)BR_VIEW_ID.GET_EXP:
			DoGetExpDisp();
			break;
		case (int)BR_VIEW_ID.GET_ITEM:
			DoGetItem();
			break;
		// PVP報酬獲得
		case (int)BR_VIEW_ID.SHOW_ITEM_PVP:
			DoGetPoint();
			break;
		case (int)BR_VIEW_ID.GET_SPOILS:
			DoGetSpoilsDisp();
			break;
		case (int)BR_VIEW_ID.GET_CHARA:
			DoGetCharaDisp();
			break;
		case (int)BR_VIEW_ID.COMP:
			DoCompDisp();
			break;
		case (int)BR_VIEW_ID.OPEN_AREA:
			DoOpenAreaDisp();
			break;
		case (int)BR_VIEW_ID.RAID_APPEAR:
			DoRaidAppearDisp();
			break;	
		case (int)BR_VIEW_ID.RAID_REWARD:
			DoRaidRewardDisp();
			break;	
		}
	}

	private void DoGetExpDisp()
	{
		switch( brstep )
		{
		// UpdateResourceLoadingPhase returns true at the earliest on its third call, so this step
		// lasts at least three frames. A combat tutorial then detours through step 16 to load the
		// tutorial bundle.
		case 10:
			if( UpdateResourceLoadingPhase() )
			{
				if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat)
				{
					tutorialFlag = true;
					brstep = 16;
				}
				else
				{
					brstep = 11;
				}
			}
			break;
		case 16:
			if(TutoResourceLoadingPhase())
			{
				brstep = 11;
			}
			break;
		// Builds the experience window, then waits TIME_MVP_APPEAR before the MVP appears.
		case 11:
			brstep = 12;
			winGetExpDisp.Init();
			winGetExpDisp.ShapeCharaUnitInfo();
			winGetExpDisp.CreateWinExpWindow();
			winGetExpDisp.CreateCharaStatObj(mainFunction.PlayerName);
			effectWaitTimer.Set( TIME_MVP_APPEAR );
			break;

		case 12:
			if( effectWaitTimer.IsEnd() )
			{
				brstep = 13;
				winGetExpDisp.CreateMVPChara( isWin );

				// Maneuver plays its own voice. Other modes play the MVP voice on a win and the
				// leader's defeat voice on a loss.
				switch ( combatMode )
				{
				case CombatDef.CombatMode.maneuver:
					soundManager.PlayVoice( BRUnitResManager.Instance.GetManeuverCharaVoice() );
					break;
				case CombatDef.CombatMode.normal:
				case CombatDef.CombatMode.pvp:
				case CombatDef.CombatMode.raid:
				default:
					if ( isWin )
					{
						soundManager.PlayVoice( BRUnitResManager.Instance.GetMVPCharaVoice() );
					}
					else
					{
						soundManager.PlayVoice( BRUnitResManager.Instance.GetLoseLeaderVoice() );
					}
					break;
				}

				effectWaitTimer.Set( TIME_MVP_APPEAR );
			}
			break;

		case 13:
			if( effectWaitTimer.IsEnd() )
			{
				brstep = 14;
			}
			break;

		// Waits on the window's own effect flag rather than a timer, so this step holds until
		// isEffFinish turns true.
		case 14:
			if( winGetExpDisp.isEffFinish )
			{
				brstep = 15;
				stepTimer.Set (TIME_NEXT_STEP);
				CreateNextBtn();
			}
			break;

		case 15:
			// Advances on a click or after TIME_NEXT_STEP, and a lost raid goes straight home.
			// Otherwise the first non-empty result wins, in this order: reward items, captured
			// units, new unit, area capture, raid trigger, then raid reward for raid or home for
			// other modes. For example, with rwd empty, two cap_id entries and drop_id 5, the
			// capture stage comes first and later hands off to the new-unit stage.
			if( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				soundManager.StopVoice();

				switch ( combatMode )
				{
					case CombatDef.CombatMode.raid:
						if ( !isWin )
						{
							// Raidは「矢印」で戻れないように変更
							brmode = (int)BR_VIEW_ID.END_COMBAT;
							SwitchView( brmode );
							return;
						}
						break;
				}
				DeleteNextBtn();

				if( resultData.rwd.Count > 0 )
				{
					brmode = (int)BR_VIEW_ID.GET_ITEM;
					brstep = 90;
					//アイテム報酬獲得演出に移行
					SwitchView( brmode );
				}
				else if( resultData.cap_id.Count > 0 )
				{
					brmode = (int)BR_VIEW_ID.GET_SPOILS;
					brstep = 20;
					// 捕獲ユニット獲得演出に移行
					SwitchView( brmode );
				}
				else if( resultData.drop_id > 0 )
				{
					brmode = (int)BR_VIEW_ID.GET_CHARA;
					brstep = 30;
					// 新規ユニット獲得演出に移行
					SwitchView( brmode );
				}
				else if( resultData.liberate.state != 0 )
				{
					brmode = (int)BR_VIEW_ID.COMP;
					brstep = 40;
					// エリア制圧成功演出に移行
					SwitchView( brmode );
				}
				else if( resultData.raidTrg != 0 )
				{
					brmode = (int)BR_VIEW_ID.RAID_APPEAR;
					brstep = 70;
					//レイドボス誕生orenemy消失演出に移行
					SwitchView( brmode );
				}
				else
				{
					switch ( combatMode )
					{
					case CombatDef.CombatMode.raid:
						brmode = (int)BR_VIEW_ID.RAID_REWARD;
						brstep = 80;
						SwitchView( brmode );
						break;
					default:
						brmode = (int)BR_VIEW_ID.END_COMBAT;
						SwitchView( brmode );
						break;
					}
				}
			}
			break;
		}
	}

	private void DoGetItem()
	{
		switch (brstep)
		{
		case 90:
			brstep = 91;
			// Starting the coroutine by its name string means renaming WaitForGetReward fails only
			// at run time. Step 91 idles until that coroutine sets brstep to 92.
			StartCoroutine( "WaitForGetReward" );
			break;
		case 91:
			break;
		case 92:
			// Shows the rewards and brings in the next button after TIME_COUNTER_EFF. WaitForNext
			// sets NEXT after 15 seconds, so the stage ends even without a click.
			rewardWindow = Instantiate(Resources.Load<BRGetRewardItem>("Prefabs/BattleResult/GetReward"));
			rewardWindow.SetTransform(transCanvas);
			rewardWindow.SetRewards(resultData.rwd);
			brstep = 93;
			StartCoroutine( "WaitForCreateNextBtn", TIME_COUNTER_EFF );
			waitCorutine = StartCoroutine( "WaitForNext", 15f );
		break;
		case 93:
			// A click stops the pending auto-advance; if WaitForNext itself set NEXT, that
			// coroutine has already ended. The same precedence as the experience stage follows,
			// starting from captured units.
			if ( brstat == BATTLE_RESULT_STAT_NEXT )
			{
				StopCoroutine( waitCorutine );
				waitCorutine = null;
				Destroy( rewardWindow.gameObject );

				DeleteNextBtn();

				if( resultData.cap_id.Count > 0 )
				{
					brmode = (int)BR_VIEW_ID.GET_SPOILS;
					brstep = 20;
					// 捕獲ユニット獲得演出に移行
					SwitchView( brmode );
				}
				else if( resultData.drop_id > 0 )
				{
					brmode = (int)BR_VIEW_ID.GET_CHARA;
					brstep = 30;
					// 新規ユニット獲得演出に移行
					SwitchView( brmode );
				}
				else if( resultData.liberate.state != 0 )
				{
					brmode = (int)BR_VIEW_ID.COMP;
					brstep = 40;
					// エリア制圧成功演出に移行
					SwitchView( brmode );
				}
				else if( resultData.raidTrg != 0 )
				{
					brmode = (int)BR_VIEW_ID.RAID_APPEAR;
					brstep = 70;
					//レイドボス誕生orenemy消失演出に移行
					SwitchView( brmode );
				}
				else
				{
					switch ( combatMode )
					{
					case CombatDef.CombatMode.raid:
						brmode = (int)BR_VIEW_ID.RAID_REWARD;
						brstep = 80;
						SwitchView( brmode );
						break;
					default:
						brmode = (int)BR_VIEW_ID.END_COMBAT;
						SwitchView( brmode );
						break;
					}
				}
			}
			break;
		}
	}

	private void DoGetPoint()
	{
		switch ( brstep )
		{
		// Idles until WaitForShowPVPItem sets 61, which it does whether or not the load succeeded.
		case 60:
			break;
		case 61:
			brstep = 62;
			winGetPointDisp.Init();
			effectWaitTimer.Set( 0.5f );
			break;

		case 62:
			if( effectWaitTimer.IsEnd() )
			{
				brstep = 63;
				winGetPointDisp.CreateMVPChara();
				effectWaitTimer.Set( TIME_GET_NEW_CHARA_EFF );
			}
			break;

		case 63:
			if( effectWaitTimer.IsEnd() )
			{
				brstep = 65;
			}
			break;

		case 65:	// 報酬ポイント表示
			winGetPointDisp.StartPointGet();
			brstep = 66;
			break;
		
		case 66:	// 報酬表示終了待ち
			// This step has no timer fallback and waits only for brstat to become NEXT.
			if ( brstat == BATTLE_RESULT_STAT_NEXT )
			{
				brstep = 67;
			}
			break;
		
		case 67:	// クラスアップ演出開始
			// The class-up effect runs for any is_up above zero, but the loader fetches the
			// class-up icon only when is_up is exactly 1 and a reward exists.
			if( pvpResultData.result.is_up > 0 )
			{
				brstep = 68;
				winGetPointDisp.StartClassPerform();
				effectWaitTimer.Set( TIME_GET_NEW_CHARA_EFF );
			}
			else
			{
				brstep = 69;
			}
	
			break;
		case 68:	// クラスアップ演出終了待ち
			if( effectWaitTimer.IsEnd() )
			{
				brstep = 69;
			}
			break;
		case 69:	// 表示終了待ち
		{
			// CreateNextBtn resets brstat, clearing the NEXT that ended step 66, so step 610 waits
			// for a fresh click or the timeout.
			brstep = 610;
			stepTimer.Set (TIME_NEXT_STEP);

			if ( isWin )
			{
				soundManager.PlayVoice( leaderVoice.GetVoiceClip( VoiceDef.VoiceType._victory ) );
			}
			else
			{
				soundManager.PlayVoice( leaderVoice.GetVoiceClip( VoiceDef.VoiceType._defeat ) );
			}

			CreateNextBtn();
			break;
		}
		case 610:	// 戻る選択待ち
			// Resets the combat mode, the suspended-battle flag, the combat game data and the
			// sortie id in appData before loading the PvP scene.
			if ( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				soundManager.StopVoice();

				appData.combatMode = CombatDef.CombatMode.normal;
				appData.savedata.isCombatSuspendFlag = false;
				appData.combatGameData.Clear();
				appData.sortieStartData.sortieid = -1;

				brmode = (int)BR_VIEW_ID.RETURN_PVP_SET;
				SwitchView( brmode );
			}
			break;
		}
	}

	/// <summary>
	/// ドロップした捕獲ユニット表示
	/// </summary>
	private void DoGetSpoilsDisp()
	{
		switch( brstep )
		{
		// Each captured unit is shown in turn. Step 21 waits for its effect, 22 for a click or the
		// timeout, and 23 for the out animation, then the flow returns to 21 while IsExistNext
		// reports more. A purgation unit holds stepTimer at 5 instead of 3.75.
		case 20:
			winGetSpoilsDisp.Init();
			brstep = 21;
			winGetSpoilsDisp.CreateSpoilsChara();

			if ( winGetSpoilsDisp.IsPurgation() )
			{
				stepTimer.Set (TIME_GET_SPOIL_CHARA_PURGATION_EFF);
			}
			else
			{
				stepTimer.Set (TIME_GET_SPOIL_CHARA_EFF);
			}

			break;
		case 21:
			if( stepTimer.IsEnd() )
			{
				brstep = 22;

				stepTimer.Set (TIME_NEXT_STEP);

				// isPlayVoice and voiceCnt come from the capture window and decide whether a
				// capture voice plays and which one.
				if ( winGetSpoilsDisp.isPlayVoice )
				{
					soundManager.PlayVoice( BRUnitResManager.Instance.GetCaptureCharaVoice(winGetSpoilsDisp.voiceCnt) );
				}

				CreateNextBtn();
			}
			break;
		case 22:	// 輸送続行待ち
			if ( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				brstep = 23;
				soundManager.StopVoice();
				winGetSpoilsDisp.PlayEffOutAnime();
				effectWaitTimer.Set( TIME_GET_SPOIL_FIN_EFF );
			}
			break;
		case 23:
			DeleteNextBtn();
			if(effectWaitTimer.IsEnd() )
			{
				if ( winGetSpoilsDisp.IsExistNext() )
				{	// 続行
					brstep = 21;
					winGetSpoilsDisp.DeleteSpoilsChara();
					winGetSpoilsDisp.CreateSpoilsChara();

					if ( winGetSpoilsDisp.IsPurgation() )
					{
						stepTimer.Set (TIME_GET_SPOIL_CHARA_PURGATION_EFF);
					}
					else
					{
						stepTimer.Set (TIME_GET_SPOIL_CHARA_EFF);
					}
				}
				else
				{	// 終了
					// The chain resumes after captured units: new unit, area capture, raid
					// trigger, then raid reward or home.
					if(resultData.drop_id > 0)
					{
						brmode = (int)BR_VIEW_ID.GET_CHARA;
						brstep = 30;
						// 新規ユニット獲得演出に移行
						SwitchView( brmode );
					}
					else if( resultData.liberate.state != 0 )
					{
						brmode = (int)BR_VIEW_ID.COMP;
						brstep = 40;
						// エリア制圧成功演出に移行
						SwitchView( brmode );
					}
					else if( resultData.raidTrg != 0 )
					{
						brmode = (int)BR_VIEW_ID.RAID_APPEAR;
						brstep = 70;
						//レイドボス誕生orenemy消失演出に移行
						SwitchView( brmode );
					}
					else
					{
						switch ( combatMode )
						{
						case CombatDef.CombatMode.raid:
							brmode = (int)BR_VIEW_ID.RAID_REWARD;
							brstep = 80;
							SwitchView( brmode );
							break;
						default:
							brmode = (int)BR_VIEW_ID.END_COMBAT;
							SwitchView( brmode );
							break;
						}
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// ドロップした界略ユニット表示
	/// </summary>
	private void DoGetCharaDisp()
	{
		switch( brstep )
		{
		case 30:
			brstep = 31;
			winGetCharaDisp.CreateObtainChara();
			stepTimer.Set (TIME_GET_NEW_CHARA_VOICE_WAIT);

			// BarTopを消す
			Invoke( "InvisibleBarTop", TIME_GET_NEW_CHARA_VOICE_WAIT);
			break;
		case 31:
			if( stepTimer.IsEnd() )
			{
				brstep = 32;
				stepTimer.Set (TIME_GET_NEW_CHARA_JINGLE_WAIT);

				SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle( GenAudioRes.JingleClip.GetBaseGirl );
			}
			break;
		case 32:
			if( stepTimer.IsEnd() )
			{
				brstep = 33;
				// Outside the tutorial, the unit voice plays and step 33 follows after the voice
				// wait. In the tutorial, Update hands the frame to the panel and stepTimer stays
				// as it is until the tutorial sets it to 1.
				if( tutorialFlag == false )
				{
					stepTimer.Set (TIME_GET_NEW_CHARA_VOICE_WAIT);
				
					soundManager.PlayVoice( BRUnitResManager.Instance.GetCharaVoice() );
				}
				else
				{
					// チュートリアルメッセージ表示
					SetTutorialPanel();
					tutorialPanel.ShowAndInit( TutorialDef.Section.BattleResult, _BRUnitResManager.GetTutorialSprite() );
					brTutorialStep = BRDefine.BRTutorialStep.getUnit;
				}
			}
			break;
		case 33:
			if( stepTimer.IsEnd() )
			{
				brstep = 34;
				CreateNextBtn();
				// The button here waits CharaVoiceNextStep instead of TIME_NEXT_STEP before
				// auto-advancing.
				stepTimer.Set (CharaVoiceNextStep);
			}
			break;
		case 34:
			if ( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				if ( tutorialFlag )
				{
					// Marks the tutorial as done so Update clears tutorialFlag on the following
					// frame.
					brTutorialStep = BRDefine.BRTutorialStep.finish;
				}
				soundManager.StopVoice();

				winGetCharaDisp.DeleteObtainChara();

				DeleteNextBtn();

				if( resultData.liberate.state != 0 )
				{
					brmode = (int)BR_VIEW_ID.COMP;
					brstep = 40;
					// エリア制圧成功演出に移行
					SwitchView( brmode );
				}
				else if( resultData.raidTrg != 0 )
				{
					brmode = (int)BR_VIEW_ID.RAID_APPEAR;
					brstep = 70;
					//レイドボス誕生orenemy消失演出に移行
					SwitchView( brmode );
				}
				else
				{
					switch ( combatMode )
					{
					case CombatDef.CombatMode.raid:
						brmode = (int)BR_VIEW_ID.RAID_REWARD;
						brstep = 80;
						SwitchView( brmode );
						break;
					default:
						brmode = (int)BR_VIEW_ID.END_COMBAT;
						SwitchView( brmode );
						break;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// エリア制圧成功表示
	/// </summary>
	private void DoCompDisp()
	{
		switch( brstep )
		{
		case 40:
			brstep = 41;
			winCompliteDisp.CreateOpenMapChipEffect();
			winCompliteDisp.DispClearAreaName();			//クリアしたマップチップ名表示

			// liberate.state 3 picks the counter path (steps 44 to 46) instead of the plain
			// completion path (42 and 43). The top bar is shown again because the new-unit stage
			// may have hidden it.
			if ( resultData.liberate.state == 3 )
			{	// reset 演出
				effectWaitTimer.Set( TIME_COUNTER_READY_EFF );
			}
			else
			{
				effectWaitTimer.Set( TIME_COMPLETE_EFF );
			}

			SetBarTopVisible(true);
			break;

		case 41:
			if( effectWaitTimer.IsEnd() )
			{
				if ( resultData.liberate.state == 3 )
				{	// reset 演出
					brstep = 44;
					winCompliteDisp.PlayCounterEffInAnime();
					effectWaitTimer.Set( TIME_COUNTER_EFF );

	UAEventSender.SendViewCallEvent("BRCounter");
				}
				else
				{
					brstep = 42;
					stepTimer.Set (TIME_NEXT_STEP);
					CreateNextBtn();
				}
			}
			break;

		case 42:
			if ( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				brstep = 43;
				winCompliteDisp.PlayEffOutAnime();
				effectWaitTimer.Set( TIME_COMPLETE_FIN_EFF );
			}
			break;
		case 43:
			if(effectWaitTimer.IsEnd() )
			{
				DeleteNextBtn();
				// With pref_id 0, the area-opening stage is skipped. Any other value moves to that
				// stage, whose effect is created before SwitchView opens its window. The counter
				// path never reaches area opening.
				if( resultData.liberate.pref_id == 0 )
				{
					if( resultData.raidTrg != 0 )
					{
						brmode = (int)BR_VIEW_ID.RAID_APPEAR;
						brstep = 70;
						//レイドボス誕生orenemy消失演出に移行
						SwitchView( brmode );
					}
					else
					{
						switch ( combatMode )
						{
						case CombatDef.CombatMode.raid:
							brmode = (int)BR_VIEW_ID.RAID_REWARD;
							brstep = 80;
							SwitchView( brmode );
							break;
						default:
							brmode = (int)BR_VIEW_ID.END_COMBAT;
							SwitchView( brmode );
							break;
						}
					}
				}
				else
				{
					brmode = (int)BR_VIEW_ID.OPEN_AREA;
					brstep = 50;
					// エリア開放成功演出に移行
					winOpenAreaDisp.CreateOpenAreaEffect();
					SwitchView( brmode );
				}
			}
			break;

		case 44:
			if(effectWaitTimer.IsEnd() )
			{
				brstep = 45;
				
				stepTimer.Set (TIME_NEXT_STEP);
				CreateNextBtn();

				soundManager.StopVoice();
				soundManager.PlayVoice( voiceList[1] );
			}
			break;

		case 45:
			if ( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				brstep = 46;
				winCompliteDisp.PlayCounterEffOutAnime();
				effectWaitTimer.Set( TIME_COMPLETE_FIN_EFF );
			}
			break;

		case 46:
			if(effectWaitTimer.IsEnd() )
			{
				if( resultData.raidTrg != 0 )
				{
					brmode = (int)BR_VIEW_ID.RAID_APPEAR;
					brstep = 70;
					//レイドボス誕生orenemy消失演出に移行
					SwitchView( brmode );
				}
				else
				{
					switch ( combatMode )
					{
					case CombatDef.CombatMode.raid:
						brmode = (int)BR_VIEW_ID.RAID_REWARD;
						brstep = 80;
						SwitchView( brmode );
						break;
					default:
						brmode = (int)BR_VIEW_ID.END_COMBAT;
						SwitchView( brmode );
						break;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// エリア開放成功表示
	/// </summary>
	private void DoOpenAreaDisp()
	{
		switch( brstep )
		{
		// Shows the opened area name, waits TIME_OPEN_AREA_EFF, then waits for a click or the
		// timeout and the out animation before the raid trigger check.
		case 50:
			brstep = 51;
			winOpenAreaDisp.DispOpenAreaName();	//開放したマップチップ名表示
			effectWaitTimer.Set( TIME_OPEN_AREA_EFF );
			break;

		case 51:
			if(effectWaitTimer.IsEnd() )
			{
				brstep = 52;
				stepTimer.Set (TIME_NEXT_STEP);
				CreateNextBtn();

				soundManager.StopVoice();
			}
			break;
			
		case 52:
			if ( brstat == BATTLE_RESULT_STAT_NEXT || stepTimer.IsEnd() )
			{
				brstep = 53;
				winOpenAreaDisp.PlayEffOutAnime();
				effectWaitTimer.Set( TIME_OPEN_AREA_FIN_EFF );
			}
			break;
		case 53:
			if(effectWaitTimer.IsEnd() )
			{
				soundManager.StopVoice();

				DeleteNextBtn();

				if ( resultData.raidTrg != 0 )
				{
					brmode = (int)BR_VIEW_ID.RAID_APPEAR;
					brstep = 70;
					//レイドボス誕生orenemy消失演出に移行
					SwitchView( brmode );
				}
				else
				{
					switch ( combatMode )
					{
					case CombatDef.CombatMode.raid:
						brmode = (int)BR_VIEW_ID.RAID_REWARD;
						brstep = 80;
						SwitchView( brmode );
						break;
					default:
						brmode = (int)BR_VIEW_ID.END_COMBAT;
						SwitchView( brmode );
						break;
					}
				}
			}
			break;

			
		}
	}

	/// <summary>
	/// RaidBoss出現orenemy消失表示
	/// </summary>
	private void DoRaidAppearDisp()
	{
		switch( brstep )
		{
		case 70:
			SetBarTopVisible(true);
			// state 1 builds the boss appearance panel and any other value builds the vanish
			// panel. Their data is set one frame later in step 71. Step 72 idles, and leaving this
			// stage is left to SelectNextAct.
			if(resultData.raid.state == 1)	//出現。
			{
				raidBossApper = Instantiate(Resources.Load<BRRaidApper>("Prefabs/BattleResult/Raid/RaidBossAppea"));
				raidBossApper.SetTransform(transCanvas);
			}
			else//消失。
			{
				raidBossVanish = Instantiate(Resources.Load<BRRaidBossVanish>("Prefabs/BattleResult/Raid/RaidBossVanish"));
				raidBossVanish.SetTransform(transCanvas);
				raidBossVanish.SetData(_BRUnitResManager.GetApperBossSprite());
			}

			brstep = 71;
			break;
		case 71:
			if(resultData.raid.state == 1)	//出現。
			{
				raidBossApper.SetData(resultData.raid.name,_BRUnitResManager.GetApperBossSprite());
			}
			else
			{
				raidBossVanish.PlayPerformance();
			}
			brstep = 72;
			break;
		case 72:
			
			break;
		}
	}

	public void SelectNextAct(BRDefine.SelectesAction act)
	{
		// Yes loads the raid scene; No and any other value return home.
		switch(act)
		{
		case BRDefine.SelectesAction.Yes:
			brmode = (int)BR_VIEW_ID.TO_RAID;
			SwitchView( brmode );
			break;
		case BRDefine.SelectesAction.No:
			brmode = (int)BR_VIEW_ID.END_COMBAT;
			SwitchView( brmode );
			break;
		default:
			brmode = (int)BR_VIEW_ID.END_COMBAT;
			SwitchView( brmode );
			break;
		}
	}

	private void DoRaidRewardDisp()
	{
		switch( brstep )
		{
		// Step 81 idles until OnClickCloseRaidRwd runs.
		case 80:
			SetBarTopVisible(true);
			brstep = 81;
			raidRewardDisp = Instantiate(Resources.Load<BRRaidReward>("Prefabs/BattleResult/Raid/RaidReward"));
			raidRewardDisp.SetTransform(transCanvas);
			raidRewardDisp.SetData(raidResultData.raid ,raidResultData.isWin);
			break;
		case 81:
			break;
		}
	}

	public void OnClickCloseRaidRwd()
	{
		// Resets the combat state in appData and both sortie ids to -1, then loads the raid scene.
		soundManager.StopVoice();

		appData.combatMode = CombatDef.CombatMode.normal;
		appData.savedata.isCombatSuspendFlag = false;
		appData.combatGameData.Clear();

		if ( appData.sortieStartData != null )
		{
			appData.sortieStartData.sortieid = -1;
		}
		appData.combatGameData.sortieid = -1;

		brmode = (int)BR_VIEW_ID.TO_RAID;
		SwitchView( brmode );
	}

	private void SetMVPCharaIndex()
	{
		// Takes the last member whose mvp is above zero, so mvp values 0, 1, 0, 1 give index 3,
		// and with none the index stays 0. It runs after the members are sorted by idx, so the
		// index refers to the sorted order.
		mvpCharaIdx = 0;

		switch ( combatMode )
		{
		case CombatDef.CombatMode.pvp:
			mvpCharaIdx = 0;
			break;
		case CombatDef.CombatMode.raid:
			for( int i = 0; i < raidResultData.member.Count; i++ )
			{
				if( raidResultData.member[i].mvp > 0 ) { mvpCharaIdx = i; }
			}
			break;
		default:
			for( int i = 0; i < resultData.member.Count; i++ )
			{
				if( resultData.member[i].mvp > 0 ) { mvpCharaIdx = i; }
			}
			break;
		}
	}

	private void SetTutorialPanel()
	{
		tutorialPanel = Instantiate( Resources.Load<TutorialBase>("Prefabs/Tutorial/ResultTutorial") );
		// SetParent keeps the world position by default, so scale and local position are reset
		// afterwards to put the panel at the canvas origin.
		tutorialPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvasUIRoot);
		tutorialPanel.transform.localScale = Vector3.one;
		tutorialPanel.transform.localPosition = Vector3.zero;
	}

	public void CreateNextBtn()
	{
		// Deleting first keeps a single tracked button. brmode is compared with literal numbers
		// standing for BR_VIEW_ID values, so renumbering that enum changes which branch a stage
		// takes.
		DeleteNextBtn();

		switch( brmode )
		{
		case 4: // エリア制圧
		case 5: // エリア解放
			nextBtnObj = Instantiate( backHomeBtnPrefab );

			if(brmode == 4 && resultData.liberate.pref_id > 0 )
			{
				nextBtnObj.transform.FindChild( "label" ).GetComponent<TextMesh>().text  = "確認";
			}
			break;
		default:
			nextBtnObj = Instantiate( nextBtnPrefab );

			if( brmode == 2 ||
				brmode == 3 )
			{
				nextBtnObj .transform.position =  new Vector3( nextBtnObj .transform.position.x,
																nextBtnObj .transform.position.y + 2.6f, 
																nextBtnObj .transform.position.z );
			}
			// In stages 1 and 6, maneuver, PvP and raid change the label, while normal mode keeps
			// the prefab's label.
			if(brmode == 1 || brmode == 6)
			{
				switch ( combatMode )
				{
				case CombatDef.CombatMode.maneuver:
				case CombatDef.CombatMode.pvp:
				case CombatDef.CombatMode.raid:
					nextBtnObj.transform.FindChild( "label" ).GetComponent<TextMesh>().text  = "帰還";
					break;
				}
			}

			break;
		}

		// Resetting here means a waiting step reacts only to clicks made on the new button.
		brstat = BATTLE_RESULT_STAT_NONE;
	}

	public void DeleteNextBtn()
	{
		// brstat is reset only when a button existed, so a NEXT set while no button is shown
		// survives this call.
		if( nextBtnObj != null )
		{
			Destroy( nextBtnObj );
			brstat = BATTLE_RESULT_STAT_NONE;
		}
	}

	/// <summary>
	/// Used by the reward-item stage to show the button after a delay given in seconds.
	/// </summary>
	private IEnumerator WaitForCreateNextBtn( float time )
	{
		yield return  new WaitForSeconds(time);
		CreateNextBtn();
	}

	/// <summary>
	/// Forces an advance after the given seconds. The reward-item stage stops it if the player
	/// advances first.
	/// </summary>
	private IEnumerator WaitForNext( float time )
	{
		yield return  new WaitForSeconds(time);
		brstat = BATTLE_RESULT_STAT_NEXT;
	}

	public void InvisibleBarTop()
	{
		SetBarTopVisible( false );
	}

	public void SetBarTopVisible( bool isVisible )
	{
		if ( commonUIObj != null )
		{
			commonUIObj.SetActive( isVisible );
		}
	}

	private void SwitchView( int changeView )
	{
		// Scene targets start a single-mode scene load and destroy the area-select object. Every
		// other id only toggles the five windows, opening the matching one and closing the rest.
		// Ids with no window here, such as the reward-item, PvP and raid stages, close all five.
		switch( changeView )
		{
		case (int)BR_VIEW_ID.END_COMBAT:
			sceneLoader.LoadNextScene( "HomeView",
										SceneLoader.SwitchType.Single, 0.1f );
			if( receiveAreaSelectDataObj != null )
			{ 
				Destroy( receiveAreaSelectDataObj ); 
			}
			break;
		case (int)BR_VIEW_ID.RETURN_PVP_SET:
			sceneLoader.LoadNextScene( "PVPView",
										SceneLoader.SwitchType.Single, 0.1f );

			mainFunction.BtnChange( MainFunction.MenuId.MenuPVP );
			mainFunction.DispMenuList();

			if( receiveAreaSelectDataObj != null ) { Destroy( receiveAreaSelectDataObj ); }
			break;
		case (int)BR_VIEW_ID.TO_RAID:
			mainFunction.BtnChange( MainFunction.MenuId.MenuRaid );

			sceneLoader.LoadNextScene( "RaidView",
										SceneLoader.SwitchType.Single, 0.1f );

			mainFunction.DispMenuList();
			if( receiveAreaSelectDataObj != null ) { Destroy( receiveAreaSelectDataObj ); }
			break;
		default: // シーン遷移を許可しないウィンドウ管理
			if( changeView == (int)BR_VIEW_ID.GET_EXP )
			{
				winGetExpDisp.Open();
			}
			else
			{
				winGetExpDisp.Close();
			}
			if( changeView == (int)BR_VIEW_ID.GET_SPOILS )
			{
				winGetSpoilsDisp.Open();

				UAEventSender.SendViewCallEvent("BRGetSpoils");
			}
			else
			{
				winGetSpoilsDisp.Close();
			}
			if( changeView == (int)BR_VIEW_ID.GET_CHARA )
			{
				winGetCharaDisp.Open();

				UAEventSender.SendViewCallEvent("BRGetChara");
			}
			else
			{
				winGetCharaDisp.Close();
			}
			if( changeView == (int)BR_VIEW_ID.COMP )
			{
				winCompliteDisp.Open();
			}
			else
			{
				winCompliteDisp.Close();
			}
			if( changeView == (int)BR_VIEW_ID.OPEN_AREA )
			{
				winOpenAreaDisp.Open();

				UAEventSender.SendViewCallEvent("BROpenArea");
			}
			else
			{
				winOpenAreaDisp.Close();
			}
			break;
		}
	}

	public void PlaySE( int type )
	{
		// type indexes seList directly, so a value outside the list throws
		// ArgumentOutOfRangeException.
		soundManager.PlaySE( seList[type] );
	}

	/// <summary>
	/// Advances one phase per call and returns true once, then resets to GetData so a later load
	/// starts fresh. Example: call 1 starts the preload and shows the load circle, call 2 finds it
	/// finished and moves to End, and call 3 hides the circle and returns true.
	/// </summary>
	private bool UpdateResourceLoadingPhase()
	{
		bool OK = false;
		switch ( resourceLoadStep )
		{
		case ResourceLoadStep.GetData:
			switch ( combatMode )
			{
			case CombatDef.CombatMode.pvp:
				_BRUnitResManager.StartPreLoadPVPAssetBundles();
				break;
			case CombatDef.CombatMode.raid:
				_BRUnitResManager.StartPreLoadRaidAssetBundles();
				break;
			default:
				_BRUnitResManager.StartPreloadAssetBundles();
				break;
			}
			ShowLoadCircle();
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			switch ( combatMode )
			{
			case CombatDef.CombatMode.pvp:
				if( _BRUnitResManager.IsPreLoadPVPFinished() )
				{
					resourceLoadStep = ResourceLoadStep.End;
				}
				break;
			case CombatDef.CombatMode.raid:
				if( _BRUnitResManager.IsPreLoadRaidFinished() )
				{
					resourceLoadStep = ResourceLoadStep.End;
				}
				break;
			default:
				if( _BRUnitResManager.IsPreloadFinished() )
				{
					resourceLoadStep = ResourceLoadStep.End;
				}
				break;
			}
			break;
		case ResourceLoadStep.End:
			resourceLoadStep = ResourceLoadStep.GetData;
			HideLoadCircle();
			OK = true;
			break;
		}
		return OK;
	}

	/// <summary>
	/// Same three-phase pattern for the tutorial bundle, using its own phase field.
	/// </summary>
	private bool TutoResourceLoadingPhase()
	{
		bool OK = false;
		switch ( tutoLoadStep )
		{
		case ResourceLoadStep.GetData:
			ShowLoadCircle();
			_BRUnitResManager.LoadBundleTutorial();
			tutoLoadStep = ResourceLoadStep.WaitResponce;
			break;
		case ResourceLoadStep.WaitResponce:
			if( _BRUnitResManager.IsTutorialLoadFinished() )
			{
				tutoLoadStep = ResourceLoadStep.End;
			}
			break;
		case ResourceLoadStep.End:
			tutoLoadStep = ResourceLoadStep.GetData;
			HideLoadCircle();
			OK = true;
			break;
		}
		return OK;
	}

	public void ShowLoadCircle()
	{
		loadPanel.ShowUp(0f);
	}

	public void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}

	/// <summary>
	/// 戦闘終了画面 用　戦果データ取得
	/// </summary>
	public void GetBattleResultData()
	{
		// Reads the mode's result from appData, sets isWin, sorts the members ascending by idx,
		// then picks the MVP index from the sorted list.
		switch ( combatMode )
		{
		case CombatDef.CombatMode.pvp:
			pvpResultData = new ResPVPResult();
			pvpResultData = appData.pvpResultData;
			isWin = pvpResultData.isWin;

			// ユニットに表示位置を反映
			int i, j;
			Member mem = new Member();
			// Exchange sort by idx: for idx 2, 0, 1 the first pass gives 0, 2, 1 and the second
			// gives 0, 1, 2. With fewer than two members the outer loop does not run.
			for (i = 0; i < pvpResultData.member.Count-1; i++)
			{
				for (j = i+1; j < pvpResultData.member.Count; j++)
				{
					if (pvpResultData.member[i].idx > pvpResultData.member[j].idx)
					{
						mem = pvpResultData.member[i];
						pvpResultData.member[i] = pvpResultData.member[j];
						pvpResultData.member[j] = mem;
					}
				}
			}
			break;
		case CombatDef.CombatMode.raid:
			raidResultData = new ResRaidResult();
			raidResultData = appData.raidResultData;
			isWin = raidResultData.isWin;

			// ユニットに表示位置を反映
			i=0;
			j=0;
			for (i = 0; i < raidResultData.member.Count-1; i++)
			{
				for (j = i+1; j < raidResultData.member.Count; j++)
				{
					if (raidResultData.member[i].idx > raidResultData.member[j].idx)
					{
						mem = raidResultData.member[i];
						raidResultData.member[i] = raidResultData.member[j];
						raidResultData.member[j] = mem;
					}
				}
			}
			// The raid stages share the combat-result path, so the raid result is turned into a
			// ResCombatResult.
			resultData = GetConvertRaidToResultData(raidResultData);
			break;
		default:
			resultData = new ResCombatResult();
			resultData = appData.combatResultData;
			isWin = resultData.isWin;

			// ユニットに表示位置を反映
			i=0;
			j=0;
			for (i = 0; i < resultData.member.Count-1; i++)
			{
				for (j = i+1; j < resultData.member.Count; j++)
				{
					if (resultData.member[i].idx > resultData.member[j].idx)
					{
						mem = resultData.member[i];
						resultData.member[i] = resultData.member[j];
						resultData.member[j] = mem;
					}
				}
			}
			break;
		}

		SetMVPCharaIndex();
	}

	private ResCombatResult GetConvertRaidToResultData(ResRaidResult res)
	{
		// Carries over capture ids, members, player and experience data. Rewards are empty and
		// drop_id and liberate.state are 0, so after experience only captured units, raidTrg or
		// the raid reward stage can follow.
		ResCombatResult tmpres = new ResCombatResult();
		tmpres.cap_id = res.cap_id;
		tmpres.closeReason = res.closeReason;
		tmpres.combatMode = res.combatMode;
		tmpres.member = res.member;
		tmpres.player = res.player;
		tmpres.win_exp = res.win_exp;
		tmpres.isWin = res.isWin;

		tmpres.rwd = new List<RewardItem>();
		tmpres.drop_id = 0;

		Liberate tmplib = new Liberate();
		tmplib.state = 0;
		tmpres.liberate = tmplib;

		ReidBossApper tmpRaid = new ReidBossApper();
		tmpRaid.state = 0;
		tmpres.raid = tmpRaid;

		return tmpres;
	}

    public Sprite GetIconSprite(RewardItem targetItemInfo)
    {
        // Throws KeyNotFoundException for a key WaitForRewardItem never added, and returns null
        // when that key's bundle failed to load.
        return dictItemIcons[targetItemInfo.GetKey()].sprite;
    }

    private IEnumerator WaitForGetReward()
	{
        ShowLoadCircle();
        yield return WaitForRewardItem();
        // brstep becomes 92 once loading ends, even if it failed, so the reward window is still
        // built.
        brstep = 92;
		HideLoadCircle();
    }

    private IEnumerator WaitForRewardItem()
	{
        if (resultData.rwd == null)
        {
            yield break;
        }
        var bundles = new List<string>();
        // Only keys not yet cached are queued, so a key repeated in rwd or seen in an earlier load
        // is not fetched again.
        foreach (var item in resultData.rwd)
        {
            string key = item.GetKey();
            if (!dictItemIcons.ContainsKey(key))
            {
                ItemIconBundle itemBundle = new ItemIconBundle();
                itemBundle.key = key;
                itemBundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.id);
                dictItemIcons[key] = itemBundle;

                bundles.Add(itemBundle.assetPath);
            }
        }

        ABDef.LoadState state = ABDef.LoadState.Connecting;
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        // Polls once per frame until the bundle manager leaves Connecting.
        do
        {
            yield return null;
            state = bundleManager.UpdateLoadState();

        } while (state == ABDef.LoadState.Connecting);

        // On success, each entry still lacking a sprite takes the first Sprite asset of its
        // bundle. On failure the sprites stay null.
        if (state == ABDef.LoadState.Success)
        {		
            foreach (var itemBunle in dictItemIcons.Values)
            {
                if (itemBunle.sprite == null)
                {
                    itemBunle.sprite = bundleManager.LoaderList[itemBunle.assetPath].GetBundleAssets<Sprite>()[0];
                }
            }
        }

        // The loader list is released whether or not the load succeeded.
        bundleManager.ReleaseLoaderList();
    }

    private IEnumerator WaitForShowPVPItem()
	{
		ShowLoadCircle();
        yield return WaitForLoadItemAndLeader();
        // ロード終わったので次…
        brstep = 61;
		HideLoadCircle();
    }

	private IEnumerator WaitForLoadItemAndLeader()
	{
		// The bundle order is fixed, and the indexing below relies on it: MVP stand image, then
		// voice bundle, then the class-up icon when is_up is 1 and a reward exists.
		var bundles = new List<string>();
		string assetName = UnitDef.GetStandImagePath(pvpResultData.member[mvpCharaIdx].state, pvpResultData.member[mvpCharaIdx].imgID);
		bundles.Add( assetName );
		// The voice bundle name is the base name plus the win or loss voice class, converted with
		// mrg, then prefixed with the voice root path. voiceName keeps the name without that root.
		assetName = VoiceDef.GetVoiceAssetBaseName(pvpResultData.member[mvpCharaIdx].voiceID);
		if( pvpResultData.isWin )
		{
			assetName += VoiceDef.VoiceClass._usualy_voice;
		}
		else
		{
			assetName += VoiceDef.VoiceClass._leader_voice;
		}
		assetName = VoiceDef.ConvertAssetBaseName(assetName, pvpResultData.member[mvpCharaIdx].mrg);
		var voiceName = assetName;

		assetName = VoiceDef.GetVoiceRootPath(pvpResultData.member[mvpCharaIdx].voiceID) + assetName;
		bundles.Add( assetName );
		
		if( pvpResultData.result.is_up == 1 && pvpResultData.rwd.Count > 0)
		{
			assetName = CommonRes.GetItemIconsBundlePath(
				pvpResultData.rwd[0].type,
				pvpResultData.rwd[0].id
			);
			bundles.Add(assetName);
		}

		ABDef.LoadState state = ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles( bundles.ToArray(), true );
		do
		{
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while( state == ABDef.LoadState.Connecting );

		// On failure, leaderImage and leaderVoice are left unfilled and the PvP stage still
		// proceeds.
		if( state != ABDef.LoadState.Success )
		{
			bundleManager.ReleaseLoaderList();
			yield break;
		}

		int index = 0;
		leaderImage = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
		index++;

		string resID;
		if( pvpResultData.isWin )
		{
			// resID is the voice name with the class suffix removed. It goes with the bundle and
			// mrg to build the voice dictionary.
			resID = voiceName.Replace( VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty );
			leaderVoice.CreateVoiceDict( bundleManager.LoaderList[bundles[index]].Bundle, VoiceDef.VoiceClass._usualy_voice , resID , pvpResultData.member[mvpCharaIdx].mrg );
		}
		else
		{
			resID = voiceName.Replace( VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty );
			leaderVoice.CreateVoiceDict( bundleManager.LoaderList[bundles[index]].Bundle, VoiceDef.VoiceClass._leader_voice, resID, pvpResultData.member[mvpCharaIdx].mrg );
		}
		index++;

		// index is 2 here. When no icon was queued it equals bundles.Count, so the icon is
		// skipped.
		if( pvpResultData.result.is_up == 1 && index < bundles.Count )
		{
			spriteClassUpItem = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];

			// ボイスを保存キャッシュから外す
			bundleManager.ReleaseLoaderList();
		}
	}
}
