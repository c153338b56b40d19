using System.Collections.Generic;

/// <summary>
/// 修理画面の情報取得(RepairInfo)で受け取るデータ
/// ゲーム共通の値はこのクラスに入り、RepairLineView.ReadWriteJSON()で取得する
/// </summary>
public class RLJSON {
	public RepairInfo repair_info { get; set; }	// 修理ライン・修理対象ユニット・所持資源
	public int tuto { get; set; }				// チュートリアルフラグ 1:チュートリアル中
	public WGAddLineItem purchase { get; set; }	// 追加ラインの課金商品
	public int c_num { get; set; }				// ユニット所持数
	public int c_max { get; set; }				// ユニット所持上限
	public ReviveData rev { get; set; }			// 復活情報

	public RLJSON() {}

	/// <summary>
	/// 修理画面の情報
	/// </summary>
	public class RepairInfo {
		public List<Lines> lines { get; set; }		// 修理ライン(1~4)
		public List<Injured> injured { get; set; }	// 修理できるユニット
		public List<Lost> lost { get; set; }		// 復活できるユニット
		public HoldMaterials mat { get; set; }		// 所持資源
		public Items items { get; set; }			// 所持アイテム(高速修復材・復活材)

		public RepairInfo() {}
	}
}
