using Xunit;

namespace Game.Tests
{
	public class SmallScenesTests
	{
		/// <summary>
		/// The prefixes below are the object paths under which Show reports these screens.
		/// </summary>
		const string Furniture = "Canvas/FurnitureListDisp/";
		const string Election = "MainCamera/transCanvas/ElectionWindow(Clone)/";
		const string Friends = "MainCamera/transCanvas/FriendWindow(Clone)/";
		const string Search = "MainCamera/transPopupCanvas/FriendSearchModal/";

		// from home's side menu into the character dictionary, which lists the characters and shows one; into the room
		// rearrangement, where an owned wall is set and another bought; from the home's event into the election, where a vote
		// of two tickets is cast; from the raid into the friends, who are listed, one's unit shown, an unapproved one approved,
		// and a recommended commander asked to be a friend; each goes back home
		[Fact]
		public void DictionaryRearrangementElectionAndFriends()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnSideMenu", "tap btnDictionary");
				string screen = game.Show();
				Assert.Contains("CardPanel/Cards/card3/UnitInfo/UnitNum: 003", screen);
				// The dictionary lists exactly three characters, so a fourth card has no unit
				// info.
				Assert.DoesNotContain("card4/UnitInfo", screen);

				game.Do("tap card1");
				screen = game.Show();
				// Opening card1 requests character 101, whose name and HP the popup shows.
				Assert.Contains("\"param\":{\"chid\":101}", game.Output.ToString());
				Assert.Contains("CharaInfoPopRoot(Clone)/UnitInfo/UnitName: ミリア", screen);
				Assert.Contains("CharaInfoPopRoot(Clone)/UnitInfo/UnitPanel/UnitParam/HP/Text: ：30", screen);

				// This unwinds the character popup, the dictionary and the side menu before the
				// rearrangement opens.
				game.Do("tap btnClose", "tap btnBack", "tap btnClose", "tap btnSideMenu", "tap btnRearrangeRoom");
				screen = game.Show();
				Assert.Contains(Furniture + "rows/row2/Stat: 獲得済み", screen);
				Assert.Contains(Furniture + "rows/row3/Stat: 100Ｒコイン", screen);

				game.Do("tap row2", "tap btnChange");
				screen = game.Show();
				// Setting the owned wall sends pid 1, fid 2, kind 1 and loads wall_002.
				Assert.Contains("\"param\":{\"pid\":1,\"fid\":2,\"kind\":1}", game.Output.ToString());
				Assert.Contains(Furniture + "rows/row1/Stat: 獲得済み", screen);
				// After the change, row2 shows no status while row1 stays owned.
				Assert.DoesNotContain(Furniture + "rows/row2/Stat", screen);
				Assert.Contains("BundleName =/Images/Furniture/wall_002", game.Output.ToString());

				game.Do("tap row3", "tap btnBuy");
				Assert.Contains("RRBuyingPopup(Clone)/txtMessage: 「レンガの壁」を100Ｒコインで購入しますか？", game.Show());
				game.Do("tap btnYes");
				// After paying 100 R coins, row3 reads as owned.
				Assert.Contains(Furniture + "rows/row3/Stat: 獲得済み", game.Show());

				game.Do("tap btnBack", "tap btnClose", "tap btnBanner", "tap btnElection");
				screen = game.Show();
				Assert.Contains(Election + "lblPollRightNum: 5枚", screen);
				Assert.Contains("btnBase(Clone)/lblVote: 2,100票", screen);

				// One plus raises the vote to 2, so the tickets go 5 → 3 and the votes 2,100 →
				// 2,102.
				game.Do("tap btnBase(Clone)", "tap btnPlus", "tap btnVote");
				screen = game.Show();
				Assert.Contains("\"param\":{\"eid\":1,\"cid\":501,\"num\":2}", game.Output.ToString());
				Assert.Contains(Election + "lblPollRightNum: 3枚", screen);
				Assert.Contains("btnBase(Clone)/lblVote: 2,102票", screen);

				// the infantry tab: no candidate is infantry, so none shows
				game.Do("tap btnGarrison");
				Assert.DoesNotContain("btnBase(Clone)/lblName", game.Show());

				game.Do("tap btnCancel", "tap btnClose", "tap btnRaid", "tap btnFriend");
				screen = game.Show();
				Assert.Contains(Friends + "lblFriendNum: 戦友数：2/30人", screen);
				Assert.Contains(Friends + "scrFriends/Content/pnlFriendRow(Clone)/lblName: アキヤマ", screen);
				Assert.Contains(Friends + "scrFriends/Content/pnlFriendRow(Clone)/btnAction/Label: 戦友解除", screen);

				game.Do("tap btnDetail");
				Assert.Contains("UnitCheckPopup(Clone)/playerUnitRow/UnitName: ナガセ隊", game.Show());

				game.Do("tap UnitCheckPopup(Clone)/btnClose", "tap btnUnapproved");
				Assert.Contains(Friends + "scrFriends/Content/pnlFriendRow(Clone)/btnAction/Label: 承認する", game.Show());
				game.Do("tap btnAction");
				Assert.Contains("\"param\":{\"other_pid\":1004,\"other_pf\":9}", game.Output.ToString());
				Assert.Contains("DonePopup(Clone)/lblMessage: 承認しました。", game.Show());
				game.Do("tap DonePopup(Clone)/btnClose");
				// Once the only unapproved player is approved, that list is empty.
				Assert.DoesNotContain("pnlFriendRow", game.Show());

				game.Do("tap btnUserSearch");
				Assert.Contains(Search + "scrUsers/Content/pnlFriendRow(Clone)/lblName: サトウ", game.Show());
				game.Do("tap btnAction");
				Assert.Contains("\"param\":{\"other_pid\":1006,\"other_pf\":9}", game.Output.ToString());
				Assert.Contains("DonePopup(Clone)/lblMessage: 申請しました。", game.Show());

				game.Do("tap DonePopup(Clone)/btnClose", "tap FriendSearchModal/btnClose", "tap homeBtn");
				// Home is reached through the raid and friend scenes, which stay in the scene
				// list.
				Assert.EndsWith("RaidView,FriendView,HomeView", string.Join(",", game.Scenes));
			}
		}
	}
}
