using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		// a new player's way from the title into home, then the present box: receiving one present lowers the count on the
		// home's present button, and the list that follows brings the materials the server now tells; the box opens again
		// after it was closed; a serial code sent from the side menu shows the reward the server answers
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

					// the box (the list that follows) closed, it opens again; a serial code's reward shows in the result's rows
					output.GetStringBuilder().Clear();
					foreach (var line in new[]
					{
						"tap RewardListPopup(Clone)/popup/btnBack", "tap btnReward", "tap RewardListPopup(Clone)/popup/btnBack",
						"tap btnSideMenu", "tap btnSerialCode", "type txtSerialCode ABCD1234", "tap btnSend", "show",
					})
					{
						Host.Program.Command(line, output);
					}
					Assert.Contains("報酬一覧リクエスト", output.ToString());
					Assert.Contains("CreateSerialCodePopup/pnlResult/rows/row1/txtName: 燃料", output.ToString());
					Assert.Contains("CreateSerialCodePopup/pnlResult/rows/row1/txtNum: 個数: 500", output.ToString());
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
	}
}
