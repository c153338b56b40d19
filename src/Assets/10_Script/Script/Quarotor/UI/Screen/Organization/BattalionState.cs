/// <summary>
/// 大隊の状態（BattalionUnit.state の値、UODef.BattalionState と同じ並び）
/// </summary>
public enum BattalionState {
	STATE_SUPPORT = (int)UODef.BattalionState.OnMission,		// 出撃・支援中（隊員を変えられない）
}
