//＜このクラスの役割＞商品詳細の種別のうち、ユニットと装備の種別
public static class eEquipKind
{
	/// <summary>
	/// Each kind is a constant alias of an SHPUtil detail kind, so its value always equals that
	/// constant.
	/// </summary>
	public const int CHAR			= SHPUtil.DetailKindChara;		//娘
	public const int ARMS			= SHPUtil.DetailKindArms;		//武器
	public const int PETBASIS		= SHPUtil.DetailKindVehicle;	//車両
	public const int PETAUXIILIARY	= SHPUtil.DetailKindSoukou;		//装甲
	public const int SKILL			= SHPUtil.DetailKindOmamori;	//携行品
}
