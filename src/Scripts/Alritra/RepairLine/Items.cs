/// <summary>
/// 所持アイテム数(補給線で使うもの)
/// </summary>
public class Items {
	public int rapidrepair { get; set; }	// 高速修復材
	public int revive { get; set; }		// 復活材

	public Items() {}
}
