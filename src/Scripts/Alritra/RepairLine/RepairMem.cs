/// <summary>
/// 修理ラインに入渠しているユニット
/// </summary>
public class RepairMem {
	public int uid { get; set; }			// ユニットコード
	public int cid { get; set; }			// キャラID
	public string nickname { get; set; }	// 名前
	public int hp { get; set; }				// 入渠時のHP
	public int hp_max { get; set; }			// 最大HP

	public RepairMem() {}
}
