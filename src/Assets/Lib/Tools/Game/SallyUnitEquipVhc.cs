public class SallyUnitEquipVhc
{
	public int vid { get; set; }							// 機体ＩＤ
	public string name { get; set; }							// 名称
	public string img { get; set; }							// 画像ＩＤ
	public int kind { get; set; }							// 種別（MstCategory.caid）
	public int cls { get; set; }							// 水陸両用の区別（1:陸,2:水,3:両方）
	public int cost_fuel { get; set; }					// 燃料消費量の増加
	public int move { get; set; }						// 移動力（空きマスの移動力）
	public int add_def { get; set; }						// 防御の修正
	public int add_avo { get; set; }						// 回避の修正
	public int add_exh_amn { get; set; }					// 弾薬消費量の修正
	public int add_slot { get; set; }					// 捜索スロット数
	public int se { get; set; }							// SE（0：ブリーフィング音声0の後に SE を挿入）
	public int uid { get; set; }							// ユニークＩＤ（DB: user_attack.uauid）
	public int idx { get; set; }							// 編成インデックス（0～）
}
