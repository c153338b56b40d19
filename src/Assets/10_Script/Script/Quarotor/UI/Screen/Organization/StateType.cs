/// <summary>
/// ユニットの状態（BattalionMember.state の値、UnitDef.UnitState と同じ並び）
/// </summary>
public enum StateType {
	NOMAL = (int)UnitDef.UnitState.None,		// 通常
}
