/*
 * Holds one vehicle equipped on a battle unit, built either with defaults or from a
 * SallyUnitEquipVhc record whose uid, name, kind, cls and idx it copies.
 */
using UnityEngine;
using LitJson;
using Quarotor.Common.Network;

/// <summary>
/// 装備ヴィークルクラス
/// 作成日：2017/07/31
/// </summary>
[System.Serializable]
public class CombatEquipVehicleData {
  //========================================================================
  // フィールド
  //========================================================================
  public int dynamicID;  // 動的ID
  public string vehicleName;  // 名前
  public Kind kindType;  // 種類
  public ClassType classType;  // タイプ
  public int slotIndex;  // スロット番号
  //========================================================================
  // 列挙型
  //========================================================================
  public enum Kind {
    Cars = 0,
    Armored = 1,
    Heli = 2,
  }

  /// <summary>
  /// ClassType values start at 4, so its zero default is unnamed and the default constructor sets
  /// Car explicitly. Heli here is 5 and is separate from Kind.Heli, which is 2.
  /// </summary>
  public enum ClassType {
    Car = 4,
    Heli = 5,
  }

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CombatEquipVehicleData() {
    vehicleName = string.Empty;
    kindType = Kind.Cars;
    classType = ClassType.Car;
    dynamicID = 0;
    slotIndex = 0;
  }

  /// <summary>
  /// コンストラクタ
  /// 引数の値で初期化する
  /// </summary>
  /// <param name="data"></param>
  public CombatEquipVehicleData(SallyUnitEquipVhc data) {
    vehicleName = data.name;
    // Both casts take the record's integers as they are, with no range check, so values outside
    // the declared members are kept as unnamed enum values.
    kindType = (Kind)data.kind;
    classType = (ClassType)data.cls;
    dynamicID = data.uid;
    slotIndex = data.idx;
  }
}
