using System;
using System.Collections.Generic;
using System.Linq;
using Quarotor.Common.Audio;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// The scene table: each scene name the code loads, and the view class at its root. A scene holds its view on the main
	/// camera, an object the code finds by Camera.main and by name: "MainCamera", or the view's name in the scenes whose code
	/// looks it up so (HomeView, UnitOrganizationView). The title scene also carries the objects that live through every
	/// scene (the singletons), as the game's first scene does.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Each row pairs a scene name with the type name of its view. Some rows differ on purpose
		/// (PostSelectionView loads SelectPostView, and some views are namespaced), so the second
		/// column must match the type name exactly, because GameType looks the type up by that
		/// string. A blank view name makes the scene load empty.
		/// </summary>
		static readonly string[,] Table =
		{
			{ "TitleView", "TitleView" },
			{ "OpeningView", "OpeningView" },
			{ "PostSelectionView", "SelectPostView" },
			{ "HomeView", "HomeView" },
			{ "MaintenanceView", "MaintenanceView" },
			{ "UnitOrganizationView", "UnitOrganizationView" },
			{ "RepairLineView", "RepairLineView" },
			{ "InvestigationView", "InvestigationView" },
			{ "ShopView", "ShopView" },
			{ "OrderListView", "OrderListView" },
			{ "AreaSelectView", "AreaSelectView" },
			{ "SallyUnitSelectView", "SallyUnitSelectView" },
			{ "CombatView", "CombatView" },
			{ "BattleResultView", "BattleResultView" },
			{ "ManeuverView", "ManeuverView" },
			{ "PVPView", "PVPView" },
			{ "RaidView", "Quarotor.Raid.RaidView" },
			{ "FriendView", "Quarotor.Friend.FriendView" },
			{ "CharaDictionaryView", "CharaDictionaryView" },
			{ "RearrangeRoomView", "RearrangeRoomView" },
			{ "ElectionView", "Quarotor.Election.ElectionView" },
			{ "BlankScene", "" },
		};

		/// <summary>Scenes that also hold the room's furniture (HomeFurnituresSetting), which the view finds in the scene.</summary>
		static readonly string[] RoomScenes = { "OpeningView", "HomeView" };

		/// <summary>What the scene of AppData carries that a prefab would set: the save data's AES key, the version.</summary>
		public const string AesKey = "Qr4nB8rUu7Yd4Wc5";
		public const string AppVersionCode = "1.0.0:1";

		public static void Register()
		{
			// Each row gets a factory that builds the scene each time Engine loads it, so every
			// visit builds a fresh object set.
			for (int i = 0; i < Table.GetLength(0); i++)
			{
				// scene and view are declared inside the loop, so each closure captures its own
				// row rather than the last one.
				string scene = Table[i, 0], view = Table[i, 1];
				Engine.Scenes[scene] = () => Build(scene, view);
			}
		}

		/// <summary>
		/// Only AppData's assembly is searched. A name that is not there gives null, which Build
		/// treats as a view not yet present.
		/// </summary>
		static Type GameType(string name)
		{
			return typeof(AppData).Assembly.GetType(name);
		}

		/// <summary>
		/// The order here matters: the objects a view looks up are built before the view component
		/// exists, and its serialized fields are set after it is added but before the root is
		/// activated.
		/// </summary>
		static void Build(string scene, string view)
		{
			// The residents are built before any early return, so the title scene always carries
			// them.
			if (scene == "TitleView") BuildResidents();
			if (view.Length == 0) return;
			var type = GameType(view);
			// The tagged camera root exists even when the view type is missing, so Camera.main
			// still finds a camera in that scene.
			var root = new GameObject(view == "HomeView" || view == "UnitOrganizationView" ? view : "MainCamera") { tag = "MainCamera" };
			root.AddComponent<Camera>();
			if (type == null)
			{
				Debug.Log("[host] " + scene + ": its view " + view + " is not in the build yet; the scene stays empty");
				return;
			}
			if (Array.IndexOf(RoomScenes, scene) >= 0) new GameObject("HomeFurnituresSetting").AddComponent<HomeFurnituresSetting>();
			// While the root is inactive, the view's Awake and OnEnable are held back until
			// SetActive(true) below. Without this, the view would start with its serialized fields
			// still unset.
			root.SetActive(false);
			if (scene == "HomeView") HomeScene.BuildMenus(root);
			if (scene == "RepairLineView") RepairLineScene.Build();
			if (scene == "OrderListView") OrderListScene.Build(root);
			if (scene == "ShopView") ShopScene.Build();
			if (scene == "UnitOrganizationView") OrganizationScene.BuildObjects(root);
			if (scene == "InvestigationView") InvestigationScene.Build(root);
			if (scene == "CharaDictionaryView") SmallScenes.BuildCharaDictionary(root);
			if (scene == "RearrangeRoomView") SmallScenes.BuildRearrangeRoom(root);
			if (scene == "RaidView") RaidScene.Build();
			if (scene == "ManeuverView") ManeuverScene.Build();
			if (scene == "PVPView") PVPScene.Build();
			if (scene == "AreaSelectView") AreaSelectScene.Build();
			if (scene == "SallyUnitSelectView") SallyUnitSelectScene.Build(root);
			if (scene == "CombatView") CombatScene.Build(root);
			if (scene == "BattleResultView") BattleResultScene.Build();
			// AddComponent on an inactive object does not run Awake, so the Set calls that follow
			// take effect first.
			var viewComponent = root.AddComponent(type);
			if (scene == "OpeningView") SetOpening(viewComponent);
			if (scene == "HomeView") HomeScene.SetPrefabs(viewComponent);
			if (scene == "RepairLineView") RepairLineScene.SetCharaDisp(viewComponent);
			if (scene == "OrderListView") OrderListScene.SetPrefabs(viewComponent);
			if (scene == "ShopView") ShopScene.SetView(viewComponent);
			if (scene == "UnitOrganizationView") OrganizationScene.SetPrefabs(viewComponent);
			if (scene == "InvestigationView") InvestigationScene.SetView(viewComponent);
			if (scene == "RearrangeRoomView") SmallScenes.SetRearrangeRoom(viewComponent);
			if (scene == "FriendView") SmallScenes.SetFriend(viewComponent);
			if (scene == "ManeuverView") ManeuverScene.SetView(viewComponent);
			if (scene == "AreaSelectView") AreaSelectScene.SetPrefabs(viewComponent);
			if (scene == "SallyUnitSelectView") SallyUnitSelectScene.SetPrefabs(viewComponent);
			if (scene == "CombatView") CombatScene.SetValues(viewComponent);
			if (scene == "BattleResultView") BattleResultScene.SetPrefabs(viewComponent);
			root.SetActive(true);
		}

		// the opening's talk, a TextAsset of the scene, and a voice for each line of it (blank: nothing plays)
		static void SetOpening(Component opening)
		{
			var talk = Resources.Load<TextAsset>("Texts/Opening_jp");
			Set(opening, "tutorialText", talk);
			// Lines whose trimmed text starts with "Text" get one clip each. For example, 12 such
			// lines give clips opening_0 to opening_11. If the text asset is missing,
			// Resources.Load returns null and this line throws.
			int lines = talk.text.Split('\n').Count(l => l.Trim().StartsWith("Text"));
			Set(opening, "voiceList", Enumerable.Range(0, lines).Select(i => new AudioClip { name = "opening_" + i }).ToArray());
		}

		// the objects of the title scene that live through every scene, with the serialized values the scene gives them; a
		// second copy (when the title scene opens again) destroys itself, as in the game
		static void BuildResidents()
		{
			var globalBox = new GameObject("GlobalBox");
			globalBox.AddComponent<GlobalBox>();
			globalBox.transform.Find("mainFunctionCanvas/MainFunction").gameObject.AddComponent<MainFunction>();
			var managers = new GameObject("AppData");
			// The managers stay inactive until every child component and field is in place; they
			// are reactivated at the end of this method.
			managers.SetActive(false);
			var appData = managers.AddComponent<AppData>();
			Set(appData, "AesKey", AesKey);
			Set(appData, "appVersionCode", AppVersionCode);
			Child(managers, "WWWManager").AddComponent<WWWManager>();
			var sound = Child(managers, "SoundManager").AddComponent<SoundManager>();
			Set(sound, "bgmClips", Clips(typeof(GenAudioRes.BGMClips)));
			Set(sound, "seClips", Clips(typeof(GenAudioRes.SEClips)));
			Set(sound, "jingleClips", Clips(typeof(GenAudioRes.JingleClip)));
			Child(managers, "CustomInputManager").AddComponent<CustomInputManager>();
			Child(managers, "AssetBundlesManager").AddComponent<AssetBundlesManager>();
			Child(managers, "SceneLoader").AddComponent<SceneLoader>();
			Child(managers, "PurchaseQooApp").AddComponent<PurchaseQooApp>();
			// the item purchase with virtual money: Purchase sets up the payment the market uses (QooApp: virtual money) when it
			// finds none on its object; the stand-in would answer its look-up with a bare PaymentMarket, so the object carries it
			var purchase = Child(managers, "Purchase");
			purchase.AddComponent<PaymentVirtualMoney>();
			purchase.AddComponent<Purchase>();
			managers.SetActive(true);
		}

		static GameObject Child(GameObject parent, string name)
		{
			// This throws if the parent has no child with that name.
			return parent.transform.Find(name).gameObject;
		}

		// a clip for each sound the code names by that enum (blank: nothing plays)
		static List<AudioClip> Clips(Type names)
		{
			// Enum.GetNames orders the names by their values, so the clip list follows value order
			// rather than declaration order.
			return Enum.GetNames(names).Select(n => new AudioClip { name = n }).ToList();
		}
	}
}
