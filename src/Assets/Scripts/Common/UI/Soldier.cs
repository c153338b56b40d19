/// <summary>
/// 兵士(武器娘)の定義
/// </summary>
public static class Soldier
{
	/// <summary>
	/// 装備の種類 (WeaponDef.EquipKind と同じ値)
	/// </summary>
	public static class EqType
	{
		public const int WEAPON		= (int)WeaponDef.EquipKind.equip_kind_arms;		// 武器
		public const int VEHICLE	= (int)WeaponDef.EquipKind.equip_kind_vehicle;	// 兵装
		public const int TANK		= (int)WeaponDef.EquipKind.equip_kind_armored;	// 装甲
	}
}
