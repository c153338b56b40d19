using Quarotor.Foundation;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class ManeuverPvpTests
	{
		const string Main = "Canvas/PVPMainRoot(Clone)/";
		const string Row = "Canvas/PVPRankingModal(Clone)/pnlRanking/scrRanking/Content/RankingRow(Clone)/";
		/// <summary>
		/// Screen lines hold full paths and Contains matches any part, so this partial path still
		/// finds each opponent row.
		/// </summary>
		const string Opponent = "Content/OpponentNode(Clone)/opponentNodeBody/infoPanel/info/";

		// from home into PvP: the new season's class reset greets the player, the home shows the class's points, medals and
		// record; the battalion repair's popup closes on No, the ranking lists the class, the repair's Yes sends the repair
		// (the recorded home allows it); back home, the maneuver lists its opponents, shows the chosen one's unit
		// beside the player's and starts the battle: combat opens with the player's unit against the opponent's (the start
		// data as it stands when the combat scene opens); on the game's auto button the battle runs to its end, its result is
		// posted with the start's token and the chosen opponent, and the result screen leads home
		[Fact]
		public void PvPHomeAndRankingThenManeuverStartsABattle()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnPvP");
				string screen = game.Show();
				// The class reset popup greets the first PvP entry of the season, before the
				// home's own values.
				Assert.Contains("PopupClassReset(Clone)/lblMsg: 前回の成績により\n高速修理材2個、\nチャレンジメダル100枚獲得しました。\n今回は【Cクラス】からスタートです!", screen);
				Assert.Contains(Main + "PlayerPanel/RecordClassInfo/ItemExchange/CoinNum: ×450", screen);
				Assert.Contains(Main + "lblClsUPNum: 100", screen);
				Assert.Contains(Main + "playerUnitRow/UnitName: 戦競部隊", screen);

				game.Do("tap PopupClassReset(Clone)/btnClose", "tap btnUnitRepair");
				Assert.Contains("RepairBattalionConfPopup(Clone)/popup/popupInside/UnitInfo/UnitName: 戦競部隊", game.Show());
				// No closes the repair popup without a repair request.
				game.Do("tap popupNoBtn", "tap btnRanking");
				screen = game.Show();
				Assert.DoesNotContain("RepairBattalionConfPopup", screen);
				Assert.Contains(Row + "lblName: 九条", screen);
				Assert.Contains(Row + "lblRank: 5位", screen);

				game.Do("tap PVPRankingModal(Clone)/btnBack", "tap btnUnitRepair", "tap popupYesBtn");
				// The repair is checked through the view's step, PVPGS_UNIT_REPAIR_DONE.
				Assert.Equal(PVPDef.PVPGS_UNIT_REPAIR_DONE, UnityEngine.Object.FindObjectOfType<PVPView>().pvpstep);

				// the scene's back button closes the repair's result popup, then the PvP home goes home
				game.Do("tap btnBack", "tap PVPMainRoot(Clone)/btnClose", "tap btnClose", "tap btnClose",
					"tap btnManeuvers");
				screen = game.Show();
				Assert.Contains(Opponent + "opponent_name: 佐久間", screen);
				Assert.Contains(Opponent + "opponent_name: 高杉", screen);
				Assert.Contains(Opponent + "opponent_name: 九条", screen);

				game.Do("tap opponentSelBtn");
				screen = game.Show();
				Assert.Contains("opponentUnitDispPrefab(Clone)/opponentInfo/opponent_name: 高杉", screen);
				Assert.Contains("ManeuverUnitDisp(Clone)/costFuelNum: 60", screen);

				SortieStart handed = null;
				// The start data is captured when CombatView opens, before the battle can change
				// it.
				Engine.SceneOpened += scene => { if (scene == "CombatView") handed = SingletonMonoBehaviour<AppData>.Instance.sortieStartData; };
				game.Do("tap btnManeuverStart(Clone)");
				// The start request names the chosen opponent, 20002. Its sortieid and the
				// result's opid must carry the same value.
				Assert.Contains("\"param\":{\"idx\":1,\"oid\":20002}", game.Output.ToString());
				Assert.Equal("CombatView", game.Scenes[game.Scenes.Length - 1]);
				Assert.Equal("高杉隊", handed.enemy_unit.selectUnitName);
				Assert.Equal(2, handed.enemy_unit.enemy.Count);
				Assert.Equal("第1部隊", handed.sallyUnit.selectUnitName);
				Assert.Equal(20002, handed.sortieid);

				game.Do("wait 600", "tap Wedge", "tap btnDeploy");
				game.PlayOnAuto();
				// The result post reuses the start's token 60001. res is one digit and dtl is any
				// number.
				Assert.Matches("\"param\":\\{\"tkn\":60001,\"res\":\\d,\"dtl\":\\d+,\"opid\":20002,", game.Output.ToString());
				// Next is tapped at most 40 times, stopping as soon as the result view is left.
				for (int i = 0; i < 40 && Engine.ActiveScene == "BattleResultView"; i++) game.Do("wait 60", "tap NextBtn(Clone)");
				Assert.Equal("HomeView", game.Scenes[game.Scenes.Length - 1]);
			}
		}
	}
}
