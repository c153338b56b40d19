//========================================
/**
* \note 研究本部の定義系：武器娘製造のモード・ボタン・購入アイテム・素材量
*/
//==========================================
public static partial class IVResDefine
{
	/// 武器娘製造：素材投下量の最小値
	public const int WgMakeMaterialMin = WG_INVEST_VAL_MIN;
	/// 武器娘製造：素材スライダー1目盛りの素材量
	public const int WgMakeMaterialRadix = WG_INVEST_UNIT_VAL;

	/// 武器娘製造：製造企画(モード)
	public enum WgMakeMode
	{
		/// <summary>
		/// Each mode value is its WG_MAKE_MODE_ constant, so casting to or from int keeps those
		/// codes.
		/// </summary>
		Normal		= WG_MAKE_MODE_NORMAL,
		Special1	= WG_MAKE_MODE_SPECIAL_SEL1,
		Special2	= WG_MAKE_MODE_SPECIAL_SEL2,
		Special3	= WG_MAKE_MODE_SPECIAL_SEL3,
	}

	/// 武器娘製造：ボタンから通知する状態
	public enum WgMakeBtnStatus
	{
		/// <summary>
		/// Button statuses reuse the IV_WG_MAKE_BTN_ codes from WeaponGirlMake, so a status cast to
		/// int equals that code.
		/// </summary>
		List			= WeaponGirlMake.IV_WG_MAKE_BTN_LIST,
		ModeNormal		= WeaponGirlMake.IV_WG_MAKE_BTN_MODE_NORMAL,
		ModeSpecialSel1	= WeaponGirlMake.IV_WG_MAKE_BTN_MODE_SPECIAL_SEL1,
		ModeSpecialSel2	= WeaponGirlMake.IV_WG_MAKE_BTN_MODE_SPECIAL_SEL2,
		ModeSpecialSel3	= WeaponGirlMake.IV_WG_MAKE_BTN_MODE_SPECIAL_SEL3,
	}

	/// 武器娘製造：購入アイテム(特殊素材一覧の枠)
	public enum WgMakeBuyItemId
	{
		BuyNone		= WG_MAKE_BUY_MATERIAL_GOODS_NONE,
		/// <summary>
		/// Two names differ from their constants: BuyDefault takes the _LIME code and BuyAdd takes
		/// the _NORMAL code.
		/// </summary>
		BuyDefault	= WG_MAKE_BUY_MATERIAL_GOODS_LIME,
		BuyAdd		= WG_MAKE_BUY_MATERIAL_GOODS_NORMAL,
		BuySP1		= WG_MAKE_BUY_MATERIAL_GOODS_SP1,
		BuySP2		= WG_MAKE_BUY_MATERIAL_GOODS_SP2,
		BuySP3		= WG_MAKE_BUY_MATERIAL_GOODS_SP3,
		BuySP4		= WG_MAKE_BUY_MATERIAL_GOODS_SP4,
	}
}
