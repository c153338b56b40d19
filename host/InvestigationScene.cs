using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the InvestigationView scene carries besides its view: the canvases the view and its panels find by name ("root"
	/// with "Canvas" and its raycaster, "Canvas_Popup", "Canvas_Caution"), the resource managers on the view's object, and
	/// the panel prefabs the view loads from Resources (the portal, weapon girl make, deliverable effect, arms make, develop
	/// and discard) with the prefabs of their fields: the buttons that no script asks for by its type, at the paths the
	/// scripts use where they name one, and the popups with their buttons; the point exchange window; and the weapon girl
	/// and arms make's material sliders with their scripts.
	/// </summary>
	static class InvestigationScene
	{
		const string Roots = "Prefabs/InvestigationView/RoorPrefabs/";

		/// <summary>The canvases, the resource managers on the view's object and the panels' prefabs, before the view wakes.</summary>
		public static void Build(GameObject view)
		{
			AddResourceManagers(view);
			var root = new GameObject("root");
			root.transform.Find("Canvas").gameObject.AddComponent<GraphicRaycaster>();
			root.transform.Find("Canvas_Popup");
			root.transform.Find("Canvas_Caution");
			PreparePortal();
			PrepareWeaponGirlMake();
			PrepareDeliverables();
			PrepareArmsMake();
			PrepareArmsDevelop();
			PrepareArmsDiscard();
			PreparePointExchange();
			PrepareMaterialSliders();
		}

		/// <summary>The view's popup canvas (where the point exchange opens), in place of the blank it was filled with.</summary>
		public static void SetView(Component view)
		{
			Replace(view, "transPopupCanvas", GameObject.Find("Canvas_Popup").transform);
		}

		// the resource managers the view and its panels ask of the view's object, and reach by their Instance
		static void AddResourceManagers(GameObject view)
		{
			view.AddComponent<GetDeliResManager>();
			view.AddComponent<ARMakeResManager>();
			view.AddComponent<WGMakeListResManager>();
			view.AddComponent<WGMakeSPCharaResManager>();
			view.AddComponent<ARMakeListResManager>();
			view.AddComponent<ARDevResManager>();
			view.AddComponent<TutorialResManager>();
		}

		// the portal: its menu (four panels with their buttons, the level-up button on the circle) and the level-up
		// popups
		static void PreparePortal()
		{
			var portal = Resources.Load<InvestigationPortal>(Roots + "InvestigationPortal");
			if (Prepared(portal, "portalBtnGroupPrefab", "portalBtnGroup")) return;
			var menu = Prefab(portal, "portalBtnGroupPrefab", "portalBtnGroup");
			Put<PortalWGMakeBtn>(menu, "portalWGMakePanel/portalWGMakeBtn");
			Put<PortalARMakeBtn>(menu, "portalARMakePanel/portalARMakeBtn");
			Put<PortalARDevelopBtn>(menu, "portalARDevelopPanel/portalARDevelopBtn");
			Put<PortalARDiscardBtn>(menu, "portalARDiscardPanel/portalARDiscardBtn");
			Put<PortalLevelUpBtn>(menu, "panelCircle/portalLevelUpPanel/portalLevelUpBtn");
			var levelUpConf = Prefab(portal, "popupLevelUpConfPrefab", "PopupLevelUpConf");
			Put<IVPopupYesBtn>(levelUpConf, "popupPanel/popupYesBtn");
			Put<IVPopupNoBtn>(levelUpConf, "popupPanel/popupNoBtn");
			var levelUpDone = Prefab(portal, "popupLevelUpDonePrefab", "PopupLevelUpDone");
			Put<IVPopupOKBtn>(levelUpDone, "popupPanel/popupOKBtn").gameObject.SetActive(false);
		}

		// the weapon girl make panel's back button (each panel has one, back to the portal), the limited make's girl detail
		// button, its popups: the fast make's confirmation with its yes and no buttons, the list of girls with its OK
		// button, and the material and line purchases' popups
		static void PrepareWeaponGirlMake()
		{
			var make = Resources.Load<WeaponGirlMake>(Roots + "WeaponGirlMakeDisp");
			if (Prepared(make, "popupMakeFastConfPrefab", "PopupWGMakeFastConf")) return;
			var panel = Resources.Load<WGmakePanel>("Prefabs/InvestigationView/WeaponGirlMakeDisp/wgMakePanel").gameObject;
			Put<InvestigationBackGUIBtn>(panel, "btnBack");
			Put<WGCharaDetailBtn>(panel, "panel/LimitedPanel/CharaPanel/wgCharaDetailBtn");
			YesNo(Prefab(make, "popupMakeFastConfPrefab", "PopupWGMakeFastConf"));
			Put<IVPopupOKBtn>(Prefab(make, "popupMakeListPrefab", "PopupWGMakeList"), "popupPanel/popupOKBtn");
			// the material purchase: the panel's add button, the goods table (a buy button in each row, the item of its
			// row) with its no button, the purchase's confirmation (the view loads it from Resources) and the done
			// popup's button
			Put<WGAddMaterialBtn>(panel, "panel/makeItemPanel/wgAddMaterialBtn");
			var goods = Prefab(make, "popupAddMaterialConfPrefab", "PopupWGMakeAddMaterialConf");
			for (int row = 1; row <= 5; row++) Put<WGBuyMaterialBtn>(goods, "popupPanel/GoodsTableIV/Row" + row + "/btnBuy").itemNum = row;
			Put<IVPopupNoBtn>(goods, "popupPanel/popupNoBtn");
			Put<WGAddMaterialDoneBtn>(Prefab(make, "popupAddMaterialDonePrefab", "PopupWGMakeAddMaterialDone"), "popup/popupOKBtn");
			// the line purchase: its first confirmation, the purchase's (loaded from Resources, as the material's) and
			// the done popup's button
			YesNo(Prefab(make, "popupAddLineConfPrefab", "PopupWGMakeAddLineConf"));
			Put<IVPopupOKBtn>(Prefab(make, "popupAddLineDonePrefab", "PopupWGMakeAddLineDone"), "popupPanel/popupOKBtn");
			Resources.Load<GameObject>("Prefabs/InvestigationView/WeaponGirlMakeDisp/Popup/PopupWGMakeLineBuyConf").AddComponent<IVItemBuyPopup>();
			Resources.Load<GameObject>("Prefabs/InvestigationView/WeaponGirlMakeDisp/Popup/popupWGMakeItemBuyConf").AddComponent<IVItemBuyPopup>();
		}

		// the arms make panel (found by its name: its mode tabs carry their scripts, which the panel asks for as menu
		// buttons; its back button) and its popups: the list of plans with its OK button, the make's result with its OK
		// button
		static void PrepareArmsMake()
		{
			var make = Resources.Load<ArmsMake>(Roots + "ArmsMakeDisp");
			if (Prepared(make, "arMakePanelPrefab", "arMakePanel")) return;
			var panel = Prefab(make, "arMakePanelPrefab", "arMakePanel");
			Put<ARModeNormalBtn>(panel, "arModeNormalBtn");
			Put<ARModeSpecialBtn>(panel, "arModeSpecialBtn");
			Put<InvestigationBackGUIBtn>(panel, "btnBack");
			Put<IVPopupOKBtn>(Prefab(make, "popupMakeDonePrefab", "PopupARMakeDone"), "popupPanel/popupOKBtn");
			var list = Prefab(make, "popupMakeListPrefab", "PopupARMakeList");
			list.AddComponent<ARMakePopupPlanList>();
			Put<IVPopupOKBtn>(list, "popupPanel/popupOKBtn");
		}

		// the arms develop panel's list panel with its back button, its popups: the develop confirmation with its start
		// and no buttons, the develop's result with its OK button (shown when its effect is over)
		static void PrepareArmsDevelop()
		{
			var develop = Resources.Load<ArmsDevelop>(Roots + "ArmsDevelopDisp");
			if (Prepared(develop, "popupDevArmsInfoPrefab", "PopupARDevConf")) return;
			Put<InvestigationBackGUIBtn>(Prefab(develop, "arDevelopListPanelPrefab", "arDevelopListPanel"), "btnBack");
			var conf = Prefab(develop, "popupDevArmsInfoPrefab", "PopupARDevConf");
			Put<IVPopupStartBtn>(conf, "popupPanel/popupStartBtn");
			Put<IVPopupNoBtn>(conf, "popupPanel/popupNoBtn");
			var done = Prefab(develop, "popupDevArmsDonePrefab", "PopupARDevDone");
			Put<IVPopupOKBtn>(done, "popupPanel/popupOKBtn").gameObject.SetActive(false);
		}

		// the arms discard panel's list panel with its back button and its select-all and select-none buttons, its popups:
		// the discard confirmation with its yes and no buttons, the discard's result with its OK button
		static void PrepareArmsDiscard()
		{
			var discard = Resources.Load<ArmsDiscard>(Roots + "ArmsDiscardDisp");
			if (Prepared(discard, "popupDisArmsConfPrefab", "PopupARDisConf")) return;
			var list = Prefab(discard, "armsDiscardListPanelPrefab", "armsDiscardListPanel");
			Put<InvestigationBackGUIBtn>(list, "btnBack");
			Put<ARDiscardAllCheckBtn>(list, "mainPanel/arDiscardAllCheckBtn");
			Put<ARDiscardAllNonCheckBtn>(list, "mainPanel/arDiscardAllNonCheckBtn");
			YesNo(Prefab(discard, "popupDisArmsConfPrefab", "PopupARDisConf"));
			Put<IVPopupOKBtn>(Prefab(discard, "popupDisArmsDonePrefab", "PopupARDisDone"), "popupPanel/popupOKBtn");
		}

		// the point exchange window: the item button it copies for its rows is a child of the window
		static void PreparePointExchange()
		{
			var window = Resources.Load<PointCardWindow>("Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVItemExModal");
			var button = Field(window, "btnItemBase").GetValue(window) as IVItemExButton;
			if (button != null && button.transform.parent == window.transform) return;
			Replace(window, "btnItemBase", Put<IVItemExButton>(window.gameObject, "btnItemBase"));
		}

		// the deliverable's effect: the screen's button that goes on after it
		static void PrepareDeliverables()
		{
			var effect = Resources.Load<GetDeliverablesEffect>(Roots + "GetDeliverablesEffect");
			if (Prepared(effect, "getDeliEffNextBtnPrefab", "GetDeliEffNextBtn")) return;
			Prefab<GetDeliEffNextBtn>(effect, "getDeliEffNextBtnPrefab", "GetDeliEffNextBtn");
		}

		// the material sliders of the weapon girl make and the arms make: each slider's script (its material: 0 fuel, 1
		// ammunition, 2 steel) is called when the slider moves, as the prefabs' sliders call it
		static void PrepareMaterialSliders()
		{
			var girls = Resources.Load<WGmakePanel>("Prefabs/InvestigationView/WeaponGirlMakeDisp/wgMakePanel").gameObject;
			MaterialSliders(girls, (slider, type) => { var s = slider.AddComponent<WGInvestSlider>(); s.type = type; return s.OnMove; });
			var arms = Resources.Load<ArmsMake>(Roots + "ArmsMakeDisp");
			MaterialSliders((GameObject)Field(arms, "arMakePanelPrefab").GetValue(arms), (slider, type) => { var s = slider.AddComponent<ARInvestSlider>(); s.type = type; return s.OnMove; });
		}

		static void MaterialSliders(GameObject panel, System.Func<GameObject, int, UnityAction> script)
		{
			var materials = new[] { "fuel", "ammunition", "steel" };
			for (int i = 0; i < materials.Length; i++)
			{
				var slider = panel.transform.Find("panel/basePanel/inputInvest/" + materials[i] + "Modulate/slider").gameObject;
				if (slider.GetComponents<Slider>().Length > 0) return;
				UnityEventTools.AddVoidPersistentListener(slider.AddComponent<Slider>().onValueChanged, script(slider, i));
			}
		}

		// a confirmation popup's yes and no buttons
		static void YesNo(GameObject popup)
		{
			Put<IVPopupYesBtn>(popup, "popupPanel/popupYesBtn");
			Put<IVPopupNoBtn>(popup, "popupPanel/popupNoBtn");
		}

		// whether the prefab field was given its prefab already (the Resources' prefabs live through the scenes)
		static bool Prepared(Component owner, string field, string name)
		{
			var prefab = Field(owner, field).GetValue(owner) as GameObject;
			return prefab != null && prefab.name == name;
		}
	}
}
