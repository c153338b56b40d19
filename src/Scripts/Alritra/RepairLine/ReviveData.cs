/// <summary>
/// 復活(大破艦の修理)の情報
/// </summary>
public class ReviveData {
	public int need { get; set; }	// 復活に必要な高速修復材の数
	public int max { get; set; }	// 復活できる人数の上限
	public int cnt { get; set; }	// 復活した人数

	public ReviveData() {}
}
