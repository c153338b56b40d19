using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		// a new player's way from the title into home, then the present box: receiving one present lowers the count on the
		// home's present button, and the list that follows brings the materials the server now tells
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
				Assert.Contains("btnReward/baloon/dispNumText: 3", home);

				game.Do("tap btnReward", "tap rewardRow1");
				string received = game.Show();
				Assert.Contains("receivedRow1/txtName: 燃料", received);
				Assert.Contains("btnReward/baloon/dispNumText: 2", received);

				game.Do("tap RewardDonePopup(Clone)/popup/btnClose");
				Assert.Contains("FuelInfoPanel/lblNum: 1800", game.Show());
			}
		}
	}
}
