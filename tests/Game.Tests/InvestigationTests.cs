using Xunit;

namespace Game.Tests
{
	public class InvestigationTests
	{
		// from home into the investigation portal and its weapon girl make, which opens on the limited make of the running
		// event, whose girl's detail opens; on the normal make's tab, a make on the free line spends the materials and runs;
		// the fast make finishes the running line, whose girl is received with her effect; then back to the make's lines.
		// The special arms make lists its plans and makes one with its item; the discard's select-all marks every listed arm
		// and the discard request carries them all
		[Fact]
		public void MakeFastMakeAndReceiveAWeaponGirlMakeSpecialArmsAndDiscardAll()
		{
			using (var game = new GameRun())
			{
				game.ReachHome();
				game.Do("tap btnInvestigation", "tap portalWGMakeBtn");
				string screen = game.Show();
				Assert.Contains("LimitedPanel/CharaPanel/NamePanel/txtCharaName: スカーレット", screen);
				// The page opens on the limited make, whose start button carries the limited
				// label.
				Assert.Contains("line2/statusArea/wgMakeStatusStandbyPrefab(Clone)/wgMakeStartBtn/Text: 限定製造開始", screen);
				game.Do("tap wgCharaDetailBtn");
				Assert.Contains("popupCharaDetailPrefab(Clone)/nameVal: スカーレット", game.Show());
				game.Do("tap btnPopupClose");

				game.Do("tap wgModeNormalBtn");
				screen = game.Show();
				Assert.Contains("line1/effectArea/wgMakeEffTimeLeftPrefab(Clone)/time: 00:09:5", screen);
				Assert.Contains("line2/statusArea/wgMakeStatusStandbyPrefab(Clone)/wgMakeStartBtn/Text: 製造開始", screen);

				game.Do("tap wgMakeStartBtn");
				screen = game.Show();
				Assert.Contains("line2/statusArea/wgMakeStatusRunningPrefab(Clone)/status: 製造中", screen);
				// A normal make takes fuel from 1500 to 1400, which means 100 is spent.
				Assert.Contains("FuelInfoPanel/lblNum: 1400", screen);
				Assert.Contains("panel/makeItemPanel/itemNum: 4", screen);

				game.Do("tap line1/statusArea/wgMakeStatusRunningPrefab(Clone)/wgMakeFastBtn");
				Assert.Contains("PopupWGMakeFastConf(Clone)/popupPanel/descPanel/msgDesc: 所持数 : 3 → 2", game.Show());
				// The waits let the fast make finish before the complete button is tapped, and let
				// the receive effect show.
				game.Do("tap popupYesBtn", "wait 60", "tap line1/statusArea/wgMakeStatusCompletePrefab(Clone)/wgMakeCompleteBtn", "wait 240");
				Assert.Contains("imgPanelBack/Text: M4カービンを獲得しました！", game.Show());

				game.Do("tap GetDeliEffNextBtn(Clone)");
				screen = game.Show();
				Assert.DoesNotContain("獲得しました", screen);
				Assert.Contains("line1/statusArea/wgMakeStatusStandbyPrefab(Clone)/wgMakeStartBtn/Text: 製造開始", screen);

				game.Do("tap btnBack", "tap portalARMakeBtn", "tap arModeSpecialBtn", "tap armsMakeListBtn");
				Assert.Contains("PopupARMakeList/popupPanel/listDispArea/plan2/probabilityNum: 製造確率：30％", game.Show());
				game.Do("tap PopupARMakeList/popupPanel/popupOKBtn", "tap armsMakeStartBtn", "wait 300");
				Assert.Contains("arMakePanel(Clone)/panel/makeItemPanel/itemNum: 1", game.Show());

				game.Do("tap PopupARMakeDone(Clone)/popupPanel/popupOKBtn", "tap btnBack", "tap portalARDiscardBtn", "tap arDiscardAllCheckBtn");
				// Select-all marks both listed arms, 2 of the 20 allowed.
				Assert.Contains("mainPanel/selectNodeNum: 選択数 2 / 20", game.Show());
				game.Do("tap arDiscardStartBtn", "tap popupYesBtn");
				// The discard request carries every marked arm's id, joined by commas.
				Assert.Contains("\"param\":{\"arms\":\"101,102\"}", game.Output.ToString());
			}
		}
	}
}
