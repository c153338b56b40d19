using System.Collections.Generic;

/// <summary>
/// 指令1件の情報 (指令情報取得(OederBaseInfo)で受け取る)
/// </summary>
public class OrderInfo
{
	public int id { get; set; }				// 指令ID
	public string name { get; set; }		// 指令名
	public string detail { get; set; }		// 指令詳細
	public int type { get; set; }			// 指令の種類 (OLDefine.OLOrderType)
	public int action { get; set; }			// 指令のアクション (OLDefine.UserAction)
	public int rate { get; set; }			// 達成率 100で達成
	public int cmp { get; set; }			// 0:未達成 1:達成 2:報酬受け取り済み (OLDefine.orderCmp)
	public int amm { get; set; }			// 報酬の弾薬
	public int fuel { get; set; }			// 報酬の燃料
	public int steel { get; set; }			// 報酬の鋼材
	public List<Prog> prog { get; set; }	// 達成条件ごとの進み具合 (最大OLDefine.ProgDisplayMaxNum)
	public List<Reward> items { get; set; }	// 報酬品 (最大OLDefine.RewardDisplayMaxNum)

	/// <summary>
	/// 達成条件の進み具合
	/// </summary>
	public class Prog
	{
		public string title { get; set; }	// 条件
		public int cnt { get; set; }		// 今の回数
		public int fcnt { get; set; }		// 達成の回数
	}

	/// <summary>
	/// 報酬品
	/// </summary>
	public class Reward
	{
		public int kind { get; set; }		// アイテムの種別
		public int id { get; set; }			// 詳細ID
		public int num { get; set; }		// 個数
		public string name { get; set; }	// 名前
	}
}
