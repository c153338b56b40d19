using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each step's taps run in order, so every assertion depends on the state left by the steps
	/// before it.
	/// </summary>
	public class ShopTests
	{
		// from home into the shop: the items by category; buying virtual money answers unpaid (no coins added) and the shop
		// goes on; buying the second item of a category with virtual money spends it and shows that item; an owned item
		// tapped; back home
		[Fact]
		public void ListBuyVirtualMoneyUnpaidBuyAnItemThenGoHome()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnShop");
				string screen = game.Show();
				Assert.Contains("ShopViewPanel/rows/row1/txtItemName: 資材まとめ買いセット", screen);
				Assert.Contains("btnVMBuy/Label: 1000", screen);

				game.Do("tap btnResources");
				screen = game.Show();
				Assert.Contains("ShopViewPanel/rows/row1/txtItemName: 燃料パック", screen);
				Assert.Contains("ShopViewPanel/rows/row3/txtItemName: 弾薬パック", screen);

				// The payment UI is opened for itm_9002 but the purchase fails, so the virtual
				// money shown must still be 1000.
				game.Do("tap btnVMBuy", "tap btnCoin580");
				Assert.Contains("showPaymentUI(itm_9002", game.Output.ToString());
				Assert.Contains("***仮想通貨購入失敗***", game.Output.ToString());
				screen = game.Show();
				Assert.Contains("PopupVMList(Clone)/txtVMOwn: 1000", screen);
				Assert.Contains("btnVMBuy/Label: 1000", screen);

				game.Do("tap PopupVMList(Clone)/btnClose", "tap btnArms");
				screen = game.Show();
				Assert.DoesNotContain("PopupVMList", screen);
				Assert.Contains("ShopViewPanel/rows/row1/txtItemName: 試作小銃", screen);
				// The arms category holds a single item, so no second row may appear.
				Assert.DoesNotContain("ShopViewPanel/rows/row2/txtItemName", screen);

				game.Do("tap btnResources", "tap row2", "tap btnOK");
				Assert.Contains("popupItemBuyDone(Clone)/popup/rows/row1/txtItemName: 鋼材パック", game.Show());
				game.Do("tap popupItemBuyDone(Clone)/popup/btnClose");
				screen = game.Show();
				// The virtual money drops from 1000 to 900, so the steel pack cost 100.
				Assert.Contains("btnVMBuy/Label: 900", screen);
				Assert.Contains("SteelInfoPanel/lblNum: 1900", screen);

				// an owned item's row takes no tap: the tabs and back still work
				game.Do("tap btnOwnItem", "tap row1", "tap btnArms");
				Assert.Contains("ShopViewPanel/rows/row1/txtItemName: 試作小銃", game.Show());

				game.Do("tap btnBack", "wait 200");
				Assert.Equal("HomeView", game.Scenes[game.Scenes.Length - 1]);
			}
		}
	}
}
