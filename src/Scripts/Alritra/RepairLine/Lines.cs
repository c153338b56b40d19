/// <summary>
/// 修理ライン1本の情報
/// </summary>
public class Lines {
	public int idx { get; set; }			// ライン番号 1~4
	public int state { get; set; }			// 0:未解放 1:空き 2:修理中 3:復活中
	public int time { get; set; }			// 完了までの残り時間(秒)
	public float rate { get; set; }			// 1秒あたりのHP回復量
	public RepairMem repair_mem { get; set; }	// 入渠しているユニット

	public Lines() {}
}
