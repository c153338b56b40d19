/*
 * Tests of the title flow, each inside a fresh GameRun that is disposed at the end: a new player
 * names themself and picks a post, an empty name is refused, and save data carries over from one
 * run to a second run given the first one's data path. Player state is read from the AppData
 * singleton.
 */
using System.IO;
using System.Linq;
using Quarotor.Foundation;
using Xunit;

namespace Game.Tests
{
	public class TitleTests
	{
		/// <summary>
		/// The name-entry taps shared by two tests: the name テスト司令 is typed and confirmed.
		/// </summary>
		static readonly string[] NameInput = { "tap btnGameStart", "type nameField テスト司令", "tap btnNext", "tap btnYes" };

		[Fact]
		public void NewPlayerGetsANameAPostAndReachesHome()
		{
			using (var game = new GameRun())
			{
				game.Do(NameInput);
				// the next post (Ishikawa) after Toyama, its character decided
				game.Do("wait 900", "tap btnToyama", "wait 300", "tap btnNext", "wait 300");
				Assert.Contains("areaInfoPanel(Clone)/imgPanelBack/namePanel: 石川担当", game.Show());
				game.Do("tap btnDecide", "wait 300", "tap MessageBox", "tap MessageBox", "tap MessageBox");

				Assert.Contains("\"param\":{\"cid\":201}", game.Output.ToString());
				// The scenes must be exactly these four in this order, so any extra scene fails
				// the test.
				Assert.Equal(new[] { "TitleView", "PostSelectionView", "OpeningView", "HomeView" }, game.Scenes);
				Assert.Equal("p-0001", SingletonMonoBehaviour<AppData>.Instance.PlayerID);
				Assert.True(SingletonMonoBehaviour<AppData>.Instance.savedata.isPostSelected);
			}
		}

		[Fact]
		public void EmptyNameIsRefused()
		{
			using (var game = new GameRun())
			{
				// Nothing is typed after the field name, so the name is empty.
				game.Do("tap btnGameStart", "type nameField ", "tap btnNext", "tap btnYes", "wait 300");

				Assert.Contains("NameInputPopup/imgPanelBack/nameField [input]:", game.Show());
				Assert.DoesNotContain("rte_player_make", game.Output.ToString());
				Assert.Equal("", SingletonMonoBehaviour<AppData>.Instance.PlayerID);
			}
		}

		[Fact]
		public void ReturningPlayerIsFoundInTheSaveData()
		{
			string data;
			using (var first = new GameRun())
			{
				first.Do(NameInput);
				data = first.DataPath;
			}
			// The second run opens the first run's data, so game start skips the name popup and
			// goes straight to post selection.
			using (var second = new GameRun(data))
			{
				second.Do("tap btnGameStart", "wait 900");

				Assert.Equal("p-0001", SingletonMonoBehaviour<AppData>.Instance.PlayerID);
				Assert.DoesNotContain("NameInputPopup", second.Show());
				Assert.Equal("PostSelectionView", second.Scenes.Last());
			}
		}

		[Fact]
		public void SaveDataIsStoredEncryptedAndReadBack()
		{
			string data;
			using (var first = new GameRun())
			{
				var appData = SingletonMonoBehaviour<AppData>.Instance;
				appData.savedata.playerID = "p-0777";
				appData.savedata.icd = "icd-0777";
				appData.Save();
				data = first.DataPath;
			}
			// The player id must not appear as plain text in the saved file, yet the next run
			// still reads it back.
			Assert.DoesNotContain("p-0777", File.ReadAllText(Path.Combine(data, "_save/LocalDat.dat")));
			using (new GameRun(data))
			{
				Assert.Equal("p-0777", SingletonMonoBehaviour<AppData>.Instance.PlayerID);
				Assert.Equal("icd-0777", SingletonMonoBehaviour<AppData>.Instance.savedata.icd);
			}
		}
	}
}
