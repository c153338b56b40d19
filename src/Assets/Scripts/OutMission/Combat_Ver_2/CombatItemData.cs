/*
 * Holds one equipped item of a battle unit, built either empty or from a SallyUnitEquipItm network
 * record. The data constructor copies the record's fields one by one and always starts with isUsed
 * false.
 */
using UnityEngine;
using LitJson;
using Quarotor.Common.Network;

/// <summary>
/// ユニット装備パッシブクラス
/// 作成日：2017/07/31
/// </summary>
[System.Serializable]
public class CombatItemData {
  //========================================================================
  // フィールド
  //========================================================================
  public int itemID;

  public string itemName;

  public string imgID;

  public Kind kindType;

  public int effectValue1;

  public int effectValue2;

  public int effectValue3;

  public int uniqueID;

  public int slotIndex;

  public bool isUsed;

  public enum Kind {
    DamageControll = 1,
  }

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CombatItemData() {
    itemID = 0;
    itemName = string.Empty;
    imgID = string.Empty;
    // Kind has no member at 0, so the default constructor sets the only named member instead of
    // leaving the enum at an unnamed value.
    kindType = Kind.DamageControll;
    effectValue1 = 0;
    effectValue2 = 0;
    effectValue3 = 0;
    uniqueID = 0;
    slotIndex = 0;
    isUsed = false;
  }

  /// <summary>
  /// コンストラクタ
  /// 引数の値で初期化する
  /// </summary>
  /// <param name="data"></param>
  public CombatItemData(SallyUnitEquipItm data) {
    itemID = data.iid;
    itemName = data.name;
    imgID = data.img;
    // The cast does no range check, so a kind other than 1 is stored as an unnamed Kind value.
    kindType = (Kind)data.kind;
    effectValue1 = data.eff_val1;
    effectValue2 = data.eff_val2;
    effectValue3 = data.eff_val3;
    uniqueID = data.uid;
    slotIndex = data.idx;
    isUsed = false;
  }
}
