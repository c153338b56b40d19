using System;
using System.IO;
using Quarotor.Foundation;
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
			string data = Path.Combine(Path.GetTempPath(), "home-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
			var output = new StringWriter();
			try
			{
				using (var server = new GameServer.Server())
				{
					Host.Program.Start(server, output);
					foreach (var line in new[]
					{
						"tap btnGameStart", "type nameField Tester", "tap btnNext", "tap btnYes", "wait 900",
						"tap btnToyama", "wait 300", "tap btnDecide", "wait 300",
						"tap MessageBox", "tap MessageBox", "tap MessageBox",
						"tap btnClose", "tap btnClose", "show",
					})
					{
						Host.Program.Command(line, output);
					}
					string home = output.ToString();
					Assert.Contains("[scene] HomeView", home);
					Assert.Contains("PlayerInfoPanel/lblName: Tester", home);
					Assert.Contains("FuelInfoPanel/lblNum: 1500", home);
					Assert.Contains("btnReward/baloon/dispNumText: 3", home);

					output.GetStringBuilder().Clear();
					foreach (var line in new[] { "tap btnReward", "tap rewardRow1", "show" })
					{
						Host.Program.Command(line, output);
					}
					Assert.Contains("receivedRow1/txtName: 燃料", output.ToString());
					Assert.Contains("btnReward/baloon/dispNumText: 2", output.ToString());

					output.GetStringBuilder().Clear();
					foreach (var line in new[] { "tap RewardDonePopup(Clone)/popup/btnClose", "show" })
					{
						Host.Program.Command(line, output);
					}
					Assert.Contains("FuelInfoPanel/lblNum: 1800", output.ToString());
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
				// the bundle cache may still be writing in its own thread: what it leaves stays in the temp folder
				try
				{
					Directory.Delete(data, true);
				}
				catch (IOException)
				{
				}
			}
		}

		// the settings' takeover code: the typed password is sent, the code the answer carries is shown and saved
		[Fact]
		public void TakeoverCodeIsMadeWithTheTypedPassword()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnSideMenu", "tap btnOption", "tap btnTakeover", "type txtPassword pass1234", "tap btnSend");
				Assert.Contains("\"param\":{\"pwd\":\"pass1234\"}", game.Output.ToString());
				Assert.Contains("pnlFinish/lblCode: TK7Q-2M9X-48LD", game.Show());
				Assert.Equal("TK7Q-2M9X-48LD", SingletonMonoBehaviour<AppData>.Instance.savedata.takeoverCode);

				game.Do("tap pnlFinish/btnClose");
				Assert.DoesNotContain("CreateTakeoverCodePopup", game.Show());
			}
		}
	}
}
