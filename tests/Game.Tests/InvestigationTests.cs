using Xunit;

namespace Game.Tests
{
	public class InvestigationTests
	{
		// from home into the investigation portal and its weapon girl make, which opens on the limited make of the running
		// event; on the normal make's tab, a make on the free line spends the materials and runs; the fast make finishes the
		// running line, whose girl is received with her effect; then back to the make's lines
		[Fact]
		public void MakeFastMakeAndReceiveAWeaponGirl()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnInvestigation", "tap portalWGMakeBtn");
				string screen = game.Show();
				Assert.Contains("LimitedPanel/CharaPanel/NamePanel/txtCharaName: スカーレット", screen);
				Assert.Contains("line2/statusArea/wgMakeStatusStandbyPrefab(Clone)/wgMakeStartBtn/Text: 限定製造開始", screen);

				game.Do("tap wgModeNormalBtn");
				screen = game.Show();
				Assert.Contains("line1/effectArea/wgMakeEffTimeLeftPrefab(Clone)/time: 00:09:5", screen);
				Assert.Contains("line2/statusArea/wgMakeStatusStandbyPrefab(Clone)/wgMakeStartBtn/Text: 製造開始", screen);

				game.Do("tap wgMakeStartBtn");
				screen = game.Show();
				Assert.Contains("line2/statusArea/wgMakeStatusRunningPrefab(Clone)/status: 製造中", screen);
				Assert.Contains("FuelInfoPanel/lblNum: 1400", screen);
				Assert.Contains("panel/makeItemPanel/itemNum: 4", screen);

				game.Do("tap line1/statusArea/wgMakeStatusRunningPrefab(Clone)/wgMakeFastBtn");
				Assert.Contains("PopupWGMakeFastConf(Clone)/popupPanel/descPanel/msgDesc: 所持数 : 3 → 2", game.Show());
				game.Do("tap popupYesBtn", "wait 60", "tap line1/statusArea/wgMakeStatusCompletePrefab(Clone)/wgMakeCompleteBtn", "wait 240");
				Assert.Contains("imgPanelBack/Text: M4カービンを獲得しました！", game.Show());

				game.Do("tap GetDeliEffNextBtn(Clone)");
				screen = game.Show();
				Assert.DoesNotContain("獲得しました", screen);
				Assert.Contains("line1/statusArea/wgMakeStatusStandbyPrefab(Clone)/wgMakeStartBtn/Text: 製造開始", screen);
			}
		}
	}
}
