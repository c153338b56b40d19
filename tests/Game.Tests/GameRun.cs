using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>The game as the host starts it: the server stand-in, the title scene, commands; save data in a folder of its own.</summary>
	sealed class GameRun : IDisposable
	{
		public readonly GameServer.Server Server = new GameServer.Server();
		public readonly StringWriter Output = new StringWriter();
		public readonly string DataPath;

		public GameRun(string dataPath = null, bool maintenance = false)
		{
			// A new folder for each run unless one is given, so every run starts without save
			// data.
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			// The path is passed through a process-wide variable. Dispose does not clear it, which
			// is one reason tests run one at a time.
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
			Server.Maintenance = maintenance;
			Host.Program.Start(Server, Output);
		}

		/// <summary>The scenes opened so far, as the host printed them.</summary>
		public string[] Scenes
		{
			get
			{
				// The "[scene] " prefix is 8 characters, hence Substring(8). Trim drops a trailing
				// carriage return.
				return Output.ToString().Split('\n').Where(l => l.StartsWith("[scene] ")).Select(l => l.Substring(8).Trim()).ToArray();
			}
		}

		public void Do(params string[] commands)
		{
			foreach (var c in commands) Host.Program.Command(c, Output);
		}

		/// <summary>A new player named Tester through the title, the post and the opening to home, with its popups closed.</summary>
		public void ReachHome()
		{
			Do("tap btnGameStart", "type nameField Tester", "tap btnNext", "tap btnYes", "wait 900",
				"tap btnToyama", "wait 300", "tap btnDecide", "wait 300",
				"tap MessageBox", "tap MessageBox", "tap MessageBox", "tap btnClose", "tap btnClose");
		}

		/// <summary>The battle after its formation on the game's auto button (tapped once the bottom menu shows), until combat
		/// ends; each frame calls watch.</summary>
		public void PlayOnAuto(Action watch = null)
		{
			// This runs at most 9000 frames. A longer battle returns without failing, leaving the
			// caller's assertions to catch it.
			for (int frame = 0; frame < 9000 && UnityEngine.StandIn.Engine.ActiveScene == "CombatView"; frame++)
			{
				watch?.Invoke();
				var btnAuto = UnityEngine.GameObject.Find("MainCamera/MainCanvas/basePanel/BottomMenus/Menus/btnAuto");
				// Tapping only while the button shows and is off keeps the tap from turning auto
				// back off.
				if (btnAuto.activeInHierarchy && !btnAuto.GetComponent<OnOffSwitchButton>().IsOn) Do("tap btnAuto");
				UnityEngine.StandIn.Engine.RunFrame();
			}
		}

		/// <summary>The screen: the active texts with their paths.</summary>
		public string Show()
		{
			var screen = new StringWriter();
			// The screen goes to its own writer so its text never enters Output, which Scenes and
			// the request assertions read.
			Host.Program.Command("show", screen);
			return screen.ToString();
		}

		public void Dispose()
		{
			Server.Dispose();
		}
	}
}
