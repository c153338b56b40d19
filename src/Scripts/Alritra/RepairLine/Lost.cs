/// <summary>
/// 復活できるユニット(ロストしたユニット)
/// </summary>
public class Lost {
	public int uid { get; set; }			// ユニットコード
	public int cid { get; set; }			// キャラID
	public string nickname { get; set; }	// 名前
	public string img { get; set; }			// 画像リソース名
	public string voice { get; set; }		// ボイスリソース名
	public int mrg { get; set; }			// 誓約
	public int kind { get; set; }			// キャラクター種別(1はじまり)
	public int lv { get; set; }				// レベル
	public int hp { get; set; }				// HP
	public int hp_max { get; set; }			// 最大HP
	public int state { get; set; }			// ユニット状態
	public int striker { get; set; }		// ストライカーフラグ
	public int need_tim { get; set; }		// 復活時間(秒)
	public int need_fel { get; set; }		// 復活に必要な燃料
	public int need_amn { get; set; }		// 復活に必要な弾薬
	public int need_stl { get; set; }		// 復活に必要な鋼材

	public Lost() {}
}
