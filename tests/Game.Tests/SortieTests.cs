using Xunit;

namespace Game.Tests
{
	public class SortieTests
	{
		/// <summary>
		/// These prefixes are the paths under which Show reports the expedition list and the home
		/// result popup.
		/// </summary>
		const string Expedition = "Canvas/ExpeditionScrollView(Clone)/Content/ExpeditionNode(Clone)/btnExpedition/";
		const string Result = "HomeView/Canvas/basePanel/DispatchResultPopup(Clone)/imgPanelBack/";

		// from home into the area select: the expedition tab lists the area's expeditions; the one chosen takes a battalion
		// from the unit select, is dispatched, and runs in the list back in the area select; home then shows its result
		[Fact]
		public void ExpeditionDispatchesABattalionAndHomeShowsItsResult()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnSally");
				Assert.Contains("jrsScrollNode(Clone)/btnJrsArea/Text_AreaName: 関東", game.Show());

				game.Do("tap expeditionTabBtn", "tap btnJrsArea");
				string screen = game.Show();
				Assert.Contains(Expedition + "Text_MissionName: 関東警備任務", screen);
				Assert.Contains(Expedition + "Text_MissionTime: 00:30:00", screen);

				game.Do("tap btnExpedition", "tap ConfirmExpeditionBtn(Clone)");
				Assert.Equal("SallyUnitSelectView", game.Scenes[game.Scenes.Length - 1]);
				Assert.Contains("unitCharaGroupPrefab(Clone)/charaBanner1/charaName: ミリア", game.Show());

				game.Do("tap BattleStartBtn(Clone)", "tap popupOKBtn");
				// The dispatch request sends idx 2 and did 301.
				Assert.Contains("\"param\":{\"idx\":2,\"did\":301}", game.Output.ToString());
				Assert.Equal("AreaSelectView", game.Scenes[game.Scenes.Length - 1]);
				// The timer has started from 00:30:00, so only the tens of seconds are matched
				// (00:29:50 to 00:29:59).
				Assert.Contains(Expedition + "Text_MissionTime: 00:29:5", game.Show());

				// Two backs leave the area select and the close ends on home, where the finished
				// expedition's result shows.
				game.Do("tap backBtn", "tap backBtn", "tap btnClose");
				screen = game.Show();
				Assert.Equal("HomeView", game.Scenes[game.Scenes.Length - 1]);
				Assert.Contains(Result + "lblMissionTitle: 関東警備任務", screen);
				Assert.Contains(Result + "RewardPanel/RewardFuel/lblDesc: 燃料 80", screen);

				game.Do("tap DispatchResultPopup(Clone)/imgPanelBack/btnClose");
				Assert.DoesNotContain("DispatchResultPopup(Clone)", game.Show());
			}
		}
	}
}
