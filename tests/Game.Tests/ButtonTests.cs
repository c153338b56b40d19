using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class ButtonTests
	{
		static int Frames(UGUIMenuButton button, int count)
		{
			int clicks = 0;
			for (int i = 0; i < count; i++)
			{
				Engine.RunFrame();
				// Polled after every frame, so the result is the number of frames on which
				// ClickAction was true.
				if (button.ClickAction()) clicks++;
			}
			return clicks;
		}

		[Fact]
		public void ClickBlinksThenActsOnceAndAgainUnlessUsedAndALockedButtonDoesNothing()
		{
			using (new GameRun())
			{
				var button = new GameObject("btnTest").AddComponent<UGUIMenuButton>();
				int events = 0;
				button.onClick = sender => events++;

				button.SetLock(true);
				Pointer.Tap(button.gameObject);
				Assert.Equal(0, Frames(button, 30));
				Assert.Equal(0, events);

				button.SetLock(false);
				Pointer.Tap(button.gameObject);
				Assert.Equal(1, Frames(button, 30));
				Assert.Equal(1, events);

				// pressable again once its click is read (home's menus); used by its caller, it is not until prepared
				Pointer.Tap(button.gameObject);
				Assert.Equal(1, Frames(button, 30));
				button.IsUsed = true;
				Pointer.Tap(button.gameObject);
				Assert.Equal(0, Frames(button, 30));
				button.Prepare();
				Pointer.Tap(button.gameObject);
				Assert.Equal(1, Frames(button, 30));
				Assert.Equal(3, events);
			}
		}
	}
}
