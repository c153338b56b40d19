/*
 * Decides a raid boss's turn: it releases units if any can be released, and otherwise attacks a
 * random unit in range around its current chip or waits. SetTarget and CheckMyRange let other code
 * hand it a target, which it keeps only when it has none or its current target can't act.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// AIの行動パターン「レイドボス」
/// 
///  ・自分の攻撃可能範囲の中からランダムで攻撃
///  ・移動後攻撃の一回だけ行動
/// </summary>
public class AIRaidBoss : AIBase
{
	// 攻撃回数
	private const int	MaxAttackCount	= 2;
	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AIRaidBoss()
	{
	}
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}
	
	
	/// <summary>
	/// 生成した直後の初期化
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}
	
	
	/// <summary>
	/// 行動決定判定
	/// </summary>
	public override NextAction ActionDecision()
	{
		unitSelf.CheckReleasableUnits();
		
		// 放出可能な味方ユニットがいるなら、放出行動
		if( unitSelf.ReleasableUnitList.Count > 0 ){
			return NextAction.Release;
		}
		
		// 移動後の攻撃可能範囲を算出
		attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
		
		// 攻撃する相手を攻撃可能範囲の中からランダム指定
		if( attackableArea.AttackableUnitList.Count > 0 ){
			// The int overload excludes the maximum, so with 3 units in range the index is 0, 1 or
			// 2.
			int randomTarget = UnityEngine.Random.Range( 0, attackableArea.AttackableUnitList.Count );
			targetUnit = attackableArea.AttackableUnitList[ randomTarget ];
		}
		else {
			targetUnit = null;
		}
		
		attackableArea.ClearAttackableChipList();

		if( targetUnit != null ){
			// A target that can't act is dropped, so the turn ends in Wait.
			if( !targetUnit.IsEnableAction() ){
				targetUnit = null;
			}
		}
		
		if( targetUnit == null ){
			// 攻撃対象がいない場合は待機
			// レイドボスの場合は攻撃回数をここで回復
			if( unitSelf.Data.unitType == UnitDef.UnitType.RaidBoss ){
				// When a RaidBoss-type unit waits, its attackCount is refilled to MaxAttackCount
				// (2) here.
				unitSelf.Data.attackCount = MaxAttackCount;
			}
			return NextAction.Wait;
		}
		
		// 攻撃行動
		return NextAction.Attack;
	}
	
	
	/// <summary>
	/// レイドボスのターゲットを受け取る
	/// ターゲットを持っていない場合のみセットします
	/// </summary>
	public void SetTarget( CombatUnitObj unit )
	{
		if( targetUnit == null || !targetUnit.IsEnableAction() ){
			targetUnit = unit;
		}
	}
	
	
	/// <summary>
	/// 自分の射程に入っているかチェック
	/// </summary>
	public void CheckMyRange( CombatUnitObj unit )
	{
		attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
		
		// 引数のユニットが射程内に居るならターゲットにする
		if( attackableArea.AttackableUnitList.Contains( unit ) ){
			SetTarget( unit );
		}
		
		attackableArea.ClearAttackableChipList();
	}
}
