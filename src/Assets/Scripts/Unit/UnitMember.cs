/*
 * Plain data records for a unit, its skills and buffs, a boss's extra attack and an equipped
 * weapon, holding values through public members with no logic of their own. BossMember reuses
 * every UnitMember member and adds extend_arms. Reference members such as strings, arrays and the
 * skill list stay null until something assigns them, so readers must allow for missing equipment
 * or skills.
 */
using System.Collections.Generic;

public class UnitMember {
    public int uid { get; set; }
    public int cid { get; set; }
    public string name { get; set; }
    public int unit_no { get; set; }
    public int hp_max { get; set; }
    public string nickname { get; set; }
    public string img { get; set; }
    public string voice { get; set; }
    public int kind { get; set; }
    public int cls { get; set; }
    public int prop { get; set; }
    public int lv { get; set; }
    public int rank { get; set; }
    public int exp { get; set; }
    public int exp_max { get; set; }
    public int state { get; set; }
    public int hp { get; set; }
    public int prt { get; set; }
    public int se { get; set; }
    public int atk_sol { get; set; }
    public int atk_amr { get; set; }
    public int atk_fly { get; set; }
    public int def { get; set; }
    public int avo { get; set; }
    public int luck { get; set; }
    public int hit { get; set; }
    public int move { get; set; }
    public int quick { get; set; }
    public int search { get; set; }
    public int cost_fel { get; set; }
    public int cost_amn { get; set; }
    public int idx { get; set; }
    public int striker { get; set; }
    public int mrg { get; set; }
    public int act { get; set; }
    public int cap { get; set; }
    public int dep { get; set; }
    public int cr_e { get; set; }
    public int cr_b { get; set; }
    public string equip_slot { get; set; }
    /// <summary>
    /// Equipment is held in four separate arrays by category, and each can be null or empty on its
    /// own.
    /// </summary>
    public SallyUnitEquipArms[] equip_arms { get; set; }
    public SallyUnitEquipVhc[] equip_vhc { get; set; }
    public SallyUnitEquipAmr[] equip_arm { get; set; }
    public SallyUnitEquipItm[] equip_itm { get; set; }
    /// <summary>
    /// skill is the only member declared as a field rather than a property, so code that enumerates
    /// properties by reflection will not see it.
    /// </summary>
    public List<PvPSkill_Prm> skill;
}

public class BossMember : UnitMember {
    /// <summary>
    /// Adds one extra attack description to the inherited unit data.
    /// </summary>
    public ExtraAttackInfo extend_arms { get; set; }
}

public class ExtraAttackInfo {
    public string name { get; set; }
    public string blast { get; set; }
    /// <summary>
    /// All three values, power included, are stored as strings, so numeric use needs parsing.
    /// </summary>
    public string power { get; set; }
}

public class PvPSkill_Prm {
    /// <summary>スキルの分類(clsの値)</summary>
    public enum Category {
        CommonSkill = 1,    // 職業スキル
    }
    public int id { get; set; }
    public string title { get; set; }
    public int lv { get; set; }
    public string info { get; set; }
    public int cls { get; set; }
    public int type { get; set; }
    public int kind { get; set; }
    public int target { get; set; }
    public int val1 { get; set; }
    public int val2 { get; set; }
    public int val3 { get; set; }
    /// <summary>
    /// Buffs and debuffs share one record type and are kept in separate arrays.
    /// </summary>
    public PvPSkill_Buff_Prm[] buff { get; set; }
    public PvPSkill_Buff_Prm[] debuff { get; set; }
}

public class PvPSkill_Buff_Prm {
    public int active { get; set; }
    public int type { get; set; }
    public int kind { get; set; }
    public int target { get; set; }
    public string title { get; set; }
    public int lv { get; set; }
    public string info { get; set; }
    public int uid { get; set; }
    public int val1 { get; set; }
    public int val2 { get; set; }
    public int val3 { get; set; }
}
/// <summary>武器</summary>
public class SallyUnitEquipArms {
    public int wid { get; set; }
    public string name { get; set; }
    public string nickname { get; set; }
    public string img { get; set; }
    public int kind { get; set; }
    public int range_short { get; set; }
    public int range_long { get; set; }
    public int hit { get; set; }
    public int bullet { get; set; }
    public int reload { get; set; }
    public int add_cost_amn { get; set; }
    public int add_exh_amn { get; set; }
    /// <summary>
    /// Per-target attack ranges are strings while the matching maxima below are ints, so the two
    /// kinds of value need different handling.
    /// </summary>
    public string range_atk_sol { get; set; }
    public string range_atk_amr { get; set; }
    public string range_atk_fly { get; set; }
    public int atk_sol_max { get; set; }
    public int atk_amr_max { get; set; }
    public int atk_fly_max { get; set; }
    public int se { get; set; }
    public int uid { get; set; }
    public int idx { get; set; }
    /// <summary>拡張スロット</summary>
    public int area { get; set; }
}
