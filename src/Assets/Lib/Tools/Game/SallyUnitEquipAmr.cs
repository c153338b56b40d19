/// <summary>
/// Property bag with no behaviour; each member is an auto-property, so the values mean only what
/// callers put in them.
/// </summary>
public class SallyUnitEquipAmr
{
	public int aid { get; set;}							// 装備ＩＤ
	public string name { get; set; }							// 名称
	public string img { get; set; }							// 画像ＩＤ
	public int cost_fuel { get; set; }					// 燃料消費量の増加
	public int add_def { get; set; }						// 防御の修正
	public int add_avo { get; set; }						// 回避の修正
	public int eff_kind { get; set; }						// 特殊効果の種類（MstUseskill.uskid）
	public int eff_val1 { get; set; }						// 特殊効果データ１（MstUseskill.uskval1）
	public int eff_val2 { get; set; }						// 特殊効果データ２（MstUseskill.uskval2）
	public int eff_val3 { get; set; }						// 特殊効果データ３（MstUseskill.uskval3）
	/// <summary>
	/// Holds 0 or 1 per its comment, but no range is checked; the same goes for rpa_stl.
	/// </summary>
	public int vanish { get; set; }						// 特殊効果（0:消えない,1:消える）
	public int rpa_stl { get; set; }						// 再出撃補給時のステータス（0:消す,1:保つ）
	public int uid { get; set; }							// ユニークＩＤ（DB: user_attack.uauid）
	public int idx { get; set; }							// 編成インデックス（0～）
}
