/*
 * Plain data holders for unit organization payloads, with no logic beyond two key builders and two
 * dummy factories. UnitOrganizationJSONData and its PvP twin wrap a battalion whose member,
 * dis_list and mat_list are lists of BattalionMember. Small result wrappers each carry a single
 * mem, or a list in the equip case. ItemInfo and RingInfo add string keys, and the CreateDummy
 * methods fill a member or weapon with fixed placeholder values.
 */
using System.Collections.Generic;

/// <summary>
/// ユニット編成の中の情報の入れ物
/// </summary>
public class UnitOrganizationJSONData
{
	public BattalionUnit unit { get; set; }
	public int tuto { get; set; }
	/// <summary>
	/// UnitListResourceManager reads ownlist_chara.member to build its banner preload list, while
	/// unit is a separate BattalionUnit of the same type.
	/// </summary>
	public BattalionUnit ownlist_chara { get; set; }
}

/// <summary>
/// Every member list here holds BattalionMember, and dis_param is a single BattalionMember rather
/// than a list.
/// </summary>
public class BattalionUnit
{
	public int act_num { get; set; }
	public int idx { get; set; }
	public string name { get; set; }
	public int state { get; set; }
	public int have_max { get; set; }
	public List<BattalionMember> member { get; set; }
	public List<BattalionMember> dis_list { get; set; }

	#region 追加情報
	public int ext { get; set; }
	#endregion

	#region コスト削減データ
	// O_Player_Unit_OrganizationExecution
	public int cut_sol { get; set; }
	/// <summary>
	/// Together with cut_sol above, these four fields use the same sol/amr/fly/def suffixes as
	/// BattalionMember's atk_ and add_ fields and RemodeledUnit's cut_ fields.
	/// </summary>
	public int cut_amr { get; set; }
	public int cut_fly { get; set; }
	public int cut_def { get; set; }
	#endregion

	//素材リスト
	public List<BattalionMember> mat_list { get; set; }

	public BattalionMember dis_param { get; set; }
	// Parameter ( O_UnitPromotion )
}

/// <summary>
/// PvPBattalionUnit repeats every BattalionUnit field and adds check, next_exp and skill. It does
/// not derive from BattalionUnit, so code written for one type cannot take the other.
/// </summary>
public class PvPUnitOrganizationJSONData
{
	public PvPBattalionUnit unit { get; set; }
	public int tuto { get; set; }
	public PvPBattalionUnit ownlist_chara { get; set; }
}

public class PvPBattalionUnit
{
	/// <summary>
	/// check carries a message string and the ng_num count, declared as a PvPUnitCheck.
	/// </summary>
	public PvPUnitCheck check { get; set; }
	public int act_num { get; set; }
	public int idx { get; set; }
	public string name { get; set; }
	public int state { get; set; }
	public int have_max { get; set; }
	public List<BattalionMember> member { get; set; }
	public List<BattalionMember> dis_list { get; set; }

	#region 追加情報
	public int ext { get; set; }
	#endregion

	#region コスト削減データ
	// O_Player_Unit_OrganizationExecution
	public int cut_sol { get; set; }
	public int cut_amr { get; set; }
	public int cut_fly { get; set; }
	public int cut_def { get; set; }
	#endregion

	//素材リスト
	public List<BattalionMember> mat_list { get; set; }

	#region 覚醒用
	//覚醒のダイアログに必要な追加情報
	public string next_exp { get; set; }

	//覚醒としては何が起こるか
	public SkillLvUpStatus skill { get; set; }
	#endregion

	public BattalionMember dis_param { get; set; }
}

/// <summary>
/// This type wraps a PvPUnitCheck on its own, with no unit data.
/// </summary>
public class PvPUnitCheckUpdate
{
	/// <summary>
	/// Unlike most types in this file, these are public fields rather than auto-properties, so
	/// reflection that scans only properties will not see them.
	/// </summary>
	public PvPUnitCheck check;
}

public class PvPUnitCheck
{
	public string msg;
	public int ng_num;
}

/// <summary>
/// next_exp is a string while add_exp, lv and now_exp are ints; Skill_Do_Remodeled and
/// PvPBattalionUnit.next_exp use the same string typing.
/// </summary>
public class SkillLvUpStatus
{
	public int add_exp;
	public int lv;
	public string next_exp;
	public int now_exp;
}

/// <summary>
/// Skill_Prm holds experience as exp_cur and exp_nxt ints, unlike the string next_exp in the
/// level-up types. BattalionMember.skill is an array of these.
/// </summary>
public class Skill_Prm{
	public string  title { get; set; }
	public string  info { get; set; }
	public int     kind { get; set; }
	public int     val1 { get; set; }
	public int     val2 { get; set; }
	public int     val3 { get; set; }
	public int     id { get; set; }
	public string  name { get; set; }
	public int     lv { get; set; }
	public int     exp_cur { get; set; }
	public int     exp_nxt { get; set; }
}

/// <summary>
/// Skill_Do_Remodeled has the same four members as SkillLvUpStatus but declares them as properties.
/// BattalionMember.skill_res holds one of these, and CreateDummy sets it to null.
/// </summary>
public class Skill_Do_Remodeled{
    public int      add_exp { get; set; }
    public int      now_exp { get; set; }
    public string   next_exp { get; set; }
    public int      lv { get; set; }
}

/// <summary>
/// This is the only PvP wrapper whose mem is a list instead of a single member.
/// </summary>
public class PvPEquippedUnit
{ 
    public List<BattalionMember>    mem { get; set; }
}

/// <summary>
/// PvPRemodeledUnit combines the updated member, the four cut values and a SkillLvUpStatus in one
/// result.
/// </summary>
public class PvPRemodeledUnit
{
    public BattalionMember          mem { get; set; }
    // コスト削減箇所
    public int                  cut_sol { get; set; }
    public int                  cut_amr { get; set; }
    public int                  cut_fly { get; set; }
    public int                  cut_def { get; set; }

    public SkillLvUpStatus          skill { get; set; }
}

/// <summary>
/// PvPPromotedUnit, PvPLvUpUnit and PvPPurgationUnit have the same shape, differing only in type
/// name.
/// </summary>
public class PvPPromotedUnit
{
    public BattalionMember mem { get; set; }
}

public class PvPLvUpUnit
{
    public BattalionMember mem { get; set; }
}

public class PvPPurgationUnit
{
    public BattalionMember mem { get; set; }
}

/// <summary>
/// These non-PvP wrappers mirror the PvP ones above, except that RemodeledUnit has no skill member.
/// </summary>
public class EquippedUnit
{
	public List<BattalionMember>	mem{ get; set; }
}

public class RemodeledUnit
{
	public BattalionMember mem { get; set; }
	// コスト削減箇所
	public int cut_sol { get; set; }
	public int cut_amr { get; set; }
	public int cut_fly { get; set; }
	public int cut_def { get; set; }
}

public class PromotedUnit
{
	public BattalionMember mem { get; set; }
}

public class LvUpUnit
{
	public BattalionMember mem { get; set; }
}

public class PurgationUnit
{
	public BattalionMember mem { get; set; }
}

/// <summary>
/// 恋愛プロパティパラメータ
/// </summary>
public class LoveParam
{
	/// <summary>
	/// BattalionMember.afct holds this type; CreateDummy sets max to 1000 and now to 333.
	/// </summary>
	public string eff;
	public int    max;
	public int    now;
}

//所有アイテム情報
public class ResUOItemList{
	/// <summary>
	/// This is named afct like BattalionMember.afct, but here it holds a list of ItemInfo instead
	/// of a LoveParam.
	/// </summary>
	public List<ItemInfo> afct{ get; set; }
}

//アイテム情報
public class ItemInfo{
	public int		type{ get; set; }
	public string	name{ get; set; }
	public int		num{ get; set; }
	public int		iid{ get; set; }	
	public string	info{ get; set; }	
	public int		val{ get; set; }	
	public int		flg{ get; set; }	

	/// <summary>
	/// GetKey joins type and iid with an underscore, for example type 3 and iid 15 give "3_15". Two
	/// entries sharing both values get the same key.
	/// </summary>
	public string GetKey()
	{
		return string.Format( "{0}_{1}", type, iid );
	}
}

public class ResUORingList{
	public CheckInfo		 check  { get; set; }
	/// <summary>
	/// mrg_item holds RingInfo entries, which also carry every ItemInfo field.
	/// </summary>
	public List<RingInfo>	mrg_item{ get; set; }
}

/// <summary>
/// RingInfo inherits all ItemInfo properties, and GetKey with them.
/// </summary>
public class RingInfo : ItemInfo {
	public int		disp_id{ get; set; }
	public string	disp_name{ get; set; }
	public int		need_num{ get; set; }
	public string   msg { get; set; }

	/// <summary>
	/// GetDispKey uses disp_id in place of iid, so type 3 and disp_id 40 give "3_40". It matches
	/// GetKey only when disp_id equals iid.
	/// </summary>
	public string GetDispKey()
	{
		return string.Format( "{0}_{1}", type, disp_id );
	}
}

public class UpdateMember{
	/// <summary>
	/// UpdateMember wraps a single refreshed member.
	/// </summary>
	public BattalionMember mem{ get; set; }
}

/// <summary>
/// 編成データ
/// </summary>
public class BattalionMember
{
	#region 編成データ
	/// <summary>
	/// uid is the key UnitListResourceManager dedupes members by and looks banners up by. That
	/// class also builds the banner asset name from img and picks its state suffix from hp and
	/// hp_max.
	/// </summary>
	public int 		idx{ get; set; }
	
	// プレイヤーユニットID
	public int 		uid{ get; set; }

	// キャラクターID
	public int 		cid{ get; set; }
	
	// 名称
	public string 	name{ get; set; }

	// 通称
	public string 	nickname{ get; set; }	
	
	// 画像
	public string 	img{ get; set; }
	
	// 音声
	public string 	voice{ get; set; }
	
	// 遊撃ロボ種別
	public int 		kind{ get; set; }	
	
	// ユニットクラス
	public int 		cls{ get; set; }
	
	// プロパティ
	public int 		prop{ get; set; }
	
	// レベル
	public int 		lv{ get; set; }	
	
	// 昇格前レベル
	public int 		lv_rankup{ get; set; }

	// 昇格情報
	public int 		rank{ get; set; }

	// 状態
	public int 		state{ get; set; }

	// 購入済/購入可能/修理可能
	public int 		prt{ get; set; }

	// 複数ロボ
	public int 		unit_no{ get; set; }
	// 0:出撃不可  1:ST、SM出撃可能 2:SM出撃可能
	// この情報はO_Player_Unit_OrganizationExecutionSearchUpDate部分で
	public int 		mem_no{ get; set; }
	
	// 最大体力
	public int 		hp_max{ get; set; }	
	
	// 体力
	public int 		hp{ get; set; }
	
	#region 恋愛プロパティ
	// 恋愛プロパティ eff,max,now が入っているクラス
	public LoveParam afct{ get; set; }
	#endregion
	
	// パイロット修業度
	public int 		mrg{ get; set; }
	
	// 経験値最大
	public int 		exp_max{ get; set; }
	
	// 経験値
	public int 		exp{ get; set; }
	
	#region 攻撃力
	// 歩兵攻撃力	
	public int 		atk_sol{ get; set; }
	
	// 機甲攻撃力	
	public int 		atk_amr{ get; set; }
	
	// 飛行攻撃力	
	public int 		atk_fly{ get; set; }	
	#endregion
	
	// 防御力	
	public int 		def{ get; set; }
	
	// 回避力	
	public int 		avo{ get; set; }
	
	// ラック	
	public int 		luck{ get; set; }
	
	// 命中	
	public int 		hit{ get; set; }
	
	// 移動力	
	public int 		move{ get; set; }
	
	// Active時の行動数減	
	public int 		quick{ get; set; }
	
	// 索敵力	
	public int 		search{ get; set; }
	
	#region コスト
	// 資金コスト
	public int 		cost_fel{ get; set; }
	
	// 弾薬コスト
	public int 		cost_amn{ get; set; }
	#endregion
	
	#region 装備数
	// 装備可能スロット
	public string 	equip_slot{ get; set; }
	#endregion
	
	#region 装備数
	/// <summary>
	/// CreateDummy sets all four equipment lists to empty lists, not null.
	/// </summary>
	public List<BattalionUnit_Equip_Arms>	equip_arms{ get; set; }
	public List<BattalionUnit_Equip_Vehicle>equip_vhc{ get; set; }	
	public List<BattalionUnit_Equip_Armored>equip_arm{ get; set; }
	public List<BattalionUnit_Equip_Item>	equip_itm{ get; set; }
	#endregion
	
	#region 追加値
	// 資金C
	public int 		add_fel{ get; set; }
	
	// 弾薬C
	public int 		add_amn{ get; set; }
	
	// STLV
	public int 		add_stl{ get; set; }
	
	// 追加武器
	public List<Add_Arms> 	add_arms{ get; set; }
	
	// 歩兵攻撃力
	public int 		add_sol{ get; set; }
	
	// 機甲攻撃力
	public int 		add_amr{ get; set; }
	
	// 飛行攻撃力
	public int 		add_fly{ get; set; }
	
	// 防御力
	public int 		add_def{ get; set; }
	#endregion
	
	// 取得経験値
	public int 		add_exp{ get; set; }
	
	#region スキル情報
	// スキル情報
	public Skill_Prm[] 	skill{ get; set; }
	#endregion
	
	//座っている人(1:座っている人  0:いない人  3シャトルに乗せる人)
	public int 			selected{ get; set; }	//selected

	//ストライカー 0 4:使用可能 5:ST欠損 6:装備中
	public int 			striker{ get; set; }

	/// <summary>
	/// This can be null; CreateDummy leaves it unset on purpose.
	/// </summary>
	public Skill_Do_Remodeled	skill_res{ get; set; }

	//格納フラグ
	public int mg_f{ get; set; }
	/// <summary>
	/// arms_list is a separate list of the same weapon type as equip_arms.
	/// </summary>
	public List<BattalionUnit_Equip_Arms> arms_list{ get; set; }

    //パーツ状態 0:パーツ未装着 1:パーツ項目 2:パーツ装着済み
    public int type { get; set; }

	//ダミー引数
	public void CreateDummy()
	{
		// CreateDummy fills fixed placeholder values, with hp equal to hp_max at 99. skill and
		// skill_res are left null, so code iterating skill must check for null. All list members
		// are created empty.
		idx       = 1;
		uid       = 23069;
		cid       = 20025;
		name      = "NAME_DUMMY";
		nickname  = "NICKNAME_DUMMY";
		img       = "bg_20001";
		voice     = "bg_20001";
		kind      = 1;
		cls       = 5;
		prop      = 0;
		lv        = 99;
		lv_rankup = 0;
		rank      = 0;
		state     = 0;
		prt       = 0;	
		unit_no   = 1;
		mem_no    = 0;
		hp_max    = 99;
		hp        = 99;
		afct      = new LoveParam();
		afct.eff  = "DUMMY_EFF";
		afct.max  = 1000;
		afct.now  = 333;
		exp_max   = 0;
		exp       = 0;
		atk_sol   = 0;
		atk_amr   = 0;
		atk_fly   = 0;
		def       = 0;
		avo       = 0;
		luck      = 0;
		hit       = 0;
		move      = 0;
		quick     = 0;
		search    = 0;
		cost_fel  = 0;
		cost_amn  = 0;
		// equip_slot is kept as one comma-separated string with no spaces and is not parsed in
		// this file.
		equip_slot        = "17,18,19,60,0,99";
		equip_arms        = new List<BattalionUnit_Equip_Arms>();
		equip_vhc         = new List<BattalionUnit_Equip_Vehicle>();
		equip_arm         = new List<BattalionUnit_Equip_Armored>();
		equip_itm         = new List<BattalionUnit_Equip_Item>();
		add_fel           = 0;
		add_amn           = 0;
		add_stl           = 0;
		add_arms          = new List<Add_Arms>();
		add_sol           = 0;
		add_amr           = 0;
		add_fly           = 0;
		add_def           = 0;
		add_exp           = 0;
		skill             = null;
		selected          = 0;	
		striker           = 0;
		skill_res		  = null;
		mg_f			  = 0;
		arms_list		  = new List<BattalionUnit_Equip_Arms>();
		type 			  = 0;

	}
	#endregion
}

/// <summary>
/// BattalionUnit_Equip_Arms also declares the vehicle-style fields vid, cls, cost_fuel, move and
/// add_slot, and the armor-style fields aid, eff_kind to eff_val3, vanish and rpa_stl. This makes
/// it the widest equipment record here.
/// </summary>
public class BattalionUnit_Equip_Arms
{
	public int		idx{ get; set; }	
	public int		uid{ get; set; }
	public int		wid{ get; set; }	
	public string	name{ get; set; }	
    public string	nickname{ get; set; }	
	public int		kind{ get; set; }
	public int		range_short{ get; set; }
	public int		range_long{ get; set; }
	public int		hit{ get; set; }
	public int		bullet{ get; set; }	
	public int		reload{ get; set; }
	public int		add_exh_amn{ get; set; }
	/// <summary>
	/// The range_atk fields are strings; CreateDummy fills them as "1, 2, 3, 4, 5", so any split on
	/// commas must allow for the spaces.
	/// </summary>
	public string	range_atk_sol{ get; set; }	
	public string	range_atk_amr{ get; set; }	
	public string	range_atk_fly{ get; set; }	
	public int		eq_flg{ get; set; }	
	public int		eq_uid{ get; set; }
	public string	eq_chr_img{ get; set; }	
	public int		eq_chr_unit{ get; set; }
	public int		add_cost_amn{ get; set; }	
	public int		atk_sol_max{ get; set; }	
	public int		atk_amr_max{ get; set; }	
	public int		atk_fly_max{ get; set; }	
	public int		vid{ get; set; }
	public int		cls{ get; set; }
	public int		cost_fuel{ get; set; }		
	public int		move{ get; set; }	
	public int		add_def{ get; set; }
	public int		add_avo{ get; set; }
	public int		add_slot{ get; set; }
	public int		se{ get; set; }
	public int		aid{ get; set; }
	public int		eff_kind{ get; set; }
	public int		eff_val1{ get; set; }
	public int		eff_val2{ get; set; }	
	public int		eff_val3{ get; set; }
	public int		vanish{ get; set; }
	public int		rpa_stl{ get; set; }
	public int		iid{ get; set; }
	public string	img{ get; set; }	
	public string	info{ get; set; }

	//ダミー用メソッド
	public void CreateDummy()
	{
		// CreateDummy sets most numeric stats to 99, names to "DUMMY_ARMS" and "DUMMY", and info
		// to "TEST".
		idx = 1;
		uid = 0;
		wid = 0;
		name = "DUMMY_ARMS";
        nickname = "DUMMY";
		kind = 1;
		range_short = 1;
		range_long = 5;	
		hit = 99;
		bullet = 99;
		reload = 99;
		add_exh_amn = 1;	
        range_atk_sol = "1, 2, 3, 4, 5";
        range_atk_amr = "1, 2, 3, 4, 5";
        range_atk_fly = "1, 2, 3, 4, 5";
		eq_flg = 1;
		eq_uid = 0;
		eq_chr_img = string.Empty;
		eq_chr_unit = 1;	
		add_cost_amn = 999;
		atk_sol_max = 99;
		atk_amr_max = 99;
		atk_fly_max = 99;
		vid = 0;
		cls = 1;
		cost_fuel = 99;		
		move = 99;	
		add_def = 99;
		add_avo = 99;
		add_slot = 99;
		se = 99;
		aid = 0;
		eff_kind = 0;
		eff_val1 = 0;
		eff_val2 = 0;
		eff_val3 = 0;
		vanish = 0;
		rpa_stl = 0;
		iid = 0;
		img = string.Empty;
		info = "TEST";
	}
}

/// <summary>
/// Every field name in BattalionUnit_Equip_Vehicle except uid also appears in
/// BattalionUnit_Equip_Arms.
/// </summary>
public class BattalionUnit_Equip_Vehicle
{
	public int		uid{ get; set; }
	public int		vid{ get; set; }
	public string	name{ get; set; }
	public int		kind{ get; set; }
	public int		cls{ get; set; }	
	public int		cost_fuel{ get; set; }
	public int		move{ get; set; }
	public int		add_def{ get; set; }
	public int		add_avo{ get; set; }
	public int		add_exh_amn{ get; set; }
	public int		add_slot{ get; set; }
	public int		eq_flg{ get; set; }
	public int		eq_uid{ get; set; }
	public string	info{ get; set; }
}

/// <summary>
/// BattalionUnit_Equip_Armored carries the effect fields eff_kind to eff_val3, which Arms also has.
/// </summary>
public class BattalionUnit_Equip_Armored
{
	public int		uid{ get; set; }
	public int		aid{ get; set; }
	public string	name{ get; set; }
	public int		cost_fuel{ get; set; }
	public int		add_def{ get; set; }
	public int		add_avo{ get; set; }
	public int		eff_kind{ get; set; }
	public int		eff_val1{ get; set; }
	public int		eff_val2{ get; set; }
	public int		eff_val3{ get; set; }
	public int		vanish{ get; set; }
	public int		rpa_stl{ get; set; }	
	public int		eq_flg{ get; set; }
	public int		eq_uid{ get; set; }
	public int		idx{ get; set; }
	public string	info{ get; set; }
}

/// <summary>
/// BattalionUnit_Equip_Item has iid and img, the fields that ItemInfo-style keys and images rely
/// on.
/// </summary>
public class BattalionUnit_Equip_Item
{
	public int		uid{ get; set; }
	public int		iid{ get; set; }
	public string	name{ get; set; }		
	public string	img{ get; set; }		
	public int		kind{ get; set; }
	public int		eff_val1{ get; set; }
	public int		eff_val2{ get; set; }	
	public int		eff_val3{ get; set; }	
	public int		idx{ get; set; }
	public string	info{ get; set; }
}

/// <summary>
/// BattalionMember.add_arms is a list of Add_Arms; CreateDummy starts it empty.
/// </summary>
public class Add_Arms
{
	public int		wid{ get; set; }
	public string	name{ get; set; }
	public string	img	{ get; set; }
	public int		type{ get; set; }	
	public int		kind{ get; set; }
	public string	info{ get; set; }
}

public class RankUpMember{
	/// <summary>
	/// rank_prm holds the stat increases given by a rank-up.
	/// </summary>
	public Rank_Prm rank_prm{ get; set; }
}

public class Rank_Prm{
	/// <summary>
	/// Each up_ field names the stat it raises, using the same abbreviations as BattalionMember
	/// such as sol, amr, fly, def and avo.
	/// </summary>
	public int next{ get; set; }
	public int up_lv{ get; set; }
	public int amm{ get; set; }
	public int ful{ get; set; }
	public int stl{ get; set; }
	public int up_life{ get; set; }
	public int up_sol{ get; set; }
	public int up_amr{ get; set; }
	public int up_fly{ get; set; }
	public int up_def{ get; set; }
	public int up_hit{ get; set; }
	public int up_avo{ get; set; }
	public int up_srch{ get; set; }
	public int up_luck{ get; set; }
	public int up_move{ get; set; }
	public int up_skill_lv{ get; set; }
}


/// <summary>
/// 浄化
/// </summary>
public class PurgationInfo
{
	/// <summary>
	/// mat and need_mat are both Materials, so have-versus-need checks compare amm, fuel and steel
	/// field by field.
	/// </summary>
	public PurgationInfo_Itm itm { get; set; }
	public Materials mat { get; set; }
	public Materials need_mat { get; set; }
	public PurgationInfo_Img purgation { get; set; }	
}

/// <summary>
/// 浄化アイテム
/// </summary>
public class PurgationInfo_Itm
{
	/// <summary>
	/// have and need pair the item count held with the count required.
	/// </summary>
	public int have { get; set; }
	public int need { get; set; }
}

/// <summary>
/// 浄化イメージ
/// </summary>
public class PurgationInfo_Img
{
	public string img { get; set; }
	public string voice { get; set; }
}

/// <summary>
/// 最新素材状況
/// </summary>
public class LatestMaterials
{
	/// <summary>
	/// LatestMaterials wraps a single Materials snapshot.
	/// </summary>
	public Materials mat{ get; set; }
}

/// <summary>
/// 素材
/// </summary>
public class Materials
{
	// 大戦ロボ弾数
	public int amm { get; set; }

	// 遊撃ロボ燃料
	public int fuel { get; set; }

	// 鋼材
	public int steel { get; set; }
}
