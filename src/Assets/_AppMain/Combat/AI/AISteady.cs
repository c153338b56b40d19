/*
 * Selects a target with SearchLowestEvasionUnit, using the pre-move attackable list before moving
 * and the range around the current chip after moving. If none is found, it falls back to
 * HeadquartersUnit before moving and to SearchHeadquartersUnit on the post-move list after.
 */
using UnityEngine;

/// <summary>
/// AIの行動パターン「ステディ」
/// 
///  ・回避の低い相手
/// </summary>
public class AISteady : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AISteady()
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

			// 攻撃対象の候補を指定してターゲット検索
			targetUnit = SearchLowestEvasionUnit( preAttackableUnitList );
			// Cleared once the search is done, so the shared list starts empty next time.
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
			
			// ターゲット検索
			targetUnit = SearchLowestEvasionUnit( attackableArea.AttackableUnitList );
			if( targetUnit == null ){
				targetUnit = SearchHeadquartersUnit( attackableArea.AttackableUnitList );
			}

			attackableArea.ClearAttackableChipList();
		}
	}
}
