/*
 * Picks a target that favours Infantry-class units, scanning the pre-move attackable list before
 * moving and the range around the current chip after moving. In both states it falls back to
 * SearchHighestHpUnit on the same list and then to the headquarters, and it clears the scratch
 * list before returning.
 */
using UnityEngine;

/// <summary>
/// AIの行動パターン「歩兵優先」
/// 
///  ・歩兵兵士ユニットが居た時は優先的に狙う
///  ・歩兵兵士ユニットが居ない時は一番HPが高い相手
/// </summary>
public class AIInfantryPriority : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AIInfantryPriority()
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
		targetUnit = null;
		
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// 行動可能＝移動前
			// 移動前の攻撃可能範囲を算出
			PreSearchAttackableUnit();

			// 歩兵クラス優先
			foreach( CombatUnitObj unit in preAttackableUnitList ){
				// There is no break, so when several Infantry units are in range the last one in
				// list order wins; for example, Infantry at indices 0 and 2 gives index 2.
				if( unit.GetParentUnitClass() == UnitDef.UnitClass.Infantry ){
					targetUnit = unit;
				}
			}
			
			// 見つからなかったら最高ダメージ値を攻撃
			if( targetUnit == null ){
				targetUnit = SearchHighestHpUnit( preAttackableUnitList );
			}
			// Cleared after both lookups have used it, so the shared list is empty for the next
			// search.
			preAttackableUnitList.Clear();
			
			// ターゲットがいない場合は本拠地を攻撃
			if( targetUnit == null ){
				targetUnit = HeadquartersUnit;
			}
		}
		else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
			// 行動済み＝移動完了
			// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
			attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
			
			// 歩兵ユニットからターゲット検索
			foreach( CombatUnitObj unit in attackableArea.AttackableUnitList ){
				if( unit.GetParentUnitClass() == UnitDef.UnitClass.Infantry ){
					targetUnit = unit;
				}
			}
			
			// ターゲットがいない場合は最高ダメージ値を攻撃
			if( targetUnit == null ){
				targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
			}
			
			// ターゲットがいない場合は本拠地を攻撃
			if( targetUnit == null ){
				targetUnit = SearchHeadquartersUnit( attackableArea.AttackableUnitList );
			}

			attackableArea.ClearAttackableChipList();
		}
	}
}
