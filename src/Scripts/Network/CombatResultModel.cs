/*
 * Data classes for battle result replies. ResCombatResult, ResPVPResult and ResRaidResult are the
 * three roots, and they share Member, Player and Cap_id. ClassResult and GetPoint nest only under
 * the PVP root, and RaidInfo only under the raid root. The classes hold values and contain no
 * logic.
 */
using System.Collections.Generic;
using Quarotor.Common.Network;

namespace Quarotor.Common.Network.CombatResult
{
	/// <summary>
	/// 戦闘結果
	/// </summary>
	public class ResCombatResult
	{
		public bool isWin { get; set; }
		public CombatDef.CombatCloseReason closeReason { get; set; }
		/// <summary>
		/// combatMode and member are on one line; member uses the Member class that the PVP and
		/// raid results also use.
		/// </summary>
		public CombatDef.CombatMode combatMode { get; set; }		public List<Member> member { get; set; }
		public int gridChipType { get; set; }
		public int raidTrg { get; set; }

		public int win_exp { get; set; }
		public Player player { get; set; }
		public int drop_id { get; set; }

		public string drop_name { get; set; }

		public string drop_img { get; set; }

		public string drop_voice { get; set; }

		public int drop_kind { get; set; }

		public List<Cap_id> cap_id { get; set; }

		public Liberate liberate { get; set; }

		/// <summary>
		/// ReidBossApper has the same level, name, image and voice fields as RaidBossInfo, plus a
		/// state.
		/// </summary>
		public ReidBossApper raid { get; set; }

		public List<RewardItem> rwd { get; set; }
	}

	public class ReidBossApper
	{
		public int state { get; set; }
		public int lv { get; set; }
		public string name { get; set; }
		public string img { get; set; }
		public string voice { get; set; }
	}

	public class Player
	{
		public int lv { get; set; }
		public int start_p { get; set; }
		public int gain_p { get; set; }
	}

	/// <summary>
	/// Pairs a unit's id and image before the change with its id, name, image and voice after it;
	/// result roots hold a list of these pairs.
	/// </summary>
	public class Cap_id
	{
		public int before_id { get; set; }
		public string before_img { get; set; }
		public int after_id { get; set; }
		public string after_name { get; set; }
		public string after_img { get; set; }
		public string after_voice { get; set; }
	}

	public class Liberate
	{
		public int state { get; set; }
		public int sortie_id { get; set; }
		public string sortie_name { get; set; }
		public int pref_id { get; set; }
		public string pref_name { get; set; }
	}

	public class Member
	{
		public int idx { get; set; }
		public int hp_p { get; set; }
		public int start_p { get; set; }
		public int gain_p { get; set; }
		public int start_lv { get; set; }
		public int mvp { get; set; }
		/// <summary>
		/// Typed as the UnitDef.UnitState enum, whereas the request-side CombatResultUnit.state is
		/// a plain int.
		/// </summary>
		public UnitDef.UnitState state { get; set; }
		public string nickName { get; set; }
		public string imgID { get; set; }
		public string voiceID { get; set; }
		public int exp { get; set; }
		public int mrg { get; set; }
	}

	/// <summary>
	/// PVPの戦闘結果
	/// </summary>
	public class ResPVPResult
	{
		public bool isWin { get; set; }
		public List<Member> member { get; set; }
		public CombatDef.CombatCloseReason closeReason { get; set; }
		public int gridChipType { get; set; }
		public int leader { get; set; }
		public ClassResult result { get; set; }
		/// <summary>
		/// point and rwd are on one line; point splits the points gained into win, bonus and entry,
		/// with a detail list and a total.
		/// </summary>
		public GetPoint point { get; set; }		public List<RewardItem> rwd { get; set; }
	}

	/// <summary>
	/// レイド結果
	/// </summary>
	public class ResRaidResult
	{
		public int win_exp { get; set; }
		public Player player { get; set; }
		public List<Cap_id> cap_id { get; set; }
		public List<Member> member { get; set; }
		public bool isWin { get; set; }
		public CombatDef.CombatCloseReason closeReason { get; set; }
		/// <summary>
		/// Repeats most ResCombatResult fields but puts raid data in a RaidInfo, whose own rwd is a
		/// ResRaidReward kept apart from the outer rwd list.
		/// </summary>
		public CombatDef.CombatMode combatMode { get; set; }		public List<RewardItem> rwd { get; set; }		public RaidInfo raid { get; set; }
	}

	public class RaidInfo
	{
		public RaidBossInfo boss_info { get; set; }
		public int dmg { get; set; }
		public int dmg_total { get; set; }
		public string discoverer { get; set; }
		public int relation { get; set; }
		public ResRaidReward rwd { get; set; }
	}

	public class RaidBossInfo
	{
		public int lv { get; set; }
		public string name { get; set; }
		public string img { get; set; }
		public string voice { get; set; }
	}

	public class ClassResult{
		public int cls_now { get; set; }
		public int cls_next { get; set; }
		/// <summary>
		/// is_up is an int, not a bool like isWin on the result roots.
		/// </summary>
		public int is_up { get; set; }
	}

	public class GetPoint {
		public int win { get; set; }
		public int bonus { get; set; }
		public int entry { get; set; }
		public List<DetailPoint> dtl { get; set; }
		/// <summary>
		/// total arrives as its own field; nothing here works it out from win, bonus, entry or dtl.
		/// </summary>
		public int total { get; set; }
	}
}
