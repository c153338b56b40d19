/// <summary>
/// 部隊編成の定義
/// </summary>
public class BattalionDef
{
	// 装備の種類 (サーバの装備typeと同じ値)
	public enum EquipmentType : int
	{
		Weapon		= 1,	// 武器
		Vehicle		= 2,	// 兵装
		Armor		= 3,	// 装甲
		Luxury		= 4,	// 道具
	}
}
