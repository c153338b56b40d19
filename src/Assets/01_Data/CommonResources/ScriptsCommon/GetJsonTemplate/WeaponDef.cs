/// <summary>
/// 装備（武器、兵装、装甲、道具）の定義
/// </summary>
public class WeaponDef
{
	// 装備の種類 (サーバの装備typeと同じ値、BattalionDef.EquipmentTypeと同じ並び)
	public enum EquipKind : int
	{
		/// <summary>
		/// Values come from BattalionDef.EquipmentType, so arms is 1 through item 4; the int type
		/// arguments below are matched against these values.
		/// </summary>
		equip_kind_arms		= (int)BattalionDef.EquipmentType.Weapon,	// 武器
		equip_kind_vehicle	= (int)BattalionDef.EquipmentType.Vehicle,	// 兵装
		equip_kind_armored	= (int)BattalionDef.EquipmentType.Armor,		// 装甲
		equip_kind_item		= (int)BattalionDef.EquipmentType.Luxury,	// 道具
	}

	// 武器の種類名 (CombatWeaponData.Kindの順)
	private static readonly string[] ArmsKindStr = {
		"",
		"銃",
		"機関銃",
		"対戦車ミサイル",
		"榴弾砲",
		"自走榴弾砲",
		"ロケット",
		"対空ミサイル",
		"対戦車弾",
		"迫撃砲",
		"小銃",
		"その他",
	};

	// 兵装の種類名 (CombatEquipVehicleData.Kindの順)
	private static readonly string[] VehicleKindStr = {
		"車両",
		"装甲車",
		"ヘリ",
	};

	/// <summary>
	/// 装備の種類のアイコンのパス
	/// </summary>
	/// <param name="type">装備の種類 (EquipKind)</param>
	/// <param name="kind">武器・兵装の種類</param>
	public static string GetEquipIconPath(int type, int kind)
	{
		string iconName = string.Empty;

		// A type outside the four kinds matches no case, so the root path is returned with nothing
		// appended.
		switch ((EquipKind)type)
		{
		case EquipKind.equip_kind_arms:
			// Gun, machine gun and rifle share one icon, anti-aircraft missiles and Other each
			// have their own, and every other weapon kind, unknown values included, gets the
			// default icon.
			switch ((CombatWeaponData.Kind)kind)
			{
			case CombatWeaponData.Kind.Gun:
			case CombatWeaponData.Kind.MachineGun:
			case CombatWeaponData.Kind.Rifle:
				iconName = "13_equip_rifle";
				break;
			case CombatWeaponData.Kind.AntiAircraftMissile:
				iconName = "15_equip_AntiAircraftFire";
				break;
			case CombatWeaponData.Kind.Other:
				iconName = "18_equip_AutomotiveWeapon";
				break;
			default:
				iconName = "14_equip_AntiArmorWeapon";
				break;
			}
			break;

		case EquipKind.equip_kind_vehicle:
			iconName = "17_equip_Vehicle-Helicopter";
			break;

		case EquipKind.equip_kind_armored:
			iconName = "22_equip_Armor";
			break;

		case EquipKind.equip_kind_item:
			iconName = "19_equip_Amulet";
			break;
		}

		return UODef.EquipSlotIconRootPath + iconName;
	}

	/// <summary>
	/// 装備の種類名
	/// </summary>
	/// <param name="type">装備の種類 (EquipKind)</param>
	/// <param name="kind">武器・兵装の種類</param>
	public static string GetEquipKindStr(int type, int kind)
	{
		switch ((EquipKind)type)
		{
		case EquipKind.equip_kind_arms:
			// Only indexes from 1 to the last entry are used. A kind of 0 or out of range, e.g. -1
			// or 99, yields the name at CombatWeaponData.Kind.Other's index.
			return (kind > 0 && kind < ArmsKindStr.Length) ? ArmsKindStr[kind] : ArmsKindStr[(int)CombatWeaponData.Kind.Other];

		case EquipKind.equip_kind_vehicle:
			// Vehicle kinds start at 0; an out-of-range value falls back to the first vehicle
			// name.
			return (kind >= 0 && kind < VehicleKindStr.Length) ? VehicleKindStr[kind] : VehicleKindStr[0];

		case EquipKind.equip_kind_armored:
			return "装甲";

		case EquipKind.equip_kind_item:
			return "携行品";
		}

		// Reached only for a type outside the four kinds.
		return string.Empty;
	}
}
