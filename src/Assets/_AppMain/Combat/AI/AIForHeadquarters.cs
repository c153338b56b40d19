/*
 * Picks this unit's target by action state: before moving it aims at HeadquartersUnit, and after
 * moving it takes a Headquarters-type unit from the attack range around its current chip, falling
 * back to SearchHighestHpUnit on that range.
 */
using UnityEngine;

/// <summary>
/// AIの行動パターン「本拠地護衛」
/// 
///  ・本拠地を狙う
/// </summary>
public class AIForHeadquarters : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AIForHeadquarters()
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
	/// ターゲット検索
	/// </summary>
	protected override void SearchTargetUnit()
	{
		base.SearchTargetUnit();
		// Cleared after the base search so only this method's choice counts; when the state is
		// neither None nor Moved the target stays null.
		targetUnit = null;
		
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// 行動可能＝移動前
			targetUnit = HeadquartersUnit;
		}
		else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
			// 行動済み＝移動完了
			// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
			attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
			
			// 射程範囲内に本拠地が居るなら本拠地を攻撃
			foreach( CombatUnitObj eachUnit in attackableArea.AttackableUnitList ){
				if( eachUnit.Data.unitType == UnitDef.UnitType.Headquarters ){
					targetUnit = HeadquartersUnit;
					break;
				}
			}
			
			// ターゲットがいない場合は範囲内の最高ダメージ値を攻撃
			if( targetUnit == null ){
				targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
			}

			attackableArea.ClearAttackableChipList();
		}
	}
}
