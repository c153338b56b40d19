using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class OrganizationTests
	{
		// from home into the organization: the first battalion and its members; a member added to an empty slot; a member's
		// detail, whose item window takes its buttons when it closes; a garrison girl's remodeling lists the materials and
		// sends the chosen one; the PvP battalion's tab, a member added to it and its name changed (cut to 14 bytes); the
		// unit list sorted by another key
		[Fact]
		public void BattalionShowsItsMembersTakesANewMemberShowsADetailAndTheUnitListSorts()
		{
			using (var game = new GameRun())
			{
				// Only this test removes its data folder and clears the variable, and it does so
				// even when an assertion fails. An IOException from files still held is ignored.
				try
				{
					game.ReachHome();
					game.Do("tap btnForm");
					Assert.Contains("UnitOrganizationView", game.Scenes);
					string battalion = game.Show();
					Assert.Contains("Organization(Clone)/lblBattalionName: 第1大隊", battalion);
					Assert.Contains("unit1/unitParameter/charaNameVal: ミリア", battalion);
					Assert.Contains("unit2/unitParameter/charaNameVal: カエデ", battalion);
					Assert.DoesNotContain("unit3/unitParameter/charaNameVal", battalion);

					// The first listed unit goes into empty slot 3. The replacement popup must be
					// gone after Yes.
					game.Do("tap unit3/btnAdd", "tap unitListArea/unitInformationLong(Clone)/btnListSelect", "tap btnPopupYes");
					string changed = game.Show();
					Assert.Contains("unit3/unitParameter/charaNameVal: ツバキ", changed);
					Assert.DoesNotContain("ReplacementPopup(Clone)", changed);

					game.Do("tap unit1/btnDetail");
					Assert.Contains("UnitDetailPopup(Clone)/nameVal: ミリア", game.Show());
					game.Do("tap btnUseItem");
					Assert.Contains("ItemListModal(Clone)/btnitemBase(Clone)/lblName: チョコレート", game.Show());
					game.Do("tap btnCancel");
					// Cancel closes the item window along with its rows.
					Assert.DoesNotContain("btnitemBase(Clone)", game.Show());
					game.Do("tap UnitDetailPopup(Clone)/btnPopupClose");
					Assert.DoesNotContain("UnitDetailPopup(Clone)", game.Show());

					game.Do("tap unit2/btnDetail", "tap btnRemodeling");
					Assert.Contains("RemodelingPopup(Clone)/listArea/UnitInfomationMaterial(Clone)/charaNameVal: 素材人形", game.Show());
					game.Do("tap UnitInfomationMaterial(Clone)/btnListSelect", "tap RemodelingPopup(Clone)/btnPopupYes",
						"tap RemodelingCheckPopup(Clone)/btnPopupYes");
					// The remodel request names the girl (ucid 3) and the chosen material (cids
					// 8).
					Assert.Contains("\"ucid\":3,\"cids\":\"8\"", game.Output.ToString());
					// A remodel that throws would still print its popups, so the output is
					// searched for an exception.
					Assert.DoesNotContain("[Exception]", game.Output.ToString());
					game.Do("tap RemodelingResultPopup(Clone)/btnPopupYes", "tap RemodelingPopup(Clone)/btnPopupNo",
						"tap UnitDetailPopup(Clone)/btnPopupClose");

					game.Do("tap btnTagPvP");
					string pvp = game.Show();
					Assert.Contains("Organization(Clone)/lblBattalionName: 戦競部隊", pvp);
					Assert.Contains("pvpUnit2/unitParameter/charaNameVal: カエデ", pvp);
					Assert.DoesNotContain("pvpUnit3/unitParameter/charaNameVal", pvp);
					game.Do("tap pvpUnit3/btnAdd", "tap unitListArea/unitInformationLong(Clone)/btnListSelect", "tap btnPopupYes");
					// Adding to PvP slot 3 sends this exact request, field order included.
					Assert.Contains("\"param\":{\"pid\":1,\"uidx\":5,\"midx\":3,\"bcid\":0,\"ecid\":5}", game.Output.ToString());
					Assert.Contains("pvpUnit3/unitParameter/charaNameVal: ツバキ", game.Show());
					game.Do("tap btnPvPTeamName", "type nameField 戦競部隊アルファ", "tap input/btnYes");
					// Counting two bytes a character, the typed 8 characters are 16 bytes. Cutting
					// to 14 bytes keeps 7 characters.
					Assert.Contains("\"param\":{\"name\":\"戦競部隊アルフ\"}", game.Output.ToString());
					Assert.DoesNotContain("PvPNameInputPopup", game.Show());

					game.Do("tap btnUnitList");
					Assert.Contains("UnitList(Clone)/unitListArea/unit1/charaNameVal: ミリア", game.Show());
					// the last sort button: garrison girls first
					game.Do("tap btnSort", "tap sortBtn(Clone)", "tap unitSortPopupYes");
					string sorted = game.Show();
					Assert.Contains("UnitList(Clone)/lblSortStr: 駐屯地娘", sorted);
					// After this sort カエデ leads the list, where ミリア led before.
					Assert.Contains("UnitList(Clone)/unitListArea/unit1/charaNameVal: カエデ", sorted);
				}
				finally
				{
					Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
					try
					{
						Directory.Delete(game.DataPath, true);
					}
					catch (IOException)
					{
					}
				}
			}
		}

		// the discharge list: a girl chosen (ツバキ, first by member number), the list sorted by another key (garrison girls
		// first: カエデ, then ツバキ), the chosen girl discharged; the list then shows the other girl, not her
		[Fact]
		public void DischargeAfterASortTakesTheChosenGirlOffTheList()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				// ツバキ is chosen before the sort, so the discharge must follow the chosen girl, not
				// her place in the list.
				game.Do("tap btnForm", "tap btnDischarge", "tap listArea/unitInformationLong(Clone)/btnListSelect 1");
				Assert.Contains("DischargePopup(Clone)/sourceArea/unitInformationLong(Clone)/charaNameVal: ツバキ", game.Show());
				game.Do("tap DischargePopup(Clone)/btnSort", "tap sortBtn(Clone)", "tap unitSortPopupYes",
					"tap DischargePopup(Clone)/btnPopupYes", "tap DischargeCheckPopup(Clone)/btnPopupYes",
					"tap DischargeResultPopup(Clone)/btnPopupYes");
				string list = game.Show();
				Assert.Contains("DischargePopup(Clone)/listArea/unitInformationLong(Clone)/charaNameVal: カエデ", list);
				Assert.DoesNotContain("DischargePopup(Clone)/listArea/unitInformationLong(Clone)/charaNameVal: ツバキ", list);
			}
		}

		// a member's item slot: the equipment list sorted by avoidance keeps that order when the equipped ones are hidden and
		// shown again
		[Fact]
		public void EquipmentListKeepsItsSortWhenEquippedOnesAreShownAgain()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnForm", "tap unit1/btnDetail", "tap UnitDetailEquip(Clone)/btnSelect", "tap EquipmentPopup(Clone)/btnSort",
					"tap sortBtn(Clone)", "tap unitSortPopupYes", "tap btnDispEquipped", "tap btnDispEquipped");
				string list = game.Show();
				Assert.Contains("EquipmentPopup(Clone)/listArea/sortStr: 回避", list);
				// (?s) lets the dot span rows, so the order お守り before 応急キット is checked across
				// lines.
				Assert.Matches("(?s)equipmentNameStr: お守り.*equipmentNameStr: 応急キット", list);
			}
		}
	}
}
