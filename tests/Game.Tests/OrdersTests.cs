using Xunit;

namespace Game.Tests
{
	public class OrdersTests
	{
		/// <summary>
		/// The order's index on the list follows this path prefix.
		/// </summary>
		const string Chip = "Canvas/OrderList(Clone)/OrderListPanel/Orders/order";
		const string Info = "Canvas_Popup/PopupOrderInfo(Clone)/popup/";

		// from home into the order list: the achieved tab lists the achieved order, the daily tab the daily ones; an order's
		// info shows its progress; receiving its reward brings the materials the server tells and takes it off the achieved
		// tab; the back button goes home
		[Fact]
		public void OrdersByTabProgressAndReward()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnOrder");
				string screen = game.Show();
				Assert.Contains(Chip + "1/OrderContet/OrderMsg: 初陣", screen);
				// The achieved tab lists only one order, so no second chip exists.
				Assert.DoesNotContain(Chip + "2/OrderContet/OrderMsg", screen);

				game.Do("tap tabDaily");
				screen = game.Show();
				Assert.Contains(Chip + "1/OrderContet/OrderMsg: 出撃せよ", screen);
				Assert.Contains(Chip + "1/Appearance/AchievementRate: 50%", screen);
				Assert.Contains(Chip + "2/OrderContet/OrderMsg: 本日の補給", screen);

				game.Do("tap order1");
				screen = game.Show();
				Assert.Contains(Info + "Order/Appearance/RateMsg: 遂行中", screen);
				Assert.Contains(Info + "popupProgres/progres1/progresNum: 3/3", screen);
				Assert.Contains(Info + "popupProgres/progres2/progresNum: 0/3", screen);

				game.Do("tap popupCloseBtn", "tap tabAchieved", "tap order1", "tap popupRewardBtn");
				screen = game.Show();
				Assert.Contains("\"param\":{\"id\":1}", game.Output.ToString());
				Assert.Contains("PopupOrderReward(Clone)/popup/popupInside/reward1/rewardName: 高速修復材", screen);
				// Receiving the reward takes fuel from 1500 to 1600.
				Assert.Contains("FuelInfoPanel/lblNum: 1600", screen);

				// received: the achieved tab has nothing to open any more
				game.Do("tap popupCloseBtn", "tap order1");
				// Once received, the achieved tab has no order1 left, so the tap opens no info
				// popup.
				Assert.DoesNotContain("PopupOrderInfo", game.Show());

				game.Do("tap btnBack");
				Assert.Equal("HomeView", game.Scenes[game.Scenes.Length - 1]);
			}
		}
	}
}
