/*
 * Plain data holder for a player's profile: name, level, title, leader, materials, furniture, two
 * limit records, abilities, and owned unit and equipment counts with their caps, with no logic of
 * its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;

public class PlayerPersonalDat
{
    public string name { get; set; }
    public int lv { get; set; }
    public string title { get; set; }
    //public Leader leader { get; set; }とするとLeaderを再定義する必要が生じたため、名前空間指定
    public Quarotor.Common.Network.Leader leader { get; set; }
    public MaterialData mat { get; set; }
    public HomeFurnitures furnitures { get; set; }
    public Limited limited { get; set; }
    public Limited arms_make_limited { get; set; }
    public List<PlayerAbility> abl { get; set; }
    public int ownedUnitCount { get; set; }
    public int ownedUnitLimit { get; set; }
    public int ownedEquipCount { get; set; }
    public int ownedEquipLimit { get; set; }
}
