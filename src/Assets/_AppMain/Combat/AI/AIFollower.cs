/*
 * Makes a unit act in step with the ally that acted just before it: SetPrevUnitAction stores that
 * ally and its target, and ActionDecision reads them on later decisions. Releasing units comes
 * first; with no stored ally the unit waits, and while the stored target can still act it is
 * chased or attacked directly. Otherwise SearchTargetUnit copies the ally's AI type with the same
 * AIBase search helpers the other behaviours use, and for a Sniper ally may also set targetChip as
 * the square to move to. Each search empties the shared candidate lists it used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// AIの行動パターン「フォロワー」
/// 
///  ・味方の直前に行動した敵ユニットに従う
/// </summary>
public class AIFollower : AIBase
{
	/// <summary>
	/// The ally that acted last; ActionDecision waits while this is null, and SearchTargetUnit
	/// dereferences it, so it must be set first.
	/// </summary>
	private CombatUnitObj prevFriendUnit;
	/// <summary>
	/// The unit that ally targeted; it is followed only while its IsEnableAction() returns true.
	/// </summary>
	private CombatUnitObj prevTargetUnit;
	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AIFollower()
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
	/// 直前に行動した味方と敵にオブジェクト設定
	/// </summary>
	public void SetPrevUnitAction( CombatUnitObj friendUnit, CombatUnitObj targetUnit )
	{
		// Both values stay until the next call, so every later ActionDecision of this unit reads
		// them.
		prevFriendUnit = friendUnit;
		prevTargetUnit = targetUnit;
	}
	
	
	/// <summary>
	/// 行動決定判定
	/// 
	/// ベース処理に対し、直前の味方ユニットのターゲットを優先的に狙うようにする
	/// </summary>
	public override NextAction ActionDecision()
	{
		NextAction nextAction = NextAction.Wait;
		// Refreshes ReleasableUnitList so the count checked next reflects the current board.
		unitSelf.CheckReleasableUnits();
		
		// 放出可能な味方ユニットがいるなら、放出行動
		if( unitSelf.ReleasableUnitList.Count > 0 ){
			return NextAction.Release;
		}
		
		// Without a stored ally there is nothing to follow, and SearchTargetUnit below could not
		// read its AI type.
		if( prevFriendUnit == null ){
			return NextAction.Wait;
		}
		
		// 味方ユニットが攻撃した敵が居て生存している場合
		if( prevTargetUnit != null && prevTargetUnit.IsEnableAction() ){
			targetUnit = prevTargetUnit;
			
			// まだ移動していない状態の場合
			if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
				// Before moving, an adjacent target is attacked at once; otherwise the unit moves
				// toward it first.
				if( combatManager.HexMap.IsAdjoin( unitSelf.rideChip, TargetUnit.rideChip ) ){
					nextAction = NextAction.Attack;
				}
				else {
					nextAction = NextAction.Move;
				}
			}
			// 移動済みの状態の場合
			else {
				// 味方ユニットが攻撃した相手を攻撃できない場合は待機
				attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
				// After moving, the shared target is attacked only if it is in the range searched
				// from the current chip; the range is cleared either way.
				if( attackableArea.AttackableUnitList.Contains( prevTargetUnit) ){
					nextAction = NextAction.Attack;
				}
				else {
					nextAction = NextAction.Wait;
				}
				
				attackableArea.ClearAttackableChipList();
			}
			
			return nextAction;
		}
		
		// 移動前後で移動先にいる敵で攻撃可能な相手を取得
		SearchTargetUnit();
		// A null target here also covers actionState values other than None and Moved for every AI
		// type except Ambush and RaidBoss, since those branches never set it.
		if( TargetUnit == null ){
			nextAction = NextAction.Wait;
			return nextAction;
		}
		
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			if( combatManager.HexMap.IsAdjoin( unitSelf.rideChip, TargetUnit.rideChip ) ){
				nextAction = NextAction.Attack;
			}
			else {
				nextAction = NextAction.Move;
			}
		}
		else {
			// Once moved, the target comes from a range search, so it is attacked without another
			// adjacency check.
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
		// Only the Sniper pre-move path sets targetChip, so every other path leaves it null.
		targetChip = null;

		// A Sniper ally is handled apart from the switch: first whatever SearchCannnotCounterUnit
		// finds, then the highest-HP candidate together with a chip to attack it from.
		if( prevFriendUnit.Data.unitAI == UnitDef.UnitAI.Sniper ){
			if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
				// 移動前の攻撃可能範囲を算出
				PreSearchAttackableUnit();
				
				// 攻撃相手が反撃出来ない相手か
				targetUnit = SearchCannnotCounterUnit( preAttackableUnitList );
				// The Count check keeps the chip search from running with no candidate.
				if( targetUnit == null && preAttackableUnitList.Count > 0 ){
					targetUnit = SearchHighestHpUnit( preAttackableUnitList );
					
					// 移動可能位置から攻撃できる位置を算出
					List<HexChipObject>	OutRangeChipList = new List<HexChipObject>();
					// Chips for the target are kept only if the unit can move there this turn and
					// targetUnit.CheckAttackableUnit(unitSelf, chip) is true.
					List<HexChipObject> chipList = attackableArea.GetOutRangeChips( targetUnit );
					movableArea.SearchMoveArea( unitSelf.rideChip, unitSelf );
					foreach( HexChipObject chip in chipList ){
						if( movableArea.MovableChipList.Contains( chip ) &&
							targetUnit.CheckAttackableUnit( unitSelf, chip ) ){
							OutRangeChipList.AddWithoutOverlap( chip );
						}
					}
					
					if( OutRangeChipList.Count > 0 ){
						// Starting at int.MaxValue means the first chip is always taken; with
						// strict <, the earliest chip at the shortest distance wins, so distances
						// 3, 2, 2 pick the second chip.
						int minDistance = int.MaxValue;
						foreach( HexChipObject chip in OutRangeChipList ){
							int distance = CombatHexMap.GetChipDistance( chip, unitSelf.rideChip );
							if( distance < minDistance ){
								minDistance = distance;
								targetChip = chip;
							}
						}
					}
					else {
						// With no usable chip the target is dropped, so the headquarters fallback
						// below can apply.
						targetUnit = null;
					}
					
					// movableArea is shared state, so its list is emptied after use.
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
				if( targetUnit == null ){
					targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
				}
				
				if( targetUnit == null ){
					targetUnit = SearchHeadquartersUnit( attackableArea.AttackableUnitList );
				}

				attackableArea.ClearAttackableChipList();
			}
			
			// Returning here keeps the AI-type switch below from overriding the Sniper result.
			return;
		}
		
		// 護衛対象のユニットが選択する行動パターンによってターゲットを決める
		switch( prevFriendUnit.Data.unitAI )
		{
			// Capture falls back, before moving, through the highest-HP candidate to LeaderUnit;
			// after moving, to a leader in range and then the highest-HP unit in range, with no
			// headquarters fallback.
			case UnitDef.UnitAI.Capture:		// キャプチャー
				if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
					// 移動前の攻撃可能範囲を算出
					PreSearchAttackableUnit();

					targetUnit = SearchCapturebleUnit( preAttackableUnitList );
					if( targetUnit == null ){
						targetUnit = SearchHighestHpUnit( preAttackableUnitList );
					}

					preAttackableUnitList.Clear();
					
					// ターゲットがいない場合は隊長を攻撃
					if( targetUnit == null ){
						targetUnit = LeaderUnit;
					}
				}
				else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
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
	
					attackableArea.ClearAttackableChipList();
				}
				break;
				
			// Before moving the headquarters is targeted outright; after moving it is chosen only
			// if a Headquarters-type unit is in range, otherwise the highest-HP unit in range.
			case UnitDef.UnitAI.ForHeadquarters:	// 本拠地護衛
			
				if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
					targetUnit = HeadquartersUnit;
				}
				else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
					// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
					attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
					
					foreach( CombatUnitObj eachUnit in attackableArea.AttackableUnitList ){
						if( eachUnit.Data.unitType == UnitDef.UnitType.Headquarters ){
							targetUnit = HeadquartersUnit;
							break;
						}
					}
					
					// ターゲットがいない場合は最高ダメージ値を攻撃
					if( targetUnit == null ){
						targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
					}

					attackableArea.ClearAttackableChipList();
				}
				break;
				
			// Before moving LeaderUnit is set regardless of range; after moving only a leader in
			// range counts, else the target stays null and the unit waits.
			case UnitDef.UnitAI.ForCaptain:	// 隊長護衛
				if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
					targetUnit = LeaderUnit;
				}
				else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
					// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
					attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
					targetUnit = SearchLeaderUnit( attackableArea.AttackableUnitList );
					attackableArea.ClearAttackableChipList();
				}
			
				break;
				
			// Ambush and RaidBoss ignore actionState and take the first unit of the range list, so
			// the choice depends on that list's order.
			case UnitDef.UnitAI.Ambush:	// 待ち伏せ
				// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
				attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
				if( attackableArea.AttackableUnitList.Count > 0 ){
					targetUnit = attackableArea.AttackableUnitList[ 0 ];
				}
				attackableArea.ClearAttackableChipList();
				break;
				
			case UnitDef.UnitAI.RaidBoss:	// レイドボス
				// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
				attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
				if( attackableArea.AttackableUnitList.Count > 0 ){
					targetUnit = attackableArea.AttackableUnitList[ 0 ];
				}
				attackableArea.ClearAttackableChipList();
				break;
				
			// The remaining AI types map to the same helpers their own classes use; any type not
			// listed leaves the target null, which ends in the headquarters fallback.
			default:
				if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
					// 移動前の攻撃可能範囲を算出
					PreSearchAttackableUnit();
					
					switch( prevFriendUnit.Data.unitAI ){
						case UnitDef.UnitAI.DamageDealer:	// ダメージディーラー
						case UnitDef.UnitAI.Follower:		// フォロワー
							targetUnit = SearchHighestHpUnit( preAttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Finisher:	// フィニッシャー
							targetUnit = SearchLowestHpUnit( preAttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Gambler:	// ギャンブラー
							targetUnit = SearchLowestDefUnit( preAttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Steady:	// ステディ
							targetUnit = SearchLowestEvasionUnit( preAttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Elite:	// エリート
							targetUnit = SearchMaxMeanDamageUnit( preAttackableUnitList );
							break;
							
						case UnitDef.UnitAI.InfantryPriority:	// 歩兵優先
							// 歩兵兵士ユニット優先
							foreach( CombatUnitObj unit in preAttackableUnitList ){
								if( unit.GetParentUnitClass() == UnitDef.UnitClass.Infantry ){
									targetUnit = unit;
								}
							}
							
							// 見つからなかったら最高ダメージ値を攻撃
							if( targetUnit == null ){
								targetUnit = SearchHighestHpUnit( preAttackableUnitList );
							}
							
							break;
							
						case UnitDef.UnitAI.WeaponGirlPriority:	// ウェポンガール優先
							// ウェポンガール兵士ユニット優先
							foreach( CombatUnitObj unit in preAttackableUnitList ){
								if( unit.GetParentUnitClass() != UnitDef.UnitClass.Infantry ){
									targetUnit = unit;
								}
							}
							
							// 見つからなかったら最高ダメージ値を攻撃
							if( targetUnit == null ){
								targetUnit = SearchHighestHpUnit( preAttackableUnitList );
							}
							
							break;
					}
							
					// Cleared after the nested switch so the shared candidate list is empty on the
					// next search.
					preAttackableUnitList.Clear();
					
					// ターゲットがいない場合は本拠地を攻撃
					if( targetUnit == null ){
						// Before moving, HeadquartersUnit is set without a range check, so the
						// unit heads toward it.
						targetUnit = HeadquartersUnit;
					}
				}
				else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
					// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
					attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
					
					switch( prevFriendUnit.Data.unitAI ){
						case UnitDef.UnitAI.DamageDealer:	// ダメージディーラー
						case UnitDef.UnitAI.Follower:		// フォロワー
							targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Finisher:	// フィニッシャー
							targetUnit = SearchLowestHpUnit( attackableArea.AttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Gambler:	// ギャンブラー
							targetUnit = SearchLowestDefUnit( attackableArea.AttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Steady:	// ステディ
							targetUnit = SearchLowestEvasionUnit( attackableArea.AttackableUnitList );
							break;
							
						case UnitDef.UnitAI.Elite:	// エリート
							targetUnit = SearchMaxMeanDamageUnit( attackableArea.AttackableUnitList );
							break;
							
						case UnitDef.UnitAI.InfantryPriority:	// 歩兵優先
							// 歩兵兵士ユニット優先
							foreach( CombatUnitObj unit in attackableArea.AttackableUnitList ){
								if( unit.GetParentUnitClass() == UnitDef.UnitClass.Infantry ){
									targetUnit = unit;
								}
							}
							
							// 見つからなかったら最高ダメージ値を攻撃
							if( targetUnit == null ){
								targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
							}
							
							break;
							
						case UnitDef.UnitAI.WeaponGirlPriority:	// ウェポンガール優先
							// ウェポンガール兵士ユニット優先
							foreach( CombatUnitObj unit in attackableArea.AttackableUnitList ){
								if( unit.GetParentUnitClass() != UnitDef.UnitClass.Infantry ){
									targetUnit = unit;
								}
							}
							
							// 見つからなかったら最高ダメージ値を攻撃
							if( targetUnit == null ){
								targetUnit = SearchHighestHpUnit( attackableArea.AttackableUnitList );
							}
							
							break;
					}
	
					// ターゲットがいない場合は本拠地を攻撃
					if( targetUnit == null ){
						// After moving, the headquarters is used only if it is in range; otherwise
						// targetUnit stays null and ActionDecision returns Wait.
						targetUnit = SearchHeadquartersUnit( attackableArea.AttackableUnitList );
					}

					attackableArea.ClearAttackableChipList();
				}
				break;
		}
	}
}
