/*
 * Request body classes for the web API, covering player check and creation, the first unit pick,
 * unit lists, account takeover, battle, maneuver, PVP and raid results, battle progress, gacha
 * lists and repair. The battle result requests share CapturedUnit, CombatResultUnit and
 * CombatItem. The raid request uses CombatRaidResultUnit instead, which adds a maximum HP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Quarotor.Foundation;

namespace Quarotor.Common.Network
{
	//プレイヤーが存在するかどうか
	public class PlayerCheckRequest
	{
public string pfid { get; set; }
	}

	//プレイヤーName
	public class PlayerMake
{
/// <summary>
/// name and pfid are on one line; PFTakeoverFinish reuses both of them.
/// </summary>
public string name { get; set; }public string pfid { get; set; }
}

	//初回Unit選択
	public class FirstCharacterSelect
{
public int cid { get; set; }
}

	//敵陣営情報
	public class ReqEnemyUnits
{
public int sortieid { get; set; }
}

	//陣営情報
	public class ReqPlayerUnits
{
public int idx { get; set; }
}

	//引き継ぎ開始
	public class TakeoverStart
{
public string pwd { get; set; }
}

	//引き継ぎ入力
	public class TakeoverInput
{
public string hcd { get; set; }
	/// <summary>
	/// Same code and password pair as PFTakeoverFinish, which also adds name and pfid.
	/// </summary>
	public string pwd { get; set; }
}

	//引き継ぎ終了
	public class TakeoverFinish
{
	}

	//プラットフォーム付きの引き継ぎ終了
	public class PFTakeoverFinish
{
public string hcd { get; set; }public string pwd { get; set; }public string name { get; set; }public string pfid { get; set; }
}

	//戦略マップ戦闘結果
	public class PostCombatResult
{
/// <summary>
/// cap holds captured units by slot, enemy id and HP, unit holds each of the player's units with
/// HP, state, damage and action counts, and item holds scout and support counts.
/// </summary>
public int tkn { get; set; }public int res { get; set; }public int dtl { get; set; }public int sortieid { get; set; }public List<CapturedUnit> cap { get; set; }public List<CombatResultUnit> unit { get; set; }public CombatItem item { get; set; }public int trg { get; set; }
}
	public class CombatItem
{
public int scout { get; set; }public int support { get; set; }
}
	public class CapturedUnit
{
public int idx { get; set; }public int eid { get; set; }public int hp { get; set; }
}
	public class CombatResultUnit
{
public int idx { get; set; }public int uid { get; set; }public int hp { get; set; }public int state { get; set; }public int dmg { get; set; }public int act { get; set; }public int used { get; set; }
}

	/// <summary>
	/// Adds hp_max; PostRaidResult lists these instead of plain CombatResultUnit entries.
	/// </summary>
	public class CombatRaidResultUnit : CombatResultUnit
{
	public int hp_max { get; set; }
}

	//戦略マップ調略結果
	public class  PostManeuverResult
{
/// <summary>
/// Same leading tkn, res and dtl as the battle post, with opid in place of sortie, captures and
/// items.
/// </summary>
public int tkn { get; set; }public int res { get; set; }public int dtl { get; set; }public int opid { get; set; }public List<CombatResultUnit> unit { get; set; }
}
    //PVP結果
    public class PostPVPResult
{
	/// <summary>
	/// PostCombatResult's fields without trg, plus headquarters HP and max HP, turn and enemy_num.
	/// </summary>
	public int tkn { get; set; }public int res { get; set; }public int dtl { get; set; }public int sortieid { get; set; }public List<CapturedUnit> cap { get; set; }public List<CombatResultUnit> unit { get; set; }public CombatItem item { get; set; }public int hq_hp { get; set; }public int hq_maxhp { get; set; }public int turn { get; set; }public int enemy_num { get; set; }
}
    //RAID結果
    public class PostRaidResult
{
/// <summary>
/// Unlike the battle and PVP posts, there is no tkn or item field; rbid, rbdid and add come after
/// the unit list.
/// </summary>
public int res { get; set; }public int dtl { get; set; }public List<CapturedUnit> cap { get; set; }public List<CombatRaidResultUnit> unit { get; set; }public int rbid { get; set; }public int rbdid { get; set; }public int add { get; set; }
	}

	/// <summary>
	/// 途中経過
	/// </summary>
	public class PostBattleProgress
{
public List<CombatResultUnit> unit { get; set; }public CombatItem item { get; set; }
}

	/// <summary>
	/// ガシャ提供割合送信用
	/// </summary>
	public class PostLimitedGachaList
	{
/// <summary>
/// idx and gid are public fields here, not properties, and PostLimitedGachaMake has the same two
/// fields.
/// </summary>
public int idx;public int gid;
}

	/// <summary>
	/// ガシャ提供割合送信用
	/// </summary>
	public class PostLimitedGachaMake
	{
public int idx;public int gid;
}

	//1号艇退避(戦闘外で一律作戦補修)
	public class ReqRepairUnitsAll
	{
	}

	//1号艇退避(戦闘外で一律作戦補修)
	public class ResRepairUnitsAll
	{
		/// <summary>
		/// Flags for the repair outcome, the item count held against the count needed, and a mat
		/// block.
		/// </summary>
		public int flg { get; set; }
		public int flg_item { get; set; }
		public int flg_mat { get; set; }
		public int item_have { get; set; }
		public int item_need { get; set; }

		public Mat mat { get; set; }
	}
}
