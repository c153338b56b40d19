using UnityEngine;

/// <summary>
/// AIの行動パターン「隊長護衛」
/// 
///  ・隊長を狙う
/// </summary>
public class AIForCaptain : AIBase
{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AIForCaptain()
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

		if( unitSelf.Data.actionState == CombatDef.ActionState.None ){
			// 行動可能＝移動前
			targetUnit = LeaderUnit;
		}
		else if( unitSelf.Data.actionState == CombatDef.ActionState.Moved ){
			// 行動済み＝移動完了
			// 移動位置を移動した扱いにして移動後の攻撃可能範囲を算出
			attackableArea.AttackableHexSearch( unitSelf.rideChip, unitSelf );
			targetUnit = SearchLeaderUnit( attackableArea.AttackableUnitList );
			attackableArea.ClearAttackableChipList();
		}
	}
}
