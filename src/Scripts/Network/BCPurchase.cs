/// <summary>
/// 行動コスト(戦競コスト・共闘コスト)を回復する商品
/// </summary>
public class BCPurchase
{
	public int gno { get; set; }		// 商品番号
	public string sku { get; set; }		// 商品コード
	public string name { get; set; }	// 商品名
	public int num { get; set; }		// 個数
	public int price { get; set; }		// 価格
}
