public partial class ShopView
{
		//--------------------------------------------------------
		// 画面のボタンから通知する状態(shpstat)
		//--------------------------------------------------------
		public static class ShopStat
		{
			// 獲得のお礼(獲得ポップアップを閉じる)
			public const int THX = SHPDefine.SHPGS_SHP_BUY_SHOPGIRL_EFF;
		}
}
