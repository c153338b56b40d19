/*
 * Plain data holders. CreateUnitBanner fills them from a member, and UnitBannerInfo reads them to
 * draw a banner.
 */
using UnityEngine;



public class UnitInfoData
{
    public int lv { get; set; }
    public int kind { get; set; }
    public int cls { get; set; }
    public int hp { get; set; }
    public int hp_max { get; set; }
    public int state { get; set; }

    public string skillName { get; set; }
    public string skillDetail { get; set; }

    public int striker { get; set; }
    public Sprite faceImg { get; set; }

    /// <summary>
    /// Zero means not leader; any other value shows the leader icon.
    /// </summary>
    public int leader { get; set; }

    /// <summary>
    /// Null when the unit has no skills.
    /// </summary>
    public UnitInfoSkillData[] skill { get; set; }

    public int mrg { get; set; }

}

public class UnitInfoSkillData
{
    public string title;
    public int lv;
    public string info;
    public int cls;
}
