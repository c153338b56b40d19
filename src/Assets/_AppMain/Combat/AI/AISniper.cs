/*
 * Drives a ranged unit that prefers targets unable to counter. ActionDecision releases units
 * first, then runs SearchTargetUnit, which may set targetChip to request a move. Before moving, if
 * no counter-less target is in range, it takes SearchHighestHpUnit and looks for the nearest free
 * reachable chip from which it can still attack that target. After moving it searches from its
 * current chip, with the headquarters as the last fallback in both states.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// AIの行動パターン「スナイパー」
/// 
///  ・相手が反撃できない距離を維持して攻撃
/// </summary>
public class AISniper : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AISniper()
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
		NextAction nextAction = NextAction.Wait;
		unitSelf.CheckReleasableUnits();
		
		// 放出可能な味方ユニットがいるなら、放出行動
		if( unitSelf.ReleasableUnitList.Count > 0 ){
			return NextAction.Release;
		}
		
		// ターゲット検索
		SearchTargetUnit();
		// A chip chosen by the search means the unit repositions before it attacks.
		if( targetChip != null ){
			return NextAction.Move;
		}
		
		// ターゲットユニットが居なかったら停止
		if( TargetUnit == null ){
			return NextAction.Wait;
		}
		
		// 移動前に相手が隣接していたら攻撃する
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// Before moving, the unit attacks at once only when the target is adjacent; otherwise
			// it moves, even when a counter-less target is already in range.
			if( combatManager.HexMap.IsAdjoin( unitSelf.rideChip, TargetUnit.rideChip ) ){
				nextAction = NextAction.Attack;
			}
			else {
				nextAction = NextAction.Move;
			}
		}
		else {
			nextAction = NextAction.Attack;
		}
		
		return nextAction;
	}
	
	
	/// <summary>
	/// ターゲット検索
	/// </summary>
	protected override void SearchTargetUnit()
	{
		targetUnit = null;
		targetChip = null;

		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// 移動前の攻撃可能範囲を算出
			PreSearchAttackableUnit();
			
			// 攻撃相手が反撃出来ない相手か
			targetUnit = SearchCannnotCounterUnit( preAttackableUnitList );
			if( targetUnit == null && preAttackableUnitList.Count > 0 ){
				targetUnit = SearchHighestHpUnit( preAttackableUnitList );
				
				// 移動可能位置から攻撃できる位置を算出
				List<HexChipObject>	OutRangeChipList = new List<HexChipObject>();
				// Candidate chips from GetOutRangeChips are kept only if the unit can reach them
				// this turn and can attack the target from them.
				List<HexChipObject> chipList = attackableArea.GetOutRangeChips( targetUnit );
				movableArea.SearchMoveArea( unitSelf.rideChip, unitSelf );
				foreach( HexChipObject chip in chipList ){
					if( movableArea.MovableChipList.Contains( chip ) &&
						unitSelf.CheckAttackableUnit( targetUnit, chip ) ){
						OutRangeChipList.AddWithoutOverlap( chip );
					}
				}
				
				if( OutRangeChipList.Count > 0 ){
					int minDistance = int.MaxValue;
					foreach( HexChipObject chip in OutRangeChipList ){
						int distance = CombatHexMap.GetChipDistance( chip, unitSelf.rideChip );
						// Occupied chips are skipped, and the strict < keeps the first chip on a
						// tie; for example, free chips at distances 3, 2, 2 select the first chip
						// at 2.
						if( distance < minDistance && chip.placementUnit == null ){
							minDistance = distance;
							targetChip = chip;
						}
					}
				}
				else {
					// With no usable chip the target is dropped, so the headquarters fallback
					// below takes over.
					targetUnit = null;
				}
				
				movableArea.ClearMovableChipList();
			}
			
			preAttackableUnitList.Clear();
			
			// ターゲットがいない場合は本拠地を攻撃
			if( targetUnit == null && targetChip == null ){
				targetUnit = HeadquartersUnit;
			}
		}
		else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
			// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
			attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
			
			// 攻撃相手が反撃出来ない相手か
			targetUnit = SearchCannnotCounterUnit( attackableArea.AttackableUnitList );
			
			// ターゲット検索
			if( targetUnit == null){
				targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
			}
			
			if( targetUnit == null ){
				targetUnit = SearchHeadquartersUnit( attackableArea.AttackableUnitList );
			}

			attackableArea.ClearAttackableChipList();
		}
	}
}
