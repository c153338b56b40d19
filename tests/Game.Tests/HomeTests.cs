using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		// a new player's way from the title into home, then the present box: receiving one present lowers the count on the
		// home's present button, and the list that follows brings the materials the server now tells; the box opens again
		// after it was closed; a serial code sent from the side menu shows the reward the server answers; the settings'
		// takeover code is made with the typed password
		[Fact]
		public void NewPlayerReachesHomeAndReceivesAPresent()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				Assert.Contains("HomeView", game.Scenes);
				string home = game.Show();
				Assert.Contains("PlayerInfoPanel/lblName: Tester", home);
				Assert.Contains("FuelInfoPanel/lblNum: 1500", home);
				// Three presents wait at the start. Receiving one lowers the balloon to 2.
				Assert.Contains("btnReward/baloon/dispNumText: 3", home);

				game.Do("tap btnReward", "tap rewardRow1");
				string received = game.Show();
				Assert.Contains("receivedRow1/txtName: 燃料", received);
				Assert.Contains("btnReward/baloon/dispNumText: 2", received);

				game.Do("tap RewardDonePopup(Clone)/popup/btnClose");
				// The fuel shows 1500 → 1800 only once the popup is closed, so the present added
				// 300.
				Assert.Contains("FuelInfoPanel/lblNum: 1800", game.Show());

				// the box (the list that follows) closed, it opens again; a serial code's reward shows in the result's rows
				int opened = game.Output.ToString().Split("報酬一覧リクエスト").Length;
				game.Do("tap RewardListPopup(Clone)/popup/btnBack", "tap btnReward", "tap RewardListPopup(Clone)/popup/btnBack",
					"tap btnSideMenu", "tap btnSerialCode", "type txtSerialCode ABCD1234", "tap btnSend");
				Assert.True(game.Output.ToString().Split("報酬一覧リクエスト").Length > opened);
				string serial = game.Show();
				Assert.Contains("CreateSerialCodePopup/pnlResult/rows/row1/txtName: 燃料", serial);
				Assert.Contains("CreateSerialCodePopup/pnlResult/rows/row1/txtNum: 個数: 500", serial);

				// the settings' takeover code: the typed password is sent, the code the answer carries is shown and saved
				game.Do("tap pnlResult/btnOK", "tap btnSideMenu", "tap btnOption", "tap btnTakeover",
					"type txtPassword pass1234", "tap btnSend");
				// The password is sent exactly as it was typed.
				Assert.Contains("\"param\":{\"pwd\":\"pass1234\"}", game.Output.ToString());
				Assert.Contains("pnlFinish/lblCode: TK7Q-2M9X-48LD", game.Show());
				// The code from the answer is also kept in the save data, not only shown.
				Assert.Equal("TK7Q-2M9X-48LD", SingletonMonoBehaviour<AppData>.Instance.savedata.takeoverCode);
				game.Do("tap pnlFinish/btnClose");
				// Closing the finish panel removes the whole takeover popup.
				Assert.DoesNotContain("CreateTakeoverCodePopup", game.Show());
			}
		}
	}
}
