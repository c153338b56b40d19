/// <summary>
/// Builds one combat weapon record from a SallyUnitEquipArms entry. It copies the IDs and plain
/// stats, casts the numeric kind and sound codes to the nested enums, and derives the hit-effect
/// type from the sound type. It also parses three comma-separated attack strings into per-range
/// attack arrays for infantry, armored and aviation targets. The cooldown starts at zero rather
/// than coming from the source data.
/// </summary>
[System.Serializable]
public class CombatWeaponData {
  /// <summary>
  /// Numbering starts at 1, so a raw data.kind of 1 casts to Gun; 0 or an out-of-range code still
  /// casts without error, to an unnamed value.
  /// </summary>
  public enum Kind {
    Gun = 1,
    MachineGun,
    AntiTankMissile,
    Howitzer,
    SelfPropelledHowitzer,
    Rocket,
    AntiAircraftMissile,
    AntiTankMunition,
    TrenchMortar,
    Rifle,
    Other
  }

  /// <summary>
  /// Never cast from raw data; its value comes only from GetEffectType.
  /// </summary>
  public enum EffectType {
    Bullet,
    Rifle,
    Cannon,
    Missile,
    Rocket,
    Maser,
    TaikuuLaser
  }

  /// <summary>
  /// Also starts at 1, matching the raw data.se code cast in the constructor.
  /// </summary>
  public enum SeType {
    Gun = 1,
    Single,
    MachineGun,
    HeaveyMachineGun,
    Rocket,
    MultipleRocket,
    HydraRocket,
    Maser,
    TaikuuLaser
  }

  //兵装の装備されたスロットのインデックス
  public int slotIndex;
  //兵装の固有ID.この値で一意に判定する。
  public int dynamicID;
  //兵装のステータスマスターID
  public int staticID;
  //兵装名
  public string weaponName;
  //兵装区分
  public Kind kind;
  //攻撃時のエフェクトタイプ
  public EffectType effType;
  //命中
  public int dexterity;
  //(攻撃時のアンモ減少値)
  public int ammmoDegree;
  //兵装ステータスの攻撃時のSEタイプ。
  public SeType seType;

  // 密集に対する射程距離ごとの攻撃力テーブル
  public int[] atk_InfactryWithRangeTable;
  // 装甲に対する射程距離ごとの攻撃力テーブル
  public int[] atk_ArmoredWithRangeTable;
  // 航空機に対する射程距離ごとの攻撃力テーブル
  public int[] atk_AviationWithRangeTable;
  // 最短射程
  public int shortestRange;
  // 最長射程
  public int longestRange;
  // 装弾数
  public int bulletCount;
  // リロード
  public int reloadTime;
  // クールダウン
  public int coolDownTime;
  // 攻撃時の効果範囲
  public int area;

  public CombatWeaponData() {
  }

  public CombatWeaponData(SallyUnitEquipArms data) {
    slotIndex = data.idx;
    dynamicID = data.uid;
    staticID = data.wid;
    weaponName = data.nickname;

    kind = (Kind)data.kind;
    seType = (SeType)data.se;
    // Must run after seType is assigned, because the effect is looked up from it.
    effType = GetEffectType(seType);
    dexterity = data.hit;
    ammmoDegree = data.add_exh_amn;

    // Each comma-separated entry becomes one array slot, so "10,8,5" gives {10, 8, 5}. int.Parse
    // throws on an empty entry, such as one left by a trailing comma, or on non-numeric text. A
    // null string throws on Split.
    string[] table = data.range_atk_sol.Split(',');
    atk_InfactryWithRangeTable = new int[table.Length];
    for (int i = 0; i < table.Length; ++i) {
      atk_InfactryWithRangeTable[i] = int.Parse(table[i]);
    }
    table = data.range_atk_amr.Split(',');
    atk_ArmoredWithRangeTable = new int[table.Length];
    for (int i = 0; i < table.Length; ++i) {
      atk_ArmoredWithRangeTable[i] = int.Parse(table[i]);
    }
    table = data.range_atk_fly.Split(',');
    atk_AviationWithRangeTable = new int[table.Length];
    for (int i = 0; i < table.Length; ++i) {
      atk_AviationWithRangeTable[i] = int.Parse(table[i]);
    }
    shortestRange = data.range_short;
    longestRange = data.range_long;
    bulletCount = data.bullet;
    reloadTime = data.reload;
    area = data.area;
    // Not read from data; the cooldown always begins at zero.
    coolDownTime = 0;
  }

  /// <summary>
  /// Maps each sound type to its visual effect; several sounds share one effect, for example both
  /// machine-gun types give Rifle. Any value outside the listed cases, such as a cast 0, keeps the
  /// Cannon default.
  /// </summary>
  private EffectType GetEffectType(SeType se) {
    EffectType ret = EffectType.Cannon;
    switch (se) {
      case SeType.Gun:
        ret = EffectType.Cannon;
        break;
      case SeType.Single:
        ret = EffectType.Bullet;
        break;
      case SeType.MachineGun:
        ret = EffectType.Rifle;
        break;
      case SeType.HeaveyMachineGun:
        ret = EffectType.Rifle;
        break;
      case SeType.Rocket:
        ret = EffectType.Missile;
        break;
      case SeType.MultipleRocket:
        ret = EffectType.Rocket;
        break;
      case SeType.HydraRocket:
        ret = EffectType.Missile;
        break;
      case SeType.Maser:
        ret = EffectType.Maser;
        break;
      case SeType.TaikuuLaser:
        ret = EffectType.TaikuuLaser;
        break;
    }
    return ret;
  }
}
