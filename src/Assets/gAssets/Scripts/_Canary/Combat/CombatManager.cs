/*
 * Runs one hex-map battle as a state machine that is polled once per frame. Deployment coroutines
 * first place headquarters and units on chips from a formation list or from saved coordinates.
 * StartCombat then picks the side that opens, and UpdateCombat drives either the support-bombing
 * sequence or the player and enemy phases. Within a phase, UpdateTurnStep moves
 * appData.combatGameData.currentTurnStep through selection, movement, attack, counterattack, area
 * damage, state-change cut-ins, capture and end-of-turn checks, often parking the step that
 * follows in reserveTurnStep. Fields such as focusUnit, attackTargetUnit, lastDamage,
 * isHitLastAttack, isCriticalHit and stateChangedUnitList carry one action's data from frame to
 * frame, and waitTime pauses the whole machine.
 */
using Quarotor.Common.Audio;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// コンバットマネージャ。
/// 各コンバット要素の操作はこのクラスで行う。
/// </summary>
public class CombatManager : MonoBehaviour
{
	/// <summary>
	/// Singletons and managers resolved in Awake; every later method dereferences them without
	/// checking, so Awake must have run first.
	/// </summary>
	private SoundManager soundManager;
	private CombatResourceManager combatResources;
	private AppData appData;
	private CustomInputManager inputManager;
	private WWWManager netManager;

	// コンバットビューの宣言
	private CombatView refCombatView;
	
	//	ユニットパラメータ乱数補正値
	private const int MinOfLuckGap = 0;
	/// <summary>
	/// CalcDamage and CalcMultipleLaunchRocket clamp the luck gap and the level gap to these ranges
	/// before adding them to the critical roll, so each gap adds between 0 and 10.
	/// </summary>
	private const int MaxOfLuckGap = 10;
	private const int MinOfLevelGap = 0;
	private const int MaxOfLevelGap = 10;

	// クリティカル時のダメージ倍率
	private const float CriticalPower = 1.5f;

	// 攻撃後の待ち時間
	private const float UnitAttackedWaitTime = 1.5f;

	// 演出終了後の待ち時間
	private const float ExitEffectTime = 1.0f;

	/// <summary>
	/// ダメージのパラメータ
	/// </summary>
	[SerializeField]
	DamageParamData damageParam;
	/// <summary>
	/// The serialized asset behind this property supplies PowBaseAttak, which scales unit attack
	/// power, and PowMLRSAttack, which scales area-weapon table damage in the damage formulas.
	/// </summary>
	public DamageParamData DamageParam
	{
		get { return damageParam; }
	}

	/// <summary>
	/// Sounds are looked up by fixed index (0, 1, 8, 9, 17, 20 to 24, 26 and 27 in this class), so
	/// the list order set in the inspector must keep those positions filled.
	/// </summary>
	[SerializeField]
	List<AudioClip> combatSoundList = new List<AudioClip>();
	public List<AudioClip> CombatSounds
	{
		get { return combatSoundList; }
	}

	// コンバットマネージャの親のコンバットビューから相対参照を取得するフィールド
	public CombatView combatView
	{
		// Looked up lazily because Awake already needs it. The result is cached only when a
		// CombatView is found on this object or a parent; otherwise every access searches again
		// and returns null.
		get
		{
			if (refCombatView == null)
			{
				refCombatView = GetComponentInParent<CombatView>();
			}
			return refCombatView;
		}
	}

	// ヘックスマップ
	CombatHexMap hexMap;
	public CombatHexMap HexMap
	{
		get { return hexMap; }
	}

	// ユニットリスト
	List<CombatUnitObj> playerUnits
	{
		// Reads the view's list on every access; the deploy coroutines sort whatever list this
		// returns in place, and the turn loop takes units in that order.
		get { return combatView.PlayerUnits; }
	}

	List<CombatUnitObj> enemyUnits
	{
		get { return combatView.EnemyUnits; }
	}

	// 司令官ユニット
	CombatUnitObj playerLeaderUnit;
	/// <summary>
	/// Assigned from outside. CheckCombatClose and PrepareUnitList read it without a null check, so
	/// it must be set before the first phase starts.
	/// </summary>
	public CombatUnitObj PlayerLeaderUnit
	{
		get { return playerLeaderUnit; }
		set { playerLeaderUnit = value; }
	}

	CombatUnitObj enemyLeaderUnit;
	public CombatUnitObj EnemyLeaderUnit
	{
		get { return enemyLeaderUnit; }
		set { enemyLeaderUnit = value; }
	}

	// 基地ユニット
	CombatUnitObj playerHeadquarters;
	public CombatUnitObj PlayerHeadquarters
	{
		get { return playerHeadquarters; }
	}

	CombatUnitObj enemyHeadquarters;
	public CombatUnitObj EnemyHeadquarters
	{
		get { return enemyHeadquarters; }
	}

	// 戦力比の算出用変数
	int playerHPMaxSum = 0;
	/// <summary>
	/// Max-HP totals taken after deployment, headquarters included. UpdateRossRatio divides current
	/// HP sums by them, so they must be filled before the first gauge update.
	/// </summary>
	int enemyHPMaxSum = 0;

	// 自動実行の折り返し処理用変数
	bool autoChangeFlag = false;

	// 自動実行フラグ
	public bool isAuto;

	// ターン強制終了フラグ
	bool isForceTurnEnd;

	// 演出用の経過時間
	float waitTime = 0;
	/// <summary>
	/// Global pause in seconds. While it is positive, UpdateCombat only counts it down and returns
	/// false, so a step that sets it (for example UnitAttackedWaitTime after a hit) delays the next
	/// step by that long unless fast-forward is on.
	/// </summary>
	public float WaitTime
	{
		get { return waitTime; }
		set { waitTime = value; }
	}

	// ターン変更演出
	TurnNoticeCutIn turnNoticeCutIn;

	/// <summary>
	/// ユニットが配置される形式
	/// </summary>
	public enum DeployType
	{
		Player,					// プレイヤーのユニット
		Enemy,					// エネミーのユニット
		RaidBoss,				// レイドボス
	}

	/// <summary>
	/// StartUnitsDeploy assigns only Player or Enemy; if RaidBoss is set from outside,
	/// UpdateUnitsDeploy falls through and returns false.
	/// </summary>
	public DeployType deployType { get; set; }

	/// <summary>
	/// コンバットの状態変更時のコールバック
	/// </summary>
	/// <param name="currentTurnStep">現在のコンバットステータス</param>
	public delegate void StateChangeCallback(CombatDef.TurnStep currentTurnStep);
	/// <summary>
	/// Invoked without a null check from many turn steps and from UpdateCombat, so
	/// SetStateChangeCallback must be called before combat runs.
	/// </summary>
	private StateChangeCallback stateChangeCallBack;

	/// <summary>
	/// コンバットの状態変更時のコールバックを設定する
	/// </summary>
	/// <param name="callback"></param>
	public void SetStateChangeCallback(StateChangeCallback callback)
	{
		stateChangeCallBack = callback;
	}

	// 現在フォーカスされている味方ユニット
	CombatUnitObj focusUnit;
	// 現在のターン中に攻撃対象に設定したユニット
	CombatUnitObj attackTargetUnit;

	// 所持ユニットの順番選択時にリトライ用のフィールド
	CombatUnitObj lastMovedUnit;

	// 攻撃時/反撃時に攻撃側のユニットが反転を行っている場合にその値を保持しておくフィールド
	CombatUnitObj flipUnit;

	// 演出用攻撃方のユニット
	CombatUnitObj attackerUnit;

	// 演出用スキル発動ユニット
	CombatUnitObj skillUnit;

	// 攻撃時にヒットしていたかどうか
	bool isHitLastAttack;
	// 攻撃時にクリティカルしていたかどうか
	bool isCriticalHit;
	// 最後に与えたダメージを保存しておくフィールド
	int lastDamage = 0;

	//ユニットと各マップ　ユニットの移動可能範囲、攻撃可能範囲、移動経路のオーブジェクトの管理クラス
	MovableArea movableArea;
	/// <summary>
	/// The movable-area, attackable-area and A* components are fetched from this same object in
	/// Awake. Their chip and unit lists are shared state: SetFocusUnit and the move steps fill
	/// them, and EndUnitTurn, UnitMove and the cancel methods clear them.
	/// </summary>
	AttackableArea attackableArea;

	/// <summary>
	/// SearchResultList holds the path from the last RouteSearchWithAStar call; CreateUnitMoveRoute
	/// copies it into unitRouteNodeList, and ForbitEnterNodeList lets a blocked end chip be
	/// excluded when the path is searched again.
	/// </summary>
	AStarSearch astarSearcher;

	// 配置プレビュー中のチップ
	List<HexChipObject> preSetChip = new List<HexChipObject>();

	// 範囲攻撃の対象チップ
	List<HexChipObject> mMLRSAttackChips = new List<HexChipObject>();

	// 移動演出用にユニットリストを管理するリスト
	List<HexChipObject> unitRouteNodeList = new List<HexChipObject>();
	// チップ間移動用経過時間
	float pastMoveTime = 0;
	// チップ間移動の移動時間（秒）
	public float interChipMoveTime = 0.3f;
	// 移動チップの次のチップ情報
	HexChipObject nextMoveChip;
	// チップ間移動用移動速度
	Vector3 interChipMoveSpped = new Vector3(0, 0, 0);

	// ユニット行動アニメによるターンスキップフラグ
	bool isSkipNextAction = false;

	// ユニット移動SE
	AudioSource playMoveSE;

	// 支援爆撃範囲線の終端チップ
	HexChipObject lineEndChip1;
	/// <summary>
	/// End chips of a diagonal bombing line, found by raycasting up from the points where the
	/// extended line meets the map edges; only the two EdgeOn patterns read them.
	/// </summary>
	HexChipObject lineEndChip2;

	//演出用SKILL/Buffアニメ再生の味方/敵先行の状態
	int playerEffectIndex = 0;
	/// <summary>
	/// Cursors into the ordered skill-owner lists during TurnSkillJudge. Player owners are walked
	/// first, then enemy owners, and both cursors return to 0 once both lists are used up.
	/// </summary>
	int enemyEffectIndex = 0;

	/// <summary>
	/// Timer shared by the skill waits and the raid buff wait; each wait resets it to 0 on reaching
	/// its threshold, and a tap jumps it straight to ExitEffectTime.
	/// </summary>
	float waitEffectTime = 0;
	
	/// <summary>
	/// Cleared by StartResumeDeployUnit and set at the end of ResumeUnitsDeploy; callers poll it to
	/// learn that the restored placement is complete.
	/// </summary>
	bool isResumeDeployFinished = false;
	public bool IsResumeDeployFinished
	{
		get { return isResumeDeployFinished; }
	}

	/// <summary>
	/// Cleared by StartEnemyReDeptloy and set once EnemyReDeptloy has placed every movable enemy.
	/// </summary>
	bool isRedeployed = false;
	public bool IsRedeployed
	{
		get { return isRedeployed; }
	}


	// 現在戦っている方
	CombatDef.CombatStep combatStep;

	// 攻撃情報画面を表示したユニット
	CombatUnitObj lastSeeAttackInfoTargetUnit;

	// 敵ユニット選択時に選択状態にしておくユニット
	CombatUnitObj enemyFocusUnit;


	// ゲーム情報
	public bool isPlayerUnitDeployed { get; set; }
	/// <summary>
	/// StartUnitsDeploy clears the flag for its side, and UnitsDeploy sets it after placing and
	/// sorting the units; UpdateUnitsDeploy reports it.
	/// </summary>
	public bool isEnemyUnitDeployed { get; set; }

	public MovableArea MovableArea
	{
		get { return movableArea; }
	}

	public AttackableArea AttackableArea
	{
		get { return attackableArea; }
	}

	public AStarSearch AstarSearcher
	{
		get { return astarSearcher; }
	}

	//ユニットの永久デプロイ用の順番ランクの部隊編成パターン配列
	List<IntVector2> unitRankChips = new List<IntVector2>();

	/// <summary>
	/// Position of the next chip in supportBombingTargetChips during BombAnimation;
	/// StartSupportBombing resets it to 0.
	/// </summary>
	int currentIndex = 0;

	// 支援爆撃の演出状態
	public enum SupportBombingStep
	{
		/// <summary>
		/// The steps below run in declared order, except that StateChangeCheck,
		/// StateChangeAnimation and UnitCrushAnimation loop among themselves while
		/// stateChangedUnitList still holds units.
		/// </summary>
		OperatorVoice,  // 退避要請?
		ShowCharacter,   // キャラクターカットイン
		BombAnimation,  // 爆撃
		StateChangeCheck,   // 状態変化チェック
		StateChangeAnimation,   // 状態変化アニメーション
		UnitCrushAnimation, // ユニット撃破アニメーション
		CheckFriendlyFired, // 友軍誤射チェック
		FinishSupportBombing,   // 終了
	}

	// 支援爆撃の演出状態
	SupportBombingStep supportBombingStep = SupportBombingStep.ShowCharacter;

	// 支援爆撃演出用の経過時間
	float supportBombingWait = 0;

	// 支援爆撃の対象となるマップチップ
	List<IntVector2> supportBombingTargetChips = new List<IntVector2>();
	// 支援爆撃の誘爆となるチップ
	List<IntVector2> supportBombingCriticalChips = new List<IntVector2>();

	// 支援爆撃で被弾したユニットのリスト
	List<CombatUnitObj> stateChangedUnitList = new List<CombatUnitObj>();

	// 演出用被ダメージユニット
	CombatUnitObj supportBombingDamagedUnit = null;

	// 味方誤射チェック
	bool isFriendlyFired = false;

	/// <summary>
	/// コンバットの終了原因
	/// </summary>
	public CombatDef.CombatCloseReason closeReason { get; private set; }
	/// <summary>
	/// コンバットの勝利フラグ。
	/// trueであれば味方の勝利。
	/// </summary>
	public bool isPlayerWin { get; private set; }

	#region Unityイベント

	/// <summary>
	/// Awake処理
	/// </summary>
	void Awake()
	{
		//各管理クラスの初期化メソッド
		soundManager = SingletonMonoBehaviour<SoundManager>.Instance;
		combatResources = CombatResourceManager.Instance;
		// Requires a child named HexMap that carries a CombatHexMap; the three search components
		// below are expected on this same object.
		hexMap = transform.FindChild("HexMap").GetComponent<CombatHexMap>();

		movableArea = GetComponent<MovableArea>();
		attackableArea = GetComponent<AttackableArea>();
		astarSearcher = GetComponent<AStarSearch>();
		// Reading combatView here triggers its lazy parent lookup, and the view must contain a
		// TurnNoticeCutIn child.
		turnNoticeCutIn = combatView.transform.FindChild("TurnNoticeCutIn").GetComponent<TurnNoticeCutIn>();

		appData = SingletonMonoBehaviour<AppData>.Instance;
		inputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
	}

	/// <summary>
	/// Start処理
	/// </summary>
	void Start()
	{
		waitTime = 0;
		// The reset matters because CheckCombatClose returns true whenever closeReason is
		// Evacuation or Judgment.
		closeReason = CombatDef.CombatCloseReason.None;
	}
	#endregion

	/// <summary>
	/// ヘックスマップの読込み
	/// </summary>
	/// <param name="filepath"></param>
	public void LoadHexMap(string filepath)
	{
		hexMap.LoadHexMapWithCSV(filepath);
	}

	public void CreateHexMap(string mapData)
	{
		hexMap.CreateMapFromString(mapData);
	}

	/// <summary>
	/// 偵察（空中偵察・大型偵察）判定
	/// </summary>
	/// <returns>偵察に成功していればtrueを返す</returns>
	public bool TryReconnaissance()
	{
		// In the tutorial, reconnaissance succeeds without a roll and no analytics event is sent.
		if (combatView.TutorialFlag)
		{
			appData.combatGameData.isSuccessReconnaissance = true;
			return appData.combatGameData.isSuccessReconnaissance;
		}
		// The chance is this base plus the search stat summed over all player units, minus the
		// enemy's hiding value when connected; unitMaxHPTotal holds that search sum, not HP.
		int basePer = 50;
		int unitMaxHPTotal = 0;
		for (int i = 0; i < combatView.PlayerUnits.Count; i++)
		{
			unitMaxHPTotal += combatView.PlayerUnits[i].Data.search;
		}
		if (!combatView.noConnectingMode)
		{
			unitMaxHPTotal -= appData.combatGameData.enemyHinding;
			// scout_type 1 keeps a base of 50 and type 2 raises it to 80; any other value keeps 50
			// and sends no item event. The base is also 50 in the offline mode, where the hiding
			// value is not subtracted.
			switch (appData.combatGameData.scout_type)
			{
				case 1:
					basePer = 50;
					if (!combatView.TutorialFlag)
					{
						GoogleAnalyticsEventSender.SendCombatItemEvent(GADef.CombatItem.Bike, appData.combatGameData.sortieid);
					}
					break;
				case 2:
					basePer = 80;
					if (!combatView.TutorialFlag)
					{
						GoogleAnalyticsEventSender.SendCombatItemEvent(GADef.CombatItem.Heli, appData.combatGameData.sortieid);
					}
					break;
			}
		}
		// Example: scout_type 2 (base 80), a search sum of 30 and enemy hiding of 20 give 30 − 20
		// + 80 = 90 as the value passed to the roll.
		int exportPer = unitMaxHPTotal + basePer;
		// The result is stored, and IsForeStallGame later reads it to decide whether the player
		// opens a normal battle.
		appData.combatGameData.isSuccessReconnaissance = MathUtil.IsHitOrBlankPPH(exportPer);

		return appData.combatGameData.isSuccessReconnaissance;
	}

	/// <summary>
	/// 支援爆撃の線上チップの設定
	/// </summary>
	void SetSupportBombingLine()
	{
		// Picks a line of chips across the living enemies and fills supportBombingTargetChips with
		// every chip to hit and supportBombingCriticalChips with the subset that takes heavier
		// damage. The pattern stays None until one of the branches below sets it.
		CombatDef.SupportBombingPattern supportPattern = CombatDef.SupportBombingPattern.None;

		// 過去の設定は削除
		supportBombingTargetChips.Clear();
		// Both lists are cleared so that a second bombing in the same battle starts from an empty
		// selection.
		supportBombingCriticalChips.Clear();

		// 生きてる敵ユニットを抜き出し
		List<CombatUnitObj> targetUnitList = new List<CombatUnitObj>();
		// Headquarters and units that cannot act are left out, so only active field units steer
		// where the line goes.
		foreach (CombatUnitObj unit in combatView.EnemyUnits)
		{
			// 基地なら無視
			if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
				continue;
			// 死亡・撤退なら無視
			if (!unit.IsEnableAction())
				continue;
			targetUnitList.Add(unit);
		}

		// 残ってるユニットがいない場合？、エラー。感知器が正常ならこの処理はスルー
		if (targetUnitList.Count <= 0)
		{
			DebugEx.LogError("SetSupportBombingLine Error");
			DebugEx.Break();
		}

		// ターゲットの選出。状態のよいユニットを上下左右のいずれかから線状にチェック、その外側にもってくる
		CombatUnitObj[] side = new CombatUnitObj[2];

		// ターゲットが一体の場合
		if (targetUnitList.Count == 1)
		{
			// With a single target, both ends are the same unit; this leads to the three-column
			// TopToBottom band over its column.
			side[0] = targetUnitList[0];
			side[1] = targetUnitList[0];

			supportPattern = CombatDef.SupportBombingPattern.TopToBottom;
		}
		else
		{
			// 最大と最小X座標を求める
			int x_max = 0;
			// The minima start at the far map edge and the maxima at 0, so the first unit checked
			// sets both.
			int x_min = hexMap.mapWidth - 1;
			foreach (CombatUnitObj unit in targetUnitList)
			{
				if (unit.rideChip.Coordinate.x > x_max)
				{
					x_max = unit.rideChip.Coordinate.x;
				}
				if (unit.rideChip.Coordinate.x < x_min)
				{
					x_min = unit.rideChip.Coordinate.x;
				}
			}
			// 範囲の中心値
			int center = (x_min + x_max) / 2;

			// 最大と最小Y座標を求める
			int y_max = 0;
			int y_min = hexMap.mapHeight - 1;
			foreach (CombatUnitObj unit in targetUnitList)
			{
				// side[1] ends up as the unit with the largest y and side[0] as the unit with the
				// smallest. On a tie in y, the unit whose x is nearer the centre column wins: with
				// x spanning 2..8 (centre 5), a unit at x 6 (distance 1) replaces one at x 2
				// (distance 3).
				if (unit.rideChip.Coordinate.y >= y_max)
				{
					if (side[1] != null)
					{
						// 同じ値であればより中央に近い方を抽出。それ以外なら遠くても大きい方を採用
						if (unit.rideChip.Coordinate.y == y_max)
						{
							int value_old = Mathf.Abs(center - side[1].rideChip.Coordinate.x);
							int value_new = Mathf.Abs(center - unit.rideChip.Coordinate.x);

							if (value_new < value_old)
							{
								side[1] = unit;
							}

							continue;
						}
					}

					y_max = unit.rideChip.Coordinate.y;
					side[1] = unit;
				}
				if (unit.rideChip.Coordinate.y <= y_min)
				{
					if (side[0] != null)
					{
						// y座標が同じならより中央だった方がヒット
						if (unit.rideChip.Coordinate.y == y_min)
						{
							//	このユニットのX座標値
							int currentValue = Mathf.Abs(center - side[0].rideChip.Coordinate.x);
							//判定
							int compareValue = Mathf.Abs(center - unit.rideChip.Coordinate.x);
							if (compareValue < currentValue)
							{
								side[0] = unit;
							}

							continue;
						}
					}

					y_min = unit.rideChip.Coordinate.y;
					side[0] = unit;
				}
			}

			// X値、Y値の両方が引っ掛かった場合は横方向のを優先
			if (side[0] == side[1])
			{
				// When one unit is both the highest and the lowest, for example when all share a
				// row, the ends are replaced by the units at the leftmost and rightmost columns.
				foreach (CombatUnitObj unit in targetUnitList)
				{
					if (unit.hexChipCoordinate.x == x_min)
					{
						side[0] = unit;
					}
					if (unit.hexChipCoordinate.x == x_max)
					{
						side[1] = unit;
					}
				}
			}
		}

		// X座標が揃ってたら上下線状タイプ確定（中央値がもしかしたら揃ってないかもしれないが処理は大きく変わらないのでOK）
		if (side[0].hexChipCoordinate.x == side[1].hexChipCoordinate.x)
		{
			// Two ends in the same column give the vertical band. Otherwise the line through the
			// two units' chip positions is extended to the edges of the map area.
			supportPattern = CombatDef.SupportBombingPattern.TopToBottom;
		}
		// タイプが決まってなければ左右二点を結ぶチップ列
		else
		{
			Vector3 point1 = side[0].rideChip.transform.position;
			Vector3 point2 = side[1].rideChip.transform.position;

			Vector3 p1 = point1;
			Vector3 p2 = point2;

			// エリア大きさ
			float sizeX = (hexMap.mapWidth - 1) * hexMap.ChipSize.x - (hexMap.ChipSize.x / 3f);
			// World-space width and depth of the map, derived from the chip size; the area is
			// centred on this object's position, and the edges lie half of these sizes away from
			// it.
			float sizeZ = (hexMap.mapHeight * hexMap.ChipSize.z / 4f) * 3f - (hexMap.ChipSize.z / 4f * 3f);

			supportPattern = CombatDef.SupportBombingPattern.EdgeOnLeftOrRight;

			// 左に当たる
			p1.x = this.transform.position.x - sizeX / 2f;
			// p1 is where the line through the two units meets the left edge, solved from their
			// slope in the x–z plane. If that point falls past the top or bottom edge, it is moved
			// onto that edge and the pattern becomes EdgeOnTopOrBotom.
			p1.z = point2.z - (point2.z - point1.z) / (point2.x - point1.x) * (point2.x - p1.x);
			// 当たり先が上なら上に設定し直し
			if (p1.z < this.transform.position.z - sizeZ / 2f)
			{
				p1.z = this.transform.position.z - sizeZ / 2f;
				p1.x = point2.x - (point2.x - point1.x) / (point2.z - point1.z) * (point2.z - p1.z);

				supportPattern = CombatDef.SupportBombingPattern.EdgeOnTopOrBotom;

			}
			// 下なら下に設定し直し
			if (p1.z > this.transform.position.z + sizeZ / 2f)
			{
				p1.z = this.transform.position.z + sizeZ / 2f;
				p1.x = point2.x - (point2.x - point1.x) / (point2.z - point1.z) * (point2.z - p1.z);

				supportPattern = CombatDef.SupportBombingPattern.EdgeOnTopOrBotom;

			}

			// 右に当たる
			p2.x = this.transform.position.x + sizeX / 2f;
			// p2 is found the same way on the right edge, with the same fallback onto the top or
			// bottom edge.
			p2.z = point2.z - (point2.z - point1.z) / (point2.x - point1.x) * (point2.x - p2.x);
			// 当たり先が上なら上に設定し直し
			if (p2.z > this.transform.position.z + sizeZ / 2f)
			{
				p2.z = this.transform.position.z + sizeZ / 2f;
				p2.x = point2.x - (point2.x - point1.x) / (point2.z - point1.z) * (point2.z - p2.z);

				supportPattern = CombatDef.SupportBombingPattern.EdgeOnTopOrBotom;
			}

			// 下なら下に設定し直し
			if (p2.z < this.transform.position.z - sizeZ / 2f)
			{
				p2.z = this.transform.position.z - sizeZ / 2f;
				p2.x = point2.x - (point2.x - point1.x) / (point2.z - point1.z) * (point2.z - p2.z);

				supportPattern = CombatDef.SupportBombingPattern.EdgeOnTopOrBotom;
			}

			// 線の始まり・終わりのチップを求める
			Ray ray1 = new Ray(p1, Vector3.up);
			RaycastHit rh1;
			// The ray is cast straight up from the edge point and must hit a collider whose parent
			// carries the HexChipObject; if it misses, the end chip keeps its earlier value.
			if (Physics.Raycast(ray1, out rh1))
			{
				lineEndChip1 = rh1.transform.parent.GetComponent<HexChipObject>();
			}

			Ray ray2 = new Ray(p2, Vector3.up);
			if (Physics.Raycast(ray2, out rh1))
			{
				lineEndChip2 = rh1.transform.parent.GetComponent<HexChipObject>();
			}
		}

		// 支援爆撃タイプに応じた形で支援爆撃可能チップを抽出する
		int startCoordinateX = 0;
		int startCoordinateY = 0;
		IntVector2 checkCoordinate = IntVector2.zero;
		int sum = 0;
		bool isCriticalChip = false;

		switch (supportPattern)
		{
			// 長さはともかく横に線状
			case CombatDef.SupportBombingPattern.EdgeOnLeftOrRight:

				// distance is the step count between the end chips. Each step i interpolates the
				// cube coordinates by i/distance and rounds each axis, which gives distance + 1
				// sample points along the line.
				int distance = CombatHexMap.GetChipDistance(lineEndChip1, lineEndChip2);

				// 対象チップ座標を拾う。この距離は(行数(HexMap.mapHeight)) * 2 - 1であり、それを列単位に分離し、奇数行と偶数行で挙動が変わる
				int counter = 0;

				// counter numbers every chip as it is added, so every third added chip (counter 0,
				// 3, 6, ...) is also listed as critical.
				for (int i = 0; i <= distance; i++)
				{
					IntVector3 cubeChip = new IntVector3();

					cubeChip.x = Mathf.RoundToInt(lineEndChip1.CubeCoordinate.x + (float)(lineEndChip2.CubeCoordinate.x - lineEndChip1.CubeCoordinate.x) * (1f / distance * i));
					cubeChip.y = Mathf.RoundToInt(lineEndChip1.CubeCoordinate.y + (float)(lineEndChip2.CubeCoordinate.y - lineEndChip1.CubeCoordinate.y) * (1f / distance * i));
					cubeChip.z = Mathf.RoundToInt(lineEndChip1.CubeCoordinate.z + (float)(lineEndChip2.CubeCoordinate.z - lineEndChip1.CubeCoordinate.z) * (1f / distance * i));

					HexChipObject chip = hexMap.GetChip(cubeChip);

					// 線上のどのチップからもレイを伸ばすため、範囲外にはみ出ることがある
					if (chip == null)
						continue;

					HexChipObject chip2 = null;

					// 偶数列の時、線上の左下（yが一つ小さな）のセルを線上のセルの左に置く
					if (chip.Coordinate.x % 2 == 0)
					{
						// On even columns the chip one row lower is added before the line chip,
						// and on every column the chip one row higher is added after it, which
						// widens the band on both sides of the line.
						chip2 = hexMap.GetChip(chip.Coordinate.x, chip.Coordinate.y - 1);
						// 線上はみ出し問題
						if (chip2 != null)
						{
							supportBombingTargetChips.AddWithoutOverlap(chip2.Coordinate);

							if (counter % 3 == 0)
							{
								supportBombingCriticalChips.AddWithoutOverlap(chip2.Coordinate);
							}
							counter++;
						}
					}
					// 線上のセル
					supportBombingTargetChips.AddWithoutOverlap(chip.Coordinate);

					if (counter % 3 == 0)
					{
						supportBombingCriticalChips.AddWithoutOverlap(chip.Coordinate);
					}
					counter++;

					// 線上の右上（yが大きい方向にずれた物）のセルを線上のセルの右に置く
					chip2 = hexMap.GetChip(chip.Coordinate.x, chip.Coordinate.y + 1);
					// 線上はみ出し問題
					if (chip2 != null)
					{
						supportBombingTargetChips.AddWithoutOverlap(chip2.Coordinate);

						if (counter % 3 == 0)
						{
							supportBombingCriticalChips.AddWithoutOverlap(chip2.Coordinate);
						}
						counter++;
					}
				}

				break;

			// 長さはともかく縦に線状
			case CombatDef.SupportBombingPattern.EdgeOnTopOrBotom:

				int distance2 = CombatHexMap.GetChipDistance(lineEndChip1, lineEndChip2);

				int counter2 = 0;

				for (int i = 0; i <= distance2; i++)
				{
					IntVector3 cubeChip = new IntVector3();

					cubeChip.x = Mathf.RoundToInt(lineEndChip1.CubeCoordinate.x + (float)(lineEndChip2.CubeCoordinate.x - lineEndChip1.CubeCoordinate.x) * (1f / distance2 * i));
					cubeChip.y = Mathf.RoundToInt(lineEndChip1.CubeCoordinate.y + (float)(lineEndChip2.CubeCoordinate.y - lineEndChip1.CubeCoordinate.y) * (1f / distance2 * i));
					cubeChip.z = Mathf.RoundToInt(lineEndChip1.CubeCoordinate.z + (float)(lineEndChip2.CubeCoordinate.z - lineEndChip1.CubeCoordinate.z) * (1f / distance2 * i));

					HexChipObject chip = hexMap.GetChip(cubeChip);

					// 線上のどのチップからもレイを伸ばすため、範囲外にはみ出ることがある
					if (chip == null)
						continue;

					HexChipObject chip2 = null;

					// 偶数列の時、線上の左上（xが一つ小さな）のセルを線上のセルの左に置く
					if (chip.Coordinate.x % 2 == 0)
					{
						// For this orientation the side chips come from the column x − 1 instead
						// of the neighbouring rows; off-map neighbours return null and are
						// skipped.
						chip2 = hexMap.GetChip(chip.Coordinate.x - 1, chip.Coordinate.y);
						// 線上はみ出し問題
						if (chip2 != null)
						{
							supportBombingTargetChips.AddWithoutOverlap(chip2.Coordinate);

							if (counter2 % 3 == 0)
							{
								supportBombingCriticalChips.AddWithoutOverlap(chip2.Coordinate);
							}
							counter2++;
						}
					}
					// 線上のセル
					supportBombingTargetChips.AddWithoutOverlap(chip.Coordinate);

					if (counter2 % 3 == 0)
					{
						supportBombingCriticalChips.AddWithoutOverlap(chip.Coordinate);
					}
					counter2++;

					// 線上の左隣（xが一つ小さな）のセルを置く
					chip2 = hexMap.GetChip(chip.Coordinate.x - 1, chip.Coordinate.y);
					// 線上はみ出し問題
					if (chip2 != null)
					{
						supportBombingTargetChips.AddWithoutOverlap(chip2.Coordinate);

						if (counter2 % 3 == 0)
						{
							supportBombingCriticalChips.AddWithoutOverlap(chip2.Coordinate);
						}
						counter2++;
					}
				}
				break;

			// 上から下で線上
			case CombatDef.SupportBombingPattern.TopToBottom:

				// The band covers three columns starting one left of the target's column, from row
				// 0 to the last row. Even rows take all three columns with the first as critical;
				// odd rows stop after two, with the second as critical. Example: a target in
				// column 6 gives columns 5–7 on row 0 (5 critical) and columns 5–6 on row 1 (6
				// critical).
				startCoordinateX = side[0].hexChipCoordinate.x - 1;

				startCoordinateY = 0;

				for (int i = 0; i < hexMap.mapHeight; i++) // 行数分
				{
					for (int j = 0; j < 3; j++) // 列数
					{
						// ブロック起点と右配置は全行、左配置は奇数行のみ
						checkCoordinate.x = startCoordinateX + j;
						checkCoordinate.y = startCoordinateY + i;

						isCriticalChip = false;
						isCriticalChip |= i % 2 == 0 && j == 0;
						isCriticalChip |= i % 2 == 1 && j == 1;

						sum++;

						// Coordinates outside the map are skipped, so a target on the edge column
						// gets a narrower band.
						if (HexMap.GetChip(checkCoordinate) != null)
						{
							supportBombingTargetChips.Add(checkCoordinate);

							if (isCriticalChip == true)
							{
								supportBombingCriticalChips.Add(checkCoordinate);
							}
						}

						// 奇数行の場合、j==1(2つ目のチップ)まで置いたら折り返し
						if (i % 2 == 1 && j == 1)
							break;
					}
				}
				break;
		}

		//　実際の爆撃効果演出チップのセット
		foreach (IntVector2 v in supportBombingTargetChips)
		{
			// Each stored coordinate is looked up again to start its preview effect, with the
			// critical variant where the chip is also in the critical list.
			HexChipObject chip = hexMap.GetChip(v);

			isCriticalChip = supportBombingCriticalChips.Contains(v);
			chip.SetSupportBombingEffect(isCriticalChip);
		}
	}

	/// <summary>
	/// 爆撃エリア
	/// </summary>
	/// <param name="pattern"></param>
	/// <param name="targetBaseCoordinate"></param>
	void SetBombLine(int pattern, IntVector2 targetBaseCoordinate)
	{

	}
	#region ユニットのデプロイ,コマンド終了後

	/// <summary>
	/// Previews a player formation. It clears the previous preview chips, rebuilds unitRankChips
	/// for the format, and moves each non-headquarters unit onto its slot or the first free
	/// neighbour, marking those chips as preview.
	/// </summary>
	public void PreSetUnitRank(int format)
	{
		//前回セットチップを一旦全て削除
		foreach (HexChipObject chip in preSetChip)
		{
			chip.ClearPreviewFlag();
		}
		preSetChip.Clear();

		// Stored so that the player's UnitsDeploy later uses the format shown here;
		// PreSetEnemyRank writes the same field.
		unitRankFormat = (CombatDef.RankFormat)format;
		MakeUnitRankList(unitRankFormat, true);

		for (int i = 0; i < playerUnits.Count; i++)
		{
			if (playerUnits[i].Data.unitType == UnitDef.UnitType.Headquarters)
				continue;

			// Slots are indexed by Data.idx − 1, so idx must lie in 1..6 to match the six slots
			// MakeUnitRankList produces.
			HexChipObject chip = hexMap.GetChip(unitRankChips[playerUnits[i].Data.idx - 1]);

			//選択チップ　ユニット配置できなければ、隣接するチップから配置する
			if (!chip.IsCanPutUnit(playerUnits[i]))
			{
				List<HexChipObject> aroundChips = hexMap.GetAroundChips(chip);
				foreach (HexChipObject aroundChip in aroundChips)
				{
					if (aroundChip.IsCanPutUnit(playerUnits[i]))
					{
						chip = aroundChip;
						break;
					}
				}
			}

			// StartPreSetMap is matched by EndPreSetMap in ClearPresetDeployPos; the unit is moved
			// only visually, and no chip is assigned to it here.
			playerUnits[i].StartPreSetMap();
			// spriteを考慮した高さで配置する
			Vector3 pos = chip.GetTransformSpritePosition(playerUnits[i].ImageSD);
			playerUnits[i].transform.position = pos;
			preSetChip.Add(chip);

			chip.SetPreviewFlag();
		}
	}

	/// <summary>
	/// Works like PreSetUnitRank for the enemy side, but skips headquarters, raid bosses and
	/// crushed units.
	/// </summary>
	public void PreSetEnemyRank(int format)
	{
		//前回セットチップを一旦全て削除
		foreach (HexChipObject chip in preSetChip)
		{
			chip.ClearPreviewFlag();
		}
		preSetChip.Clear();
		// 先行で敵ユニットのチップ情報をクリアする
		foreach (CombatUnitObj unit in enemyUnits)
		{
			if (unit.Data.unitType == UnitDef.UnitType.Headquarters ||
				unit.Data.unitType == UnitDef.UnitType.RaidBoss)
				continue;
			if (unit.rideChip == null)
				continue;
			// Detaching the enemies from their chips first keeps their old positions from blocking
			// IsCanPutUnit for the new layout.
			unit.rideChip.placementUnit = null;
			unit.rideChip = null;
		}

		unitRankFormat = (CombatDef.RankFormat)format;
		MakeUnitRankList(unitRankFormat, false);

		for (int i = 0; i < enemyUnits.Count; i++)
		{
			if (enemyUnits[i].Data.unitType == UnitDef.UnitType.Headquarters ||
				enemyUnits[i].Data.unitType == UnitDef.UnitType.RaidBoss)
				continue;
			if (enemyUnits[i].Data.state == UnitDef.UnitState.Crushed)
				continue;

			HexChipObject chip = hexMap.GetChip(unitRankChips[enemyUnits[i].Data.idx - 1]);

			//選択チップ　ユニット配置できなければ、隣接するチップから配置する
			if (!chip.IsCanPutUnit(enemyUnits[i]))
			{
				List<HexChipObject> aroundChips = hexMap.GetAroundChips(chip);
				foreach (HexChipObject aroundChip in aroundChips)
				{
					if (aroundChip.IsCanPutUnit(enemyUnits[i]))
					{
						chip = aroundChip;
						break;
					}
				}
			}
			enemyUnits[i].StartPreSetMap();
			// spriteを考慮した高さで配置する
			Vector3 pos = chip.GetTransformSpritePosition(enemyUnits[i].ImageSD);
			enemyUnits[i].transform.position = pos;
			preSetChip.Add(chip);

			chip.SetPreviewFlag();
		}
	}

	/// <summary>
	/// プリセットされているデプロイ座標を廃棄
	/// </summary>
	public void ClearPresetDeployPos()
	{
		// Ends the preview for player units only; the enemy preview is cleared through
		// ClearPresetReDeployPos, which does not call EndPreSetMap.
		foreach (HexChipObject chip in preSetChip)
		{
			chip.ClearPreviewFlag();
		}
		preSetChip.Clear();

		// 本拠地以外のプリセットを終了する
		for (int i = 0; i < playerUnits.Count; i++)
		{
			if (playerUnits[i].Data.unitType == UnitDef.UnitType.Headquarters)
				continue;

			playerUnits[i].EndPreSetMap();
		}
	}

	/// <summary>
	/// ユニット配置処理 開始
	/// </summary>
	public void StartUnitsDeploy(bool isPlayer)
	{
		// タイプ記述追加
		deployType = (isPlayer == true) ? DeployType.Player : DeployType.Enemy;

		StartCoroutine(UnitsDeploy(isPlayer));

		// UpdateUnitsDeploy polls this flag until UnitsDeploy sets it after its last unit.
		if (isPlayer)
		{
			isPlayerUnitDeployed = false;
		}
		else
		{
			isEnemyUnitDeployed = false;
		}
	}

	/// <summary>
	/// ユニット配置処理の完了確認
	/// </summary>
	/// <returns>配置が完了していればtrue</returns>
	public bool UpdateUnitsDeploy()
	{
		// Only the side recorded by the last StartUnitsDeploy is reported.
		switch (deployType)
		{
			case DeployType.Player:
				if (isPlayerUnitDeployed)
				{
					return true;
				}
				break;
			case DeployType.Enemy:
				if (isEnemyUnitDeployed)
				{
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// 本拠地ユニットの配置
	/// </summary>
	/// <param name="isPlayer"></param>
	public void HeadquartersUnitDeploy(bool isPlayer)
	{
		CombatUnitObj headquarters = null;
		HexChipObject chip = null;

		// The chip comes from GetHeadquaterCoordinates, which handles the edge fallback and the
		// fixed raid position.
		chip = hexMap.GetChip(GetHeadquaterCoordinates(isPlayer));
		if (isPlayer)
		{
			// The headquarters is taken to be the last entry of the side's unit list.
			headquarters = playerUnits[playerUnits.Count - 1];
			playerHeadquarters = headquarters;
		}
		else
		{
			headquarters = enemyUnits[enemyUnits.Count - 1];
			enemyHeadquarters = headquarters;

			// レイドトリガー
			if (appData.combatGameData.raid_trg == 1)
			{
				// With the raid trigger set, an Animator is added at runtime and plays the
				// appearance clip; the method returns early, skipping the deploy particles, the
				// deploy sound and the raid-boss appearance below.
				Animator animator = headquarters.ImageSD.gameObject.AddComponent<Animator>();
				animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animation/CombatView/HeadQuoter/HeadQuoter");
				headquarters.gameObject.SetActive(true);
				animator.Play("RaidTrrigerApper");
				soundManager.PlaySE(GenAudioRes.SEClips.RaidBossRoar);
				SetUnitObjToChip(headquarters, chip);
				return;
			}
		}

		headquarters.gameObject.SetActive(true);
		// Raid bosses skip the deploy particles and instead get the roar and StartAppearRaidBoss
		// below.
		if (appData.combatGameData.combatType != CombatDef.CombatMode.raid)
		{
			headquarters.DeployParticlePlay();
		}
		SetUnitObjToChip(headquarters, chip);
		soundManager.PlaySE(combatSoundList[26]);

		// レイドボスの登場演出
		if (!isPlayer && appData.combatGameData.combatType == CombatDef.CombatMode.raid)
		{
			soundManager.PlaySE(GenAudioRes.SEClips.RaidBossRoar);
			headquarters.StartAppearRaidBoss();
		}
	}

	/// <summary>
	/// 本拠地の配置座標を取得する
	/// </summary>
	/// <param name="isPlayer"></param>
	/// <returns></returns>
	public IntVector2 GetHeadquaterCoordinates(bool isPlayer)
	{
		// Player headquarters goes on the left column and the enemy's on the right, both on the
		// middle row. Example: an 18×11 map gives (0, 5) and (17, 5); if the edge chip's Type is
		// 0, the x moves one column inward.
		int coordinateX = isPlayer ? 0 : hexMap.mapWidth - 1;
		int coordinateY = hexMap.mapHeight / 2;

		// 端のチップに置けなければ一つ内側にずらす
		if (hexMap.GetChip(coordinateX, coordinateY).Type == 0)
		{
			coordinateX = isPlayer ? 1 : hexMap.mapWidth - 2;
		}

		// レイドボスの配置位置
		if (appData.combatGameData.combatType == CombatDef.CombatMode.raid && !isPlayer)
		{
			// Raid bosses use the fixed (17, 5) whatever the map size, overriding the result
			// above.
			coordinateX = 17;
			coordinateY = 5;
		}
		return new IntVector2(coordinateX, coordinateY);
	}

	/// ユニット配置処理
	IEnumerator UnitsDeploy(bool isPlayer)
	{
		// 基地と支援部隊をデッキを踏まえて配置する
		int pattern =
			isPlayer ? (int)unitRankFormat : UnityEngine.Random.Range(0, Enum.GetNames(typeof(CombatDef.RankFormat)).Length);
		// フォーカスのチュートリアルなので散開させない。座標には配置しなおしとく
		if (!isPlayer && combatView.TutorialFlag)
		{
			// Tutorial maps force a fixed enemy formation instead of the random one.
			switch (combatView.tutorialMap)
			{
				case CombatView.TutorialMap.Toyama:
					pattern = (int)CombatDef.RankFormat.Column;
					break;
				case CombatView.TutorialMap.Kanazawa:
					pattern = (int)CombatDef.RankFormat.Echelon;
					break;
				case CombatView.TutorialMap.Fukui:
					pattern = (int)CombatDef.RankFormat.Column;
					break;
			}
		}
		// The player uses the format stored by the preset methods. The enemy draws a random index
		// in [0, number of RankFormat names), since Random.Range's integer overload excludes its
		// upper bound.
		MakeUnitRankList((CombatDef.RankFormat)pattern, isPlayer);

		List<CombatUnitObj> unitObjs = isPlayer ? this.playerUnits : this.enemyUnits;

		for (int i = 0; i < unitObjs.Count; i++)
		{
			if (unitObjs[i].Data.unitType == UnitDef.UnitType.Headquarters || unitObjs[i].Data.unitType == UnitDef.UnitType.RaidBoss)
				continue;

			unitObjs[i].gameObject.SetActive(true);
			unitObjs[i].DeployParticlePlay();

			// Same idx − 1 slot lookup as the previews, with the same fallback to the first
			// neighbour that can take the unit.
			HexChipObject chip = hexMap.GetChip(unitRankChips[unitObjs[i].Data.idx - 1]);

			//選択チップ　ユニット配置できなければ、隣接するチップから配置する
			if (!chip.IsCanPutUnit(unitObjs[i]))
			{
				List<HexChipObject> aroundChips = hexMap.GetAroundChips(chip);
				foreach (HexChipObject aroundChip in aroundChips)
				{
					if (aroundChip.IsCanPutUnit(unitObjs[i]))
					{
						chip = aroundChip;
						break;
					}
				}
			}
			if (unitObjs[i].LeaderFlag)
			{
				unitObjs[i].ImageLeaderIcon.enabled = true;
			}
			SetUnitObjToChip(unitObjs[i], chip);
			soundManager.PlaySE(combatSoundList[26]);
			// The short wait staggers each unit's appearance and deploy sound.
			yield return new WaitForSeconds(0.05f);
		}

		//配置したユニットを行動順に並び替えて設定する
		if (isPlayer)
		{
			// Two-key sort on turn priority, then agility. The auto and enemy turn loop picks the
			// first unit in list order that has not acted, so this order decides who moves first.
			playerUnits.Sort(unit => unit.OrderOfTurnPriority, unit => unit.Data.agility);
			isPlayerUnitDeployed = true;
		}
		else
		{
			enemyUnits.Sort(unit => unit.OrderOfTurnPriority, unit => unit.Data.agility);
			isEnemyUnitDeployed = true;
		}

		// 戦力比の最大値を取得しておく
		if (isPlayer)
		{
			// The sums include the headquarters, so the strength gauges also count base HP.
			playerHPMaxSum = 0;
			foreach (CombatUnitObj unit in unitObjs)
			{
				playerHPMaxSum += unit.Data.maxHp;
			}
		}
		else
		{
			enemyHPMaxSum = 0;
			foreach (CombatUnitObj unit in unitObjs)
			{
				enemyHPMaxSum += unit.Data.maxHp;
			}
		}

		// Cleared at the end, so EnemyReDeptloy relies on MakeUnitRankList having run again
		// beforehand, as PreSetEnemyRank does.
		this.unitRankChips.Clear();
		yield return null;
	}

	//	デプロイ再開時のデプロイ直後まで更新
	public void StartResumeDeployUnit()
	{
		// isResumeDeployFinished stays false until the coroutine has placed both sides.
		isResumeDeployFinished = false;
		StartCoroutine(ResumeUnitsDeploy());
	}

	/// ユニット配置処理
	IEnumerator ResumeUnitsDeploy()
	{
		//	ユニット該当ないのでスルー
		playerHeadquarters = playerUnits.Find(unit => unit.Data.unitType == UnitDef.UnitType.Headquarters);
		// Restores a saved battle. Each side's headquarters and remaining units go back to the
		// chip coordinates stored in their data rather than to formation slots, then the lists are
		// re-sorted and the HP totals rebuilt.
		if (playerHeadquarters != null)
		{
			if (playerHeadquarters.Data.state != UnitDef.UnitState.Crushed)
			{
				playerHeadquarters.gameObject.SetActive(true);
				playerHeadquarters.DeployParticlePlay();

				HexChipObject chip = hexMap.GetChip(playerHeadquarters.Data.GetChipCoordinate());

				SetUnitObjToChip(playerHeadquarters, chip);
				soundManager.PlaySE(combatSoundList[26]);
				yield return new WaitForSeconds(0.05f);
			}
		}

		//	入場してるやつを整列して座標セット
		for (int i = 0; i < playerUnits.Count; i++)
		{
			//	ユニット該当ないのでスルー
			if (playerUnits[i].Data.unitType == UnitDef.UnitType.Headquarters)
				continue;
			// Crushed and evacuated player units, and captured ones already retrieved, stay hidden
			// and off the map.
			if (playerUnits[i].Data.state == UnitDef.UnitState.Crushed)
				continue;
			if (playerUnits[i].Data.state == UnitDef.UnitState.Evacuated)
				continue;
			if (playerUnits[i].Data.state == UnitDef.UnitState.Captured && playerUnits[i].Data.isCaptureAndRetrieve == true)
				continue;

			playerUnits[i].gameObject.SetActive(true);
			if (playerUnits[i].LeaderFlag)
			{
				playerUnits[i].ImageLeaderIcon.enabled = true;
			}
			playerUnits[i].DeployParticlePlay();

			HexChipObject chip = hexMap.GetChip(playerUnits[i].Data.GetChipCoordinate());

			SetUnitObjToChip(playerUnits[i], chip);
			soundManager.PlaySE(combatSoundList[26]);
			yield return new WaitForSeconds(0.05f);
		}

		//配置したユニットを行動順に並び替えて設定する
		playerUnits.Sort(pUnit => pUnit.OrderOfTurnPriority, pUnit => pUnit.Data.agility);

		// 戦力比の最大値を取得しておく
		playerHPMaxSum = 0;
		foreach (CombatUnitObj unit in playerUnits)
		{
			playerHPMaxSum += unit.Data.maxHp;
		}

		//	敵準備

		//	ユニット該当ないのでスルー
		enemyHeadquarters = enemyUnits.Find(unit => unit.Data.unitType == UnitDef.UnitType.Headquarters || unit.Data.unitType == UnitDef.UnitType.RaidBoss);
		// For the enemy, the anchor unit may be either a headquarters or a raid boss.
		if (enemyHeadquarters != null)
		{
			if (enemyHeadquarters.Data.state != UnitDef.UnitState.Crushed)
			{
				enemyHeadquarters.gameObject.SetActive(true);
				if (appData.combatGameData.combatType != CombatDef.CombatMode.raid)
				{
					enemyHeadquarters.DeployParticlePlay();
				}
				if (appData.combatGameData.raid_trg == 1)
				{
					// レイドトリガー
					Animator animator = enemyHeadquarters.ImageSD.gameObject.AddComponent<Animator>();
					animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animation/CombatView/HeadQuoter/HeadQuoter");
					animator.Play("RaidTrrigerApper");
				}

				HexChipObject chip = hexMap.GetChip(enemyHeadquarters.Data.GetChipCoordinate());

				SetUnitObjToChip(enemyHeadquarters, chip);
				soundManager.PlaySE(combatSoundList[26]);
				yield return new WaitForSeconds(0.05f);
			}
		}

		//	入場してるやつを整列して座標セット
		for (int i = 0; i < enemyUnits.Count; i++)
		{
			//	ユニット該当ないのでスルー
			if (enemyUnits[i].Data.unitType == UnitDef.UnitType.Headquarters)
				continue;
			if (enemyUnits[i].Data.state == UnitDef.UnitState.Crushed)
				continue;
			if (enemyUnits[i].Data.state == UnitDef.UnitState.Captured && enemyUnits[i].Data.isCaptureAndRetrieve == true)
				continue;

			enemyUnits[i].gameObject.SetActive(true);

			if (enemyUnits[i].LeaderFlag)
			{
				enemyUnits[i].ImageLeaderIcon.enabled = true;
			}
			enemyUnits[i].DeployParticlePlay();

			HexChipObject chip = hexMap.GetChip(enemyUnits[i].Data.GetChipCoordinate());

			SetUnitObjToChip(enemyUnits[i], chip);
			soundManager.PlaySE(combatSoundList[26]);
			yield return new WaitForSeconds(0.05f);
		}

		//配置したユニットを行動順に並び替えて設定する
		enemyUnits.Sort(eUnit => eUnit.OrderOfTurnPriority, eUnit => eUnit.Data.agility);
		isEnemyUnitDeployed = true;

		// 戦力比の最大値を取得しておく
		foreach (CombatUnitObj unit in enemyUnits)
		{
			enemyHPMaxSum += unit.Data.maxHp;
		}

		// Set last, after both sides and the HP totals are ready.
		isResumeDeployFinished = true;
		yield return null;
	}

	public void StartEnemyReDeptloy(int rankType)
	{
		// isRedeployed turns true only when the coroutine has placed every movable enemy.
		isRedeployed = false;
		StartCoroutine(EnemyReDeptloy(rankType));
	}

	// 敵ユニット再配置
	IEnumerator EnemyReDeptloy(int rankType)
	{
		HexChipObject chip = null;

		for (int i = 0; i < enemyUnits.Count; i++)
		{
			if (enemyUnits[i].Data.unitType == UnitDef.UnitType.Headquarters ||
				enemyUnits[i].Data.unitType == UnitDef.UnitType.RaidBoss)
				continue;
			if (enemyUnits[i].Data.state == UnitDef.UnitState.Crushed)
				continue;

			// 再配置登場パーティクルが一発目を天に飛ばした上に残光を残すので消しておく
			enemyUnits[i].ResetDeployParticle();

			enemyUnits[i].gameObject.SetActive(true);
			enemyUnits[i].DeployParticlePlay();

			// Uses the layout left by the most recent MakeUnitRankList call, with the same
			// neighbour fallback as the initial deployment.
			chip = hexMap.GetChip(unitRankChips[enemyUnits[i].Data.idx - 1]);

			//チップにユニット配置できなければ、隣接チップに逃がす
			if (!chip.IsCanPutUnit(enemyUnits[i]))
			{
				List<HexChipObject> aroundChips = hexMap.GetAroundChips(chip);
				foreach (HexChipObject aroundChip in aroundChips)
				{
					if (aroundChip.IsCanPutUnit(enemyUnits[i]))
					{
						chip = aroundChip;
						break;
					}
				}
			}
			// ユニットを再配置する
			SetUnitObjToChip(enemyUnits[i], chip);
			soundManager.PlaySE(combatSoundList[26]);
			yield return new WaitForSeconds(0.05f);
		}
		// Headquarters, raid bosses and crushed units were skipped, so they keep their chips.
		isRedeployed = true;

		yield return null;
	}

	// 敵・再配置チップのプレロード情報をクリアする
	public void ClearPresetReDeployPos()
	{
		// Only the preview chip flags are cleared; enemy unit state is left as it is.
		foreach (HexChipObject chip in preSetChip)
		{
			chip.ClearPreviewFlag();
		}
		preSetChip.Clear();
	}
	#endregion

	/// <summary>
	/// 各陣形のチップ座標系配列
	/// </summary>
	public void MakeUnitRankList(CombatDef.RankFormat format, bool isPlayer)
	{
		// Fills unitRankChips with six slots, one per unit idx 1..6, laid out for the left side;
		// enemy slots are mirrored across the map width. In raids the enemy's x gets +7 before
		// mirroring, which moves its slots seven columns away from the right edge.
		this.unitRankChips.Clear();
		int coodinateX = 0;
		int coodinateY = 0;
		int adderX = 0;
		int adderY = 0;
		int adderMirror = 0;
		IntVector2 rankChip = IntVector2.zero;

		// レイドの敵陣は後ろにおく
		if ((appData.combatGameData.combatType == CombatDef.CombatMode.raid) && isPlayer == false)
			adderMirror = 7;

		switch (format)
		{
			// Column places pairs two rows apart, each pair two columns further back. Example on a
			// wide map of height 11: (4,4), (4,6), (2,4), (2,6), (0,4), (0,6). Maps narrower than
			// 11 start at x 2 and step back one column per pair instead.
			case CombatDef.RankFormat.Column:
				coodinateX = 4 + adderMirror;
				coodinateY = hexMap.mapHeight / 2 - 1;
				adderX = 0;
				adderY = 2;

				if (hexMap.mapWidth < 11)
				{
					//ワイドが10以下の地形の場合、列陣、矢じり陣時に味方配置場所が画面端になる。しかも後ろのの陣よりも後ろになってしまう
					coodinateX = 2;
				}

				for (int i = 0; i < 6; i++)
				{
					// 基準チップをセット
					rankChip.x = coodinateX + adderX;
					rankChip.y = coodinateY;

					// 奇数番目は偶数列において縦座標を調整する
					if (i % 2 == 1)
					{
						rankChip.y += adderY;

						// 列の調整
						if (hexMap.mapWidth < 11)
						{
							coodinateX--;
						}
						else
						{
							adderX -= 2;
						}
					}

					// 敵なら鏡映し
					if (!isPlayer)
					{
						// Mirroring maps x to width − 1 − x and subtracts one more on odd rows.
						// Example with width 18: x 4 on row 4 becomes 13, and x 4 on row 5 becomes
						// 12.
						rankChip.x = hexMap.mapWidth - 1 - rankChip.x;

						// 奇数行は1つ左にずらす
						if (rankChip.y % 2 == 1)
						{
							rankChip.x--;
						}
					}
					unitRankChips.Add(rankChip);
				}
				break;
			// Houndstooth alternates between column x and column x − 2 while the rows spread over
			// the map height. Example with height 11: rows 0, 2, 4, 6, 8 and 10 at columns 3, 1,
			// 3, 1, 3, 1.
			case CombatDef.RankFormat.Houndstooth:
				coodinateX = 3 + adderMirror;
				adderX = -2;
				adderY = 2;

				// 4以下にした時x座標を要調整
				if (hexMap.mapWidth <= 8)
				{
					coodinateX = 2;
				}

				if (hexMap.mapHeight < CombatDef.MaxOfMapSize.y)
				{
					//地形の高さが縦10以下だと 本陣より前に配備さる場所がでてしまうので要調整
					adderY = 1;
				}

				for (int i = 0; i < 6; i++)
				{
					// 奇数番目は偶数列において横座標を調整する
					rankChip.x = coodinateX;
					if (i % 2 == 1)
					{
						rankChip.x += adderX;
					}

					switch (i)
					{
						case 0:
							rankChip.y = coodinateY;
							break;
						case 1:
							rankChip.y = (hexMap.mapHeight / 2 - 1) / 2;
							break;
						case 2:
							rankChip.y = hexMap.mapHeight / 2 - 1;
							break;
						case 3:
							rankChip.y = hexMap.mapHeight / 2 + 1;
							break;
						case 4:
							rankChip.y = (hexMap.mapHeight / 2 + 1) + (hexMap.mapHeight / 2 - 1) / 2;
							break;
						case 5:
							rankChip.y = hexMap.mapHeight - 1;
							break;
					}

					// なぜか場所によって2連奇数になることがあるんで対処
					if (rankChip.y > hexMap.mapHeight / 2 && rankChip.x == 0)
					{
						// A slot in the lower half that lands on column 0 moves to column 1.
						rankChip.x++;
					}

					//敵なら鏡映し
					if (!isPlayer)
					{
						rankChip.x = hexMap.mapWidth - 1 - rankChip.x;

						// 奇数行は1つ左にずらす
						if (rankChip.y % 2 == 1)
						{
							rankChip.x--;
						}
					}
					unitRankChips.Add(rankChip);
				}
				break;
			// Line puts all six slots in column 2 (plus the raid offset) on the same rows as
			// Houndstooth.
			case CombatDef.RankFormat.Line:
				coodinateX = 2 + adderMirror;
				coodinateY = 0;

				for (int i = 0; i < 6; i++)
				{
					// 基準チップをセット
					rankChip.x = coodinateX;

					// 直線配置なのでy座標の一次式で求める
					switch (i)
					{
						case 0:
							rankChip.y = coodinateY;
							break;
						case 1:
							rankChip.y = (hexMap.mapHeight / 2 - 1) / 2;
							break;
						case 2:
							rankChip.y = hexMap.mapHeight / 2 - 1;
							break;
						case 3:
							rankChip.y = hexMap.mapHeight / 2 + 1;
							break;
						case 4:
							rankChip.y = (hexMap.mapHeight / 2 + 1) + (hexMap.mapHeight / 2 - 1) / 2;
							break;
						case 5:
							rankChip.y = hexMap.mapHeight - 1;
							break;
					}
					// 敵なら鏡映し
					if (!isPlayer)
					{
						rankChip.x = hexMap.mapWidth - 1 - rankChip.x;

						// 奇数行は1つ左にずらす
						if (rankChip.y % 2 == 1)
						{
							rankChip.x--;
						}
					}
					unitRankChips.Add(rankChip);
				}
				break;
			// Echelon steps diagonally: rows count down from height/2 + 2, and x drops by one
			// after each odd slot. Example with height 11 and width over 8: (3,7), (3,6), (2,5),
			// (2,4), (1,3), (1,2).
			case CombatDef.RankFormat.Echelon:
				coodinateX = 3 + adderMirror;
				adderX = 0;
				adderY = hexMap.mapHeight / 2 + 2;

				// 4以下にした時x座標を要調整
				if (hexMap.mapWidth <= 8)
				{
					coodinateX = coodinateX - 1;
				}

				for (int i = 0; i < 6; i++)
				{
					// 基準チップをセット
					rankChip.x = coodinateX + adderX;
					rankChip.y = adderY - i;

					// 奇数番目は偶数列において横座標を調整する
					if (i % 2 == 1)
					{
						adderX--;
					}

					// 敵なら鏡映し
					if (!isPlayer)
					{
						rankChip.x = hexMap.mapWidth - 1 - rankChip.x;

						// 奇数行は1つ左にずらす
						if (rankChip.y % 2 == 1)
						{
							rankChip.x--;
						}
					}
					unitRankChips.Add(rankChip);
				}
				break;
			// Wedge uses fixed offsets around (x, height/2): three slots in the front column
			// (middle, +1, −1) and three one column back (+2, −2, middle). Example with height 11
			// and x 3: (3,5), (3,6), (3,4), (2,7), (2,3), (2,5).
			case CombatDef.RankFormat.Wedge:
				coodinateX = 3 + adderMirror;
				// 4以下にした時x座標を要調整
				if (hexMap.mapWidth <= 8)
				{
					coodinateX = coodinateX - 1;
				}

				coodinateY = hexMap.mapHeight / 2;

				for (int i = 0; i < 6; i++)
				{
					switch (i)
					{
						case 0:
							rankChip.x = coodinateX;
							rankChip.y = coodinateY;
							break;
						case 1:
							rankChip.x = coodinateX;
							rankChip.y = coodinateY + 1;
							break;
						case 2:
							rankChip.x = coodinateX;
							rankChip.y = coodinateY - 1;
							break;
						case 3:
							rankChip.x = coodinateX - 1;
							rankChip.y = coodinateY + 2;
							break;
						case 4:
							rankChip.x = coodinateX - 1;
							rankChip.y = coodinateY - 2;
							break;
						case 5:
							rankChip.x = coodinateX - 1;
							rankChip.y = coodinateY;
							break;
					}

					// 敵なら鏡映し
					if (!isPlayer)
					{
						rankChip.x = hexMap.mapWidth - 1 - rankChip.x;

						// 奇数行は1つ左にずらす
						if (rankChip.y % 2 == 1)
						{
							rankChip.x--;
						}
					}
					unitRankChips.Add(rankChip);
				}
				break;
		}
	}

	/// <summary>
	/// コンバット進行開始
	/// </summary>
	public void StartCombat(bool isResume)
	{
		// On resume, the saved combatStep is restored and only the acting side is refreshed: start
		// coordinates are reset, headquarters are marked as acted, and units already waiting get
		// their turn-end state again. turnCount is not incremented on this path.
		if (isResume)
		{
			//	保存してた状態で次状態を設定
			combatStep = appData.combatGameData.combatStep;

			//	プレイヤー側だったらそっち
			if (combatStep == CombatDef.CombatStep.PlayerTurn)
			{
				foreach (CombatUnitObj unit in playerUnits)
				{
					unit.startCoordinate = unit.hexChipCoordinate;

					// 本拠地は行動済みにする
					if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
					{
						unit.Data.actionState = CombatDef.ActionState.Wait;
					}
					else if (unit.Data.actionState == CombatDef.ActionState.Wait)
					{
						unit.SetTurnEnd();
					}
				}
			}
			else
			{
				foreach (CombatUnitObj unit in enemyUnits)
				{
					unit.startCoordinate = unit.hexChipCoordinate;

					// 本拠地は行動済みにする
					if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
					{
						unit.Data.actionState = CombatDef.ActionState.Wait;
					}
					else if (unit.Data.actionState == CombatDef.ActionState.Wait)
					{
						unit.SetTurnEnd();
					}
				}
			}

			// A saved battle that already meets an end condition goes straight to CombatClose
			// without a turn notice.
			if (CheckCombatClose())
			{
				combatStep = CombatDef.CombatStep.CombatClose;
				return;
			}

			//	行動完了判定
			if (IsTurnEnd() == true)
			{
				//	全体行動完了、次ターンへ
				appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
			}
			else
			{
				// If the acting side still has units to move, the turn-notice cut-in plays again;
				// otherwise the step becomes EndTurn, so UpdateCombat hands over to the other
				// side.
				turnNoticeCutIn.StartAnimation(combatStep == CombatDef.CombatStep.PlayerTurn, appData.combatGameData.turnCount, appData.combatGameData.combatType);
				//	ターンノーティス開始
				appData.combatGameData.currentTurnStep = CombatDef.TurnStep.TurnNotice;
			}
		}
		else
		{
			//	先攻ならプレイヤーフェイズ開始
			if (IsForeStallGame())
			{
				//	プレイヤーフェイズ開始
				combatStep = CombatDef.CombatStep.PlayerTurn;

				// PrepareUnitList also increments turnCount for whichever side opens, starts the
				// notice and saves, so the first phase counts as a new turn.
				PrepareUnitList(playerUnits);
			}
			else
			{
				//	敵フェイズ開始
				combatStep = CombatDef.CombatStep.EnemyTurn;

				PrepareUnitList(enemyUnits);
			}

			// コンバットステップを保存。途中終了時のリストア用
			appData.combatGameData.combatStep = combatStep;
		}
	}

	/// <summary>
	/// 現在のコンバットステータス
	/// </summary>
	/// <returns></returns>
	public CombatDef.CombatStep GetCombatStep
	{
		get { return combatStep; }
	}

	/// <summary>
	/// コンバットの進行
	/// </summary>
	public bool UpdateCombat()
	{
		// The global wait blocks every step, support bombing included. Fast-forward zeroes it, but
		// the frame in which that happens still returns false.
		if (waitTime > 0)
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0)
			{
				waitTime = 0;
			}

			if (combatView.ButtonFastForward.IsOn)
			{
				waitTime = 0;
			}

			return false;
		}

		// 支援爆撃呼び出し時
		switch (combatStep)
		{
			// Support bombing runs its own step machine. When it finishes, play resumes at the
			// player's UnitSelect, or the battle closes if the bombing alone met an end condition;
			// the tutorial branch skips the close check, the callback and the save.
			case CombatDef.CombatStep.SupportBombing:
				if (UpdateSupportBombing())
				{
					if (combatView.TutorialFlag && combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.SupportBombing)
					{
						combatView.SetTutorial();

						combatStep = CombatDef.CombatStep.PlayerTurn;
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;

						return false;
					}
					else
					{
						if (CheckCombatClose())
						{
							// 支援爆撃だけで基地を落とすしたり、他ユニットを落としたらコンバットクローズへ
							combatStep = CombatDef.CombatStep.CombatClose;
							return true;
						}

						// プレイヤーターン開始へ
						combatStep = CombatDef.CombatStep.PlayerTurn;
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;
						// The callback and the save happen only on the normal branch after the
						// bombing.
						stateChangeCallBack(appData.combatGameData.currentTurnStep);

						// コンバットデータを保存
						appData.SaveCombatGamedata();
					}
				}
				return false;
		}

		//プレイヤーフェイズ
		switch (combatStep)
		{
			case CombatDef.CombatStep.PlayerTurn:
				// UpdateCombat returns true only on frames where the phase changes or the battle
				// is closed, so callers can react to those transitions.
				UpdateTurnStep();

				//	プレイヤーフェイズ終了条件
				if (appData.combatGameData.currentTurnStep == CombatDef.TurnStep.EndTurn)
				{
					//	コンバットの終了判定
					if (CheckCombatClose() == true)
					{
						combatStep = CombatDef.CombatStep.CombatClose;
						return true;
					}

					//	敵フェイズ開始
					combatStep = CombatDef.CombatStep.EnemyTurn;
					// Saved before PrepareUnitList so that a resumed battle restarts in the enemy
					// phase.
					appData.combatGameData.combatStep = combatStep;	// ステータスを保存

					PrepareUnitList(enemyUnits);

					return true;
				}
				break;
			//敵フェイズ
			case CombatDef.CombatStep.EnemyTurn:
				UpdateTurnStep();

				//	敵フェイズ終了条件
				if (appData.combatGameData.currentTurnStep == CombatDef.TurnStep.EndTurn)
				{
					
					//	コンバットの終了判定
					if (CheckCombatClose() == true)
					{
						combatStep = CombatDef.CombatStep.CombatClose;
						return true;
					}

					//	自動と折り返し待ち状態だったら解除
					if (combatStep == CombatDef.CombatStep.EnemyTurn && autoChangeFlag == true)
					{
						// A pending request to turn auto off (autoChangeFlag from SetAutoPlay)
						// takes effect when the enemy phase ends, so the player's next phase is
						// manual.
						isAuto = false;
						autoChangeFlag = false;
					}

					// Re-arms the raid countdown so that CheckAndDoCountDown counts once per enemy
					// phase.
					appData.combatGameData.isExtraTurnCounted = false;
					//	プレイヤーフェイズ開始
					combatStep = CombatDef.CombatStep.PlayerTurn;
					appData.combatGameData.combatStep = combatStep;	// ステータスを保存

					PrepareUnitList(playerUnits);

					return true;
				}
				break;
			case CombatDef.CombatStep.CombatClose:
				return true;
		}
		return false;
	}

	/// <summary>
	/// ユニット行動の状況を更新するに関する各ターンステータスのアップデート
	/// </summary>
	void UpdateTurnStep()
	{
		switch (appData.combatGameData.currentTurnStep)
		{
			//ターン開始時演出
			case CombatDef.TurnStep.TurnNotice:
				// Once the notice finishes, the next step is chosen by overrides: UnitSelect,
				// replaced by TurnSkillJudge when skills are enabled, replaced in turn by the
				// one-time raid buff from turn 10 on. Each override parks UnitSelect in
				// reserveTurnStep, so a raid buff turn skips that turn's skill judging.
				if (turnNoticeCutIn.IsFinishAnimation())
				{
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;

					if (CombatSkillDef.IsAvailableSkill == true)
					{
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.TurnSkillJudge;
						appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitSelect;
					}

					// レイドで通算10ターン経過時はバフ演出
					if (appData.combatGameData.combatType == CombatDef.CombatMode.raid &&
						appData.combatGameData.turnCount >= 10 &&
						appData.combatGameData.isRaidLastTurnBuffed == false)
					{
						appData.combatGameData.isRaidLastTurnBuffed = true;

						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.RaidLastTurnBuffEffect;
						appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitSelect;
					}

					//RaidBossターン判定
					if (appData.combatGameData.combatType == CombatDef.CombatMode.raid && EnemyHeadquarters.Data.extraAtackAtk != null &&
						EnemyHeadquarters.Data.extraAtackTurn != null)
					{
						// In raids with an extra-attack schedule, the countdown can replace the
						// step once more with RaidBossAttackStart; the countdown display is
						// initialised the first time.
						if (!combatView.RaidTurnInfo.IsActive)
						{
							InitCountDown();
						}
						CheckAndDoCountDown();
					}

					// Listeners are told the step chosen above, after all overrides.
					stateChangeCallBack(appData.combatGameData.currentTurnStep);

					if (combatView.TutorialFlag)
					{
						if (combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.UnitMove_1)
						{
							combatView.SetTutorial();
						}
						if (combatStep == CombatDef.CombatStep.PlayerTurn && appData.combatGameData.turnCount == 2 && combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.CallSupportBombing)
						{
							combatView.SetTutorial();
						}
						if (combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.EnemyLastTurn && combatStep == CombatDef.CombatStep.PlayerTurn)
						{
							combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.LastSelect;
							combatView.tutorialControll.SetSelectableUnit();
							combatView.tutorialControll.SetUnitFocus();
						}
					}
				}
				break;
			// ターン開始時のスキル演出判定
			case CombatDef.TurnStep.TurnSkillJudge:
				// Handles one skill owner per frame, player side first. A unit whose turn skill
				// fires shows its name cut-in and moves to the wait step; otherwise its cursor
				// advances. When both lists are used up, the cursors reset and the reserved step
				// resumes.
				List<CombatUnitObj> playerControlUnits = CombatSkillDef.GetOrderedControlUnits(this.playerUnits);
				List<CombatUnitObj> enemyControlUnits = CombatSkillDef.GetOrderedControlUnits(this.enemyUnits);

				CombatUnitObj effectUnit = null;

				// プレイヤーユニットが存在すれば取得
				if (playerEffectIndex < playerControlUnits.Count)
				{
					effectUnit = playerControlUnits[playerEffectIndex];
				}
				// 敵ユニットが存在すれば取得
				else if (enemyEffectIndex < enemyControlUnits.Count)
				{
					effectUnit = enemyControlUnits[enemyEffectIndex];
				}
				// どちらのユニットも存在しなければプレイヤー・エネミーフェイズ開始へ遷移
				else
				{
					playerEffectIndex = 0;
					enemyEffectIndex = 0;

					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;

					stateChangeCallBack(appData.combatGameData.currentTurnStep);
					break;
				}

				// 有効なスキルがあれば次状態、なければindex更新
				if (CombatSkillDef.IsTurnSkillJudgeAndEnchant(effectUnit, combatView))
				{
					CombatSkillDef.CreateUnitSkillNameAnim(effectUnit, combatView);

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.TurnSkillNameEffectWait;
				}
				else if (playerEffectIndex < playerControlUnits.Count)
				{
					playerEffectIndex++;
				}
				else if (enemyEffectIndex < enemyControlUnits.Count)
				{
					enemyEffectIndex++;
				}
				break;
			// 演出再生待機
			case CombatDef.TurnStep.TurnSkillNameEffectWait:
				//タッチ操作で演出をスキップ
				if (SingletonMonoBehaviour<CustomInputManager>.Instance.GetSingleTouchUp())
				{
					// A tap ends the wait at once by setting the timer to its threshold and
					// closing the cut-in.
					waitEffectTime = ExitEffectTime;
					// スキルカットインを終了
					SkillCutIn waitSkillCutIn = combatView.GetComponentInChildren<SkillCutIn>();
					if (waitSkillCutIn != null)
					{
						waitSkillCutIn.FinishCutIn();
					}
				}

				waitEffectTime += Time.deltaTime;

				// 一定時間経ったら支援バフ演出再生へ
				if (waitEffectTime >= ExitEffectTime)
				{
					waitEffectTime = 0;
					playerControlUnits = CombatSkillDef.GetOrderedControlUnits(this.playerUnits);
					enemyControlUnits = CombatSkillDef.GetOrderedControlUnits(this.enemyUnits);

					// The cursor still points at the unit whose skill fired, because cursors
					// advance only after the buff wait. The lists are fetched again in case they
					// changed during the cut-in.
					CombatUnitObj baseUnit = playerEffectIndex < playerControlUnits.Count ? playerControlUnits[playerEffectIndex] : enemyControlUnits[enemyEffectIndex];

					CombatUnitObj[] buffTargets = CombatSkillDef.GetTurnSkillBuffTarget(baseUnit, combatView);

					// バフ対象ユニットが存在する場合のみ演出
					if (buffTargets != null && buffTargets.Length > 0)
					{
						foreach (CombatUnitObj targetUnit in buffTargets)
						{
							CombatSkillDef.CreateUnitBuffAnim(baseUnit, targetUnit, combatView);
						}
					}

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.TurnSkillBuffEffectWait;
				}
				break;
			// 支援バフ演出待機
			case CombatDef.TurnStep.TurnSkillBuffEffectWait:
				//タッチ操作で演出をスキップ
				if (SingletonMonoBehaviour<CustomInputManager>.Instance.GetSingleTouchUp())
				{
					waitEffectTime = ExitEffectTime;
					// 支援バフをだしたキャラクターのカットイン
					SkillCutIn[] supportSkillCutIns = combatView.GetComponentsInChildren<SkillCutIn>();
					if (supportSkillCutIns != null)
					{
						foreach (SkillCutIn skill in supportSkillCutIns)
						{
							skill.FinishCutIn();
						}
					}
				}

				waitEffectTime += Time.deltaTime;

				// 一定時間経ったら次のユニットのスキル判定開始
				if (waitEffectTime >= 1.0f)
				{
					// The 1.0-second threshold equals ExitEffectTime, so a tap, which sets the
					// timer to ExitEffectTime, ends this wait on the same frame.
					waitEffectTime = 0;
					playerControlUnits = CombatSkillDef.GetOrderedControlUnits(this.playerUnits);
					enemyControlUnits = CombatSkillDef.GetOrderedControlUnits(this.enemyUnits);

					// 次のインデックスへ
					if (playerEffectIndex < playerControlUnits.Count)
					{
						playerEffectIndex++;
					}
					else if (enemyEffectIndex < enemyControlUnits.Count)
					{
						enemyEffectIndex++;
					}
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.TurnSkillJudge;
				}
				break;
			// レイドボス範囲攻撃
			case CombatDef.TurnStep.RaidBossAttackStart:
				// レイドボスの攻撃開始
				appData.combatGameData.currentTurnStep = CombatDef.TurnStep.RaidBossAttack;
				// Runs for one frame: it starts the area-attack cut-in and marks every player unit
				// that is present and alive as a target, then waits in RaidBossAttack.
				combatResources.StartLoadingCurrentCutInSprite(EnemyHeadquarters);

				UnitCutIn raidCutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.RaidBossAreaAttack, EnemyHeadquarters);
				raidCutIn.MLRSAttackCallBack = PlayMLRSAttackSE;

				foreach (CombatUnitObj playerUnit in playerUnits)
				{
					if (playerUnit.Data.unitType == UnitDef.UnitType.Headquarters)
						continue;

					if (IsUnitDead(playerUnit) || IsUnitEvacuated(playerUnit))
						continue;

					playerUnit.SetTarget();
				}
				break;
			// レイドボス範囲攻撃
			case CombatDef.TurnStep.RaidBossAttack:
				if (combatView.UpdateSliderAnimation())
				{
					// 使用武器を保存しておく
					UnitWeapon lastEnemyWeapon = EnemyHeadquarters.EquipWeapons[0];
					// LastUseWeapon is set to the first equipped weapon while the damage is
					// applied, and afterwards is restored to that same saved weapon.
					EnemyHeadquarters.LastUseWeapon = EnemyHeadquarters.EquipWeapons[0];

					foreach (CombatUnitObj playerUnit in playerUnits)
					{
						if (playerUnit.Data.unitType == UnitDef.UnitType.Headquarters)
							continue;

						if (IsUnitDead(playerUnit) || IsUnitEvacuated(playerUnit))
							continue;

						playerUnit.ReleaseTarget();
						playerUnit.rideChip.SetMultipleRocketEffect();

						// Damage is a share of each unit's own max HP, taken from the boss's
						// extraAtackAtk entry for the current attack index. Example: an entry of
						// 25 against 200 max HP gives (int)(200 × 0.25) = 50.
						float damageBaseParam = 0.01f * EnemyHeadquarters.Data.extraAtackAtk[appData.combatGameData.exAtkIdx];
						int damage = (int)(playerUnit.Data.maxHp * damageBaseParam);

						// ダメージを与える
						playerUnit.SetDamage(damage, EnemyHeadquarters, true, true);

						// 状態変化していたら演出へ
						if (playerUnit.IsChangedUnitState() == true)
						{
							playerUnit.SetUnitState(playerUnit.GetCurrentUnitState());
							stateChangedUnitList.Add(playerUnit);
						}
					}

					// ユニットがいれば、次状態へ
					if (stateChangedUnitList.Count > 0)
					{
						combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
					}

					// 戦力比算出
					UpdateRossRatio();

					EnemyHeadquarters.LastUseWeapon = lastEnemyWeapon;

					waitTime = UnitAttackedWaitTime;
					// State changes are shown after the wait. reserveTurnStep still holds the
					// UnitSelect that CheckAndDoCountDown parked, so play returns to selection
					// afterwards.
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckStateChange;
				}
				break;
			// レイド・ターン経過時バフ演出
			case CombatDef.TurnStep.RaidLastTurnBuffEffect:
				// Adds 100 to every attack stat of each Normal-type player unit that is neither
				// crushed nor evacuated. isRaidLastTurnBuffed ensures this runs once per battle.
				foreach (CombatUnitObj unit in playerUnits)
				{
					if(unit.Data.unitType != UnitDef.UnitType.Normal)
						continue;
					if (unit.Data.state == UnitDef.UnitState.Crushed || unit.Data.state == UnitDef.UnitState.Evacuated)
						continue;

					// 戦闘力強化バフ
					unit.Data.atk_Armor += 100;
					unit.Data.atk_Aviation += 100;
					unit.Data.atk_Infantry += 100;

					CombatSkillDef.CreateRaidFinalTurnBuffAnim(unit, combatView);
				}
				soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/SE/CombatView/se_skill_down"));
				combatView.RaidTurnInfo.SetFinalTurnInfo();
				appData.combatGameData.currentTurnStep = CombatDef.TurnStep.RaidLastTurnBuffEffectWait;
				break;
			// レイド・ターン経過時バフ再生後の待機
			case CombatDef.TurnStep.RaidLastTurnBuffEffectWait:
				// Waits a little over two seconds, then resumes the reserved step.
				if ((waitEffectTime += Time.deltaTime) > 2.0f)
				{
					waitEffectTime = 0;
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
				}
				break;
			//ユニットの何をするか選択待機
			case CombatDef.TurnStep.UnitSelect:
				// A deferred request to turn auto off during the player's own phase takes effect
				// here, at the next selection.
				if (combatStep == CombatDef.CombatStep.PlayerTurn && autoChangeFlag == true)
				{
					isAuto = false;
					autoChangeFlag = false;
				}

				// チュートリアル
				if (combatView.TutorialFlag && inputManager.GetTouchUp(0) && !combatView.IsLockScreen)
				{
					if (combatView.tutorialControll.SelectableUnit != null)
					{
						// ユニットに向かう→クリック判定
						if (combatView.tutorialControll.SelectableUnit.ClickAction())
						{
							// ユニット選択処理
							TutorialUnitSelect();
						}
					}
					return;
				}

				if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
				{
					// 押して離した・カメラ移動操作なし
					if (inputManager.GetTouchUp(0) && !combatView.IsScrollCamera && !combatView.IsLockScreen)
					{
						// Manual play: a tap on a player unit focuses it; a tap on an enemy only
						// highlights it; a tap on nothing clears the highlight.
						for (int i = 0; i < playerUnits.Count; i++)
						{
							if (playerUnits[i].ClickAction())
							{
								//	チェックしたユニットを今のターンのユニットとして登録
								if (SetFocusUnit(playerUnits[i]))
								{
									// Focusing another unit discards the pending undo of the
									// previous move.
									if (lastMovedUnit != null)
									{
										lastMovedUnit = null;
										combatView.SetEnableCancelAct(false);
									}
									// 敵フォーカス一旦キャンセル
									RemoveEnemyUnitFocus();
									return;
								}
							}
						}

						//プレイヤーフェイズ中に敵選択
						for (int i = 0; i < enemyUnits.Count; i++)
						{
							if (enemyUnits[i].ClickAction())
							{
								SetEnemyUnitFocus(enemyUnits[i]);
								return;
							}
						}

						//	どのユニットもクリックされなかった場合は選択を解除
						RemoveEnemyUnitFocus();
					}

					//　演習モード時の配置完了ボタンが押された時
					if (isForceTurnEnd == true)
					{
						isForceTurnEnd = false;
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
					}
				}
				else
				{
					// Auto play and the enemy phase: the first unit in list order that can act and
					// has not acted becomes focusUnit, and its AI chooses the action. Each path
					// returns or breaks after that one unit, so only one unit is handled per
					// frame.
					List<CombatUnitObj> playerOrEnemyUnits = combatStep == CombatDef.CombatStep.PlayerTurn ? playerUnits : enemyUnits;

					//	このターンに行動してないユニットをFocus対象にして更新を行う
					foreach (CombatUnitObj unit in playerOrEnemyUnits)
					{
						if (unit.IsEnableAction() == false)
							continue;

						//	攻撃済みだったらスルー
						if (unit.Data.actionState != CombatDef.ActionState.None)
							continue;

						//	フォーカス設定ユニット
						focusUnit = unit;

						if (unit.LinkBanner != null)
						{
							unit.LinkBanner.SetSelect(true);
						}
						if (combatView.TutorialFlag)
						{
							//フォーカスユニットの指定
							combatResources.StartLoadingCurrentCutInSprite(unit);
							combatView.tutorialControll.TutorialMoveChip(appData.combatGameData.turnCount, unit);
							//移動可能エリアの指定
							astarSearcher.RouteSearchWithAStar(focusUnit.rideChip, combatView.tutorialControll.SelectableChip, focusUnit);
							CreateUnitMoveRoute(false);
							//　スターの移動パス用のキャッシュクリア
							astarSearcher.ClearAStarCache();

							//	離脱ユニットのリストを初期化する
							focusUnit.ClearReleasableUnitsList();

							//	移動演出用のリストを検索している間だけ保持
							nextMoveChip = unitRouteNodeList[0];
							// The first route chip is taken as the next hop, and the speed is set
							// so the unit covers the gap in interChipMoveTime. Example: a gap of
							// 0.6 units at 0.3 s gives 2 units per second.
							unitRouteNodeList.RemoveAt(0);
							//キャラクター移動の補完
							interChipMoveSpped = (nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD) - focusUnit.transform.position) / interChipMoveTime;
							pastMoveTime = 0.0f;
							//キャラクター移動ステップへ
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoveWait;
							PlayStepSE();
							stateChangeCallBack(appData.combatGameData.currentTurnStep);
							return;
						}
						// Move, Attack, Release and Wait are handled; the AI's target is read
						// again each time it is needed.
						switch (focusUnit.GetNextAction())
						{
							case AIBase.NextAction.Move:
								//	攻撃対象を再検索
								attackTargetUnit = focusUnit.UnitAI.TargetUnit;

								combatResources.StartLoadingCurrentCutInSprite(unit);

								//	スナイパーがいたら優先的に経路探索
								if (focusUnit.UnitAI is AISniper && ((AISniper)focusUnit.unitAI).TargetChip != null)
								{
									// Snipers and followers move to a chip their AI chose: the
									// chip is appended to the search result before the route is
									// built, and the move starts directly in UnitMoveWait.
									astarSearcher.RouteSearchWithAStar(focusUnit.rideChip, ((AISniper)focusUnit.unitAI).TargetChip, focusUnit);
									astarSearcher.SearchResultList.Add(((AISniper)focusUnit.unitAI).TargetChip);
									CreateUnitMoveRoute(false);
									//　スターの移動パス用のキャッシュクリア
									astarSearcher.ClearAStarCache();

									//	離脱ユニットと捕捉対象ユニットのリストを初期化する
									focusUnit.ClearReleasableUnitsList();
									focusUnit.ClearCapturebleUnits();

									//	移動演出用のリストを検索している間だけ保持
									nextMoveChip = unitRouteNodeList[0];
									unitRouteNodeList.RemoveAt(0);
									//キャラクター移動の補完
									interChipMoveSpped = (nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD) - focusUnit.transform.position) / interChipMoveTime;
									pastMoveTime = 0.0f;
									//キャラクター移動ステップへ
									appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoveWait;
									PlayStepSE();
									break;
								}
								// フォロワーなら用意しておいたチップに移動
								else if (focusUnit.UnitAI is AIFollower && ((AIFollower)focusUnit.unitAI).TargetChip != null)
								{
									astarSearcher.RouteSearchWithAStar(focusUnit.rideChip, ((AIFollower)focusUnit.unitAI).TargetChip, focusUnit);
									astarSearcher.SearchResultList.Add(((AIFollower)focusUnit.unitAI).TargetChip);
									CreateUnitMoveRoute(false);
									//　スターの移動パス用のキャッシュクリア
									astarSearcher.ClearAStarCache();

									//	離脱ユニットと捕捉対象ユニットのリストを初期化する
									focusUnit.ClearReleasableUnitsList();
									focusUnit.ClearCapturebleUnits();

									//	移動演出用のリストを検索している間だけ保持
									nextMoveChip = unitRouteNodeList[0];
									unitRouteNodeList.RemoveAt(0);
									//キャラクター移動の補完
									interChipMoveSpped = (nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD) - focusUnit.transform.position) / interChipMoveTime;
									pastMoveTime = 0.0f;
									//キャラクター移動ステップへ
									appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoveWait;
									PlayStepSE();
									break;
								}
								else
								{
									// Other units only search a path toward their target here; the
									// UnitMove step then trims it to their movement points.
									astarSearcher.RouteSearchWithAStar(unit.rideChip, attackTargetUnit.rideChip, focusUnit);
								}
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMove;
								break;
							case AIBase.NextAction.Attack:
								//	攻撃対象を再検索
								attackTargetUnit = focusUnit.UnitAI.TargetUnit;

								//	攻撃できない位置なら待機
								if (focusUnit.CheckAttackableUnit(attackTargetUnit) == false)
								{
									// 攻撃できないので行動終了
									EndUnitTurn();
									// An AI target that cannot be attacked from here ends the
									// unit's turn without acting.
									appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
									return;
								}

								// スキル発動判定
								if (CombatSkillDef.IsAttackSkillJudge(combatView, focusUnit, attackTargetUnit))
								{
									// 演出開始前に前準備
									combatResources.StartLoadingCurrentCutInSprite(focusUnit);

									// スキルを使用したユニットの演出を開始
									StartUnitSkill(focusUnit, attackTargetUnit, CombatDef.TurnStep.UnitAttack);
									return;
								}
								else
								{
									// 演出開始前に前準備
									combatResources.StartLoadingCurrentCutInSprite(unit);

									//	敵ユニットに攻撃誘導する
									StartUnitAttack(focusUnit, attackTargetUnit);
								}

								break;
							case AIBase.NextAction.Release:
								//	離脱対象は解放して行動終了
								focusUnit.ReleasableUnitList[0].ReleaseFromCaptured();
								EndUnitTurn();
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
								break;
							case AIBase.NextAction.Wait:
								//	待機状態に入ったら行動終了待機
								EndUnitTurn();
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
								break;
						}
						break;
					}
				}
				break;
			//ユニット移動開始
			case CombatDef.TurnStep.UnitMove:
				//	プレイヤーでマニュアルモードの場合はマウスによる移動選択を待つ
				if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
				{
					//		攻撃できる対象を見つけて色変えるなど
					foreach (CombatUnitObj unit in attackableArea.WithinRangeUnitList)
					{
						// Every frame, the targets in range are highlighted under the pointer and
						// the attack-info panel follows the hover.
						unit.SwitchBannerTargetAlpha();

						bool decision = unit.rideChip.ActionClick();
						if (unit.LinkBanner != null)
						{
							decision |= unit.LinkBanner.IsPointerOn();
						}

						unit.SetTargetFocus(decision);

						CheckShowAttackInfo(unit);
					}

					//	押して離した状態だったらチェック。ただしスクロール移動した場合は移動後のイベントの誤認を避ける
					if (inputManager.GetTouchUp(0) && !combatView.IsScrollCamera && !combatView.IsLockScreen)
					{
						// A tap is checked in this order: tutorial gating; an enemy outside range
						// (highlight); the focused unit itself (stay and end the turn, keeping
						// undo); a capturable unit; a free movable chip (move); a target in range
						// (attack); a releasable unit. Any other tap cancels the selection.
						if (combatView.TutorialFlag)
						{
							switch (combatView.tutorialControll.tutorialStep)
							{
								case CombatTutorialControll.Step.LastAttack:
									if (combatView.tutorialControll.SelectableUnit != null)
									{
										if (!combatView.tutorialControll.SelectableUnit.ClickAction())
										{
											return;
										}
										combatView.tutorialControll.SelectableUnit.RemoveTutorialFocusArrow();
									}
									break;
								default:
									if (combatView.tutorialControll.SelectableChip != null)
									{
										if (!combatView.tutorialControll.SelectableChip.ActionClick())
										{
											return;
										}
									}
									break;
							}
						}

						//　プレイヤーフェイズ中に敵選択
						if (!combatView.TutorialFlag)
						{
							for (int i = 0; i < enemyUnits.Count; i++)
							{
								if (attackableArea.WithinRangeUnitList.Contains(enemyUnits[i]))
								{
									continue;
								}

								if (enemyUnits[i].ClickAction() && enemyUnits[i].IsEnableAction())
								{
									SetEnemyUnitFocus(enemyUnits[i]);
									return;
								}
							}

							// どのユニットもクリックされなかった場合は選択キャンセル
							RemoveEnemyUnitFocus();
						}

						// 自分自身にタッチしたか
						if (focusUnit.ClickAction())
						{
							// Staying in place still records the unit in lastMovedUnit, so the
							// cancel button can undo it.
							lastMovedUnit = focusUnit;
							combatView.SetEnableCancelAct(true);

							EndUnitTurn();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;

							// 情報を閉じる
							HideAttackInfo();

							return;
						}

						// 捕獲可能ユニットにタッチしたか
						if (CollectCapturebleUnit(focusUnit))
						{
							return;
						}

						// 移動先にタッチしたか
						foreach (HexChipObject chip in movableArea.MovableChipList)
						{
							// Only empty chips accept a move; the path is searched from the
							// current chip to the tapped one.
							if ((chip.placementUnit == null) && chip.ActionClick())
							{
								// チュートリアル中はタッチしたチップを絞る
								if (combatView.TutorialFlag && combatView.tutorialControll.SelectableChip != null && combatView.tutorialControll.SelectableChip != chip)
								{
									continue;
								}

								astarSearcher.RouteSearchWithAStar(focusUnit.rideChip, chip, focusUnit);
								CreateUnitMoveRoute(false);
								//　スターの移動パス用のキャッシュクリア
								astarSearcher.ClearAStarCache();

								//	離脱ユニットと捕捉対象ユニットのリストを初期化する
								focusUnit.ClearReleasableUnitsList();
								focusUnit.ClearCapturebleUnits();

								//	移動演出用のリストを検索している間だけ保持
								nextMoveChip = unitRouteNodeList[0];
								unitRouteNodeList.RemoveAt(0);
								//キャラクター移動の補完
								interChipMoveSpped = (nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD) - focusUnit.transform.position) / interChipMoveTime;
								pastMoveTime = 0.0f;
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoveWait;
								PlayStepSE();
								stateChangeCallBack(appData.combatGameData.currentTurnStep);
								// 情報を閉じる
								HideAttackInfo();
								return;
							}
						}

						//	攻撃対象にタッチしたか
						foreach (CombatUnitObj t in attackableArea.WithinRangeUnitList)
						{
							if (t.ClickAction())
							{
								// チュートリアル中はタッチしたユニットを絞る
								if (combatView.TutorialFlag && combatView.tutorialControll.SelectableUnit != null && combatView.tutorialControll.SelectableUnit != t)
								{
									continue;
								}

								attackTargetUnit = t;
								attackableArea.ClearAttackableChipList();
								focusUnit.ClearReleasableUnitsList();
								focusUnit.ClearCapturebleUnits();
								movableArea.ClearMovableChipList();

								// スキル発動判定
								if (CombatSkillDef.IsAttackSkillJudge(combatView, focusUnit, attackTargetUnit))
								{
									// 演出開始前に前準備
									combatResources.StartLoadingCurrentCutInSprite(focusUnit);

									// スキルを使用したユニットの演出を開始
									StartUnitSkill(focusUnit, attackTargetUnit, CombatDef.TurnStep.UnitAttack);
									return;
								}
								else
								{
									StartUnitAttack(focusUnit, attackTargetUnit);
								}

								stateChangeCallBack(appData.combatGameData.currentTurnStep);

								//　情報を閉じる
								HideAttackInfo();
								return;
							}
						}

						//	離脱対象にタッチしたか
						foreach (CombatUnitObj t in focusUnit.ReleasableUnitList)
						{
							if (t.ClickAction())
							{
								// 離脱対象を解放して行動をおしまいにする
								t.ReleaseFromCaptured();
								EndUnitTurn();

								//	全体の行動が完了してたら向こうのターンにする
								if (IsTurnEnd() == true)
								{
									appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
								}
								else
								{
									//	次を選択できるか見に行く
									appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;
								}

								//　情報を閉じる
								HideAttackInfo();
								return;
							}
						}

						// A tap that matched nothing puts the unit back on its start chip and
						// returns to UnitSelect.
						CancelUnitAction();
					}

					//　演習モード時の配置完了ボタンが押された時
					if (isForceTurnEnd == true)
					{
						isForceTurnEnd = false;
						EndUnitTurn();

						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;

						//　情報を閉じる
						HideAttackInfo();
					}
				}
				else
				{
					// Auto and enemy moves: CreateUnitMoveRoute(true) trims the path to the
					// movement points and reroutes when the last chip is occupied. An empty route
					// means the unit stays and counts as moved.
					CreateUnitMoveRoute(true);
					astarSearcher.ClearAStarCache();

					//	この時点で目的地が無い場合、経路上の全てのチップで移動ができないので移動を中止
					if (unitRouteNodeList.Count <= 0)
					{
						focusUnit.Data.actionState = CombatDef.ActionState.Moved;
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoved;
						break;
					}

					//	移動演出用のリストを検索している間だけ保持
					nextMoveChip = unitRouteNodeList[0];
					unitRouteNodeList.RemoveAt(0);
					//キャラクター移動の補完
					interChipMoveSpped = (nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD) - focusUnit.transform.position) / interChipMoveTime;
					pastMoveTime = 0.0f;

					PlayStepSE();

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoveWait;
				}
				break;
			case CombatDef.TurnStep.UnitMoveWait:
				//		キャラ移動の処理
				if (UpdateUnitMove() == true)
				{
					// Each finished hop pops the next route chip. After the last hop, the unit is
					// attached to its final chip and its release, capture and attack options are
					// recomputed.
					if (unitRouteNodeList.Count > 0)
					{
						//		ノードが残ってたら順次移動させていく
						nextMoveChip = unitRouteNodeList[0];
						unitRouteNodeList.RemoveAt(0);
						//キャラクター移動の補完
						interChipMoveSpped = (nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD) - focusUnit.transform.position) / interChipMoveTime;
						pastMoveTime = 0.0f;
					}
					else
					{
						//		移動完了
						UnitMove(nextMoveChip);

						//	離脱可能ユニットが残ってたら確認する
						focusUnit.CheckReleasableUnits();
						if (focusUnit.Data.unitProp == UnitDef.UnitProp.TankRecoveryVehicle)
						{
							focusUnit.CheckCapturebleUnits();
						}

						//		攻撃できる範囲を調べて攻撃対象が在れば攻撃判定へ行く
						if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
						{
							// Only manual play searches the attack area here; AI units decide in
							// UnitMoved instead.
							attackableArea.AttackableHexSearch(focusUnit.rideChip, focusUnit);
						}

						if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
						{
							// The mover is recorded for undo. If nothing can be attacked, captured
							// or released from the new chip, the turn ends right away below, and
							// the move can still be undone.
							lastMovedUnit = focusUnit;
							combatView.SetEnableCancelAct(true);

							// 移動終了後の行動をスキップするフラグ
							isSkipNextAction = true;

							//		攻撃できる範囲を調べて攻撃対象が在れば攻撃判定へ行く
							if (attackableArea.WithinRangeUnitList.Count > 0)
							{
								isSkipNextAction = false;
								foreach (HexChipObject chip in attackableArea.AttackableChipList)
								{
									chip.SetAttackableFlag();
								}
								foreach (CombatUnitObj unit in attackableArea.WithinRangeUnitList)
								{
									unit.SetTarget();
									unit.ShowBannerTargetMark(true);
								}
							}
							if (focusUnit.Data.unitProp == UnitDef.UnitProp.TankRecoveryVehicle && focusUnit.CapturebleUnitList.Count > 0)
							{
								isSkipNextAction = false;
							}
							if (focusUnit.ReleasableUnitList.Count > 0)
							{
								isSkipNextAction = false;
							}

							// 移動中のSE再生中断
							if (playMoveSE != null)
							{
								playMoveSE.Stop();
							}

							// フラグがTrueだったときの処理
							if (isSkipNextAction == true)
							{
								// 終了
								EndUnitTurn();
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
								stateChangeCallBack(appData.combatGameData.currentTurnStep);

								if (combatView.TutorialFlag)
								{
									combatView.tutorialControll.SelectableChip.RemoveTutorialFocusArrow();

									if (combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.TurnEnd)
									{
										combatView.SetTutorial();
									}
								}
								return;
							}
						}

						// 移動中のSE再生中断
						if (playMoveSE != null)
						{
							playMoveSE.Stop();
						}

						//　移動終了　次は攻撃タッチであったり自動攻撃だったり
						focusUnit.Data.actionState = CombatDef.ActionState.Moved;
						// The step moves on to UnitMoved, where a manual player picks an action or
						// the AI decides.
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMoved;
						stateChangeCallBack(appData.combatGameData.currentTurnStep);
					}

				}
				break;
			//	移動処理終了
			case CombatDef.TurnStep.UnitMoved:
				// Tutorial steps end the move with scripted transitions and return before any
				// other handling.
				if (combatView.TutorialFlag)
				{
					switch (combatView.tutorialControll.tutorialStep)
					{
						// 待機->汎用移動待機
						case CombatTutorialControll.Step.UnitAttack:
							combatView.tutorialControll.SelectableChip.RemoveTutorialFocusArrow();
							combatView.SetTutorial();
							return;
						// 汎用移動待機->汎用攻撃待機
						case CombatTutorialControll.Step.Unit_idx2Move:
							combatView.tutorialControll.SelectableChip.RemoveTutorialFocusArrow();
							combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.Unit_idx2Attack;
							combatView.tutorialControll.SetSelectableUnit();
							combatView.tutorialControll.SetUnitFocus();
							return;
						// 汎用移動待機->汎用攻撃待機
						case CombatTutorialControll.Step.Unit_idx3Move:
							combatView.tutorialControll.SelectableChip.RemoveTutorialFocusArrow();
							combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.Unit_idx3Attack;
							combatView.tutorialControll.SetSelectableUnit();
							combatView.tutorialControll.SetUnitFocus();
							return;
					}
				}

				//　演習モード時の配置完了ボタンが押された時
				if (isForceTurnEnd == true)
				{
					// The end-turn button closes this unit's turn and the phase together.
					EndUnitTurn();
					isForceTurnEnd = false;
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
					return;
				}

				// Like UnitMove, but without movement chips. Attacking or releasing from here
				// clears lastMovedUnit, so the move can no longer be undone.
				if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
				{
					//		攻撃できる対象を見つけて色変えるなど
					foreach (CombatUnitObj unit in attackableArea.WithinRangeUnitList)
					{
						unit.SwitchBannerTargetAlpha();

						bool decision = unit.rideChip.ActionClick();
						if (unit.LinkBanner != null)
						{
							decision |= unit.LinkBanner.IsPointerOn();
						}

						unit.SetTargetFocus(decision);

						CheckShowAttackInfo(unit);
					}

					//		押して離した状態だったらチェック。ただしスクロール移動した場合は移動後のイベントの誤認を避ける
					if (inputManager.GetTouchUp(0) && !combatView.IsScrollCamera && !combatView.IsLockScreen)
					{
						//　プレイヤーフェイズ中に敵選択
						if (!combatView.TutorialFlag)
						{
							for (int i = 0; i < enemyUnits.Count; i++)
							{
								if (attackableArea.WithinRangeUnitList.Contains(enemyUnits[i]))
								{
									continue;
								}

								if (enemyUnits[i].ClickAction() && enemyUnits[i].IsEnableAction())
								{
									SetEnemyUnitFocus(enemyUnits[i]);
									return;
								}
							}

							// どのユニットもクリックされなかった場合は情報を閉じてから選択キャンセル
							HideAttackInfo();
							RemoveEnemyUnitFocus();
						}

						if (combatView.TutorialFlag && combatView.tutorialControll.SelectableUnit != null)
						{
							if (!combatView.tutorialControll.SelectableUnit.ClickAction())
							{
								return;
							}
							combatView.tutorialControll.SelectableUnit.RemoveTutorialFocusArrow();
						}

						//		行動が終了したら次いってもらう
						if (focusUnit.ClickAction())
						{
							EndUnitTurn();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;

							//　情報を閉じる
							HideAttackInfo();
							return;
						}

						if (CollectCapturebleUnit(focusUnit))
						{
							//　情報を閉じる
							HideAttackInfo();
							return;
						}

						//		攻撃対象にタッチしたか
						foreach (CombatUnitObj t in attackableArea.WithinRangeUnitList)
						{
							if (t.ClickAction())
							{
								// チュートリアル中はタッチしたユニットを絞る
								if (combatView.TutorialFlag && combatView.tutorialControll.SelectableUnit != null && combatView.tutorialControll.SelectableUnit != t)
								{
									continue;
								}

								// Committing to an attack removes the undo option.
								lastMovedUnit = null;
								combatView.SetEnableCancelAct(false);

								attackTargetUnit = t;
								attackableArea.ClearAttackableChipList();
								focusUnit.ClearReleasableUnitsList();
								focusUnit.ClearCapturebleUnits();
								movableArea.ClearMovableChipList();

								// スキル発動判定
								if (CombatSkillDef.IsAttackSkillJudge(combatView, focusUnit, attackTargetUnit))
								{
									// スキルを使用したユニットの演出を開始
									StartUnitSkill(focusUnit, attackTargetUnit, CombatDef.TurnStep.UnitAttack);
									stateChangeCallBack(appData.combatGameData.currentTurnStep);

									//　情報を閉じる
									HideAttackInfo();
									return;
								}
								StartUnitAttack(focusUnit, attackTargetUnit);
								stateChangeCallBack(appData.combatGameData.currentTurnStep);

								//　情報を閉じる
								HideAttackInfo();
								return;
							}
						}

						//	離脱対象にタッチしたか
						foreach (CombatUnitObj t in focusUnit.ReleasableUnitList)
						{
							if (t.ClickAction())
							{
								lastMovedUnit = null;
								combatView.SetEnableCancelAct(false);

								// 離脱対象を解放して行動をおしまいにする
								t.ReleaseFromCaptured();
								EndUnitTurn();

								//	次を選択できるか見に行く
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;

								//　情報を閉じる
								HideAttackInfo();
								return;
							}
						}
					}
				}
				else
				{
					// チュートリアル2ターン目は司令官ユニットを攻撃させる
					if (combatView.TutorialFlag && appData.combatGameData.turnCount == 2)
					{
						// The tutorial's second turn forces an attack on the player's leader.
						attackTargetUnit = playerLeaderUnit;
						StartUnitAttack(focusUnit, attackTargetUnit);
						return;
					}

					switch (focusUnit.GetNextAction())
					{
						//攻撃できる距離にいないからそっちに進む
						case AIBase.NextAction.Move:
							break;
						//	対象が攻撃可能距離にいたので攻撃状態に遷移
						case AIBase.NextAction.Attack:
							//	攻撃対象を再検索
							attackTargetUnit = focusUnit.UnitAI.TargetUnit;

							// スキル発動判定
							if (CombatSkillDef.IsAttackSkillJudge(combatView, focusUnit, attackTargetUnit))
							{
								// 演出開始前に前準備
								combatResources.StartLoadingCurrentCutInSprite(focusUnit);

								// スキルを使用したユニットの演出を開始
								StartUnitSkill(focusUnit, attackTargetUnit, CombatDef.TurnStep.UnitAttack);
								return;
							}
							else
							{
								StartUnitAttack(focusUnit, attackTargetUnit);
							}
							break;
						// 積載ユニットが残っていたら離脱してから終了する
						case AIBase.NextAction.Release:
							focusUnit.ReleasableUnitList[0].ReleaseFromCaptured();
							focusUnit.ClearReleasableUnitsList();
							EndUnitTurn();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
							break;
						//	待機状態に入ったら行動完了
						case AIBase.NextAction.Wait:
							EndUnitTurn();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
							break;
					}
				}
				break;
			//	攻撃終了
			case CombatDef.TurnStep.UnitAttack:
				// After the attack cut-in, a raid boss counts the attack and returns to None so it
				// can be picked again this phase; other units are marked Wait. The shot effect
				// then plays, and ShotWait waits for impact before UnitAttacked.
				if (combatView.UpdateSliderAnimation())
				{
					// レイドボスは攻撃回数を数えて再行動可能にする
					if (focusUnit.Data.unitType == UnitDef.UnitType.RaidBoss)
					{
						focusUnit.Data.attackCount++;

						// 再ターゲット可能へ戻す
						focusUnit.Data.actionState = CombatDef.ActionState.None;
					}
					else
					{
						focusUnit.Data.actionState = CombatDef.ActionState.Wait;
					}

					//攻撃SE再生
					focusUnit.PlayShotEffect(isCriticalHit);

					attackerUnit = focusUnit;

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.ShotWait;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitAttacked;
					// Pauses by the weapon's shot delay before ShotWait starts checking for
					// impact.
					waitTime = attackerUnit.LastUseWeapon.ShotEffect.DelayTime;
					return;
				}
				break;
			//	ダメージ判定
			case CombatDef.TurnStep.UnitAttacked:
				//	攻撃対象にダメージを与える
				attackTargetUnit.HideBannerTargetMark();
				// 初撃被弾ならカウント
				bool firstDamage = attackTargetUnit.IsFirstDamage();
				// Applies the lastDamage, hit flag and critical flag computed earlier by
				// CalcDamage; IsFirstDamage is read before SetDamage, so it reflects the state
				// before this hit.
				attackTargetUnit.SetDamage(lastDamage, focusUnit, isCriticalHit,isHitLastAttack);
				// 状態変化が起きていたら撃破済みユニットリストに加える
				if (attackTargetUnit.IsChangedUnitState() == true)
				{
					// 経験値の付与
					focusUnit.Data.addExp += CombatDef.GetExpAttackChangeState(attackTargetUnit.Data.state, attackTargetUnit.GetCurrentUnitState(), firstDamage);

					// Data.state still holds the old state until SetUnitState, so the experience
					// lookup above sees the old state and the new one.
					attackTargetUnit.SetUnitState(attackTargetUnit.GetCurrentUnitState());
					stateChangedUnitList.Add(attackTargetUnit);
				}

				//範囲攻撃チェック
				if (focusUnit.LastUseWeapon.Data.area > 1)
				{
					//範囲攻撃ステート
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.RangeAttack;
				}
				else
				{
					//戦力比算出
					UpdateRossRatio();

					//	次状態へ
					waitTime = UnitAttackedWaitTime;
					if (stateChangedUnitList.Count > 0)
					{
						combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
					}

					// 状態変化がなく被弾した場合⇒被弾ボイス再生
					if (attackTargetUnit.Data.unitType != UnitDef.UnitType.Headquarters
						&& !stateChangedUnitList.Contains(attackTargetUnit)
						&& attackTargetUnit.GetCurrentUnitState() == UnitDef.UnitState.Normal
						&& isHitLastAttack == true)
					{
						// The damage voice plays only for a non-headquarters unit that was hit,
						// stayed Normal and did not change state.
						soundManager.PlayVoice(combatResources.GetUnitVoice(attackTargetUnit, VoiceDef.VoiceType._damage));
					}

					// プレイヤーユニットが撃破されていたら送信
					CheckSendProgressDat();

					// 戦闘結果保存
					appData.SaveCombatGamedata();

					// After a single-target hit the flow is CheckStateChange, then TryUnitCapture;
					// area weapons went to RangeAttack instead, and that step reaches the same
					// point once its chips are done.
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckStateChange;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.TryUnitCapture;
				}
				break;
			// 状態変化アニメーションの判定
			case CombatDef.TurnStep.CheckStateChange:
				// 被弾ボイスの再生終了を待つ。早送り中かタッチした場合はスルー
				if (!combatView.ButtonFastForward.IsOn && soundManager.SourceVoice.isPlaying && !inputManager.GetSingleTouchUp())
				{
					// Waits for the damage voice to end unless fast-forward is on or the screen is
					// tapped.
					return;
				}

				// This tutorial step jumps to the reserved step without showing state changes.
				if (combatView.TutorialFlag && combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.EnemyCountered)
				{
					combatView.SetTutorial();
					combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.Unit_idx2Move;
					if (appData.combatGameData.reserveTurnStep == CombatDef.TurnStep.CheckEndTurn)
					{
						EndUnitTurn();
					}
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
					return;
				}

				// Headquarters skip the slider cut-in: a destroyed or evacuated one plays its own
				// animation, any other is dropped from the queue. Other units get the state-change
				// cut-in and move to ChangeState.
				if (stateChangedUnitList.Count > 0)
				{
					//	基地が破壊されたら破壊演出へ
					if (stateChangedUnitList[0].Data.unitType == UnitDef.UnitType.Headquarters)
					{
						if (IsUnitDead(stateChangedUnitList[0]))
						{
							stateChangedUnitList[0].StartCrushAnim();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.DestroyAnim;
						}
						else if (IsUnitEvacuated(stateChangedUnitList[0]))
						{
							stateChangedUnitList[0].StartEvacuatedAnim();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.DestroyAnim;
						}
						else
						{
							stateChangedUnitList.RemoveAt(0);

							if (stateChangedUnitList.Count > 0)
							{
								combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
							}
						}
						return;
					}

					//	次の状態変更ユニットへ
					combatView.StartSliderAnimation(UnitCutIn.CutInType.StateChange, stateChangedUnitList[0]);

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.ChangeState;
				}
				else
				{
					// With nothing to show, the reserved step resumes; when that step is
					// CheckEndTurn, the acting unit's turn is closed first.
					if (appData.combatGameData.reserveTurnStep == CombatDef.TurnStep.CheckEndTurn )
					{
						EndUnitTurn();
					}

					//	保存していた次に戻す
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
				}
				break;
			// レイド用離脱ループ
			case CombatDef.TurnStep.EvacuatedEffectWait:
				// Raid evacuation waits for the view's animation before resuming the reserved
				// step.
				if (combatView.UpdateRaidEvacuated())
				{
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
				}
				break;
			//	攻撃対象から反撃チェック
			case CombatDef.TurnStep.CounterCheck:
				//	生き残ってたら反撃判定、基地ユニットは反撃しない
				bool isExecCheck = attackTargetUnit.GetCurrentUnitState() <= UnitDef.UnitState.BadlyDamaged;
				// The target counters only if its state is at most BadlyDamaged and it is not a
				// headquarters; raid bosses always pass. The attacker must also be in its attack
				// range from its current chip.
				isExecCheck &= attackTargetUnit.Data.unitType != UnitDef.UnitType.Headquarters;
				if (attackTargetUnit.Data.unitType == UnitDef.UnitType.RaidBoss)
					isExecCheck = true;

				if (isExecCheck)
				{
					//	攻撃対象ユニットの攻撃可能範囲を求めて攻撃可能対象に攻撃元が含まれていたら
					this.AttackableArea.AttackableHexSearch(attackTargetUnit.rideChip, attackTargetUnit);
					if (this.AttackableArea.AttackableUnitList.Contains(focusUnit))
					{
						// 演出開始前に前準備
						combatResources.StartLoadingCurrentCutInSprite(attackTargetUnit);

						//攻撃するユニットの攻撃武器を決める
						attackTargetUnit.ChoseAttackWeapon(focusUnit);
						CreateIfAreaAttackChipEffect(attackTargetUnit, focusUnit);

						// If the defender must turn to face the attacker, the damage is computed
						// now and the counter is parked behind FlipWait, which repeats the skill
						// check before starting the cut-in.
						if (attackTargetUnit.CheckNeedFlipToUnit(focusUnit))
						{
							// 攻撃演出直前に存在しない方がいい攻撃可能チップ描画を廃棄する、位置的に攻撃する側のフリップ演出の影響を受けるため、片方だけで廃棄して良い
							AttackableArea.ClearAttackableChipList();

							//UI優先
							flipUnit = attackTargetUnit;
							flipUnit.SetFlip();
							lastDamage = CalcDamage(attackTargetUnit, focusUnit);
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.FlipWait;
							appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.CounterAttack;

							// チュートリアル中のターゲットマークの削除
							focusUnit.ShowBannerTargetMark(false);
							return;
						}

						// スキル発動判定
						if (CombatSkillDef.IsAttackSkillJudge(combatView, attackTargetUnit, focusUnit))
						{
							// スキルを使用したユニットの演出を開始
							StartUnitSkill(attackTargetUnit, focusUnit, CombatDef.TurnStep.CounterAttack);
							return;
						}
						else
						{
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CounterAttack;
						}

						//チュートリアル（敵フェイズで第一ユニットの反撃をした時、第二ユニットが移動した際に演出を入れる）
						if (combatView.TutorialFlag && combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.EnemyCounter)
						{
							combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.EnemyCountered;
						}

						// Counter damage is computed after the step is set, and CalcDamage
						// overwrites the hit and critical flags left by the attack.
						lastDamage = CalcDamage(attackTargetUnit, focusUnit);

						//	スライダーアニメーション開始
						UnitCutIn cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.CounterAttack, attackTargetUnit);
						if (attackTargetUnit.LastUseWeapon != null && attackTargetUnit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket)
						{
							cutIn.MLRSAttackCallBack = PlayMLRSAttackSE;
						}
					}

					//	攻撃可能ユニット設定情報をクリアしておく
					this.AttackableArea.ClearAttackableChipList();
				}

				//上の範囲チェックで攻撃ステートに入らなかった場合はターン終了
				if (appData.combatGameData.currentTurnStep != CombatDef.TurnStep.CounterAttack)
				{
					// Any path that did not reach CounterAttack ends the attacker's turn here,
					// including when the defender cannot reach back.
					EndUnitTurn();

					if (combatView.TutorialFlag)
					{
						switch (combatView.tutorialControll.tutorialStep)
						{
							case CombatTutorialControll.Step.Unit_idx2Attack:
								combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.Unit_idx3Move;
								combatView.tutorialControll.SetSelectableUnit();
								combatView.tutorialControll.SetUnitFocus();
								break;
							case CombatTutorialControll.Step.Unit_idx3Attack:
								combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.EnemyLastTurn;
								UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto054);
								break;
						}
					}

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
				}
				else
				{
					// チュートリアル中のターゲットマークの削除
					focusUnit.ShowBannerTargetMark(false);
				}
				break;
			//	反撃移動アニメーション
			case CombatDef.TurnStep.CounterAttack:
				// The defender becomes attackerUnit, so ShotWait checks its shot impact.
				if (combatView.UpdateSliderAnimation())
				{
					attackerUnit = attackTargetUnit;

					//攻撃SE再生
					attackerUnit.PlayShotEffect(isCriticalHit);

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.ShotWait;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.CounterAttacked;
					waitTime = attackerUnit.LastUseWeapon.ShotEffect.DelayTime;
					return;
				}
				break;
			//	反撃対象にダメージを与える
			case CombatDef.TurnStep.CounterAttacked:
				// Roles are swapped from UnitAttacked: attackTargetUnit deals lastDamage to
				// focusUnit, and the reserved step afterwards is CheckEndTurn instead of capture.
				focusUnit.HideBannerTargetMark();
				// 初撃被弾ならカウント
				bool counterFirstDamage = focusUnit.IsFirstDamage();
				focusUnit.SetDamage(lastDamage, attackTargetUnit, isCriticalHit,isHitLastAttack);

				//戦力比算出
				UpdateRossRatio();
				// 状態変化が起きていたら撃破済みユニットリストに加える
				if (focusUnit.IsChangedUnitState() == true)
				{
					// 経験値の付与
					attackTargetUnit.Data.addExp += CombatDef.GetExpAttackChangeState(focusUnit.Data.state, focusUnit.GetCurrentUnitState(), counterFirstDamage);

					focusUnit.SetUnitState(focusUnit.GetCurrentUnitState());
					stateChangedUnitList.Add(focusUnit);
				}

				//範囲攻撃チェック
				if (attackTargetUnit.LastUseWeapon.Data.area > 1)
				{
					//範囲攻撃ステート
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.RangeCounterAttack;
				}
				else
				{
					//戦力比算出
					UpdateRossRatio();

					//	次状態へ
					waitTime = UnitAttackedWaitTime;

					if (stateChangedUnitList.Count > 0)
					{
						combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
					}

					// 状態変化がなく被弾した場合⇒被弾ボイス再生
					if (focusUnit.Data.unitType != UnitDef.UnitType.Headquarters
						&& !stateChangedUnitList.Contains(focusUnit)
						&& focusUnit.GetCurrentUnitState() == UnitDef.UnitState.Normal
						&& isHitLastAttack == true)
					{
						soundManager.PlayVoice(combatResources.GetUnitVoice(focusUnit, VoiceDef.VoiceType._damage));
					}

					// プレイヤーユニットが撃破されていたら送信
					CheckSendProgressDat();

					//	戦闘結果保存
					appData.SaveCombatGamedata();

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckStateChange;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.CheckEndTurn;
				}
				break;
			// 範囲ダメージ処理
			case CombatDef.TurnStep.RangeAttack:
				//範囲攻撃の中心チップ
				HexChipObject mlrsBaseChip = this.mMLRSAttackChips[0];
				// Handles one chip per pass: the first chip in mMLRSAttackChips plays its effect,
				// a unit standing on it takes damage from CalcMultipleLaunchRocket, and the chip
				// is removed. When the list is empty, the flow continues as after a single-target
				// hit.
				switch (focusUnit.LastUseWeapon.Data.effType)
				{
					case CombatWeaponData.EffectType.Rocket:
						mlrsBaseChip.StartMultipleRocketEffect();
						break;
					case CombatWeaponData.EffectType.Missile:
						mlrsBaseChip.StartRangeMissileEffect();
						break;
				}

				//	選択したチップに誰か居たらダメージ判定
				if (mlrsBaseChip.placementUnit != null)
				{
					lastDamage = CalcMultipleLaunchRocket(focusUnit, attackTargetUnit, mlrsBaseChip.placementUnit);

					// 友軍被弾はダメージを与えずクリティカルしない
					if (mlrsBaseChip.placementUnit.IsFriendUnit(focusUnit))
					{
						// Units on the attacker's side take zero damage and no critical, but
						// SetDamage still runs with the hit flag from the calculation.
						lastDamage = 0;
						isCriticalHit = false;
					}

					//ダメージを与える
					mlrsBaseChip.placementUnit.SetDamage(lastDamage, focusUnit, isCriticalHit,isHitLastAttack);
					if (mlrsBaseChip.placementUnit.IsChangedUnitState() == true)
					{
						mlrsBaseChip.placementUnit.SetUnitState(mlrsBaseChip.placementUnit.GetCurrentUnitState());
						stateChangedUnitList.Add(mlrsBaseChip.placementUnit);
					}
				}
				else
				{
					switch (focusUnit.LastUseWeapon.Data.effType)
					{
						case CombatWeaponData.EffectType.Rocket:
						case CombatWeaponData.EffectType.Missile:
							soundManager.PlaySE(combatSoundList[0]);
							break;
					}
				}

				//	戦力比算出
				UpdateRossRatio();

				// Each chip is separated by a 0.05 s global wait; once the list is empty, this
				// becomes the longer post-attack wait.
				waitTime = 0.05f;

				mMLRSAttackChips.Remove(mlrsBaseChip);

				//	全部なくなったら次のステートへ
				if (mMLRSAttackChips.Count <= 0)
				{
					// プレイヤーユニットが撃破されていたら送信
					CheckSendProgressDat();

					// 戦闘結果保存
					appData.SaveCombatGamedata();

					waitTime = UnitAttackedWaitTime;

					if (stateChangedUnitList.Count > 0)
					{
						combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
					}

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckStateChange;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.TryUnitCapture;
				}
				break;
			case CombatDef.TurnStep.RangeCounterAttack:
				//範囲攻撃の中心チップ
				HexChipObject counterMLRSBase = this.mMLRSAttackChips[0];

				// Counter version of the area step: attackTargetUnit is the shooter, and
				// afterwards the flow ends the turn instead of trying a capture.
				switch (attackTargetUnit.LastUseWeapon.Data.effType)
				{
					case CombatWeaponData.EffectType.Rocket:
						counterMLRSBase.StartMultipleRocketEffect();
						break;
					case CombatWeaponData.EffectType.Missile:
						counterMLRSBase.StartRangeMissileEffect();
						break;
				}

				//	選択したチップに誰か居たらダメージ判定
				if (counterMLRSBase.placementUnit != null)
				{
					lastDamage = CalcMultipleLaunchRocket(attackTargetUnit, focusUnit, counterMLRSBase.placementUnit);

					// 友軍被弾はダメージを与えずクリティカルしない
					if (counterMLRSBase.placementUnit.IsFriendUnit(attackTargetUnit))
					{
						lastDamage = 0;
						isCriticalHit = false;
					}

					//ダメージを与える
					counterMLRSBase.placementUnit.SetDamage(lastDamage, attackTargetUnit, isCriticalHit,isHitLastAttack);
					if (counterMLRSBase.placementUnit.IsChangedUnitState() == true)
					{
						counterMLRSBase.placementUnit.SetUnitState(counterMLRSBase.placementUnit.GetCurrentUnitState());
						stateChangedUnitList.Add(counterMLRSBase.placementUnit);
					}
				}
				else
				{
					switch (focusUnit.LastUseWeapon.Data.effType)
					{
						case CombatWeaponData.EffectType.Rocket:
						case CombatWeaponData.EffectType.Missile:
							soundManager.PlaySE(combatSoundList[0]);
							break;
					}
				}

				//	戦力比算出
				UpdateRossRatio();

				waitTime = 0.05f;

				mMLRSAttackChips.Remove(counterMLRSBase);

				//	全部なくなったら次のステートへ
				if (mMLRSAttackChips.Count <= 0)
				{
					// プレイヤーユニットが撃破されていたら送信
					CheckSendProgressDat();

					// 戦闘結果保存
					appData.SaveCombatGamedata();

					waitTime = UnitAttackedWaitTime;

					if (stateChangedUnitList.Count > 0)
					{
						combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
					}

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckStateChange;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.CheckEndTurn;
				}
				break;
			//	反転処理待機
			case CombatDef.TurnStep.FlipWait:
				//	反転処理待機
				if (flipUnit.UpdateFlip())
				{
					// When the flip finishes, the reserved step becomes current and its cut-in or
					// skill starts here, because StartUnitAttack and CounterCheck returned before
					// starting one.
					flipUnit = null;
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;

					UnitCutIn cutIn = null;

					// 反撃の予約か？
					switch (appData.combatGameData.currentTurnStep)
					{
						case CombatDef.TurnStep.UnitAttack:
							// スキル発動判定
							if (CombatSkillDef.IsAttackSkillJudge(combatView, focusUnit, attackTargetUnit))
							{
								DebugEx.Log("TurnStep = FlipWait, reserved = UnitAttack");

								// スキルを使用したユニットの演出を開始
								StartUnitSkill(focusUnit, attackTargetUnit, CombatDef.TurnStep.UnitAttack);
							}
							else
							{
								//	攻撃枠のアニメーションスタート
								cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.Attack, focusUnit);
								if (focusUnit.LastUseWeapon != null && focusUnit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket)
								{
									cutIn.MLRSAttackCallBack = PlayMLRSAttackSE;
								}
								stateChangeCallBack(appData.combatGameData.currentTurnStep);
							}
							break;
						case CombatDef.TurnStep.CounterAttack:
							// スキル発動判定
							if (CombatSkillDef.IsAttackSkillJudge(combatView, attackTargetUnit, focusUnit))
							{
								DebugEx.Log("TurnStep = FlipWait, reserved = CounterAttack");

								// スキルを使用したユニットの演出を開始
								StartUnitSkill(attackTargetUnit, focusUnit, CombatDef.TurnStep.CounterAttack);
							}
							else
							{
								//	攻撃枠のアニメーションスタート
								cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.CounterAttack, attackTargetUnit);
								if (attackTargetUnit.LastUseWeapon != null && attackTargetUnit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket)
								{
									cutIn.MLRSAttackCallBack = PlayMLRSAttackSE;
								}
							}
							break;
					}
				}
				break;
			//	攻撃SE再生の待ち
			case CombatDef.TurnStep.ShotWait:
				// Moves on to the reserved damage step once the shooter reports impact.
				if (attackerUnit.CheckImpactWait())
				{
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
				}
				break;
			//	状態アニメーション
			case CombatDef.TurnStep.ChangeState:
				// Dead units go to the crush animation (raid bosses play their disappearance
				// first), and evacuated units to the evacuation animation. Survivors are popped
				// and the next queued unit's cut-in starts. When the queue is empty, a met end
				// condition jumps to EndTurn.
				if (combatView.UpdateSliderAnimation())
				{
					//	撃破判定
					if (IsUnitDead(stateChangedUnitList[0]))
					{
						if(stateChangedUnitList[0].Data.unitType == UnitDef.UnitType.RaidBoss)
						{
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.DestroyRaidBossAnim;
						}
						else
						{
							stateChangedUnitList[0].StartCrushAnim();
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.DestroyAnim;
						}
					}
					else if (IsUnitEvacuated(stateChangedUnitList[0]))
					{
						stateChangedUnitList[0].StartEvacuatedAnim();
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.DestroyAnim;
					}
					else
					{
						stateChangedUnitList.RemoveAt(0);

						if (stateChangedUnitList.Count > 0)
						{
							combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);

							combatView.StartSliderAnimation(UnitCutIn.CutInType.StateChange, stateChangedUnitList[0]);
						}
						else
						{
							if (CheckCombatClose())
							{
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
								return;
							}

							if (appData.combatGameData.reserveTurnStep == CombatDef.TurnStep.CheckEndTurn)
							{
								EndUnitTurn();
							}

							appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;

							if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
							{
								// レイド限定で、ユニット選択に戻る場合は状態変更を通知する
								if (appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitSelect)
								{
									stateChangeCallBack(appData.combatGameData.currentTurnStep);
								}
							}
						}
					}
				}
				break;
			//	撃破演出
			case CombatDef.TurnStep.DestroyAnim:
				// The unit leaves its chip only after the animation has finished.
				if (stateChangedUnitList[0].UpdateCrushAnim())
				{
					//	ユニットを撤退/破壊させてチップから切り離す
					RemoveUnitObjFromChip(stateChangedUnitList[0]);
					// プレイヤーユニットが基地を撃破したら経験値を付与する
					if (stateChangedUnitList[0].Data.unitType == UnitDef.UnitType.Headquarters && focusUnit.position == CombatUnitObj.Position.Player)
					{
						// A player unit that destroys a headquarters gains 5 extra experience.
						focusUnit.Data.addExp += 5;
					}

					stateChangedUnitList.RemoveAt(0);

					//	次があればよし
					if (stateChangedUnitList.Count > 0)
					{
						combatResources.StartLoadingCurrentCutInSprite(stateChangedUnitList[0]);
						combatView.StartSliderAnimation(UnitCutIn.CutInType.StateChange, stateChangedUnitList[0]);
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.ChangeState;
					}
					//	なければ戻す
					else
					{
						if (CheckCombatClose())
						{
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
							return;
						}

						if (appData.combatGameData.reserveTurnStep == CombatDef.TurnStep.CheckEndTurn)
						{
							EndUnitTurn();
						}

						appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
					}
				}
				break;
			// レイドボス撃破演出
			case CombatDef.TurnStep.DestroyRaidBossAnim:
				// After the raid boss's disappearance, its crush animation runs through the normal
				// DestroyAnim step.
				if (combatView.UpdateRaidBossDisappear())
				{
					EnemyHeadquarters.StartCrushAnim();
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.DestroyAnim;
				}
				break;
			//	捕獲判定へ進む
			case CombatDef.TurnStep.TryUnitCapture:
				// 演習では捕獲しない
				switch (appData.combatGameData.combatType)
				{
					// Maneuver battles never capture and go straight to the counter check.
					case CombatDef.CombatMode.maneuver:
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CounterCheck;
						return;

					default:
						break;
				}

				// 捕獲可能で隣に居て行動可能であれば捕獲試行
				if (hexMap.IsAdjoin(focusUnit.rideChip, attackTargetUnit.rideChip) &&
				    focusUnit.IsEnableAction() &&
				    TryCaptureUnit())
				{
					// A capture is rolled only when attacker and target are adjacent and the
					// attacker can still act; otherwise the counter check follows.
					stateChangedUnitList.Add(attackTargetUnit);

					// 専用カットインのあるユニット
					if (focusUnit.Data.unitProp == UnitDef.UnitProp.Magician)
					{
						// Units with the Magician property first play their dedicated cut-in;
						// KokoneCaptureCutin then performs the same steps as the code below.
						combatResources.StartLoadingCurrentCutInSprite(focusUnit);
						combatView.StartSliderAnimation(UnitCutIn.CutInType.Special_Kokone, focusUnit);

						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.KokoneCaptureCutin;

						break;
					}

					switch (appData.combatGameData.combatType)
					{
						// In PvP a captured unit becomes Lashed instead of Captured.
						case CombatDef.CombatMode.pvp:
							attackTargetUnit.SetUnitState(UnitDef.UnitState.Lashed);
							break;

						default:
							attackTargetUnit.SetUnitState(UnitDef.UnitState.Captured);
							break;
					}

					//SE再生
					soundManager.PlaySE(CombatSounds[17]);

					// 戦闘結果保存
					appData.SaveCombatGamedata();

					combatResources.StartLoadingCurrentCutInSprite(attackTargetUnit);
					UnitCutIn cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.StateChange, stateChangedUnitList[0]);
					cutIn.CaptureVoiceCallBack = PlayUnitCaptureVoice;

					// After the cut-in, ChangeState reaches the reserved UnitCapture, which ends
					// the turn with no counterattack.
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.ChangeState;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitCapture;
				}
				else
				{
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CounterCheck;
					return;
				}
				break;
			// 捕獲アクション後の終了処理
			case CombatDef.TurnStep.UnitCapture:
				EndUnitTurn();
				appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CheckEndTurn;
				break;
			// 行動終了判定
			case CombatDef.TurnStep.CheckEndTurn:
				//	全体行動が完了してたら完了に進む
				if (IsTurnEnd() == true)
				{
					// In manual play, a phase where every unit has acted does not end while an
					// undo is still possible. It waits here, still allowing enemy highlights,
					// until the end-turn button sets isForceTurnEnd or the undo clears
					// lastMovedUnit.
					if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
					{
						//	移動状態を戻したらプレイヤーのターンを終わる
						if (lastMovedUnit == null)
						{
							appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
						}
						else
						{
							//　演習モード時の配置完了ボタンが押されていない場合
							if (isForceTurnEnd == false)
							{
								// 敵クリックチェック
								if (!combatView.TutorialFlag && inputManager.GetTouchUp(0))
								{
									for (int i = 0; i < enemyUnits.Count; i++)
									{
										if (enemyUnits[i].ClickAction())
										{
											SetEnemyUnitFocus(enemyUnits[i]);
											return;
										}
									}
									RemoveEnemyUnitFocus();
								}
							}
							else
							{
								//　演習モード時の配置完了ボタンが押された時
								isForceTurnEnd = false;
								appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
							}
						}
					}
					else
					{
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
					}
				}
				else
				{
					//	未完了なら行動ユニット待機へ戻る
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;
					stateChangeCallBack(appData.combatGameData.currentTurnStep);
				}
				break;
			// Final step of a phase: UpdateCombat detects it and switches sides or closes the
			// battle.
			case CombatDef.TurnStep.EndTurn:
				break;
			case CombatDef.TurnStep.KokoneCaptureCutin:
				if(combatView.UpdateSliderAnimation())
				{
					switch (appData.combatGameData.combatType)
					{
						case CombatDef.CombatMode.pvp:
							attackTargetUnit.SetUnitState(UnitDef.UnitState.Lashed);
							break;

						default:
							attackTargetUnit.SetUnitState(UnitDef.UnitState.Captured);
							break;
					}

					//SE再生
					soundManager.PlaySE(CombatSounds[17]);

					// 戦闘結果保存
					appData.SaveCombatGamedata();

					combatResources.StartLoadingCurrentCutInSprite(attackTargetUnit);
					UnitCutIn cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.StateChange, stateChangedUnitList[0]);
					cutIn.CaptureVoiceCallBack = PlayUnitCaptureVoice;

					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.ChangeState;
					appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitCapture;
				}
				break;
			// スキル名演出再生後の次状態待機
			case CombatDef.TurnStep.SkillNameEffectWait:
				// After the skill-name cut-in, a SkillUpEffect cut-in plays for the skill user.
				if (combatView.UpdateSliderAnimation())
				{
					// スキル名演出の後にスキル効果演出を再生し、その完了を待って次状態へ
					appData.combatGameData.currentTurnStep = CombatDef.TurnStep.SkillBuffEffectWait;
					combatResources.StartLoadingCurrentCutInSprite(skillUnit);

					CombatSkillDef.Kind skillKind = CombatSkillDef.GetUnitSkillKind(skillUnit);

					// Every skill kind currently selects the same cut-in type.
					switch (skillKind)
					{
						case CombatSkillDef.Kind.Mikiri:
						case CombatSkillDef.Kind.Shuuchuu:
						case CombatSkillDef.Kind.Konjou:
							combatView.StartSliderAnimation(UnitCutIn.CutInType.SkillUpEffect, skillUnit);
							break;
						default:
							combatView.StartSliderAnimation(UnitCutIn.CutInType.SkillUpEffect, skillUnit);
							break;
					}
				}
				break;
			// スキル・バフ演出再生後の次状態への繋ぎ
			case CombatDef.TurnStep.SkillBuffEffectWait:
				// The reserved attack or counter then starts through the variants that skip the
				// flip check, and the damage is computed at that moment.
				if (combatView.UpdateSliderAnimation())
				{
					// スキル・バフカットインの演出再生後は攻撃ステートに移行する
					appData.combatGameData.currentTurnStep = appData.combatGameData.reserveTurnStep;
					combatResources.StartLoadingCurrentCutInSprite(focusUnit);

					// バフカットインの演出後にステートを遷移させる
					switch (appData.combatGameData.currentTurnStep)
					{
						case CombatDef.TurnStep.UnitAttack:
							StartUnitAttackWithoutFlipJudge(focusUnit, attackTargetUnit);
							break;
						case CombatDef.TurnStep.CounterAttack:
							StartUnitCounterAttackWithoutFlipJudge(attackTargetUnit, focusUnit);
							break;
					}
					stateChangeCallBack(appData.combatGameData.currentTurnStep);
				}
				break;
		}
	}

	/// <summary>
	/// 攻撃対象にタッチまたはポインタが乗っていれば、攻撃情報パネルを表示する
	/// </summary>
	/// <param name="unit"></param>
	private void CheckShowAttackInfo(CombatUnitObj unit)
	{
		// 情報のないユニット
		if (lastSeeAttackInfoTargetUnit == null)
		{
			// Opens the panel when the pointer is on a target's chip or banner, and closes it once
			// the pointer leaves the unit being shown, so only one target is shown at a time.
			bool isTouch = unit.rideChip.ActionClick();
			if (unit.LinkBanner != null)
			{
				isTouch |= unit.LinkBanner.IsPointerOn();
			}

			if (isTouch)
			{
				ShowAttackInfo(unit);

				if (combatView.TutorialFlag && combatView.ZoomNav != null)
					combatView.ZoomNav.gameObject.SetActive(false);
			}
		}
		else
		{
			bool isEscape = !lastSeeAttackInfoTargetUnit.rideChip.ActionClick();
			if (lastSeeAttackInfoTargetUnit.LinkBanner != null)
			{
				isEscape &= !lastSeeAttackInfoTargetUnit.LinkBanner.IsPointerOn();
			}

			if (isEscape == true)
			{
				// 取得対象から離れた場合は対象をクリアする
				HideAttackInfo();
			}
		}
	}

	/// <summary>
	/// 攻撃情報パネルを表示する
	/// </summary>
	/// <param name="unit"></param>
	public void ShowAttackInfo(CombatUnitObj unit)
	{
		lastSeeAttackInfoTargetUnit = unit;
		// Choosing the weapon sets focusUnit.LastUseWeapon, which the panel reports below;
		// focusUnit must be set.
		focusUnit.ChoseAttackWeapon(lastSeeAttackInfoTargetUnit);

		// 攻撃情報パネルの表示位置を決める。敵ユニットが上に居るなら下に出して、敵ユニットが下に居るなら上に出す
		Vector3 panelPostion = Vector3.zero;
		// The panel goes to the lower quarter of the screen when the target is in the upper half,
		// and otherwise to the upper quarter, so it does not cover the target.
		if (combatView.CameraController.CastCamera.WorldToScreenPoint(lastSeeAttackInfoTargetUnit.transform.position).y > (Screen.height / 2))
		{
			panelPostion = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 4));
		}
		else
		{
			panelPostion = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 4 * 3));
		}

		// z is forced to 0 so the panel sits on the UI plane whatever depth the conversion
		// returned.
		panelPostion.z = 0;
		combatView.AttackInfo.transform.position = panelPostion;

		// 表示内容
		combatView.AttackInfo.ShowInfo(focusUnit, lastSeeAttackInfoTargetUnit, focusUnit.LastUseWeapon.Data);
	}

	/// <summary>
	/// 自身の攻撃情報パネルを閉じる
	/// </summary>
	void HideAttackInfo()
	{
		if (combatView.AttackInfo.ShowFlag)
		{
			combatView.AttackInfo.Hide();
		}

		lastSeeAttackInfoTargetUnit = null;

		if (combatView.TutorialFlag && combatView.ZoomNav != null)
			combatView.ZoomNav.gameObject.SetActive(true);
	}

	//　戦闘開始時・ターン開始時のユニット情報状態初期化
	void PrepareUnitList(List<CombatUnitObj> units)
	{
		foreach (CombatUnitObj unit in units)
		{
			// The coordinates recorded here are where CancelUnitAction and CancelUnitTurnMove send
			// a unit back.
			unit.startCoordinate = unit.hexChipCoordinate;
			// Headquarters are marked as acted at once, so they never take a turn.
			unit.WeaponCooldown();

			if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
			{
				unit.Data.actionState = CombatDef.ActionState.Wait;
			}
			else
			{
				unit.Data.actionState = CombatDef.ActionState.None;
			}

			// 応急救護状態のフラグが立ってたら自軍ターン開始時にクリアする
			if (unit.Data.isUsedAidKitTurn == true)
			{
				// The aid-kit flag is cleared only at the start of its own side's phase, so it
				// protects the unit through the opponent's phase.
				if ((unit.position == CombatUnitObj.Position.Player && combatStep == CombatDef.CombatStep.PlayerTurn) ||
				    unit.position == CombatUnitObj.Position.Enemy && combatStep == CombatDef.CombatStep.EnemyTurn)
				{
						unit.Data.isUsedAidKitTurn = false;
				}
			}
		}

		//　ターン数を加算
		if (IsForeStallGame() == true)
		{
			//	プレイヤーフェイズでターン数加算
			if (combatStep == CombatDef.CombatStep.PlayerTurn)
			{
				// turnCount rises once per round: in the player phase when the player opens,
				// otherwise in the enemy phase.
				appData.combatGameData.turnCount++;
			}
		}
		else
		{
			//	敵フェイズでターン数加算
			if (combatStep == CombatDef.CombatStep.EnemyTurn)
			{
				RemoveEnemyUnitFocus();
				appData.combatGameData.turnCount++;
			}
		}

		//	ターン上限時の処理
		switch (appData.combatGameData.combatType)
		{
			// レイドは10ターンで判定終了
			case CombatDef.CombatMode.raid:
				// Past the limit (10 in raids, 20 otherwise), CheckJudge ends the battle and the
				// notice is skipped. Example: the 21st turn start of a normal battle calls
				// CheckJudge.
				if (appData.combatGameData.turnCount > 10)
				{
					//	終了処理へ行こうか
					CheckJudge();
					return;
				}
				break;
			// それ以外は20ターンで判定終了
			default:
				if (appData.combatGameData.turnCount > 20)
				{
					//	終了処理へ行こうか
					CheckJudge();
					return;
				}
				break;
		}

		//ターンノーティス開始
		turnNoticeCutIn.StartAnimation(combatStep == CombatDef.CombatStep.PlayerTurn, appData.combatGameData.turnCount, appData.combatGameData.combatType);

		// Manual player phases centre the camera on the player's leader; other phases only limit
		// pinch-out.
		if (combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
		{
			combatView.CameraController.ResumePosition(PlayerLeaderUnit.transform);
		}
		else
		{
			combatView.CameraController.SetLimitedPinchOut();
		}

		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.TurnNotice;

		// コンバットデータを保存
		appData.SaveCombatGamedata();
	}

	/// <summary>
	/// ユニット選択
	/// </summary>
	/// <param name="unit">選択されたユニット</param>
	public void SelectUnit(CombatUnitObj unit)
	{
		// A selection is accepted only while a unit is being chosen, moving or has just moved. In
		// the tutorial, it must also be the designated unit with nothing focused.
		bool decision = appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitSelect;
		decision	 |= appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitMove;
		decision	 |= appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitMoved;

		if (combatView.TutorialFlag)
		{
			decision &= focusUnit == null;
			decision &= combatView.tutorialControll.SelectableUnit != null;
			decision &= combatView.tutorialControll.SelectableUnit == unit;
			decision &= appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitSelect;
			decision &= combatStep != CombatDef.CombatStep.SupportBombing;

			if (decision)
			{
				TutorialUnitSelect();
			}
			return;
		}

		if(decision == true && combatStep == CombatDef.CombatStep.PlayerTurn && isAuto == false)
		{
			if (SetFocusUnit(unit))
			{
				combatView.CameraController.SetTarget(unit.transform);
			}
		}
	}

	/// <summary>
	/// 敵バナーに関する入力を判断するかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsNeedCheckEnemyBannerAct(bool typeClick)
	{
		if (combatStep != CombatDef.CombatStep.PlayerTurn)
		{
			return false;
		}

		switch (appData.combatGameData.currentTurnStep)
		{
			case CombatDef.TurnStep.UnitSelect:
			case CombatDef.TurnStep.UnitMove:
			case CombatDef.TurnStep.UnitMoved:
				return true;
			// In CheckEndTurn banner clicks count but hover does not.
			case CombatDef.TurnStep.CheckEndTurn:
				return typeClick ? true : false;
		}

		return false;
	}

	/// <summary>
	/// 敵のユニットのバナーを選択する
	/// </summary>
	/// <param name="unit">選択する敵のユニットのバナー</param>
	public void SelectEnemyUnitBanner(CombatUnitObj unit)
	{
		if (combatStep == CombatDef.CombatStep.EnemyTurn)
		{
			return;
		}

		switch (appData.combatGameData.currentTurnStep)
		{
			case CombatDef.TurnStep.UnitSelect:
			case CombatDef.TurnStep.UnitMove:
			case CombatDef.TurnStep.UnitMoved:
			case CombatDef.TurnStep.CheckEndTurn:
				//ユニットに対する攻撃開始
				if (attackableArea.WithinRangeUnitList.Contains(unit))
				{
					// A banner tap on an enemy in range attacks it directly, as tapping the unit
					// does; an enemy out of range is only highlighted.
					if (combatView.TutorialFlag)
					{
						bool isOk = true;
						isOk &= combatView.tutorialControll.SelectableUnit != null;
						isOk &= combatView.tutorialControll.SelectableUnit == unit;
						if (!isOk)
						{
							return;
						}

						combatView.tutorialControll.RemoveUnitFocus();
					}

					lastMovedUnit = null;
					// 敵フォーカスを解除
					RemoveEnemyUnitFocus();

					attackTargetUnit = unit;
					attackableArea.ClearAttackableChipList();
					focusUnit.ClearReleasableUnitsList();
					focusUnit.ClearCapturebleUnits();
					movableArea.ClearMovableChipList();

					// スキル発動判定
					if (CombatSkillDef.IsAttackSkillJudge(combatView, focusUnit, attackTargetUnit))
					{
						// 演出開始前に前準備
						combatResources.StartLoadingCurrentCutInSprite(focusUnit);

						// スキルを使用したユニットの演出を開始
						StartUnitSkill(focusUnit, attackTargetUnit, CombatDef.TurnStep.UnitAttack);
						stateChangeCallBack(appData.combatGameData.currentTurnStep);
						return;
					}

					StartUnitAttack(focusUnit, attackTargetUnit);
					stateChangeCallBack(appData.combatGameData.currentTurnStep);
					return;
				}

				//	フォーカスして情報を見る
				SetEnemyUnitFocus(unit);
				break;
		}
	}

	/// <summary>
	/// 敵のユニットのバナーの上にポインタが乗ってる
	/// </summary>
	/// <param name="unit">乗ってるユニットのバナー</param>
	public void PointerOnEnemyUnitBanner(CombatUnitObj unit)
	{
		if (combatStep == CombatDef.CombatStep.EnemyTurn)
		{
			return;
		}

		// Hovering a banner only changes the target highlight while a move or attack choice is
		// open.
		switch (appData.combatGameData.currentTurnStep)
		{
			case CombatDef.TurnStep.UnitMove:
			case CombatDef.TurnStep.UnitMoved:
				//ユニットに対する攻撃開始
				if (attackableArea.WithinRangeUnitList.Contains(unit))
				{
					unit.SwitchBannerTargetAlpha();
					return;
				}
				break;
		}
	}

	/// <summary>
	/// ターン変更アップを始める
	/// </summary>
	/// <param name="msg">表示する内容</param>
	public void StartNoticeCutIn(string msg)
	{
		turnNoticeCutIn.StartAnimCutin(msg);
	}

	#region ユニット行動系
	/// <summary>
	/// フォーカスするユニットを設定する
	/// </summary>
	/// <param name="unit"></param>
	/// <returns></returns>
	public bool SetFocusUnit(CombatUnitObj unit)
	{
		// Tapping the focused unit again cancels it and returns false; tapping another unit
		// cancels the old focus before the new one is tried.
		if (focusUnit != null)
		{
			if (focusUnit == unit)
			{
				CancelUnitAction();
				return false;
			}
			else
			{
				CancelUnitAction();
			}
		}
		//フォーカスユニットが待機中だったら
		if (unit.Data.actionState == CombatDef.ActionState.None && unit.IsEnableAction())
		{
			//フォーカスユニットの指定
			combatResources.StartLoadingCurrentCutInSprite(unit);
			// Only units that have not acted and can act are focused. The step becomes UnitMove,
			// and the move, attack, release and capture options are computed from the current
			// chip.
			appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitMove;
			focusUnit = unit;
			//　ユニットの移動可能エリアの探索
			movableArea.SearchMoveArea(focusUnit.rideChip, focusUnit);
			//　ユニットの攻撃可能エリアの探索
			attackableArea.AttackableHexSearch(focusUnit.rideChip, focusUnit);
			if (attackableArea.WithinRangeUnitList.Count > 0)
			{
				foreach (HexChipObject chip in attackableArea.AttackableChipList)
				{
					chip.SetAttackableFlag();
				}
				foreach (CombatUnitObj foundUnit in attackableArea.WithinRangeUnitList)
				{
					foundUnit.SetTarget();
					foundUnit.ShowBannerTargetMark(true);
				}
			}

			//	離脱ユニットリストを初期化
			focusUnit.CheckReleasableUnits();
			if (unit.LinkBanner != null)
			{
				unit.LinkBanner.SetSelect(true);
			}

			if (focusUnit.Data.unitProp == UnitDef.UnitProp.TankRecoveryVehicle)
			{
				// 捕獲収容ユニットリストを初期化する
				focusUnit.CheckCapturebleUnits();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// ユニットが目的のマップへ移動する際の処理
	/// </summary>
	/// <param name="selectChip">移動先のチップ</param>
	void UnitMove(HexChipObject selectChip)
	{
		//移動するチップを格納するリストを初期化し、ユニットの移動可能判定のリストをクリアし、攻撃可能判定のリストをクリアする
		this.unitRouteNodeList.Clear();
		// The lists are cleared before the unit is attached, so the highlighted chips from the old
		// position disappear.
		this.movableArea.ClearMovableChipList();
		this.attackableArea.ClearAttackableChipList();

		//ユニットの位置情報を選択したマップに移動
		SetUnitObjToChip(this.focusUnit, selectChip);
	}

	/// <summary>
	/// チップ間のキャラ移動を更新する
	/// </summary>
	/// <returns>1チップ分の移動が完了したらTrueを返す</returns>
	private bool UpdateUnitMove()
	{
		//移動時間の更新
		pastMoveTime += Time.deltaTime;

		// 指定したスピードでの更新後位置
		Vector3 currentFrameUpdatedPos = focusUnit.transform.position + (interChipMoveSpped * Time.deltaTime);

		// Moves at constant speed each frame; once interChipMoveTime has passed, the unit is
		// placed exactly on the chip, so frame timing leaves no drift.
		focusUnit.transform.position = currentFrameUpdatedPos;

		//		1チップ分の移動完了
		if (pastMoveTime >= interChipMoveTime)
		{
			// 到達時のバグ対策で移動後座標に修正する
			currentFrameUpdatedPos = nextMoveChip.GetTransformSpritePosition(focusUnit.ImageSD);
			focusUnit.transform.position = currentFrameUpdatedPos;
			return true;
		}
		return false;
	}

	//　移動を開始したら、移動SEが再生する
	//　該当ユニットのデータが記録している移動SE種別を参照して判別させる
	void PlayStepSE()
	{
		// The returned AudioSource is kept so the move sound can be stopped when the move ends;
		// other step types play nothing and keep the previous source.
		switch (focusUnit.Data.stepSE)
		{
			case UnitDef.StepSEType.Crawler:
				// 　装軌車両SE
				playMoveSE = soundManager.PlaySE(CombatSounds[21]);

				break;
			case UnitDef.StepSEType.Wheel:
				// 　装輪車両SE
				playMoveSE = soundManager.PlaySE(CombatSounds[24]);
				break;
			case UnitDef.StepSEType.Helicopter:
				// 　ヘリコプターSE
				playMoveSE = soundManager.PlaySE(CombatSounds[23]);
				break;
			case UnitDef.StepSEType.FootStep:
				// 　徒歩部隊SE
				playMoveSE = soundManager.PlaySE(CombatSounds[22]);
				break;
			case UnitDef.StepSEType.Car:
				// 　車両SE
				playMoveSE = soundManager.PlaySE(CombatSounds[20]);
				break;
		}
	}


	/// <summary>
	/// ユニットObjとマップチップをくっつける機能
	/// </summary>
	/// <param name="unit">くっつけるユニット</param>
	/// <param name="chip">くっつけるマップ</param>
	void SetUnitObjToChip(CombatUnitObj unit, HexChipObject chip)
	{
		//ユニットデータがチップ情報を持つ
		unit.Data.SetChipCoordinate(chip.Coordinate);
		//rideChipに対してユニットObjが乗るチップ情報を持たせる
		unit.SetRideChip(chip);
		//ユニットObjのtransformをマップチップの座標にする
		Vector3 pos = chip.GetTransformSpritePosition(unit.ImageSD);
		unit.transform.position = pos;
	}

	/// <summary>
	/// ユニットObjとマップチップを引き離して存在を全体から削除
	/// </summary>
	/// <param name="unit"></param>
	void RemoveUnitObjFromChip(CombatUnitObj unit)
	{
		//ユニットのマップチップに対して乗っているユニット情報を空に
		HexChipObject _chip = unit.rideChip;
		// Both links are cleared, on the chip and on the unit, and the unit is hidden; its data
		// keeps its last coordinate.
		_chip.placementUnit = null;

		//ユニットObj側のrideChipを消去
		if (unit.LinkBanner != null)
		{
			unit.LinkBanner.SetDisable();
		}
		unit.rideChip = null;
		//ユニットオブジェクトを非表示する
		unit.gameObject.SetActive(false);
	}

	void CreateIfAreaAttackChipEffect(CombatUnitObj attackUnit, CombatUnitObj targetUnit)
	{
		// ミサイル・ロケットの範囲攻撃の場合、チップの範囲表示演出を再生する
		if (attackUnit.LastUseWeapon != null)
		{
			// Replaces mMLRSAttackChips with the chips around the target whenever a weapon is
			// chosen, whatever its type. Only Rocket and Missile mark those chips, and RangeAttack
			// reads the list only when the weapon's area is greater than 1.
			mMLRSAttackChips = hexMap.GetAroundChips(targetUnit.rideChip);

			switch (attackUnit.LastUseWeapon.Data.effType)
			{
				case CombatWeaponData.EffectType.Rocket:
					foreach (HexChipObject chip in this.mMLRSAttackChips)
					{
						chip.SetMultipleRocketEffect();
					}
					break;
				case CombatWeaponData.EffectType.Missile:
					foreach (HexChipObject chip in this.mMLRSAttackChips)
					{
						chip.SetRangeMissileEffect();
					}
					break;
			}
		}
	}

	/// <summary>
	/// ユニット攻撃時の処理
	/// </summary>
	/// <param name="attackUnit"></param>
	/// <param name="targetUnit"></param>
	void StartUnitAttack(CombatUnitObj attackUnit, CombatUnitObj targetUnit)
	{
		//　情報を閉じる
		HideAttackInfo();

		//攻撃するユニットの攻撃武器を決める
		attackUnit.ChoseAttackWeapon(targetUnit);
		// The weapon must be chosen before the area effect and CalcDamage, since both read
		// LastUseWeapon.
		CreateIfAreaAttackChipEffect(attackUnit, targetUnit);

		// チュートリアル中のターゲットマークの削除
		targetUnit.ShowBannerTargetMark(false);

		// Damage is fixed when the attack starts; ammo use and experience also happen inside
		// CalcDamage, before the hit is shown.
		lastDamage = CalcDamage(attackUnit, targetUnit);

		if (attackUnit.CheckNeedFlipToUnit(targetUnit))
		{
			flipUnit = attackUnit;
			flipUnit.SetFlip();
			appData.combatGameData.currentTurnStep = CombatDef.TurnStep.FlipWait;
			appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitAttack;
			return;
		}

		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitAttack;

		// 演出の再生

		//	攻撃枠のアニメーションスタート
		UnitCutIn cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.Attack, attackUnit);
		// ロケット演出の場合はSEコールバックを設定する
		if (attackUnit.LastUseWeapon != null && attackUnit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket)
		{
			cutIn.MLRSAttackCallBack = PlayMLRSAttackSE;
		}
	}

	/// <summary>
	/// スキル演出再生後のバフ演出から攻撃に繋ぎたい。
	/// UnitAttack担当(攻撃側)なので判定を跳ばす為にこっちを使う
	/// </summary>
	/// <param name="attackUnit"></param>
	/// <param name="targetUnit"></param>
	void StartUnitAttackWithoutFlipJudge(CombatUnitObj attackUnit, CombatUnitObj targetUnit)
	{
		//　情報を閉じる
		HideAttackInfo();

		//攻撃するユニットの攻撃武器を決める
		attackUnit.ChoseAttackWeapon(targetUnit);
		CreateIfAreaAttackChipEffect(attackUnit, targetUnit);

		// チュートリアル中のターゲットマークの削除
		targetUnit.ShowBannerTargetMark(false);

		lastDamage = CalcDamage(attackUnit, targetUnit);

		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitAttack;

		//	攻撃枠のアニメーションスタート
		UnitCutIn cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.Attack, attackUnit);
		// ロケット演出の場合はSEコールバックを設定する
		if (attackUnit.LastUseWeapon != null && attackUnit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket)
		{
			cutIn.MLRSAttackCallBack = PlayMLRSAttackSE;
		}
	}

	/// <summary>
	/// スキル演出再生後のバフ演出から反撃に繋ぎたい。
	/// CounterAttack担当(待機側)なので判定を跳ばす為にこっちを使う
	/// ユニットを反転させる判別処理が不要であるため
	/// </summary>
	/// <param name="attackUnit"></param>
	/// <param name="targetUnit"></param>
	void StartUnitCounterAttackWithoutFlipJudge(CombatUnitObj attackUnit, CombatUnitObj targetUnit)
	{
		// 演出開始前に前準備
		combatResources.StartLoadingCurrentCutInSprite(attackTargetUnit);

		//攻撃するユニットの攻撃武器を決める
		attackTargetUnit.ChoseAttackWeapon(focusUnit);
		// Uses the fields attackTargetUnit and focusUnit rather than its parameters, except for
		// removing the target mark; callers pass the same two units.
		CreateIfAreaAttackChipEffect(attackTargetUnit, focusUnit);

		// チュートリアル中のターゲットマークの削除
		targetUnit.ShowBannerTargetMark(false);

		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.CounterAttack;

		//チュートリアル（敵フェイズで第一ユニットの反撃をした時、第二ユニットが移動した際に演出を入れる）
		if (combatView.TutorialFlag && combatView.tutorialControll.tutorialStep == CombatTutorialControll.Step.EnemyCounter)
		{
			combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.EnemyCountered;
		}

		lastDamage = CalcDamage(attackTargetUnit, focusUnit);

		//	スライダーアニメーション開始
		UnitCutIn cutIn = combatView.StartSliderAnimation(UnitCutIn.CutInType.CounterAttack, attackTargetUnit);
		if (attackTargetUnit.LastUseWeapon != null && attackTargetUnit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket)
		{
			cutIn.MLRSAttackCallBack = PlayMLRSAttackSE;
		}
	}

	/// <summary>
	/// ダメージ計算
	/// ダメージ算出に使われる主要なパラメータ
	/// 	攻撃側
	/// 		ATK			: 攻撃力			……攻撃側の対兵種別攻撃力
	/// 		ATA			: 射程ボーナス	…… ATK × [射程テーブルで決めた倍率]
	/// 		DEX			: 命中
	/// 	防御側
	/// 		DEF			: 防御力
	/// 		EVA			: 回避
	/// 	追加パラメータ
	/// 		攻撃側
	/// 			WDEX		: 攻撃側の武器補正値
	///				CritLV		: [攻撃側のLv] - [被弾側のLv]
	///				CritAP		: 攻撃側の状態に応じた追加クリティカル率
	///				CritLC		: 攻撃側の運 - 防御側の運
	/// 		防御側
	/// 			HC			: 地形回避による
	///				EA			: 射程による
	/// </summary>
	/// <returns></returns>
	private int CalcDamage(CombatUnitObj attackUnit, CombatUnitObj targetUnit)
	{
		// distance is the hex step count between the chips; index distance − 1 into the range
		// table makes adjacent targets use entry 0.
		int distance = CombatHexMap.GetChipDistance(attackUnit.rideChip, targetUnit.rideChip);
		UnitWeapon weapon = attackUnit.LastUseWeapon;

		if (CombatSkillDef.IsAvailableSkill)
		{
			// 攻撃時スキル発動
			// 攻撃を発動したユニットがスキル所持者で発動判定を取っていたら攻撃力に倍率を掛ける
			if (attackUnit.Data.IsSkillJudge && CombatSkillDef.IsUnitOwnSpecialSkill(attackUnit, CombatSkillDef.Kind.Konjou))
			{
				// The Konjou skill multiplies the attacker's three attack stats in its unit data
				// by attackerAtkWeight and uses up the skill flag; the multiplied values stay in
				// the data afterwards.
				CombatSkillDef.SPSkillFactor skillFactor = new CombatSkillDef.SPSkillFactor(attackUnit, targetUnit);

				float adder = skillFactor.attackerAtkWeight;

				attackUnit.Data.atk_Infantry = (int)(attackUnit.Data.atk_Infantry * adder);
				attackUnit.Data.atk_Armor = (int)(attackUnit.Data.atk_Armor * adder);
				attackUnit.Data.atk_Aviation = (int)(attackUnit.Data.atk_Aviation * adder);

				attackUnit.Data.IsSkillJudge = false;
			}
		}

		//射程から武器攻撃力を算出する。
		int damege = 0;
		// Table damage depends on the target's parent class and the range index.
		damege = weapon.GetDamageWithRangeTable(targetUnit.GetParentUnitClass(), distance - 1);

		int powAtk = 0;
		switch (targetUnit.GetParentUnitClass())
		{
			case UnitDef.UnitClass.Infantry:
				powAtk = attackUnit.Data.atk_Infantry;
				break;

			case UnitDef.UnitClass.Armar:
				powAtk = attackUnit.Data.atk_Armor;
				break;

			case UnitDef.UnitClass.Aviation:
				powAtk = attackUnit.Data.atk_Aviation;
				break;

		}
		// Example: an attack stat of 40 with PowBaseAttak 1.5 gives 60, and table damage of 20
		// brings power to 80.
		powAtk = (int)(powAtk*DamageParam.PowBaseAttak);
		//攻撃力と武器攻撃力の算出
		powAtk += damege;

		//命中算出
		int powDex = 0;
		// Hit chance = attacker dexterity + weapon dexterity + the target chip's dexterity
		// modifier − (target evasion + its chip's evasion modifier, +15 when the target cannot
		// reach back) + the attacker chip's dexterity. Example: 70 + 20 + 0 − 10 + 0 = 80.
		int exportDex = attackUnit.Data.dexterity + weapon.GetDexterity() + targetUnit.rideChip.data.dexterityRevice;

		//回避算出
		int exportEva = targetUnit.Data.evasion + targetUnit.rideChip.data.evasionRevise;

		//反撃できない射程からの攻撃は回避+15
		if (targetUnit.GetMaxRange() < CombatHexMap.GetChipDistance(attackUnit.rideChip, targetUnit.rideChip))
		{
			exportEva += 15;
		}

		//命中回避の最終計算
		int exportPpl = exportDex - exportEva + attackUnit.rideChip.data.dexterity;

		// Any chance above 100 is turned into extra critical chance: 130 adds 30.
		if (exportPpl > 100)
		{
			powDex = exportPpl - 100;
		}

		//攻撃の命中判定
		isHitLastAttack = MathUtil.IsHitOrBlankPPH(exportPpl);

		// スキルによる命中判定
		if (CombatSkillDef.IsAvailableSkill)
		{
			// 攻撃側だったら命中が100固定に
			if (attackUnit.Data.IsSkillJudge && CombatSkillDef.IsUnitOwnSpecialSkill(attackUnit, CombatSkillDef.Kind.Shuuchuu))
			{
				// Shuuchuu on the attacker rolls at 100; Mikiri on the defender rolls at 0 and
				// zeroes the table damage. Only one of them applies, and the attacker is checked
				// first.
				isHitLastAttack = MathUtil.IsHitOrBlankPPH(100);
				attackUnit.Data.IsSkillJudge = false;
			}
			// 被弾側だったら必ず回避
			else if (targetUnit.Data.IsSkillJudge && CombatSkillDef.IsUnitOwnSpecialSkill(targetUnit, CombatSkillDef.Kind.Mikiri))
			{
				damege = 0;
				isHitLastAttack = MathUtil.IsHitOrBlankPPH(0);
				targetUnit.Data.IsSkillJudge = false;
			}
		}

		if (combatView.TutorialFlag)
		{
			// The tutorial forces a hit whatever the roll.
			isHitLastAttack = true;
		}

		// ダメージが0ならミス扱いに
		if (damege <= 0)
		{
			// Zero table damage, from the table itself or from Mikiri, turns the attack into a
			// miss whatever the roll.
			isHitLastAttack = false;
			powAtk = 0;
		}

		// 手当対象 且つ 負傷度大 へのダメージは無効
		if (targetUnit.Data.isUsedAidKitTurn && targetUnit.GetCurrentUnitState() == UnitDef.UnitState.BadlyDamaged)
		{
			// A badly damaged unit under an aid kit this turn takes no damage.
			isHitLastAttack = false;
			powAtk = 0;
		}

		//クリティカル率算出
		int critLevel = attackUnit.Data.lv - targetUnit.Data.lv;
		// Critical chance = level gap clamped to 0..10 + state bonus + luck gap clamped to 0..10 +
		// hit overflow. Example: levels 12 and 5 give 7, luck 8 and 10 gives 0, a state bonus of 3
		// and no overflow give 10.
		if (critLevel < MinOfLevelGap)
		{
			critLevel = MinOfLevelGap;
		}
		if (critLevel > MaxOfLevelGap)
		{
			critLevel = MaxOfLevelGap;
		}

		int critAdder = CombatDef.GetAdderCriticalPerWithUnitState(attackUnit.Data.state);

		//	運係数を算出
		int critLuck = attackUnit.Data.luck - targetUnit.Data.luck;
		if (critLuck < MinOfLuckGap)
		{
			critLuck = MinOfLuckGap;
		}
		if (critLuck > MaxOfLuckGap)
		{
			critLuck = MaxOfLuckGap;
		}

		int exportPpc = critLevel + critAdder + critLuck + powDex;

		//クリティカル判定結果
		isCriticalHit = MathUtil.IsHitOrBlankPPH(exportPpc);

		// チュートリアル中はクリティカルなし
		if (combatView.TutorialFlag)
		{
			isCriticalHit = false;
		}

		if (isCriticalHit)
		{
			// A critical multiplies power by CriticalPower (1.5) before defence is subtracted.
			powAtk = (int)(powAtk * CriticalPower);
		}

		//最終ダメージ算出
		int def = targetUnit.GetDef();
		// A hit deals at least 1, or 2 on a critical; a miss deals 0. Example: power 80 on a
		// critical becomes 120, and against defence 50 deals 70; power 30 against defence 50 deals
		// 1.
		int result = powAtk - def;
		if (result <= 0 && isHitLastAttack)
		{
			result = isCriticalHit ? 2 : 1;
		}

		// ミスだったら予約されてるダメージは0に
		if (isHitLastAttack == false)
		{
			result = 0;
		}

		// 伏兵ユニットリアクション
		if (targetUnit.GetComponent<AIAmbush>() != null)
		{
			// Any ambusher that is attacked is told who attacked it, hit or miss.
			targetUnit.GetComponent<AIAmbush>().SetTarget(attackUnit);
		}

		//ユニットの弾薬情報減らす
		attackUnit.Fire(weapon);

		// 命中したら経験値を付与する
		if (isHitLastAttack == true)
		{
			// 経験値の付与
			int exp = attackUnit.Data.lv - targetUnit.Data.lv;
			// Ammo has just been spent whether the shot hits or misses. A hit gives the level gap
			// as experience, at least 1: levels 10 and 4 give 6, levels 4 and 10 give 1.
			if (exp <= 1)
			{
				exp = 1;
			}
			attackUnit.Data.addExp += exp;
		}

		// Tutorial steps override the result with scripted values. For example, in EnemyCounter a
		// target at 100 of 100 HP takes 100 − 25 = 75, leaving it at a quarter.
		if (combatView.TutorialFlag)
		{
			switch (combatView.tutorialControll.tutorialStep)
			{
				case CombatTutorialControll.Step.EnemyCounter:
					result = targetUnit.Data.currentHp - (targetUnit.Data.maxHp / 4);
					break;
				case CombatTutorialControll.Step.EnemyCountered:
					result = targetUnit.Data.currentHp - ((targetUnit.Data.maxHp / 4) * 3);
					break;
				case CombatTutorialControll.Step.Unit_idx2Attack:
					if (result < (targetUnit.Data.currentHp - ((targetUnit.Data.maxHp / 4) - 1)))
					{
						result = (targetUnit.Data.currentHp - ((targetUnit.Data.maxHp / 4) - 1));
					}
					break;
				case CombatTutorialControll.Step.Unit_idx3Attack:
					if (result < targetUnit.Data.currentHp)
					{
						result = targetUnit.Data.currentHp;
					}
					break;
				case CombatTutorialControll.Step.EnemyLastTurn:
					if (targetUnit.position == CombatUnitObj.Position.Player)
					{
						result = targetUnit.Data.currentHp - (targetUnit.Data.maxHp / 2) + 5;
					}
					else
					{
						result = targetUnit.Data.currentHp - 2;
					}
					break;
				case CombatTutorialControll.Step.LastAttack:
					if (result < targetUnit.Data.currentHp)
					{
						result = targetUnit.Data.currentHp;
					}
					break;
			}
		}

		return result;
	}
	
	/// <summary>
	/// MLRS系武器の範囲攻撃用のダメージ計算
	/// </summary>
	/// <param name="attackUnit">攻撃ユニット</param>
	/// <param name="baseTargetUnit">射撃中心ユニット</param>
	/// <param name="damagedUnit">被弾ユニット</param>
	/// <returns></returns>
	int CalcMultipleLaunchRocket(CombatUnitObj attackUnit, CombatUnitObj baseTargetUnit, CombatUnitObj damagedUnit)
	{
		// Range is measured to the centre target, not to the unit actually hit, so every chip in
		// the area uses the same range-table entry for its unit's class; that damage is then
		// scaled by PowMLRSAttack.
		int distance = CombatHexMap.GetChipDistance(attackUnit.rideChip, baseTargetUnit.rideChip);
		UnitWeapon weapon = attackUnit.LastUseWeapon;

		//射程から武器攻撃力を算出する。
		int damege = 0;
		// 範囲での距離によって武器ダメージを変更させる
		damege = weapon.GetDamageWithRangeTable(damagedUnit.GetParentUnitClass(), distance - 1);
		// MLRS範囲攻撃による倍率
		damege = (int)(damege*DamageParam.PowMLRSAttack);

		int powAtk = 0;
		switch (damagedUnit.GetParentUnitClass())
		{
			case UnitDef.UnitClass.Infantry:
				powAtk = attackUnit.Data.atk_Infantry;
				break;

			case UnitDef.UnitClass.Armar:
				powAtk = attackUnit.Data.atk_Armor;
				break;

			case UnitDef.UnitClass.Aviation:
				powAtk = attackUnit.Data.atk_Aviation;
				break;

		}
		powAtk = (int)(powAtk * DamageParam.PowBaseAttak);
		//攻撃力と武器攻撃力の算出
		powAtk += damege;

		//命中算出
		int powDex = 0;
		int exportDex = attackUnit.Data.dexterity + weapon.GetDexterity() + damagedUnit.rideChip.data.dexterityRevice;

		//回避算出
		int exportEva = damagedUnit.Data.evasion + damagedUnit.rideChip.data.evasionRevise;

		// The +15 evasion check uses the distance to the unit actually hit.
		if (damagedUnit.GetMaxRange() < CombatHexMap.GetChipDistance(attackUnit.rideChip, damagedUnit.rideChip))
		{
			exportEva += 15;
		}

		//命中回避の最終計算
		int exportPpl = exportDex - exportEva + attackUnit.rideChip.data.dexterity;
		
		if (exportPpl > 100)
		{
			powDex = exportPpl - 100;
		}

		//命中判定
		isHitLastAttack = MathUtil.IsHitOrBlankPPH(exportPpl);

		// 手当対象 且つ 負傷度大 へのダメージは無効
		if (damagedUnit.Data.isUsedAidKitTurn && damagedUnit.GetCurrentUnitState() == UnitDef.UnitState.BadlyDamaged)
		{
			isHitLastAttack = false;
			powAtk = 0;
		}

		//クリティカル率算出
		int critLevel = attackUnit.Data.lv - damagedUnit.Data.lv;
		if (critLevel < MinOfLevelGap)
		{
			critLevel = MinOfLevelGap;
		}
		if (critLevel > MaxOfLevelGap)
		{
			critLevel = MaxOfLevelGap;
		}

		int critAdder = CombatDef.GetAdderCriticalPerWithUnitState(attackUnit.Data.state);

		//	運係数を算出
		int critLuck = attackUnit.Data.luck - damagedUnit.Data.luck;
		if (critLuck < MinOfLuckGap)
		{
			critLuck = MinOfLuckGap;
		}
		if (critLuck > MaxOfLuckGap)
		{
			critLuck = MaxOfLuckGap;
		}

		int exportPpc = critLevel + critAdder + critLuck + powDex;

		// The same hit and critical rules as CalcDamage, but without skills, tutorial overrides,
		// the zero-damage miss rule, ammo use or experience.
		isCriticalHit = MathUtil.IsHitOrBlankPPH(exportPpc);
		
		if (isCriticalHit)
		{
			powAtk = (int)(powAtk * CriticalPower);
		}

		//最終ダメージ算出
		int def = damagedUnit.GetDef();
		int result = powAtk - def;
		if (result <= 0 && isHitLastAttack)
		{
			result = isCriticalHit ? 2 : 1;
		}

		if (isHitLastAttack == false)
		{
			result = 0;
		}

		// 伏兵ユニットリアクション
		if (damagedUnit.GetComponent<AIAmbush>() != null)
		{
			damagedUnit.GetComponent<AIAmbush>().SetTarget(attackUnit);
		}

		// Both flags are left on the fields, and the area steps pass them on to SetDamage.
		return result;
	}

	/// <summary>
	/// ユニットが撃破されているかどうか
	/// </summary>
	/// <param name="unit"></param>
	/// <returns></returns>
	public bool IsUnitDead(CombatUnitObj unit)
	{
		// Dead means current HP at or below 0, whatever the recorded state.
		if (unit.Data.currentHp <= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ユニットが離脱したかどうか
	/// </summary>
	/// <param name="unit"></param>
	/// <returns></returns>
	public bool IsUnitEvacuated(CombatUnitObj unit)
	{
		if(unit.Data.state == UnitDef.UnitState.Evacuated)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 捕獲試行
	/// </summary>
	/// <returns></returns>
	public bool TryCaptureUnit()
	{
		//	捕獲できなかった
		if (!focusUnit.IsCapturebleUnit(attackTargetUnit))
		{
			// Returns false before any roll when the unit cannot capture this target.
			return false;
		}

		int probability = 0;
		//　プレイヤーターンなら通常の捕獲率
		if (combatStep == CombatDef.CombatStep.PlayerTurn)
		{
			// Player units roll their own capture rate, or a separate rate against targets flagged
			// isBadSide.
			probability = focusUnit.Data.captureRateToEnemy;

			// 反乱軍は専用の捕獲率に切り替える
			if (attackTargetUnit.Data.isBadSide)
			{
				probability = focusUnit.Data.captureRateToBadSide;
			}
		}
		else
		{
			// 敵からの捕獲は被捕獲側の状態と捕獲レベルで捕獲率が変化する
			int captureLevel = 0;

			// Enemy captures look up a table indexed by captureLevel for half or badly damaged
			// targets; any other state adds 0 from the table.
			captureLevel = appData.combatGameData.captureLevel;

			switch (attackTargetUnit.Data.state)
			{
				case UnitDef.UnitState.HalfDamaged:
					probability = CombatDef.HalfDamagedCaptureRateFromEnemy[captureLevel];
					break;
				case UnitDef.UnitState.BadlyDamaged:
					probability = CombatDef.BadlyDamagedCapturRateFromEnemy[captureLevel];
					break;
			}
			// Example: a table value of 20 for a badly damaged target plus a capturer rate of 10
			// gives a roll at 30.
			probability += (focusUnit.Data.captureRateToEnemy);
		}

		return MathUtil.IsHitOrBlankPPH(probability);
	}

	/// <summary>
	/// 回収車両で捕獲されたユニットをタッチしたか
	/// </summary>
	/// <param name="collecterUnit">回収側のユニット</param>
	/// <returns></returns>
	bool CollectCapturebleUnit(CombatUnitObj collecterUnit)
	{
		// 捕獲対象ユニットにタッチチェック
		if (collecterUnit.Data.unitProp == UnitDef.UnitProp.TankRecoveryVehicle)
		{
			// Only tank recovery vehicles collect. Tapping a captured unit marks it retrieved,
			// removes it from the map, drops the undo, and ends this unit's turn.
			foreach (CombatUnitObj t in collecterUnit.CapturebleUnitList)
			{
				if (t.ClickAction())
				{
					// 捕獲対象を回収済みとして管理し、行動をおしまいにする
					t.Data.isCaptureAndRetrieve = true;
					soundManager.PlayVoice(combatResources.GetUnitVoice(collecterUnit, VoiceDef.VoiceType._recovery));

					RemoveUnitObjFromChip(t);
					//	移動取り消しを無効にする
					lastMovedUnit = null;
					combatView.SetEnableCancelAct(false);
					EndUnitTurn();

					//	全体の行動が完了してたら向こうのターンにする
					if (IsTurnEnd() == true)
					{
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.EndTurn;
					}
					else
					{
						//	次を選択できるか見に行く
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;
					}

					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 【ユニット選択用】敵ユニットを選択状態で強調表示する
	/// </summary>
	/// <param name="unit"></param>
	void SetEnemyUnitFocus(CombatUnitObj unit)
	{
		// 行動不能ならフォーカス無し
		if (!unit.IsEnableAction())
		{
			// Units that cannot act are never highlighted, and the tutorial skips highlighting
			// altogether.
			return;
		}
		// チュートリアル中は強調表示スキップ
		if (combatView.TutorialFlag)
		{
			return;
		}

		//	フォーカス中だったら解除
		if (enemyFocusUnit != null)
		{
			// Tapping the highlighted enemy again removes the highlight; tapping another one moves
			// it.
			if(enemyFocusUnit == unit)
			{
				enemyFocusUnit.RemoveSelectFocus();
				enemyFocusUnit = null;

				return;
			}
			else
			{
				enemyFocusUnit.RemoveSelectFocus();
			}
		}

		//フォーカスになってなければ発光
		enemyFocusUnit = unit;
		enemyFocusUnit.SetSelectFocus();
	}

	void RemoveEnemyUnitFocus()
	{
		if (enemyFocusUnit != null)
		{
			enemyFocusUnit.RemoveSelectFocus();
			enemyFocusUnit = null;
		}
	}

	/// <summary>
	/// ユニットの行動を終了
	/// </summary>
	void EndUnitTurn()
	{
		// 行動終了直前に伏兵ユニットの反応チェックを行う
		CheckStepInAmbusherRange();

		//	フォロワーユニットに行動を伝える
		SetFollowerUnitParamater();
		//	攻撃対象に設定していたユニットが居たら設定取り消し
		if (attackTargetUnit != null)
		{
			// Ambushers and followers are told about the action above, before attackTargetUnit is
			// cleared, because followers receive both the mover and its target.
			attackTargetUnit.ReleaseFlip();
			attackTargetUnit = null;
		}

		//	移動先マップ情報をクリア
		movableArea.ClearMovableChipList();
		attackableArea.ClearAttackableChipList();

		//	離脱ユニットと捕捉対象ユニットのリストを初期化する
		focusUnit.ClearReleasableUnitsList();
		focusUnit.ClearCapturebleUnits();

		//選択していたユニットの初期化
		if (focusUnit.LinkBanner != null)
		{
			focusUnit.LinkBanner.SetSelect(false);
		}

		// レイドボスは規定回数攻撃するまで行動済みにしない
		if (focusUnit.Data.unitType == UnitDef.UnitType.RaidBoss && focusUnit.Data.actionState != CombatDef.ActionState.Wait)
		{
			// 規定回数以上になったら行動済みにする
			if (focusUnit.Data.attackCount >= 2)
			{
				// A raid boss keeps acting until attackCount reaches 2; then the count resets and
				// it waits. A raid boss already in Wait takes the normal path.
				focusUnit.Data.attackCount = 0;
				focusUnit.Data.actionState = CombatDef.ActionState.Wait;
			}
		}
		else
		{
			focusUnit.Data.actionState = CombatDef.ActionState.Wait;
		}
		focusUnit.ReleaseFlip();

		// Turn-end visuals apply only to units that are now waiting, so a raid boss with attacks
		// left has none.
		if (focusUnit.Data.actionState == CombatDef.ActionState.Wait)
		{
			focusUnit.SetTurnEnd();
		}
		//	フォーカスユニットを初期化
		focusUnit = null;
	}

	/// <summary>
	/// 【ユニットの移動戻し】キャンセルボタンで移動戻しを行動ステートまで完全に戻す
	/// </summary>
	public void CancelUnitTurnMove()
	{
		// Undo for lastMovedUnit: puts it back on its start chip, resets its action state so it
		// can be chosen again, and reruns PrepareForTurn, which redoes its turn-start setup.
		unitRouteNodeList.Clear();
		movableArea.ClearMovableChipList();
		attackableArea.ClearAttackableChipList();
		SetUnitObjToChip(lastMovedUnit, hexMap.GetChip(lastMovedUnit.startCoordinate));
		lastMovedUnit.ClearReleasableUnitsList();
		lastMovedUnit.ClearCapturebleUnits();
		movableArea.ClearMovableChipList();
		attackableArea.ClearAttackableChipList();
		lastMovedUnit.Data.actionState = CombatDef.ActionState.None;

		//選択していたユニットの初期化
		if (lastMovedUnit.LinkBanner != null)
		{
			lastMovedUnit.LinkBanner.SetSelect(false);
		}
		// 行動前の状態に戻して、行動開始時状態をやり直すためにターン初期化を入れる。表示だけではやり直しが効かないので
		lastMovedUnit.PrepareForTurn();

		// Returns to selection with no unit focused and no undo pending.
		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;

		//	フォーカスユニットを初期化
		focusUnit = null;
		lastMovedUnit = null;

		stateChangeCallBack(appData.combatGameData.currentTurnStep);
	}
	/// <summary>
	/// ユニットの現在の選択状態をキャンセルし、元のステートに戻す
	/// </summary>
	void CancelUnitAction()
	{
		// Moves focusUnit back to its start chip, which changes nothing if it never left, and
		// returns to UnitSelect; focusUnit must be set.
		UnitMove(hexMap.GetChip(focusUnit.startCoordinate));
		focusUnit.ClearReleasableUnitsList();
		focusUnit.ClearCapturebleUnits();
		movableArea.ClearMovableChipList();
		attackableArea.ClearAttackableChipList();
		focusUnit.Data.actionState = CombatDef.ActionState.None;

		//選択していたユニットの初期化
		if (focusUnit.LinkBanner != null)
		{
			focusUnit.LinkBanner.SetSelect(false);
		}

		focusUnit = null;

		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;
		stateChangeCallBack(appData.combatGameData.currentTurnStep);
	}

	/// <summary>
	/// ターンの終了判定をする
	/// </summary>
	/// <returns></returns>
	bool IsTurnEnd()
	{
		// True when every unit of the acting side is waiting or cannot act; an empty list counts
		// as finished.
		bool flag = true;

		List<CombatUnitObj> units = combatStep == CombatDef.CombatStep.PlayerTurn ? playerUnits : enemyUnits;

		foreach (CombatUnitObj unit in units)
		{
			if ((unit.Data.actionState != CombatDef.ActionState.Wait) && unit.IsEnableAction())
			{
				flag = false;
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// ユニットの移動経路を作る
	/// </summary>
	/// <param name="isAuto">自動判定ならtrue</param>
	void CreateUnitMoveRoute(bool isAuto)
	{
		if (isAuto)
		{
			// Auto: walks the searched path, start chip included, subtracting move costs from
			// moveAmount plus the chip's bonus, and stops after the chip that takes the budget
			// below zero. Example: a budget of 3 and costs 1, 1, 2 keep three chips, the last
			// leaving −1.
			int num = focusUnit.Data.moveAmount + focusUnit.rideChip.GetAdderMoveAmount();
			for (int i = 0; astarSearcher.SearchResultList.Count - 1 >= i; i++)
			{
				//移動可能な経路を移動リストに統合していく
				unitRouteNodeList.Add(astarSearcher.SearchResultList[i]);

				//	移動力を使い切ったら中止
				num -= astarSearcher.SearchResultList[i].GetMoveCost(focusUnit.Data.unitClass, focusUnit.Data.imgName);
				// The i > 0 test means a negative budget after the start chip alone does not stop
				// the walk.
				if (num < 0 && i > 0)
					break;
			}

			//移動するチップが設定できていなかったら移動終了
			if (unitRouteNodeList.Count <= 0)
			{
				return;
			}

			//	このチップに配置できない場合、
			HexChipObject chip = unitRouteNodeList[unitRouteNodeList.Count - 1];
			// If the last chip cannot take the unit, it is forbidden and the path toward
			// attackTargetUnit is searched again, recursively, until the last chip fits or the
			// route is empty.
			if (!chip.IsCanPutUnit(focusUnit) && chip.placementUnit != focusUnit)
			{
				//	次のチップ進行させない措置
				astarSearcher.ClearAStarCache();
				//	且つ進入不可設定入れて経路再算出
				astarSearcher.ForbitEnterNodeList.Add(chip);
				unitRouteNodeList.Clear();
				astarSearcher.RouteSearchWithAStar(focusUnit.rideChip, attackTargetUnit.rideChip, focusUnit);
				CreateUnitMoveRoute(isAuto);
			}
		}
		else
		{
			//移動ユニットが動くチップを移動リストに統合していく
			foreach (HexChipObject chip in astarSearcher.SearchResultList)
			{
				unitRouteNodeList.Add(chip);
			}
			//リストの一番最初には自分が今いるチップが入っているので消す
			unitRouteNodeList.RemoveAt(0);
		}

		//　スターの進入禁止リストを消す
		astarSearcher.ForbitEnterNodeList.Clear();
		//　スターの移動パス用のキャッシュクリア
		astarSearcher.ClearAStarCache();
	}

	/// <summary>
	/// 相手側の伏兵ユニット及びレイドボスに移動したユニットの範囲チェックをさせる
	/// </summary>
	void CheckStepInAmbusherRange()
	{
		// The opposing side's ambushers and raid bosses check whether the unit that just acted is
		// in their range.
		List<CombatUnitObj> units = combatStep == CombatDef.CombatStep.PlayerTurn ? enemyUnits : playerUnits;
		foreach (CombatUnitObj unit in units)
		{
			if (unit.IsEnableAction())
			{
				if (unit.GetComponent<AIAmbush>() != null)
					unit.GetComponent<AIAmbush>().CheckMyRange(focusUnit);

				if (unit.GetComponent<AIRaidBoss>() != null)
					unit.GetComponent<AIRaidBoss>().CheckMyRange(focusUnit);
			}
		}
	}

	/// <summary>
	/// 直近に動いたユニットを見て、フォロワーユニットにパラメータを送る
	/// </summary>
	void SetFollowerUnitParamater()
	{
		// Followers on the acting side receive the unit that just acted and its target, or null if
		// it did not attack.
		List<CombatUnitObj> units = combatStep == CombatDef.CombatStep.PlayerTurn ? playerUnits : enemyUnits;
		foreach (CombatUnitObj unit in units)
		{
			if (unit.IsEnableAction())
			{
				if (unit.GetComponent<AIFollower>() != null)
					unit.GetComponent<AIFollower>().SetPrevUnitAction(this.focusUnit, attackTargetUnit == null ? null : attackTargetUnit);
			}
		}
	}

	/// <summary>
	/// プレイヤー軍の自動実行設定
	/// </summary>
	/// <param name="isAutoSet">trueなら自動実行を継続させる</param>
	public void SetAutoPlay(bool isAutoSet)
	{
		// 自動プレイOFF
		if (!isAuto)
		{
			//　ユニットを移動座標選択中だったら解除
			if (combatStep == CombatDef.CombatStep.PlayerTurn
				&& appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitMove
				&& focusUnit != null)
			{
				// Turning auto on drops a manual move choice in progress, clearing the highlighted
				// chips and returning to UnitSelect.
				movableArea.ClearMovableChipList();
				attackableArea.ClearAttackableChipList();
				appData.combatGameData.currentTurnStep = CombatDef.TurnStep.UnitSelect;
			}

			isAuto = true;
			autoChangeFlag = false;
		}
		// 自動プレイON
		else
		{
			// Called with true while auto is already on: auto stays on and any pending switch-off
			// is cancelled.
			if (isAutoSet == true)
			{
				isAuto = true;
				autoChangeFlag = false;
				return;
			}

			//　敵軍フェイズだった場合はすぐ解除、それ以外は折り返し扱い
			if (combatStep == CombatDef.CombatStep.EnemyTurn)
			{
				// Turning auto off is immediate in the enemy phase but deferred in the player
				// phase through autoChangeFlag, which UnitSelect and the end of the enemy phase
				// act on.
				isAuto = false;
			}
			else
			{
				autoChangeFlag = true;
			}
		}
	}

	//　プレイヤーが先攻かチェックする
	public bool IsForeStallGame()
	{
		// Maneuver and raid battles always let the player open; normal battles need a successful
		// reconnaissance, and PvP needs isCoingTable.
		switch (appData.combatGameData.combatType)
		{
			//	演習・レイドなら先攻
			case CombatDef.CombatMode.maneuver:
			case CombatDef.CombatMode.raid:
				return true;
			//	偵察成功したら先攻
			case CombatDef.CombatMode.normal:
				if (appData.combatGameData.isSuccessReconnaissance == true)
				{
					return true;
				}

				break;
			//　PVPでコイン判定に勝ったら先攻
			case CombatDef.CombatMode.pvp:
				if (appData.combatGameData.isCoingTable == true)
				{
					return true;
				}
				break;
		}
		return false;
	}
	#endregion
	#region ターン終了後の処理

	/// <summary>
	/// プレイヤーの入力でそのターンを終了
	/// (プレイヤーフェイズ時のみ)
	/// </summary>
	public void SetTurnEnd()
	{
		if (combatStep != CombatDef.CombatStep.PlayerTurn)
		{
			return;
		}
		// The flag is acted on by the current turn step, which then ends the phase.
		isForceTurnEnd = true;
	}

	/// <summary>
	/// 勝敗判定で終了させる
	/// </summary>
	public void CheckJudge()
	{
		// Compares each side's remaining HP fraction, headquarters included.
		int playerHPSum = 0;
		int playerCurrentHPTotal = 0;
		foreach (CombatUnitObj playerUnit in playerUnits)
		{
			playerHPSum += playerUnit.Data.maxHp;
			playerCurrentHPTotal += playerUnit.Data.currentHp;
		}
		// Example: 300 of 600 for the player (0.5) against 250 of 500 for the enemy (0.5) is a
		// player win, since ties go to the player.
		float playerPerValue = (float)playerCurrentHPTotal / (float)playerHPSum;

		int enemyHPSum = 0;
		int enemyCurrentHPTotal = 0;
		foreach (CombatUnitObj enemyUnit in enemyUnits)
		{
			enemyHPSum += enemyUnit.Data.maxHp;
			enemyCurrentHPTotal += enemyUnit.Data.currentHp;
		}
		float enemyPerValue = (float)enemyCurrentHPTotal / (float)enemyHPSum;

		isForceTurnEnd = true;

		// レイドなら負け判定
		if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
		{
			// In raids a judgment is always a loss.
			isPlayerWin = false;
		}
		else
		{
			// 戦力比が相手以上なら勝ち
			isPlayerWin = playerPerValue >= enemyPerValue;
		}

		closeReason = CombatDef.CombatCloseReason.Judgment;
		// Sets CombatClose directly, so UpdateCombat returns true on its next call unless a wait
		// is running.
		combatStep = CombatDef.CombatStep.CombatClose;
	}

	/// <summary>
	/// 撤退で終了
	/// </summary>
	public void SetEvacuation()
	{
		if (combatStep != CombatDef.CombatStep.PlayerTurn)
		{
			return;
		}
		// Only allowed during the player phase; the saved closeReason also makes later
		// CheckCombatClose calls return true.
		isForceTurnEnd = true;

		isPlayerWin = false;
		closeReason = CombatDef.CombatCloseReason.Evacuation;
		combatStep = CombatDef.CombatStep.CombatClose;
	}

	/// <summary>
	/// 行動終了時点でコンバット終了すべきかチェック
	/// </summary>
	/// <returns></returns>
	public bool CheckCombatClose()
	{
		//	本拠地が撃破されたら終了
		if (enemyHeadquarters != null && enemyHeadquarters.Data.currentHp <= 0)
		{
			// Conditions are checked in priority order and the first one that matches wins: enemy
			// headquarters at 0 HP, player headquarters at 0 HP, wipe-outs, leader states by mode,
			// then a closeReason already set to Evacuation or Judgment.
			isPlayerWin = true;
			closeReason = CombatDef.CombatCloseReason.HeadquartersFall;

			// レイドならレイドボス撃破
			if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
			{
				closeReason = CombatDef.CombatCloseReason.RaidBossFall;
			}
			return true;
		}

		if (playerHeadquarters != null && playerHeadquarters.Data.currentHp <= 0)
		{
			isPlayerWin = false;
			closeReason = CombatDef.CombatCloseReason.HeadquartersFall;
			return true;
		}

		//	全滅判定
		bool across = true;

		// レイドの時は全滅判定取らない
		if (appData.combatGameData.combatType != CombatDef.CombatMode.raid)
		{
			// Raids skip the enemy wipe-out check, so a raid ends only through the boss, the
			// player side or the turn limit.
			foreach (CombatUnitObj target in enemyUnits)
			{
				if (target.Data.unitType != UnitDef.UnitType.Headquarters)
				{
					// A side counts as wiped out when none of its non-headquarters units can act;
					// a side with only a headquarters also counts.
					across &= !target.IsEnableAction();
				}
			}
			if (across == true)
			{
				isPlayerWin = true;
				closeReason = CombatDef.CombatCloseReason.UnitsDestruction;
				return true;
			}
		}

		across = true;
		foreach (CombatUnitObj target in playerUnits)
		{
			if (target.Data.unitType != UnitDef.UnitType.Headquarters)
			{
				across &= !target.IsEnableAction();
			}
		}
		if (across == true)
		{
			isPlayerWin = false;
			closeReason = CombatDef.CombatCloseReason.UnitsDestruction;
							
			return true;
		}

		//	司令官ユニットの状態で判定
		switch (appData.combatGameData.combatType)
		{
			// In raids, an evacuated player leader ends the battle as a loss.
			case CombatDef.CombatMode.raid:
				// 撤退したらclose
				if (playerLeaderUnit.Data.state == UnitDef.UnitState.Evacuated)
				{
					isPlayerWin = false;
					closeReason = CombatDef.CombatCloseReason.LeaderEvacuated;
					return true;
				}
				break;
			case CombatDef.CombatMode.pvp:
				if (playerLeaderUnit.Data.state == UnitDef.UnitState.Crushed)
				{
					isPlayerWin = false;
					closeReason = CombatDef.CombatCloseReason.LeaderCrashed;
					return true;
				}

				if (enemyLeaderUnit != null && enemyLeaderUnit != enemyHeadquarters && enemyLeaderUnit.Data.state == UnitDef.UnitState.Crushed)
				{
					isPlayerWin = true;
					closeReason = CombatDef.CombatCloseReason.LeaderCrashed;
					return true;
				}
				break;
			// Other modes lose when the player's leader is badly damaged. The enemy leader counts
			// as defeated when crushed if bossLife is positive, and when badly damaged otherwise;
			// a leader that is also the headquarters is ignored.
			default:
				if (playerLeaderUnit.Data.state == UnitDef.UnitState.BadlyDamaged)
				{
					isPlayerWin = false;
					closeReason = CombatDef.CombatCloseReason.LeaderDefeated;
					return true;
				}

				if (enemyLeaderUnit != null)
				{
					bool flag = false;
					//	bossLifeが0より上なら撃破で判定する
					if (appData.combatGameData.bossLife > 0)
					{
						if (enemyLeaderUnit != enemyHeadquarters && enemyLeaderUnit.Data.state == UnitDef.UnitState.Crushed)
							flag = true;
					}
					else
					{
						if (enemyLeaderUnit != enemyHeadquarters &&
							enemyLeaderUnit.Data.state == UnitDef.UnitState.BadlyDamaged)
							flag = true;
					}
					if (flag)
					{
						isPlayerWin = true;
						closeReason = CombatDef.CombatCloseReason.LeaderDefeated;
						return true;
					}
				}
				break;
		}

		switch (appData.combatGameData.combatType)
		{
			// PVPでは司令官が隷属したら終了
			case CombatDef.CombatMode.pvp:
				// In PvP a Lashed leader ends the battle for either side.
				if (playerLeaderUnit.Data.state == UnitDef.UnitState.Lashed)
				{
					isPlayerWin = false;
					closeReason = CombatDef.CombatCloseReason.LeaderLashing;
					return true;
				}

				if (enemyLeaderUnit != null && enemyLeaderUnit != enemyHeadquarters &&
				    enemyLeaderUnit.Data.state == UnitDef.UnitState.Lashed)
				{
					isPlayerWin = true;
					closeReason = CombatDef.CombatCloseReason.LeaderLashing;
					return true;
				}
				break;

			default:
				break;
		}


		//特殊終了パターンだったら
		if (closeReason == CombatDef.CombatCloseReason.Evacuation)
		{
			// These reasons are set by SetEvacuation and CheckJudge, so later checks keep
			// reporting the end.
			return true;
		}
		if (closeReason == CombatDef.CombatCloseReason.Judgment)
		{
			return true;
		}

		return false;
	}

	public void UpdateRossRatio()
	{
		//	プレイヤーHP計算
		float val = 0;
		// Gauges show current HP over the totals recorded at deployment. Example: 450 of 600 shows
		// 0.75.
		foreach (CombatUnitObj target in playerUnits)
		{
			val += target.Data.currentHp;
		}
		combatView.PlayerGauge.SetPerValue(val / playerHPMaxSum);

		switch (appData.combatGameData.combatType)
		{
			case CombatDef.CombatMode.raid:
				// Raids show only the boss's own HP fraction and its HP-derived state.
				float maxHp = EnemyHeadquarters.Data.maxHp, currentHp = EnemyHeadquarters.Data.currentHp;
				combatView.EnemyGauge.SetPerValue(currentHp / maxHp);
				combatView.EnemyGauge.SetUnitState(UnitDef.GetCurrentStateWithOnlyHP((int)currentHp, (int)maxHp));
				break;
			default:
				//	敵HP計算
				val = 0;
				foreach (CombatUnitObj target in enemyUnits)
				{
					val += target.Data.currentHp;
				}
				combatView.EnemyGauge.SetPerValue(val / enemyHPMaxSum);
				break;
		}


	}

	/// <summary>
	/// 支援爆撃の呼び出し
	/// </summary>
	public void CallSupportBombing()
	{
		// Any focused unit is cancelled first so its move does not linger during the bombing.
		if (focusUnit != null)
		{
			CancelUnitAction();
		}

		// One use is spent before the sequence starts; UpdateCombat then runs the bombing steps
		// until they finish.
		appData.combatGameData.f2Count--;
		StartSupportBombing();

		combatStep = CombatDef.CombatStep.SupportBombing;
	}

	//　支援爆撃の開始
	void StartSupportBombing()
	{
		// 支援爆撃のインデックスと状態をリセットする
		currentIndex = 0;
		// Friendly-fire tracking, the chip cursor and the timer are reset so each call starts
		// clean.
		isFriendlyFired = false;
		supportBombingStep = SupportBombingStep.OperatorVoice;
		supportBombingWait = 0;

		// 支援爆撃の対象となるチップを抽出する
		SetSupportBombingLine();

		//演出開始
		soundManager.PlaySEWithDuckVol(combatSoundList[27]);
		combatView.CameraController.SetLimitedPinchOut();

		if (!combatView.TutorialFlag)
		{
			GoogleAnalyticsEventSender.SendCombatItemEvent(GADef.CombatItem.F2, appData.combatGameData.sortieid);
		}
	}

	/// <summary>
	/// 支援爆撃のアップデート
	/// </summary>
	public bool UpdateSupportBombing()
	{
		// Has its own pacing timer separate from waitTime, and returns true only on the frame the
		// sequence finishes.
		if (supportBombingWait > 0)
		{
			supportBombingWait -= Time.deltaTime;

			if (supportBombingWait <= 0)
			{
				supportBombingWait = 0;
			}

			return false;
		}
		switch (supportBombingStep)
		{
			// 退避要請
			case SupportBombingStep.OperatorVoice:
				// The operator cut-in is created from the resource prefab and parented to the
				// view; ShowCharacter destroys it once it reports its end.
				combatView.CutInAnim = Instantiate<CutInAnimManager>(combatResources.SupportBombingCutIn);
				combatView.CutInAnim.transform.SetParent(combatView.transform);
				combatView.CutInAnim.StartAnimation();

				supportBombingStep = SupportBombingStep.ShowCharacter;
				break;
			case SupportBombingStep.ShowCharacter:
				if (!combatView.CutInAnim.CheckEndAnimation())
					return false;

				Destroy(combatView.CutInAnim.gameObject);

				supportBombingStep = SupportBombingStep.BombAnimation;
				break;
			// 爆撃アニメーション
			case SupportBombingStep.BombAnimation:
				// One chip per 0.05 s tick, in list order.
				IntVector2 chipCoordinate = supportBombingTargetChips[currentIndex];
				HexChipObject chip = hexMap.GetChip(chipCoordinate);

				bool isCriticalChip = supportBombingCriticalChips.Contains(chipCoordinate);

				// エフェクト表示
				chip.StartSupportBombingEffect();
				if (chip.placementUnit != null)
				{
					// 爆撃・誘爆チップでダメージを変える
					lastDamage = (int)(chip.placementUnit.Data.maxHp * 0.30f);

					// Enemy units take 30% of max HP on normal chips and 45% on critical chips,
					// truncated; for example 60 of 200 on a normal chip.
					if (isCriticalChip == true)
					{
						lastDamage = (int)(chip.placementUnit.Data.maxHp * 0.45f);
					}

					if (chip.placementUnit.position == CombatUnitObj.Position.Player)
					{
						// Player units take 0 and never count as critical, but they set the
						// friendly-fire flag, which triggers the extra cut-in at the end.
						lastDamage = 0;
						isCriticalChip = false;
					}

					chip.placementUnit.SetDamage(lastDamage, null, isCriticalChip, true);

					// 味方誤射チェック
					if (isFriendlyFired == false && chip.placementUnit.position == CombatUnitObj.Position.Player)
					{
						isFriendlyFired = true;
					}

					// The gauges update after every chip so the bar drops as the bombs land.
					UpdateRossRatio();

					if (chip.placementUnit.IsChangedUnitState() == true)
					{
						chip.placementUnit.SetUnitState(chip.placementUnit.GetCurrentUnitState());
						stateChangedUnitList.Add(chip.placementUnit);
					}
				}

				//SE再生
				int seIndex = isCriticalChip ? 1 : 0;

				AudioClip se = combatSoundList[seIndex];
				soundManager.PlaySE(se);

				//　次へ
				currentIndex++;

				supportBombingWait = 0.05f;

				//　すべて爆撃したら状態変化チェックへ
				if (currentIndex >= supportBombingTargetChips.Count)
				{
					// Sorted by descending Position value, so one side's units are shown first
					// according to the numeric values of CombatUnitObj.Position.
					stateChangedUnitList.Sort((position_a, position_b) => (int)position_b.position - (int)position_a.position);
					supportBombingStep = SupportBombingStep.StateChangeCheck;
				}

				break;
			// 状態変化チェック
			case SupportBombingStep.StateChangeCheck:
				// A destroyed headquarters plays its crush animation directly; any other changed
				// unit gets the state-change cut-in first.
				if (stateChangedUnitList.Count > 0)
				{
					// 先頭を演出対象に登録してリストから削除
					supportBombingDamagedUnit = stateChangedUnitList[0];
					stateChangedUnitList.RemoveAt(0);

					//	撃破された基地なら撃破演出、それ以外は状態変化のカットインを入れる
					if (supportBombingDamagedUnit.Data.unitType == UnitDef.UnitType.Headquarters && IsUnitDead(supportBombingDamagedUnit))
					{
						supportBombingDamagedUnit.StartCrushAnim();
						supportBombingStep = SupportBombingStep.UnitCrushAnimation;
					}
					else
					{
						combatResources.StartLoadingCurrentCutInSprite(supportBombingDamagedUnit);
						combatView.StartSliderAnimation(UnitCutIn.CutInType.StateChange, supportBombingDamagedUnit);
						supportBombingStep = SupportBombingStep.StateChangeAnimation;
					}

				}
				else
				{
					supportBombingStep = SupportBombingStep.CheckFriendlyFired;
				}
				break;
			// 状態変化アニメーション
			case SupportBombingStep.StateChangeAnimation:
				// After a cut-in, a dead unit continues to its crush animation; otherwise the loop
				// returns to the queue or moves on.
				if (combatView.UpdateSliderAnimation())
				{
					if (supportBombingDamagedUnit != null)
					{
						if (IsUnitDead(supportBombingDamagedUnit))
						{
							supportBombingDamagedUnit.StartCrushAnim();
							supportBombingStep = SupportBombingStep.UnitCrushAnimation;
							break;
						}
						else
						{
							supportBombingDamagedUnit = null;
						}
					}

					if (stateChangedUnitList.Count > 0)
					{
						supportBombingStep = SupportBombingStep.StateChangeCheck;
					}
					else
					{
						supportBombingStep = SupportBombingStep.CheckFriendlyFired;
					}
				}
				break;
			case SupportBombingStep.UnitCrushAnimation:
				if (supportBombingDamagedUnit.UpdateCrushAnim())
				{
					RemoveUnitObjFromChip(supportBombingDamagedUnit);
					supportBombingDamagedUnit = null;

					if (stateChangedUnitList.Count > 0)
					{
						supportBombingStep = SupportBombingStep.StateChangeCheck;
					}
					else
					{
						supportBombingStep = SupportBombingStep.CheckFriendlyFired;
					}
				}
				break;
			case SupportBombingStep.CheckFriendlyFired:
				// The friendly-fire cut-in reuses the bombing prefab with a named animation.
				if (isFriendlyFired == true)
				{
					combatView.CutInAnim = Instantiate<CutInAnimManager>(combatResources.SupportBombingCutIn);
					combatView.CutInAnim.transform.SetParent(combatView.transform);
					combatView.CutInAnim.StartAnimationWithName("FriendlyFiredCutIn");
				}

				supportBombingStep = SupportBombingStep.FinishSupportBombing;

				break;
			case SupportBombingStep.FinishSupportBombing:
				// Waits for the friendly-fire cut-in, if any, then records the bombing as used and
				// returns true.
				if (isFriendlyFired)
				{
					if (!combatView.CutInAnim.CheckEndAnimation())
						break;

					Destroy(combatView.CutInAnim.gameObject);
				}
				if (isAuto == false)
				{
					combatView.CameraController.ResumePosition(PlayerLeaderUnit.transform);
				}

				appData.combatGameData.isUsedSupportBombing = true;
				appData.combatGameData.supportBombingUseCount++;
				return true;
		}

		return false;
	}
	#endregion

	/// <summary>
	/// Format from the last PreSetUnitRank or PreSetEnemyRank call; UnitsDeploy reads it for the
	/// player side.
	/// </summary>
	private CombatDef.RankFormat unitRankFormat;

	/// <summary>
	/// チュートリアルでのユニット選択処理
	/// </summary>
	void TutorialUnitSelect()
	{
		// Focuses the designated unit and points the arrow at its scripted chip, except on the
		// final selection step.
		if (SetFocusUnit(combatView.tutorialControll.SelectableUnit))
		{
			combatView.tutorialControll.RemoveUnitFocus();
			if (combatView.tutorialControll.tutorialStep != CombatTutorialControll.Step.LastSelect)
			{
				combatView.tutorialControll.TutorialMoveChip(appData.combatGameData.turnCount, combatView.tutorialControll.SelectableUnit);
				//移動先チップの指定
				combatView.tutorialControll.SelectableChip.SetTutorialFocusArrow();
			}
			if (lastMovedUnit != null)
			{
				lastMovedUnit = null;
				combatView.SetEnableCancelAct(false);
			}
		}

		switch (combatView.tutorialControll.tutorialStep)
		{
			case CombatTutorialControll.Step.UnitMove_1:
				combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.TurnEnd;
				combatView.CameraController.SetTargetAndZoom(combatView.tutorialControll.SelectableChip.transform, combatView.ZoomValTutorialFirstMove);
				break;
			case CombatTutorialControll.Step.LastSelect:
				combatView.tutorialControll.tutorialStep = CombatTutorialControll.Step.LastAttack;
				combatView.tutorialControll.SetSelectableUnit();
				combatView.tutorialControll.SetUnitFocus();
				break;
		}
	}
	/// <summary>
	/// 範囲攻撃の演出SE
	/// </summary>
	void PlayMLRSAttackSE()
	{
		// 通常攻撃
		if (!isCriticalHit)
		{
			// Uses isCriticalHit from the latest damage calculation to pick the normal or critical
			// volley sound.
			soundManager.PlaySE(CombatSounds[8]);

		}
		// クリティカルなら別の音
		else
		{
			soundManager.PlaySE(CombatSounds[9]);
		}
	}

	// 捕獲演出のカットイン表示時に捕獲側ユニットのボイスを再生する
	void PlayUnitCaptureVoice()
	{
		// 攻撃側が有効だったらそっち
		if (focusUnit != null)
		{
			// Plays the capturing unit's recovery voice when the capture cut-in calls back.
			soundManager.PlayVoice(combatResources.GetUnitVoice(focusUnit, VoiceDef.VoiceType._recovery));
		}
	}

	/// <summary>
	/// プレイヤーユニットが撃破されたかの検査
	/// </summary>
	void CheckSendProgressDat()
	{
		// 状態変化ユニットに撃破されたプレイヤーユニットが存在するか
		foreach (CombatUnitObj referUnit in stateChangedUnitList)
		{
			// At most one send per call, as soon as a crushed player unit is found in the queue.
			if (referUnit.position == CombatUnitObj.Position.Player && referUnit.GetCurrentUnitState() == UnitDef.UnitState.Crushed)
			{
				SendBattleProgress();
				return;
			}
		}
	}

	/// <summary>
	/// コンバットの進行状態を送信する
	/// </summary>
	public void SendBattleProgress()
	{
		// 演習・PVPなら送信しない
		switch (appData.combatGameData.combatType)
		{
			case CombatDef.CombatMode.maneuver:
			case CombatDef.CombatMode.pvp:
				return;
		}

		// チュートリアルでも送信しない
		if (combatView.TutorialFlag)
		{
			return;
		}

		// Builds a snapshot of every non-headquarters player unit: HP, state derived from HP,
		// total damage taken, and a used damage-control item.
		PostBattleProgress postData = new PostBattleProgress();

		postData.unit = new List<CombatResultUnit>();

		foreach (CombatUnitObj unit in combatView.PlayerUnits)
		{
			// 本拠地は何もせずスルー
			if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
				continue;
			//　ユニット情報転記
			CombatResultUnit data = new CombatResultUnit();

			data.idx = unit.Data.idx;
			data.uid = unit.Data.uniqueID;
			data.hp = unit.Data.currentHp;
			data.state = (int)UnitDef.GetCurrentStateWithOnlyHP(unit.Data.currentHp, unit.Data.maxHp);
			data.dmg = unit.Data.totalDamage;

			data.used = 0;

			//応急キットが使われたか
			if (unit.Data.items != null)
			{
				foreach (CombatItemData itemData in unit.Data.items)
				{
					// An item counts as used when its effectValue1 is at or below 0; if several
					// qualify, the last one found is reported.
					if (itemData.kindType == CombatItemData.Kind.DamageControll && itemData.effectValue1 <= 0)
					{
						data.used = itemData.uniqueID;
					}
				}
			}

			postData.unit.Add(data);
		}

		//　偵察アイテムのデータを転記
		postData.item = new CombatItem();

		postData.item.scout = 0;
		// scout carries the scout type only when reconnaissance was used and failed; otherwise it
		// is 0.
		if (appData.combatGameData.isUsedReconnaissance == true && appData.combatGameData.isSuccessReconnaissance == false)
		{
			postData.item.scout = appData.combatGameData.scout_type;
		}

		// The post runs as a coroutine, and nothing here waits for its result.
		StartCoroutine(netManager.IrresponsiblePostRequest<PostBattleProgress>(WWWDef.APIType.BattleProgress, postData));
	}
	#region スキル関連
	/// <summary>
	/// スキル演出呼び出し
	/// </summary>
	/// <param name="attackUnit"></param>
	/// <param name="targetUnit"></param>
	/// <param name="reserveStep"></param>
	void StartUnitSkill(CombatUnitObj attackUnit, CombatUnitObj targetUnit, CombatDef.TurnStep reserveStep)
	{
		//　情報を閉じる
		HideAttackInfo();

		// ターゲットマークの削除
		targetUnit.ShowBannerTargetMark(false);

		// スキル判定を取っているユニットのスキル演出を開始する
		if (targetUnit.Data.IsSkillJudge)
		{
			// The defender's cut-in plays when the defender holds the skill judge; otherwise the
			// attacker's plays. skillUnit records which one, for SkillNameEffectWait.
			skillUnit = targetUnit;
			combatView.StartSkillAnimation(UnitCutIn.CutInType.SkillNameCutIn, targetUnit);
		}
		else
		{
			skillUnit = attackUnit;
			combatView.StartSkillAnimation(UnitCutIn.CutInType.SkillNameCutIn, attackUnit);
		}

		// ネクストステップの設定と演出ステップ開始
		appData.combatGameData.reserveTurnStep = reserveStep;
		appData.combatGameData.currentTurnStep = CombatDef.TurnStep.SkillNameEffectWait;
	}
	#endregion

	#region Raidboss関連
	//	カウントダウンに応じて画面を揺らす
	void CheckEarthquake(int countDown)
	{
		// The shake and sound play only when 5, 3 or 1 turns remain; the first two shake arguments
		// are largest at 1.
		switch (countDown)
		{
			case 1:
				combatView.CameraController.StartShakeCamera(1, 0.1f, 10);
				soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
				break;
			case 3:
				combatView.CameraController.StartShakeCamera(0.5f, 0.05f, 10);
				soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
				break;
			case 5:
				combatView.CameraController.StartShakeCamera(0.5f, 0.025f, 10);
				soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
				break;
		}
	}

	//	カウントダウンの最初の数取る
	void InitCountDown()
	{
		// Remaining turns = the scheduled turn for the current attack index minus the turns
		// counted so far; anything above 9 is shown as 0. Example: a schedule of [3, 6], index 0
		// and count 1 show 2.
		var turnArray = EnemyHeadquarters.Data.extraAtackTurn;
		int atkCounter = appData.combatGameData.exAtkIdx;
		int curTurn = turnArray[atkCounter];
		int exTurnCount = appData.combatGameData.exAtkTurnCount;
		int remainTurn = curTurn - exTurnCount;
		if (remainTurn > 9) remainTurn = 0;

		combatView.RaidTurnInfo.UpdateCountDown(remainTurn);
	}

	//	レイドボス範囲攻撃のカウントダウン
	void CheckAndDoCountDown()
	{
		var turnArray = EnemyHeadquarters.Data.extraAtackTurn;
		//	10ターン目以降はカウントしない
		if (appData.combatGameData.turnCount > 9)
			return;

		//	最後の攻撃ターンを超えたら何もしない
		if (appData.combatGameData.exAtkTurnCount + 1 > turnArray[turnArray.Count - 1])
			return;

		// Counting happens only before turn 10 and only while the count has not passed the last
		// scheduled turn.
		switch (appData.combatGameData.combatStep)
		{
			case CombatDef.CombatStep.EnemyTurn:
				// The count rises once per enemy phase, guarded by isExtraTurnCounted. Reaching
				// the scheduled turn switches to RaidBossAttackStart with UnitSelect reserved.
				// Example: with [3, 6], the third counted enemy phase triggers the first attack.
				if (combatStep == CombatDef.CombatStep.EnemyTurn && appData.combatGameData.isExtraTurnCounted == false)
				{
					appData.combatGameData.isExtraTurnCounted = true;
					//	敵ターンの時だけカウント加算進める
					if (++appData.combatGameData.exAtkTurnCount >= turnArray[(appData.combatGameData.exAtkIdx)])
					{
						//	次状態へ変更して待機
						appData.combatGameData.currentTurnStep = CombatDef.TurnStep.RaidBossAttackStart;
						appData.combatGameData.reserveTurnStep = CombatDef.TurnStep.UnitSelect;
						appData.combatGameData.isExtraAttacked = true;
					}
					combatView.RaidTurnInfo.UpdateCountDown(turnArray[appData.combatGameData.exAtkIdx] - appData.combatGameData.exAtkTurnCount);
					CheckEarthquake(turnArray[appData.combatGameData.exAtkIdx] - appData.combatGameData.exAtkTurnCount);
				}
				break;
			case CombatDef.CombatStep.PlayerTurn:
				//	フラグ・指定ターン到達・最後じゃない
				if (appData.combatGameData.isExtraAttacked && appData.combatGameData.exAtkTurnCount >= turnArray[appData.combatGameData.exAtkIdx] && appData.combatGameData.exAtkIdx < turnArray.Count - 1)
				{
					// In the next player phase after an attack has fired, if more attacks remain,
					// the index moves on and the gap is shown. Example: [3, 6] at count 3 moves to
					// index 1 and shows 3.
					appData.combatGameData.isExtraAttacked = false;
					combatView.RaidTurnInfo.UpdateCountDown(turnArray[++appData.combatGameData.exAtkIdx] - appData.combatGameData.exAtkTurnCount);
				}
				break;
		}
	}
	#endregion
}
