/*
 * Player record data: RecordRoot wraps a single RecordInfo under result, and RecordInfo holds flat
 * properties. These cover counts of characters, arms, units, development and repair, win and total
 * tallies for sortie, maneuvers and expedition, coin and material values, a title with its level
 * bounds, and the pl_lv figures. start_dt and login_dt stay strings, so no date parsing happens in
 * these types, and none of the properties is computed from another.
 */
namespace Quarotor.Common.Network
{
	public class RecordRoot
	{
		public RecordInfo result { get; set; }
	}
	public class RecordInfo
	{

		public int id { get; set; }
		public int platform { get; set; }
		public string platform_id { get; set; }
		public string name { get; set; }
		public int lv { get; set; }
		public int exp { get; set; }
		public int tech_lv { get; set; }
		public int own_max_char { get; set; }
		public int own_max_arms { get; set; }
		public int chara_count { get; set; }
		public int arms_count { get; set; }
		public int unit_count { get; set; }
		public int dev_count { get; set; }
		public int rep_count { get; set; }
		public int adjutant { get; set; }
		public int sortie_total { get; set; }
		public int sortie_win { get; set; }
		public int maneuvers_total { get; set; }
		public int maneuvers_win { get; set; }
		public int expecition_total { get; set; }
		public int expedition_win { get; set; }
		public int coin { get; set; }
		public string start_dt { get; set; }
		public string login_dt { get; set; }
		public int mat_max { get; set; }
		public int fuel_value { get; set; }
		public int ammunit_value { get; set; }
		public int steel_value { get; set; }
		public int mat_gain { get; set; }
		public int title_id { get; set; }
		public string title_name { get; set; }
		public int title_min_lv { get; set; }
		public int title_max_lv { get; set; }
		public int pl_lv { get; set; }
		public int pl_lv_exp { get; set; }
		public int pl_lv_max_mat { get; set; }
		public int pl_lv_life { get; set; }

	}

}
