/*
 * Data classes for web API responses: the session id, the player check and creation replies, the
 * home screen state and the enemy and own unit rosters. HomeDat is the largest and nests leader,
 * material, production line, dispatch, login bonus, event, ability, PVP and raid data. Each roster
 * comes wrapped in a root class with a single member, EBattalionRoot or PBattalionRoot.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
	//レスポンス：セッション
	public class SessionRes {
		public string gsid{ get; set; }
	}

	//レスポンス：認証情報
	public class PlayuerCheckRes
{
public string pid { get; set; }public int sel { get; set; }public int btl { get; set; }public string icd { get; set; }
}

	//レスポンス：プレイヤー作成
	public class PlayerMakeRes
{
/// <summary>
/// Unlike PlayuerCheckRes, this reply carries its own Api_Res status block next to uid and icd.
/// </summary>
public Api_Res api_res { get; set; }public string uid { get; set; }public string icd { get; set; }
}

	//レスポンス：戦略マップ画面
	public class HomeDat
{
/// <summary>
/// Many sections are on one line; dispatch_res uses DispatchResult, which adds members, did, gain,
/// name, leader and mrg to the uno, res and remain of DispatchInfo.
/// </summary>
public string name { get; set; }public int lv { get; set; }public string title{ get; set;}public Leader leader { get; set; }public List<InvestigationLineInfo> make { get; set; }public List<RepairLineInfo> repair { get; set; }public List<DispatchInfo> dispatch { get; set; }public List<DispatchResult> dispatch_res { get; set; }public MaterialData mat { get; set; }public HomeFurnitures furnitures { get; set; }public int tuto { get; set; }public int rct { get; set; }
public int tkn { get; set; }
		/// <summary>
		/// Reuses the row type nested in HMPopupScrollNews, so this model depends on that class.
		/// </summary>
		public List<HMPopupScrollNews.NewsRowData> news { get; set; }
		public LoginBonusInfo lgin { get; set; }
		/// <summary>
		/// cml, cml_extra and cml_rk share the TotalLoginBonusInfo shape.
		/// </summary>
		public TotalLoginBonusInfo cml { get; set; }
		public TotalLoginBonusInfo cml_extra { get; set; }
		public TotalLoginBonusInfo cml_rk { get; set; }
		public LoginStampCardInfo stamp { get; set; }
		public MissionBingoInfo bng { get; set; }
		public List<EventInfo> evnt { get; set; }

		/// <summary>
		/// Current counts with their caps, for characters and for arms.
		/// </summary>
		public int chara_num { get; set; }
		public int chara_max { get; set; }
		public int arms_num { get; set; }
		public int arms_max { get; set; }
		public HomeAdventure adv { get; set; }
		/// <summary>
		/// The same PlayerAbility list that PlayerAbilityPanel.UpdateAbility lays out, one row per
		/// entry.
		/// </summary>
		public List<PlayerAbility> abl { get; set; }

		public string ebb{ get; set; }
		public OrderData odr { get; set; }

		/// <summary>
		/// pvp groups the open flag, cost and cool time, and raid pairs a cost with a rescue count.
		/// </summary>
		public HomePVPInfo pvp { get; set; }

		public HomeRaid raid { get; set; }

		public RaidAlarm alarm{ get; set; }
	}
	public class Leader
	{
public int uid { get; set; }public string name { get; set; }public string img { get; set; }public string voice { get; set; }public int state { get; set; }public int mrg { get; set; }
}
	public class MaterialData
	{
/// <summary>
/// DispatchGain repeats these amm, fuel and steel names and adds exp, coin and two items.
/// </summary>
public int amm { get; set; }public int fuel { get; set; }public int steel { get; set; }
	}
	public class InvestigationLineInfo
	{
public int idx { get; set; }public int remain { get; set; }public int fin { get; set; }
	}
	public class RepairLineInfo
	{
public int idx { get; set; }public int remain { get; set; }public int uid { get; set; }public string res { get; set; }
	}
	public class DispatchInfo {
		public int uno { get; set; }
		public int res { get; set; }
		public int remain { get; set; }		}
	public class HMOrderInfo
	{
public int cmp { get; set; }public string name { get; set; }public int rate { get; set; }public int type { get; set; }public string detail { get; set; }
	}
	public class DispatchResult
	{
public List<int> member { get; set; }
public int res { get; set; }
public int uno { get; set; }
public int remain { get; set; }public int did { get; set; }public DispatchGain gain { get; set; }public string name { get; set; }public string leader { get; set; }public int mrg { get; set; }
	}
	public class DispatchGain
	{
/// <summary>
/// item_1 and item_2 are separate classes with the same fields: id, type, num, rate and name.
/// </summary>
public int amm { get; set; }public int fuel { get; set; }public int steel { get; set; }public int exp { get; set; }public int coin { get; set; }public Item_1 item_1 { get; set; }public Item_2 item_2 { get; set; }
	}

	public class HomeAdventure
	{
public string file { get; set; }public int flg { get; set; }
	}

	public class HomePVPInfo
	{
		public PVPOpen info { get; set; }
		public CostInfo life { get; set; }
		public CoolTime cool { get; set; }
	}
	public class HomeRaid
	{
		public CostInfo life { get; set; }
		public int rescue { get; set; }
	}
public class PVPOpen
	{
/// <summary>
/// is_open is an int flag rather than a bool.
/// </summary>
public int is_open { get; set; }
	}
public class PlayerAbility
	{
	public string info { get; set; }public int kind { get; set; }public int lv { get; set; }public string name { get; set; }public int target { get; set; }public int type { get; set; }
	}

public class Item_1
	{
public int id { get; set; }public int type { get; set; }public int num { get; set; }public int rate { get; set; }public string name { get; set; }
	}

public class Item_2
	{
public int id { get; set; }public int type { get; set; }public int num { get; set; }public int rate { get; set; }public string name { get; set; }
	}

	//敵陣営情報
		//新
public class EBattalionRoot
	{
/// <summary>
/// The enemy roster sits one level down under enemy_unit, so it is read through EBattalionRoot.
/// </summary>
public Enemy_Unit enemy_unit { get; set; }
	}
//敵陣営情報
public class Enemy_Unit
	{
	public string playerName { get; set; }public int playerLv { get; set; }public int leader { get; set; }public int hq_life { get; set; }public int hq_def { get; set; }public string selectUnitName { get; set; }
	/// <summary>
	/// Regular enemies form a list and the boss is a separate field; RaidEnemyInfo reuses the same
	/// BossMember and UnitMember types.
	/// </summary>
	public List<PlayerAbility> abl { get; set; }public List<UnitMember> enemy {get;set;}public BossMember boss{get;set;}
	}

	public class RaidEnemyInfo
	{
public BossMember boss{get;set;}public List<UnitMember> enemy {get;set;}public int leader { get; set; }
	}

	//自陣営情報
	//新
public class PBattalionRoot
	{
/// <summary>
/// The own roster likewise sits under unit.
/// </summary>
public Battalion unit { get; set; }
	}
//自陣営情報
public class Battalion
	{
		public int idx { get; set; }
		public string name { get; set; }
		public int act_num { get; set; }
		public int state { get; set; }
		public int hq_life { get; set; }
		public int hq_def { get; set; }

		/// <summary>
		/// member and the closing brace are on one line; each Unit carries a full stat set and its
		/// equip_arms.
		/// </summary>
		public List<Unit> member { get; set; }	}
	public class Unit
	{
/// <summary>
/// Full stats for one unit: level and rank-up level, current and max HP and exp, attack split by
/// target kind, defense, hit and speed stats, costs and equipped arms.
/// </summary>
public int idx { get; set; }public int uid { get; set; }public int cid { get; set; }public string name { get; set; }public string nickname { get; set; }public string img { get; set; }public int kind { get; set; }public int cls { get; set; }public int prop { get; set; }public int lv { get; set; }public int lv_rankup { get; set; }public int unit_no { get; set; }public int hp_max { get; set; }public int hp { get; set; }public int rank { get; set; }public int exp { get; set; }public int exp_max { get; set; }public int state { get; set; }public int prt { get; set; }public int atk_sol { get; set; }public int atk_amr { get; set; }public int atk_fly { get; set; }public int def { get; set; }public int avo { get; set; }public int luck { get; set; }public int hit { get; set; }public int move { get; set; }public int quick { get; set; }public int search { get; set; }public int cost_fel { get; set; }public int cost_amn { get; set; }public int cap { get; set; }public int dep { get; set; }public int act { get; set; }public int se { get; set; }public List<Equip_Arms> equip_arms { get; set; }
	}
}
