/*
 * Plain data classes for the character dictionary with no logic. ReqDetail carries a chid,
 * ResCDList holds four counts plus a list of Chara, and ResCDDetail wraps one Detail whose skill
 * list holds CharaSkill entries. Member names keep their lowercase underscore forms.
 */
using UnityEngine;
using System.Collections.Generic;

// 図鑑詳細
public class ReqDetail
{
	/// <summary>
	/// A public field, unlike the auto-properties in the other classes.
	/// </summary>
	public int chid;
}

// 図鑑一覧
public class ResCDList {
	public int bg_num{ get; set; }
	public int wg_num{ get; set; }
	public int mg_num{ get; set; }
	public int ew_num{ get; set; }
	/// <summary>
	/// Null until assigned, as for any reference-type auto-property.
	/// </summary>
	public List<Chara> charas{ get; set; }
}

// 図鑑詳細
public class ResCDDetail
{
	public Detail detail { get; set; }
}

#region リスト用サブクラス
public class Chara
{
	public int id{ get; set; }
	public int chid{ get; set; }
	public int evil{ get; set; }
	public int rank_comp{ get; set; }
	public int state{ get; set; }
	public string nickname{ get; set; }
	public string img{ get; set; }
	public string evil_img{ get; set; }
	public int kind{ get; set; }
	public int mg_flg{ get; set; }
	public int unit_class{ get; set; }
	public int unit_prop{ get; set; }
	public int growth{ get; set; }
	public int star{ get; set; }
}
#endregion


#region 詳細用サブクラス
public class Detail
{
	public int id{ get; set; }
	public int kind{ get; set; }
	public string note{ get; set; }
	public string cv{ get; set; }
	public int state{ get; set; }
	public int evil{ get; set; }
	public int rank_comp{ get; set; }
	public string name{ get; set; }
	public string nickname{ get; set; }
	public string img{ get; set; }
	public string voice{ get; set; }
	public string evil_img{ get; set; }
	public int unit_class{ get; set; }
	public int unit_prop{ get; set; }
	public int growth{ get; set; }
	public int hp{ get; set; }
	public int atk_sol{ get; set; }
	public int atk_tnk{ get; set; }
	public int atk_fly{ get; set; }
	public int def{ get; set; }
	public int avoid{ get; set; }
	public int hit{ get; set; }
	public int luk{ get; set; }
	public int move{ get; set; }
	public int quick{ get; set; }
	public int search{ get; set; }
	public int cost_fuel{ get; set; }
	public int cost_ammun{ get; set; }
	/// <summary>
	/// Also null until assigned; each entry gives a skill's title, level and info text.
	/// </summary>
	public List<CharaSkill> skill{ get; set; }
}

public class CharaSkill
{
    public string title { get; set; }
    public int lv { get; set; }
    public string info { get; set; }
}
#endregion
