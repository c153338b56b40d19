using Xunit;

namespace Game.Tests
{
	public class RaidTests
	{
		const string Window = "MainCamera/transCanvas/RaidMainWindow(Clone)/";
		const string Popups = "MainCamera/transPopupCanvas/";

		// from home into the raid: its bosses are listed; the beaten one's reward is received; relief is asked for the own
		// boss; the records and the rules are shown; the battalion repair popup closes on No; the used-up raid cost is
		// recovered with virtual money; then the battle with the own boss goes into combat, is won on the game's auto
		// button, its result is posted with the boss's id and the raid shows the boss beaten
		[Fact]
		public void BossesRewardReliefRecordsRulesCostAndBattle()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnRaid");
				string screen = game.Show();
				Assert.Contains(Window + "playerUnitRow/UnitName: 第1大隊", screen);
				Assert.Contains("RaidBossPanel(Clone)/lblEnclName: 発見者：Tester", screen);
				// The beaten boss is already marked done when the raid opens.
				Assert.Contains("RaidBossPanel(Clone)/lblTime: 討伐完了", screen);

				game.Do("tap btnBtlAndRwd");
				screen = game.Show();
				// The reward request names boss 2, the beaten one.
				Assert.Contains("\"param\":{\"rbid\":2}", game.Output.ToString());
				Assert.Contains(Popups + "RaidRewardPopup(Clone)/RwdFuel/lblNum: 300", screen);
				Assert.Contains("transRewards/RewardItem(Clone)/lblName: 弾薬", screen);

				game.Do("tap btnClose", "tap btnRelief", "tap btnAllRelief");
				// The relief request names the own boss, 1.
				Assert.Contains("\"param\":{\"rescue\":2,\"rbid\":1}", game.Output.ToString());
				Assert.Contains(Popups + "DonePopup(Clone)/lblMessage: 救援要請を行いました", game.Show());

				game.Do("tap btnClose", "tap btnRaidInfo");
				Assert.Contains(Popups + "RaidRecordModal(Clone)/lblCrushNum: 4体", game.Show());

				game.Do("tap RaidRecordModal(Clone)/btnClose", "tap btnRule");
				// The rules load their images from the raid tutorial bundle, seen only in the
				// output.
				Assert.Contains("BundleName =/Images/raid/tutorial", game.Output.ToString());

				game.Do("tap RaidRulePopup(Clone)/btnClose", "tap btnUnitsRepair");
				Assert.Contains(Popups + "RepairBattalionConfPopup(Clone)/popup/popupInside/UnitInfo/UnitName: 第1大隊", game.Show());
				game.Do("tap popupNoBtn", "tap btnRepair");
				// No closes the repair popup without repairing.
				Assert.DoesNotContain("RepairBattalionConfPopup", game.Show());
				// The raid cost is used up, so the battle button first offers its recovery.
				Assert.Contains(Popups + "PopupRCPurchaseConf(Clone)/lblItemName: 共闘コスト回復", game.Show());
				game.Do("tap btnBuy");
				Assert.Contains(Popups + "DonePopup(Clone)/lblMessage: 共闘コストが回復しました。", game.Show());

				game.Do("tap btnClose", "tap btnBtlAndRwd", "tap btnYes");
				Assert.Contains("\"param\":{\"rbid\":1}", game.Output.ToString());
				Assert.EndsWith("RaidView,BlankScene,CombatView", string.Join(",", game.Scenes));

				game.Do("wait 600", "tap Wedge", "tap btnDeploy");
				game.PlayOnAuto();
				// The result post carries a win (res 1) for boss 1.
				Assert.Matches("\"param\":\\{\"res\":1,.*\"rbid\":1,", game.Output.ToString());
				// No tap is made: the wait lets the result view return to RaidView by itself.
				game.Do("wait 3000");
				Assert.EndsWith("CombatView,BattleResultView,RaidView", string.Join(",", game.Scenes));
				Assert.Contains("RaidBossPanel(Clone)/lblTime: 討伐完了", game.Show());
			}
		}
	}
}
