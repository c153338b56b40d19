// The start: plays Unity's part. Starts the game-server stand-in, points the code's server hosts at it (GAME_SERVER_URL),
// opens the title scene with what it carries, runs frames, prints each scene it opens and what Debug.Log prints, and reads
// commands from standard input, each after the game is idle (no request in flight, no scene loading) or a frame limit:
//   tap NAME [N]     touch the active object of that name or path (from the scene root, or its end after a `/`): the last
//                    one found, or the N-th in the order show prints them: it is clicked, and physics finds the touch on
//                    its colliders (StandIn/Pointer)
//   type NAME TEXT   set that InputField's text and end the edit
//   slide NAME V     set that Slider's value to V as a drag does (its onValueChanged fires)
//   show             print the active texts, input fields, sliders and colliders with their object paths (the screen;
//                    a combat chip's collider with what stands on it)
//   wait N           run N frames
//   quit
// With GAME_SERVER_MAINTENANCE=1 the server stand-in answers every API with the maintenance.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		/// <summary>Frames run after a tap or a typed text at least (a button blinks before it acts), and at most.</summary>
		public const int MinFrames = 45, MaxFrames = 3000;

		public static int Main(string[] args)
		{
			Console.OutputEncoding = Encoding.UTF8;
			using (var server = new GameServer.Server())
			{
				server.Maintenance = Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE") == "1";
				Start(server, Console.Out);
				string line;
				while (!Application.quitRequested && (line = Console.ReadLine()) != null)
				{
					if (!Command(line, Console.Out)) break;
				}
			}
			return 0;
		}

		/// <summary>Points the game at the server, registers the scenes, opens the title scene and runs until idle.</summary>
		public static void Start(GameServer.Server server, System.IO.TextWriter output)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			Engine.Reset();
			Debug.Output = (type, message) => output.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
			Engine.SceneOpened += name => output.WriteLine("[scene] " + name);
			Scenes.Register();
			Engine.OpenScene("TitleView");
			Engine.RunUntilIdle(MaxFrames);
		}

		/// <summary>Runs one command; false for quit.</summary>
		public static bool Command(string line, System.IO.TextWriter output)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			switch (parts[0])
			{
				case "quit":
					return false;
				case "wait":
					int frames;
					if (parts.Length < 2 || !int.TryParse(parts[1], out frames)) output.WriteLine("usage: wait N");
					else for (int i = 0; i < frames; i++) Engine.RunFrame();
					return true;
				case "show":
					foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
					{
						var text = go.GetComponents<Text>().FirstOrDefault(t => t.enabled);
						if (text != null && text.text.Length > 0) output.WriteLine(PathOf(go) + ": " + text.text);
						var input = go.GetComponents<InputField>().FirstOrDefault();
						if (input != null) output.WriteLine(PathOf(go) + " [input]: " + input.text);
						var slider = go.GetComponents<Slider>().FirstOrDefault();
						if (slider != null) output.WriteLine(PathOf(go) + " [slider]: " + slider.value);
						if (go.GetComponents<Collider>().Any(c => c.enabled) || go.GetComponents<Collider2D>().Any(c => c.enabled)) output.WriteLine(PathOf(go) + " [collider]" + CombatScene.OnChip(go));
					}
					return true;
				case "tap":
				case "type":
				case "slide":
					int nth = 0;
					if (parts[0] == "tap" && parts.Length > 2 && (!int.TryParse(parts[2], out nth) || nth < 1))
					{
						output.WriteLine("usage: tap NAME [N]");
						return true;
					}
					var target = parts.Length < 2 ? null : Find(parts[1], nth);
					if (target == null)
					{
						output.WriteLine("no active object " + (parts.Length < 2 ? "" : parts[1]) + (nth > 0 ? " " + nth : ""));
						return true;
					}
					if (parts[0] == "tap") Pointer.Tap(target);
					else if (parts[0] == "type")
					{
						var field = target.GetComponents<InputField>().FirstOrDefault();
						if (field == null)
						{
							output.WriteLine(parts[1] + " is not an InputField");
							return true;
						}
						field.text = parts.Length > 2 ? parts[2] : "";
						field.DeactivateInputField();
					}
					else
					{
						var slider = target.GetComponents<Slider>().FirstOrDefault();
						float value;
						if (slider == null || parts.Length < 3 || !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
						{
							output.WriteLine("usage: slide NAME VALUE, on a Slider");
							return true;
						}
						// a drag moves only an active, interactable slider
						if (!slider.IsActive() || !slider.IsInteractable()) output.WriteLine(parts[1] + " is not interactable");
						else slider.value = value;
					}
					for (int i = 0; i < MinFrames; i++) Engine.RunFrame();
					Engine.RunUntilIdle(MaxFrames);
					return true;
				default:
					output.WriteLine("commands: tap NAME [N], type NAME TEXT, slide NAME VALUE, show, wait N, quit");
					return true;
			}
		}

		// the active object of that name, or whose path is it or ends with it: the last, or the n-th (from 1) in the scene's order
		static GameObject Find(string nameOrPath, int n)
		{
			var found = Engine.SceneObjects().Where(g => g.activeInHierarchy && (g.name == nameOrPath || PathOf(g) == nameOrPath || PathOf(g).EndsWith("/" + nameOrPath)));
			return n > 0 ? found.Skip(n - 1).FirstOrDefault() : found.LastOrDefault();
		}

		static string PathOf(GameObject go)
		{
			var path = go.name;
			for (var t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			return path;
		}
	}
}
