/*
 * Base unit AI, attached to the unit's GameObject. `ActionDecision` releases captured allies
 * first, then calls `SearchTargetUnit`, then picks Move or Attack from adjacency and whether the
 * unit has already moved. The base `SearchTargetUnit` clears the target, so a plain `AIBase`
 * always waits; subclasses override it and use the protected selectors. The move and attack areas
 * belong to the combat manager and are shared, so each search clears its list after use. Each
 * selector except `SearchCapturebleUnit`, `SearchHeadquartersUnit` and `SearchLeaderUnit` skips
 * headquarters units, and each returns null when nothing qualifies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニットAIの基底クラス
/// 
///  ・ユニットのゲームオブジェクトに付与され、ターゲット検索と次の行動の決定を行う
///  ・各行動パターンは SearchTargetUnit をオーバーライドしてターゲットの選び方を決める
/// </summary>
public class AIBase : MonoBehaviour
{
	/// <summary>
	/// 次の行動
	/// </summary>
	public enum NextAction
	{
		Move,		// ターゲットに向かって移動
		Attack,		// ターゲットを攻撃
		Release,	// 捕縛された味方を解放
		Wait,		// 待機(行動終了)
	}
	
	// AIを付与したユニット
	protected CombatUnitObj unitSelf;
	
	// 攻撃対象のユニット
	protected CombatUnitObj targetUnit;
	public CombatUnitObj TargetUnit{ get{ return targetUnit; } }
	
	// 移動先のチップ(指定がある場合のみ)
	protected HexChipObject targetChip;
	public HexChipObject TargetChip{ get{ return targetChip; } }
	
	// 移動前に攻撃可能なユニットのリスト
	protected List<CombatUnitObj> preAttackableUnitList = new List<CombatUnitObj>();
	
	private CombatManager refCombatManager;
	protected CombatManager combatManager {
		get {
			if( refCombatManager == null ){
				// Looked up once from this object or its parents, then cached.
				refCombatManager = transform.GetComponentInParent<CombatManager>();
			}
			return refCombatManager;
		}
	}
	
	// 攻撃可能範囲
	protected AttackableArea attackableArea {
		get { return combatManager.AttackableArea; }
	}
	
	// 移動可能範囲
	protected MovableArea movableArea {
		get { return combatManager.MovableArea; }
	}
	
	// 相手側の本拠地
	protected CombatUnitObj HeadquartersUnit {
		get {
			// A player unit targets the enemy side; any other position targets the player side.
			if( unitSelf.position == CombatUnitObj.Position.Player ){
				return combatManager.EnemyHeadquarters;
			}
			return combatManager.PlayerHeadquarters;
		}
	}
	
	// 相手側の隊長
	protected CombatUnitObj LeaderUnit {
		get {
			if( unitSelf.position == CombatUnitObj.Position.Player ){
				return combatManager.EnemyLeaderUnit;
			}
			return combatManager.PlayerLeaderUnit;
		}
	}
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake()
	{
		// Every method uses `unitSelf`, so subclasses that override `Awake` must call this base
		// version.
		unitSelf = GetComponent<CombatUnitObj>();
	}
	
	
	/// <summary>
	/// 生成した直後の初期化
	/// </summary>
	protected virtual void Start()
	{
	}
	
	
	/// <summary>
	/// 行動決定判定
	/// </summary>
	public virtual NextAction ActionDecision()
	{
		NextAction nextAction = NextAction.Wait;
		unitSelf.CheckReleasableUnits();
		
		// 放出可能な味方ユニットがいるなら、放出行動
		if( unitSelf.ReleasableUnitList.Count > 0 ){
			return NextAction.Release;
		}
		
		// ターゲット検索
		SearchTargetUnit();
		
		// ターゲットユニットが居なかったら停止
		if( TargetUnit == null ){
			return NextAction.Wait;
		}
		
		// 移動前に相手が隣接していたら攻撃する
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// Before moving, an adjacent target is attacked and any other target is moved towards.
			if( combatManager.HexMap.IsAdjoin( unitSelf.rideChip, TargetUnit.rideChip ) ){
				nextAction = NextAction.Attack;
			}
			else {
				nextAction = NextAction.Move;
			}
		}
		else {
			// Once the unit has moved, Attack is returned without checking range here.
			nextAction = NextAction.Attack;
		}
		
		return nextAction;
	}
	
	
	/// <summary>
	/// ターゲット検索
	/// 
	/// ベースではターゲットを持たない状態にする
	/// </summary>
	protected virtual void SearchTargetUnit()
	{
		// Both targets are cleared; overrides set them again.
		targetUnit = null;
		targetChip = null;
	}
	
	
	/// <summary>
	/// ターゲットに攻撃する
	/// 
	/// 現在の状態から攻撃対象を検索しなおす
	/// </summary>
	public virtual void SearchAttackUnit()
	{
		// Recomputes the target from the current board state.
		SearchTargetUnit();
	}
	
	
	/// <summary>
	/// 移動前の攻撃可能範囲を算出
	/// 
	/// 移動可能な位置(今いる位置を含む)のどこかから攻撃できる相手を preAttackableUnitList に入れる
	/// </summary>
	protected void PreSearchAttackableUnit()
	{
		preAttackableUnitList.Clear();
		
		// 移動可能位置を算出
		movableArea.SearchMoveArea( unitSelf.rideChip, unitSelf );
		// Copied because the shared list is cleared just below. The current chip is added so that
		// staying put also counts as a base.
		List<HexChipObject> baseChipList = new List<HexChipObject>( movableArea.MovableChipList );
		baseChipList.AddWithoutOverlap( unitSelf.rideChip );
		movableArea.ClearMovableChipList();
		
		foreach( HexChipObject baseChip in baseChipList ){
			// 移動した位置からの射程内のチップを算出
			attackableArea.AttackableHexSearch( baseChip, unitSelf );
			foreach( HexChipObject chip in attackableArea.AttackableChipList ){
				CombatUnitObj unit = chip.placementUnit;
				// Skips empty chips, units that cannot act and friendly units.
				if( unit == null || !unit.IsEnableAction() || unitSelf.IsFriendUnit( unit ) ){
					continue;
				}
				
				// 移動した位置から攻撃できるか
				if( unitSelf.CheckAttackableUnit( unit, baseChip ) ){
					preAttackableUnitList.AddWithoutOverlap( unit );
				}
			}
			// The shared chip list is cleared before the next base chip is searched.
			attackableArea.ClearAttackableChipList();
		}
	}
	
	
	/// <summary>
	/// 候補の中からＨＰの最も高いユニットを検索
	/// </summary>
	protected CombatUnitObj SearchHighestHpUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj result = null;
		foreach( CombatUnitObj unit in unitList ){
			if( IsHeadquarters( unit ) ){
				continue;
			}
			// The strict comparison keeps the first of equal values. With HP values 50, 80 and 80,
			// the first unit with 80 is chosen.
			if( result == null || unit.Data.currentHp > result.Data.currentHp ){
				result = unit;
			}
		}
		return result;
	}
	
	
	/// <summary>
	/// 候補の中からＨＰの最も低いユニットを検索
	/// </summary>
	protected CombatUnitObj SearchLowestHpUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj result = null;
		foreach( CombatUnitObj unit in unitList ){
			if( IsHeadquarters( unit ) ){
				continue;
			}
			// Ties also keep the earlier unit here.
			if( result == null || unit.Data.currentHp < result.Data.currentHp ){
				result = unit;
			}
		}
		return result;
	}
	
	
	/// <summary>
	/// 候補の中から防御の最も低いユニットを検索
	/// </summary>
	protected CombatUnitObj SearchLowestDefUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj result = null;
		foreach( CombatUnitObj unit in unitList ){
			if( IsHeadquarters( unit ) ){
				continue;
			}
			if( result == null || unit.Data.def < result.Data.def ){
				result = unit;
			}
		}
		return result;
	}
	
	
	/// <summary>
	/// 候補の中から回避の最も低いユニットを検索
	/// </summary>
	protected CombatUnitObj SearchLowestEvasionUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj result = null;
		foreach( CombatUnitObj unit in unitList ){
			if( IsHeadquarters( unit ) ){
				continue;
			}
			if( result == null || unit.Data.evasion < result.Data.evasion ){
				result = unit;
			}
		}
		return result;
	}
	
	
	/// <summary>
	/// 候補の中から想定ダメージ(平均値防御で算出)が最も高くなるユニットを検索
	/// </summary>
	protected CombatUnitObj SearchMaxMeanDamageUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj result = null;
		// Starting from `int.MinValue` means the first non-headquarters unit is picked even if its
		// damage is negative. Ties keep the earlier unit.
		int maxDamage = int.MinValue;
		foreach( CombatUnitObj unit in unitList ){
			if( IsHeadquarters( unit ) ){
				continue;
			}
			int damage = GetMeanDamage( unit );
			if( damage > maxDamage ){
				maxDamage = damage;
				result = unit;
			}
		}
		return result;
	}
	
	
	/// <summary>
	/// 候補の中から反撃できないユニットを検索
	/// </summary>
	protected CombatUnitObj SearchCannnotCounterUnit( List<CombatUnitObj> unitList )
	{
		foreach( CombatUnitObj unit in unitList ){
			if( IsHeadquarters( unit ) ){
				continue;
			}
			// Returns the first unit in list order that cannot attack this unit back.
			if( !unit.CheckAttackableUnit( unitSelf ) ){
				return unit;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// 候補の中から捕縛可能なユニットを検索
	/// </summary>
	protected CombatUnitObj SearchCapturebleUnit( List<CombatUnitObj> unitList )
	{
		foreach( CombatUnitObj unit in unitList ){
			// Headquarters units are not filtered out here.
			if( unitSelf.IsCapturebleUnit( unit ) ){
				return unit;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// 候補の中に相手の本拠地が居れば返す
	/// </summary>
	protected CombatUnitObj SearchHeadquartersUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj headquarters = HeadquartersUnit;
		// Returns the headquarters only when it is among the candidates.
		if( headquarters != null && unitList.Contains( headquarters ) ){
			return headquarters;
		}
		return null;
	}
	
	
	/// <summary>
	/// 候補の中に相手の隊長が居れば返す
	/// </summary>
	protected CombatUnitObj SearchLeaderUnit( List<CombatUnitObj> unitList )
	{
		CombatUnitObj leader = LeaderUnit;
		if( leader != null && unitList.Contains( leader ) ){
			return leader;
		}
		return null;
	}
	
	
	/// <summary>
	/// 本拠地か(本拠地は個別に狙うので各検索の候補から外す)
	/// </summary>
	private bool IsHeadquarters( CombatUnitObj unit )
	{
		return unit.Data.unitType == UnitDef.UnitType.Headquarters;
	}
	
	
	/// <summary>
	/// 相手に与える想定ダメージ(防御はランダム幅の平均値)
	/// </summary>
	private int GetMeanDamage( CombatUnitObj unit )
	{
		UnitDef.UnitClass unitClass = unit.GetParentUnitClass();
		// The distance is counted in hex chips.
		int distance = CombatHexMap.GetChipDistance( unitSelf.rideChip, unit.rideChip );
		
		// 使用可能な武器の中で最大の武器攻撃力
		int weaponDamage = 0;
		foreach( UnitWeapon weapon in unitSelf.EquipWeapons ){
			if( !weapon.IsCanUse() ){
				continue;
			}
			// The range table is indexed by distance minus one, so a distance of 2 reads index 1.
			if( distance <= weapon.GetMaxRange() ){
				// 射程内なら今の距離での攻撃力
				weaponDamage = Mathf.Max( weaponDamage, weapon.GetDamageWithRangeTable( unitClass, distance - 1 ) );
			}
			else {
				// 射程外(移動前)なら移動して撃てる距離のうち最大の攻撃力
				for( int range = 0; range < weapon.GetMaxRange(); range++ ){
					// Indices 0 to max−1 cover distances 1 to the weapon's maximum range; the best
					// of them is kept.
					weaponDamage = Mathf.Max( weaponDamage, weapon.GetDamageWithRangeTable( unitClass, range ) );
				}
			}
		}
		
		// ダメージを与えられない
		if( weaponDamage <= 0 ){
			// With no usable weapon, or none that deals damage, the stat calculation is skipped.
			return 0;
		}
		
		// 攻撃力と武器攻撃力
		int powAtk = 0;
		// Any other class leaves `powAtk` at 0, so only the weapon damage counts.
		switch( unitClass ){
			case UnitDef.UnitClass.Infantry:
				powAtk = unitSelf.Data.atk_Infantry;
				break;
			case UnitDef.UnitClass.Armar:
				powAtk = unitSelf.Data.atk_Armor;
				break;
			case UnitDef.UnitClass.Aviation:
				powAtk = unitSelf.Data.atk_Aviation;
				break;
		}
		// The cast truncates after scaling. For example, attack 40 × 1.5 = 60; adding weapon
		// damage 25 gives 85; minus an average defence of 30 the result is 55, and it can be
		// negative.
		powAtk = (int)( powAtk * combatManager.DamageParam.PowBaseAttak );
		powAtk += weaponDamage;
		
		return powAtk - unit.GetDefRandAvg();
	}
}
