using System.Collections.Generic;

/// <summary>
/// 戦競のプレイヤー情報(クラス・成績・チャレンジメダル)
/// </summary>
public class PVPInfo
{
	public int idx { get; set; }				// クラス(PVPDef.PVPClass)
	public string name { get; set; }			// クラス名
	public int point { get; set; }				// 戦競ポイント
	public int ranking { get; set; }			// クラス内順位
	public int rankup { get; set; }				// 昇格に必要なポイント
	public int medal { get; set; }				// チャレンジメダル所持数
	public int win { get; set; }				// 勝利数
	public int total { get; set; }				// 対戦総数
	public int is_open { get; set; }			// 戦競できるか(PVPDef.PVPIsOpen)
	public int start_noticed { get; set; }		// 今期の開始(クラスリセット)を通知済みか
	public int get_coin { get; set; }			// クラスリセットで得たチャレンジメダル
	public List<GetItem> get_item { get; set; }	// クラスリセットで得たアイテム

	/// <summary>
	/// クラスリセットで得たアイテム
	/// </summary>
	public class GetItem
	{
		public int iid { get; set; }			// アイテムID
		public string name { get; set; }		// 名称
		public int num { get; set; }			// 個数
	}
}
