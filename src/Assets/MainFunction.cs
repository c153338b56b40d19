/*
 * A persistent main-menu singleton. On each Update it polls the side-menu buttons; when one
 * finishes its click, it locks the other buttons, marks the target screen's button, reparents
 * itself to the global canvas and asks SceneLoader to load that screen. It also notices scene
 * changes from any source and marks the button whose scene name matches the active scene. The top
 * player panel and the resource panel are shown or hidden through an Animator bool, and the IsDisp
 * properties record what was last requested. MenuBtnNames and MenuSceneNames are indexed by MenuId
 * and must stay in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// メインメニュー. GlobalBoxのmainFunctionCanvasに常駐する.
/// 各画面へのメニューボタン(横のメニューリスト)、上のプレイヤー情報、資源情報を出し入れする.
/// メニューは開いている画面に合わせる(その画面のボタンは押せない. メニューにない画面ではすべて押せる).
/// </summary>
public class MainFunction : SingletonMonoBehaviour<MainFunction>
{
	/// <summary>メニューボタン</summary>
	public enum MenuId
	{
		/// <summary>
		/// MenuNone is -1 so that the not-found result of Array.IndexOf casts to it, which leaves
		/// every button enabled.
		/// </summary>
		MenuNone = -1,
		MenuHome,
		MenuForm,
		MenuRepair,
		MenuInvestigation,
		MenuShop,
		MenuOrder,
		MenuPVP,
		MenuRaid,
	}

	/// <summary>メニューボタンのオブジェクト名 (MenuId順)</summary>
	private static readonly string[] MenuBtnNames = {
		"homeBtn", "formBtn", "repairBtn", "investigationBtn", "shopBtn", "orderBtn", "pvpBtn", "raidBtn",
	};

	/// <summary>メニューボタンで開くシーン (MenuId順)</summary>
	private static readonly string[] MenuSceneNames = {
		"HomeView", "UnitOrganizationView", "RepairLineView", "InvestigationView", "ShopView", "OrderListView", "PVPView", "RaidView",
	};

	/// <summary>表示・非表示のアニメーターのパラメータ</summary>
	private const string AnimParamShow = "isShow";

	/// <summary>
	/// Filled in Awake from child objects named in MenuBtnNames, so the index into this array
	/// equals the MenuId value.
	/// </summary>
	private UGUIMenuButton[] menuBtns;
	private PlayerInfoPanel playerInfoPanel;
	private MaterialPanelSet materialInfoPanel;
	/// <summary>
	/// Set by BtnChange; LockMenuBtn skips this button, and Update ignores clicks on it.
	/// </summary>
	private MenuId currentMenu = MenuId.MenuNone;
	/// <summary>
	/// The scene name last seen by Update. It starts as null, so the first frame always syncs the
	/// menu.
	/// </summary>
	private string openScene;

	/// <summary>アニメーション中でボタンがロックされている</summary>
	public bool IsButtonLockInAnimation { get; set; }

	/// <summary>
	/// Set only by SetMenuListActive; it records the last request.
	/// </summary>
	public bool IsDispSideMenu { get; private set; }

	public bool IsDispTopInfo { get; private set; }

	/// <summary>
	/// Changed by DispMaterialInfo and HideMaterialInfo, including calls made through DispTopInfo
	/// and HideTopInfo.
	/// </summary>
	public bool IsDispMaterialInfo { get; private set; }

	/// <summary>上のプレイヤー情報</summary>
	public PlayerInfoPanel PlayerInfoPanel
	{
		// Found once by child name and then cached; the PlayerInfoPanel child must exist when this
		// is first read.
		get { return playerInfoPanel ?? (playerInfoPanel = transform.FindChild("PlayerInfoPanel").GetComponent<PlayerInfoPanel>()); }
	}

	/// <summary>資源情報</summary>
	public MaterialPanelSet MaterialInfoPanel
	{
		get { return materialInfoPanel ?? (materialInfoPanel = transform.FindChild("MaterialInfoPanel").GetComponent<MaterialPanelSet>()); }
	}

	public string PlayerName
	{
		// Every read or write searches the player panel for the label by path; the label is not
		// cached.
		get { return PlayerInfoText("lblName").text; }
		set { PlayerInfoText("lblName").text = value; }
	}

	public string PlayerLv
	{
		get { return PlayerInfoText("lblLv").text; }
		set { PlayerInfoText("lblLv").text = value; }
	}

	public string PlayerGrade
	{
		get { return PlayerInfoText("lblGrade").text; }
		set { PlayerInfoText("lblGrade").text = value; }
	}

	public string PlayerFuel
	{
		// MaterialText looks under the named sub-panel for its lblNum label.
		get { return MaterialText("FuelInfoPanel").text; }
		set { MaterialText("FuelInfoPanel").text = value; }
	}

	public string PlayerAmmo
	{
		get { return MaterialText("AmmoInfoPanel").text; }
		set { MaterialText("AmmoInfoPanel").text = value; }
	}

	public string PlayerSteel
	{
		get { return MaterialText("SteelInfoPanel").text; }
		set { MaterialText("SteelInfoPanel").text = value; }
	}

	private void Awake()
	{
		// Any copy that is not the cached Instance destroys itself, so only one object polls the
		// buttons.
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		// Buttons are kept in MenuBtnNames order, so menuBtns[i] belongs to (MenuId)i.
		menuBtns = new UGUIMenuButton[MenuBtnNames.Length];
		for (int i = 0; i < MenuBtnNames.Length; i++)
		{
			menuBtns[i] = transform.FindChild(MenuBtnNames[i]).GetComponent<UGUIMenuButton>();
		}
	}

	private void Update()
	{
		// 画面が変わった: メニューをその画面に合わせる(どの画面から開かれても)
		string scene = SceneManager.GetActiveScene().name;
		if (scene != openScene)
		{
			openScene = scene;
			// An unknown scene gives IndexOf -1, which is MenuNone and enables all buttons; for
			// example, "ShopView" gives 4, which is MenuShop.
			BtnChange((MenuId)System.Array.IndexOf(MenuSceneNames, scene));
		}
		// ClickAction has to be called on every button every frame; it returns true once, when
		// that button's blink has finished.
		for (int i = 0; i < menuBtns.Length; i++)
		{
			if (!menuBtns[i].ClickAction())
			{
				continue;
			}
			// A finished click is dropped while an animation locks the menu, or when it belongs to
			// the current screen's button; Prepare makes that button pressable again.
			if (IsButtonLockInAnimation || (MenuId)i == currentMenu)
			{
				menuBtns[i].Prepare();
				continue;
			}
			// The order matters: lock the other buttons, mark the new screen, move back under the
			// global canvas so this object outlives the scene change, then start the load.
			LockMenuBtn(true);
			BtnChange((MenuId)i);
			ReturnToGlobal();
			SingletonMonoBehaviour<SceneLoader>.Instance.LoadNextScene(MenuSceneNames[i], SceneLoader.SwitchType.AsyncNoWait, 0.1f);
			// Returning stops polling the remaining buttons this frame, so at most one navigation
			// starts per frame.
			return;
		}
	}

	/// <summary>今の画面のメニューを選ぶ (そのボタンは押せなくなる)</summary>
	public void BtnChange(MenuId menuId)
	{
		currentMenu = menuId;
		for (int i = 0; i < menuBtns.Length; i++)
		{
			// Prepare clears any blink or pending state; the current screen's button is disabled
			// and grayed, and all the others are enabled.
			menuBtns[i].Prepare();
			menuBtns[i].IsEnable = (MenuId)i != menuId;
		}
	}

	/// <summary>メニューボタンのロック(今の画面のボタン以外)</summary>
	public void LockMenuBtn(bool isLock)
	{
		for (int i = 0; i < menuBtns.Length; i++)
		{
			// The current screen's button keeps whatever lock state it had.
			if ((MenuId)i != currentMenu)
			{
				menuBtns[i].SetLock(isLock);
			}
		}
	}

	/// <summary>メニューボタンのロック(すべて)</summary>
	public void LockMenuBtnAll(bool isLock)
	{
		foreach (UGUIMenuButton btn in menuBtns)
		{
			btn.SetLock(isLock);
		}
	}

	/// <summary>指定したボタンだけロックを解除する</summary>
	public void AnlockTargetMenuBtn(UGUIMenuButton target)
	{
		foreach (UGUIMenuButton btn in menuBtns)
		{
			// A null target locks every button.
			btn.SetLock(btn != target);
		}
	}

	public void DispMenuList()
	{
		SetMenuListActive(true);
	}

	public void HideMenuList()
	{
		SetMenuListActive(false);
	}

	/// <summary>上の情報(プレイヤー情報と資源情報)を出す</summary>
	public void DispTopInfo()
	{
		IsDispTopInfo = true;
		ShowPanel(PlayerInfoPanel.gameObject, true);
		DispMaterialInfo();
	}

	/// <summary>上の情報(プレイヤー情報と資源情報)を隠す</summary>
	public void HideTopInfo()
	{
		IsDispTopInfo = false;
		ShowPanel(PlayerInfoPanel.gameObject, false);
		HideMaterialInfo();
	}

	public void DispPlayerInfo()
	{
		// Also shows the resource panel, because it goes through DispTopInfo.
		DispTopInfo();
	}

	public void DispMaterialInfo()
	{
		IsDispMaterialInfo = true;
		ShowPanel(MaterialInfoPanel.gameObject, true);
	}

	public void HideMaterialInfo()
	{
		IsDispMaterialInfo = false;
		ShowPanel(MaterialInfoPanel.gameObject, false);
	}

	/// <summary>メニュー・プレイヤー情報・資源情報をすべて隠す</summary>
	public void HideAllFunction()
	{
		HideMenuList();
		HideTopInfo();
		HideMaterialInfo();
	}

	/// <summary>プレイヤー能力の表示を出す</summary>
	public void CreateAblShowFocus()
	{
		// Only activates the ability block; its text is filled by UpdatePlayerAbl.
		PlayerInfoPanel.transform.FindChild("ablInfo").gameObject.SetActive(true);
	}

	/// <summary>プレイヤー能力の表示を更新する</summary>
	public void UpdatePlayerAbl()
	{
		string text = string.Empty;
		// Abilities come from the AppData singleton; a null list leaves the label empty.
		List<PlayerAbility> abl = SingletonMonoBehaviour<AppData>.Instance.playerPersonalData.abl;
		if (abl != null)
		{
			foreach (PlayerAbility ability in abl)
			{
				// For example, abilities A at level 2 and B at level 5 give "A Lv.2\nB Lv.5\n",
				// with every line ending in a newline.
				text += ability.name + " Lv." + ability.lv + "\n";
			}
		}
		PlayerInfoText("ablInfo/lblAbl").text = text;
	}

	/// <summary>遊撃演習の警報値をメニューの遊撃ボタンに出す</summary>
	public void SetRaidAlarm(RaidAlarm alarm)
	{
		if (alarm == null)
		{
			return;
		}
		int level;
		// Chooses the index into HMDefine.RaidAlarmColor: a nonzero encount or a per of 100 or
		// more gives 4, 80 to 99 gives 3, 60 to 79 gives 2, and lower gives 1. For example, per 85
		// with encount 0 gives 3.
		if (alarm.encount != 0 || alarm.per >= 100)
		{
			level = 4;
		}
		else if (alarm.per >= 80)
		{
			level = 3;
		}
		else if (alarm.per >= 60)
		{
			level = 2;
		}
		else
		{
			level = 1;
		}
		// Tints the imgIcon child of the raid button; index 0 of the color table is never chosen
		// here.
		menuBtns[(int)MenuId.MenuRaid].transform.FindChild("imgIcon").GetComponent<Image>().color = HMDefine.RaidAlarmColor[level];
	}

	/// <summary>画面(ホーム)に移されていれば常駐のキャンバスに戻る. シーンと一緒に消えないように</summary>
	private void ReturnToGlobal()
	{
		Transform canvas = SingletonMonoBehaviour<GlobalBox>.Instance.MainFunctionCanvas;
		// Already under the global canvas, so position and scale are left as they are.
		if (transform.parent == canvas)
		{
			return;
		}
		transform.SetParent(canvas);
		// SetParent keeps the world transform by default, so scale and local position are reset to
		// place the menu at the canvas origin.
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}

	private void SetMenuListActive(bool isActive)
	{
		IsDispSideMenu = isActive;
		foreach (UGUIMenuButton btn in menuBtns)
		{
			// Hiding deactivates each button object, which stops its Update and pointer events
			// until it is shown again.
			btn.gameObject.SetActive(isActive);
		}
	}

	private void ShowPanel(GameObject panel, bool isShow)
	{
		if (isShow)
		{
			panel.SetActive(true);
		}
		// Showing activates the object first so the Animator can run; hiding only sets the bool,
		// so the object stays active while the animation hides it.
		panel.GetComponent<Animator>().SetBool(AnimParamShow, isShow);
	}

	private Text PlayerInfoText(string path)
	{
		return PlayerInfoPanel.transform.FindChild(path).GetComponent<Text>();
	}

	private Text MaterialText(string panelName)
	{
		return MaterialInfoPanel.transform.FindChild(panelName + "/lblNum").GetComponent<Text>();
	}
}
