/*
 * Chooses the unit's attack target from its action state. Before moving it searches the pre-move
 * attackable list for a capturable unit, then the highest HP unit, and falls back to the leader.
 * After moving it searches the attackable area from the current chip for a capturable unit, then
 * the leader, then the highest HP unit.
 */
using UnityEngine;

/// <summary>
/// AIの行動パターン「キャプチャー」
/// 
///  ・捕縛できる相手を優先的に狙う
///  ・捕縛できる相手が居ない時は隊長、それも居ない時は一番HPが高い相手
/// </summary>
public class AICapture : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AICapture()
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
		
		// Only the None and Moved states pick a target here. Any other state keeps whatever the
		// base search left in targetUnit.
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// 行動可能＝移動前
			// 移動前の攻撃可能範囲を算出
			PreSearchAttackableUnit();

			// 捕縛できる相手を優先
			targetUnit = SearchCapturebleUnit( preAttackableUnitList );
			if( targetUnit == null ){
				targetUnit = SearchHighestHpUnit( preAttackableUnitList );
			}
			// The list is emptied after both searches have read it, so its entries do not carry
			// over into the next search.
			preAttackableUnitList.Clear();
			
			// ターゲットがいない場合は隊長を攻撃
			if( targetUnit == null ){
				targetUnit = LeaderUnit;
			}
		}
		else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
			// 行動済み＝移動完了
			// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
			attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
			
			// 移動後にキャプチャー可能を検索
			targetUnit = SearchCapturebleUnit( attackableArea.AttackableUnitList );
			if( targetUnit == null ){
				targetUnit = SearchLeaderUnit( attackableArea.AttackableUnitList );
			}
			
			if( targetUnit == null ){
				targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
			}

			// Clears the area filled by AttackableHexSearch above once all three searches have
			// used it.
			attackableArea.ClearAttackableChipList();
		}
	}
}
