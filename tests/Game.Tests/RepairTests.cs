using Xunit;

namespace Game.Tests
{
	public class RepairTests
	{
		const string Line = "Canvas/RepairPanel(Clone)/RepaireFactory/RepairLine";

		// from home into the repair lines: repairing a unit starts it on the free line and spends the materials the server
		// tells; fast repair on that line finishes it; the home button goes back home
		[Fact]
		public void RepairAUnitThenFastRepairIt()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				// the menu's home button, once used from another scene, still works here
				game.Do("tap btnPvP", "tap homeBtn", "tap btnClose", "tap btnClose", "tap btnRepair");
				string screen = game.Show();
				Assert.Contains(Line + "1/PurchasedLine(Clone)/RepairInfomation/CharacterInfo/Name: カレン", screen);
				Assert.Contains("UnitList/unit1/LVBack/LV: Lv.12", screen);
				Assert.Contains("UnitList/unit2/LVBack/LV: Lv.8", screen);

				game.Do("tap UnitList/unit1/btnUnit", "tap popupYesBtn");
				screen = game.Show();
				Assert.Contains(Line + "2/PurchasedLine(Clone)/RepairInfomation/CharacterInfo/Name: ミリア", screen);
				// Only the prefix is matched, since the seconds run down.
				Assert.Contains(Line + "2/PurchasedLine(Clone)/RepairInfomation/CharacterInfo/RepairTime: 00:19:5", screen);
				// Starting the repair takes fuel from 1500 to 1440, so 60 is spent.
				Assert.Contains("FuelInfoPanel/lblNum: 1440", screen);
				// The repaired unit leaves the list, so only one row remains.
				Assert.DoesNotContain("UnitList/unit2/LVBack/LV", screen);

				game.Do("tap RepairLine2/PurchasedLine(Clone)/RepairInfomation/btnFastRepair", "tap popupYesBtn", "wait 120");
				Assert.Contains("\"lno\":2,\"cid\":1", game.Output.ToString());
				Assert.Contains(Line + "2/PurchasedLine(Clone)/RepairInfomation/CharacterInfo/RepairTime: 00:00:00", game.Show());

				game.Do("tap homeBtn");
				Assert.Equal("HomeView", game.Scenes[game.Scenes.Length - 1]);
			}
		}
	}
}
