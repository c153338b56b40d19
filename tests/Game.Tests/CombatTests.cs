using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quarotor.Foundation;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class CombatTests
	{
		// from home a sortie area, its prefecture and a map chip (by a tap on the hex map) are chosen, a battalion is sent
		// into combat; after the formation a unit moves and attacks by taps on the hex chips, then the battle plays on
		// auto: units move over the hex map, the enemy acts, both sides take hits, the battle ends and its result
		// (experience, items, spoils, a new girl, the area taken) leads back home
		[Fact]
		public void SortieIntoABattleOnAutoThenItsResultAndHome()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnSally", "tap btnJrsArea");
				Assert.Contains("PrefectureNode(Clone)/btnPrefecture/Text: 東京", game.Show());

				game.Do("tap btnPrefecture");
				string screen = game.Show();
				Assert.Contains("MapInfo(Clone)/info_prfName: 東京", screen);
				Assert.Contains("MapInfo(Clone)/info_sortieName: 新宿", screen);
				// Tapping a map chip switches the chosen sortie away from the prefecture's first
				// one.
				game.Do("tap chip_1306");
				Assert.Contains("MapInfo(Clone)/info_sortieName: 品川", game.Show());

				game.Do("tap ConfirmMapBtn(Clone)");
				Assert.Contains("unitCharaGroupPrefab(Clone)/charaBanner1/charaName: ミリア", game.Show());

				// The scene list must end in CombatView reached through BlankScene. A later
				// assertion on the scenes depends on that order.
				game.Do("tap BattleStartBtn(Clone)", "wait 600", "tap Wedge", "tap btnDeploy");
				Assert.EndsWith("SallyUnitSelectView,BlankScene,CombatView", string.Join(",", game.Scenes));

				// the units as the battle goes: where each stood when placed, whether it moved, whether it was hit
				var placed = new Dictionary<CombatUnitObj, IntVector2>();
				var moved = new HashSet<CombatUnitObj>();
				var hit = new HashSet<CombatUnitObj>();
				void Watch()
				{
					foreach (var unit in UnityEngine.Object.FindObjectsOfType<CombatUnitObj>())
					{
						// Only controllable units standing on a chip are watched.
						if (unit.rideChip == null || unit.Data.unitType != UnitDef.UnitType.Controllable) continue;
						// A unit's first sighting fixes its start. Any later different coordinate
						// marks it moved for good, even if it steps back.
						if (!placed.ContainsKey(unit)) placed[unit] = unit.hexChipCoordinate;
						else if (!placed[unit].Equals(unit.hexChipCoordinate)) moved.Add(unit);
						// A unit counts as hit once any watched frame finds it below max HP.
						if (unit.Data.currentHp < unit.Data.maxHp) hit.Add(unit);
					}
				}

				// by taps on the hex chips: the player picks a unit, moves it beside an enemy and attacks that enemy
				var combat = UnityEngine.Object.FindObjectOfType<CombatManager>();
				var data = SingletonMonoBehaviour<AppData>.Instance.combatGameData;
				// Frames run until the player's turn reaches unit selection, at most 3000. If that
				// step never comes the loop just ends, and the taps below fail.
				for (int frame = 0; frame < 3000 && (combat.GetCombatStep != CombatDef.CombatStep.PlayerTurn || data.currentTurnStep != CombatDef.TurnStep.UnitSelect); frame++)
				{
					Watch();
					Engine.RunFrame();
				}
				game.Do("wait 60");
				var units = UnityEngine.Object.FindObjectsOfType<CombatUnitObj>().Where(u => u.rideChip != null && u.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
				var mover = units.First(u => u.position == CombatUnitObj.Position.Player);
				game.Do("tap " + mover.rideChip.name);
				// The destination is a free chip in the movable area that is one chip from some
				// enemy. First throws if there is none.
				var to = UnityEngine.Object.FindObjectOfType<MovableArea>().MovableChipList.First(c => c.placementUnit == null && units.Any(e => e.position == CombatUnitObj.Position.Enemy && CombatHexMap.GetChipDistance(c, e.rideChip) == 1));
				// The target stands next to that chip, so the attack needs no further move.
				var enemy = units.First(e => e.position == CombatUnitObj.Position.Enemy && CombatHexMap.GetChipDistance(to, e.rideChip) == 1);
				int enemyHp = enemy.Data.currentHp;
				game.Do("tap " + to.name);
				Assert.Equal(to.Coordinate, mover.hexChipCoordinate);
				game.Do("tap " + enemy.rideChip.name, "wait 60");
				// An attack may miss. The HP then stays the same and the damage text reads MISS.
				Assert.True(enemy.Data.currentHp < enemyHp || enemy.transform.Find("DamageTextRoot/DamageText").GetComponent<UnityEngine.TextMesh>().text == "MISS");

				// then on auto
				game.PlayOnAuto(Watch);
				// Watch ran on every frame of the auto battle, so these cover the whole battle on
				// both sides.
				Assert.Contains(moved, u => u.position == CombatUnitObj.Position.Enemy);
				Assert.Contains(moved, u => u.position == CombatUnitObj.Position.Player);
				Assert.Contains(hit, u => u.position == CombatUnitObj.Position.Enemy);
				Assert.Contains(hit, u => u.position == CombatUnitObj.Position.Player);
				Assert.Contains("\"param\":{\"tkn\":50001,", game.Output.ToString());
				Assert.Equal("BattleResultView", game.Scenes.Last());
				// the experience posted is the result's: the end-state bonus and the best unit's 1.5 are given once
				string post = game.Output.ToString().Split('\n').Last(l => l.Contains("\"param\":{\"tkn\":50001,"));
				// The act values of the last result post must equal the getExp of the last
				// acts.Length units, in order. For example, 3 acts are compared with the list's
				// last 3 entries.
				var acts = Regex.Matches(post, "\"act\":(\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
				Assert.Equal(CombatResultData.Instance.unitDataList.Select(u => u.getExp).TakeLast(acts.Length), acts);

				var screens = new List<string>();
				// The result texts are spread over several pages, so each page's screen is kept.
				// At most 40 rounds are made, stopping once the result view is left.
				for (int i = 0; i < 40 && game.Scenes.Last() == "BattleResultView"; i++)
				{
					screens.Add(game.Show());
					game.Do("wait 60", "tap NextBtn(Clone)", "tap BackHomeBtn(Clone)");
				}
				string result = string.Join("\n", screens);
				Assert.Contains("CharaStat(Clone)/unitCharaBanner/charaName: ミリア", result);
				Assert.Contains("spoilsCharaPrefab(Clone)/messageCanvas/imgPanelBack/Text: リナを鹵獲しました", result);
				Assert.Contains("obtainCharaPrefab(Clone)/images/messageCanvas/imgPanelBack/Text: ユイを獲得しました！", result);
				Assert.Equal("HomeView", game.Scenes.Last());
			}
		}

		// a sortie with the helicopter scout, which succeeds (the battalion's search): the enemy is deployed first, then the
		// formation menu; in the battle the hidden menu's retreat ends it as a retreat (res 3), posted before the result view
		[Fact]
		public void HelicopterScoutThenRetreatFromTheHiddenMenu()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnSally", "tap btnJrsArea", "tap btnPrefecture", "tap ConfirmMapBtn(Clone)", "tap helicopter",
					"tap BattleStartBtn(Clone)", "wait 600", "tap Wedge", "tap btnDeploy", "wait 300", "tap btnShowHideMenu");
				Assert.Contains("category:CombatItem action:Heli", game.Output.ToString());
				Assert.Contains("basePanel/HideMenu/imgHideMenuBack/btnSupportBombing/lblSub", game.Show());

				game.Do("tap btnEvacuation", "wait 300");
				Assert.Contains("\"param\":{\"tkn\":50001,\"res\":3,", game.Output.ToString());
				Assert.Equal("BattleResultView", game.Scenes.Last());
			}
		}
	}
}
