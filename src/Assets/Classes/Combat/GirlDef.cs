/// <summary>
/// ガールの種別の定義
/// </summary>
public static class GirlDef {

    /// <summary>
    /// ガールの種別 (UnitDef.UnitKindと同じ値)
    /// </summary>
    public enum GirlType {
        /// <summary>
        /// 兵科(操縦する側)
        /// </summary>
        Control = (int)UnitDef.UnitKind.Garrison,
        /// <summary>
        /// 武器
        /// </summary>
        Weapon = (int)UnitDef.UnitKind.Weapon,
    }
}
