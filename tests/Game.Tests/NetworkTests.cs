/*
 * Tests how WWWManager reacts to server responses by running the game inside GameRun and checking
 * on-screen text and the scene list. One test checks that a server error shows its message in a
 * popup and that tapping OK runs the retry callback; the other checks that maintenance opens
 * MaintenanceView with its time window.
 */
using Quarotor.Common.Network;
using Quarotor.Foundation;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests
	{
		[Fact]
		public void ServerErrorCodeShowsItsMessageInThePopup()
		{
			using (var game = new GameRun())
			{
				var net = SingletonMonoBehaviour<WWWManager>.Instance;
				bool retried = false;
				// The callback reissues the same request and records its return value in retried.
				net.PostRequest(WWWDef.APIType.PurchaseLicense, () => retried = net.PostRequest(WWWDef.APIType.PurchaseLicense));
				// Pumps the engine so the response arrives and the popup exists before the
				// asserts.
				Engine.RunUntilIdle(300);

				Assert.Equal(WWWDef.Result.SurverError, net.Result);
				Assert.Contains("GeneralInfoPopup(Clone)/lblMessage: ライセンスキーを発行できません。", game.Show());

				// the popup's close callback may send the request again
				game.Do("tap btnOK");
				Assert.True(retried);
				// After the retry, the manager remains in the error state.
				Assert.Equal(WWWDef.WWWState.ErrorEvent, net.WWWState);
			}
		}

		[Fact]
		public void MaintenanceCodeOpensMaintenanceView()
		{
			using (var game = new GameRun(maintenance: true))
			{
				Assert.Equal(new[] { "TitleView", "MaintenanceView" }, game.Scenes);
				Assert.Contains("12/10 10:00 ～ 12/10 15:00", game.Show());
			}
		}
	}
}
