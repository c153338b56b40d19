/// <summary>
/// Property bag with no behaviour for one item entry; nothing checks or links the values.
/// </summary>
public class SallyUnitEquipItm
{
	public int iid { get; set; }							// アイテムＩＤ
	public string name { get; set; }							// 名称
	public string img { get; set; }							// 画像ＩＤ
	/// <summary>
	/// Named kind here, where SallyUnitEquipAmr uses eff_kind for the same column.
	/// </summary>
	public int kind { get; set; }							// 特殊効果の種類（MstUseskill.uskid）
	public int eff_val1 { get; set; }						// 特殊効果データ１（MstUseskill.uskval1）
	public int eff_val2 { get; set; }						// 特殊効果データ２（MstUseskill.uskval2）
	public int eff_val3 { get; set; }						// 特殊効果データ３（MstUseskill.uskval3）
	public int uid { get; set; }							// ユニークＩＤ（DB: user_attack.uauid）
	public int idx { get; set; }							// 編成インデックス（0～）
}
