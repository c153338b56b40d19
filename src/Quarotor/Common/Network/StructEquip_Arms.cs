/*
 * Flat data holder for one weapon record, with no logic. Besides ids, names, kind and integer
 * values for short and long range, hit, bullet and reload, it carries three range_atk_* strings
 * with three matching atk_*_max integers for the sol, amr and fly variants. The range strings are
 * stored unparsed.
 */
namespace Quarotor.Common.Network
{
	public class Equip_Arms
	{
		public int idx { get; set; }
		public int uid { get; set; }
		public int wid { get; set; }
		public string name { get; set; }
		public string nickname { get; set; }
		public int kind { get; set; }
		public int range_short { get; set; }
		public int range_long { get; set; }
		public int hit { get; set; }
		public int bullet { get; set; }
		public int reload { get; set; }
		public int add_cost_amn { get; set; }
		public int add_exh_amn { get; set; }
		public string range_atk_sol { get; set; }
		public string range_atk_amr { get; set; }
		public string range_atk_fly { get; set; }
		public int atk_sol_max { get; set; }
		public int atk_amr_max { get; set; }
		public int atk_fly_max { get; set; }
		public int se { get; set; }

	}

}
