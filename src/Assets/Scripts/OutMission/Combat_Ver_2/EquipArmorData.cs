/*
 * Holds one armor piece equipped on a battle unit, built either zeroed or from a SallyUnitEquipAmr
 * record. The data constructor starts the armor unbroken at full durability.
 */
using UnityEngine;
using LitJson;
using Quarotor.Common.Network;

/// <summary>
/// 装備アーマークラス
/// 作成日：2017/07/31
/// </summary>
[System.Serializable]
public class CombatEquipArmorData {
  //========================================================================
  // フィールド
  //========================================================================
  public int addEvasion;  // 増加する回避率

  public int addDef;  // 増加する防御力

  public int durability;  // 現在の耐久値

  public string armorName;  // 名前

  public int slotIndex;  // スロット番号

  public bool isBroken;  // 破損しているかどうか

  public int maxDurability;  // 最大耐久値

  //========================================================================
  // 関数
  //========================================================================

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CombatEquipArmorData() {
    addEvasion = 0;
    addDef = 0;
    durability = 0;
    armorName = string.Empty;
    slotIndex = 0;
    isBroken = false;
    maxDurability = 0;
  }

  /// <summary>
  /// コンストラクタ
  /// 引数の値で初期化する
  /// </summary>
  /// <param name="data"></param>
  public CombatEquipArmorData(SallyUnitEquipAmr data) {
    addEvasion = data.add_avo;
    addDef = data.add_def;
    // The record's vanish value becomes the starting durability and is then copied to
    // maxDurability, so new armor is at its maximum; for example, vanish 30 gives 30 of 30.
    durability = data.vanish;
    armorName = data.name;
    slotIndex = data.idx;
    // isBroken starts false even when vanish is 0, and nothing in this class updates it from
    // durability.
    isBroken = false;
    maxDurability = durability;
  }
}
