/*
 * Ambush behaviour. The target is not searched each turn but handed in from outside through
 * `SetTarget` or `CheckMyRange`. `ActionDecision` still releases captured allies first. It waits
 * while there is no target that can act. Before moving it attacks an adjacent target or moves;
 * after moving it attacks only if the target is in range.
 */
using UnityEngine;

/// <summary>
/// AIの行動パターン「待ち伏せ」
/// 
///  ・自分を攻撃した相手か、自分の射程に入ってきた相手が現れるまで動かない
///  ・相手が現れたらその相手を狙う
/// </summary>
public class AIAmbush : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AIAmbush()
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
		
		// 反応した相手が居ない、または行動不能なら待ち伏せを続ける
		if( targetUnit != null && !targetUnit.IsEnableAction() ){
			// A target that can no longer act is dropped, so the unit goes back to waiting.
			targetUnit = null;
		}
		if( targetUnit == null ){
			return NextAction.Wait;
		}
		
		// まだ移動していない状態の場合
		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			if( combatManager.HexMap.IsAdjoin( unitSelf.rideChip, targetUnit.rideChip ) ){
				return NextAction.Attack;
			}
			return NextAction.Move;
		}
		
		// 移動済みの状態の場合、ターゲットを攻撃できなければ待機
		attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
		bool isAttackable = attackableArea.AttackableUnitList.Contains( targetUnit );
		attackableArea.ClearAttackableChipList();
		
		return isAttackable ? NextAction.Attack : NextAction.Wait;
	}
	
	
	/// <summary>
	/// 伏兵のターゲットを受け取る
	/// ターゲットを持っていない場合のみセットします
	/// </summary>
	public void SetTarget( CombatUnitObj unit )
	{
		// An existing target that can still act is kept; the first live target wins.
		if( targetUnit == null || !targetUnit.IsEnableAction() ){
			targetUnit = unit;
		}
	}
	
	
	/// <summary>
	/// 自分の射程に入っているかチェック
	/// </summary>
	public void CheckMyRange( CombatUnitObj unit )
	{
		// Checks from the unit's current chip, not from positions it could move to.
		attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
		
		// 引数のユニットが射程内に居るならターゲットにする
		if( attackableArea.AttackableUnitList.Contains( unit ) ){
			SetTarget( unit );
		}
		
		attackableArea.ClearAttackableChipList();
	}
}
