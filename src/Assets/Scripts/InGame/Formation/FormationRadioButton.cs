/*
 * Groups the FormationMenu children under this object as a radio set: the first menu that accepts
 * a click becomes current and the previous current menu is switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// FormationMenuをRadioButtonとして利用する
/// </summary>
public class FormationRadioButton : MonoBehaviour
{
	private List<FormationMenu> formationMenuList;
	public List<FormationMenu> FormationMenuList{
		get{
			if (formationMenuList == null) {
				formationMenuList = new List<FormationMenu> (GetComponentsInChildren	<FormationMenu> ());
			}
			return formationMenuList;
		}
	}

	private FormationMenu currentFormationMenu;
	public FormationMenu CurrentFormationMenu{
		get{
			return currentFormationMenu;
		}
	}

	private void Awake ()
	{
		// The list is built here as well as lazily in the property, so it holds the children
		// present at Awake.
		formationMenuList = new List<FormationMenu> (GetComponentsInChildren	<FormationMenu> ());
	}

	public bool ActionClick ()
	{
		// The loop stops at the first menu whose ClickAction returns true; a menu already on
		// returns false and is skipped.
		foreach (var menu in FormationMenuList) {
			if (menu.ClickAction ()) {
				OnActionMenuList (menu);
				return true;
			}
		}
		return false;
	}

	private void OnActionMenuList (FormationMenu selectMenu)
	{
		if (currentFormationMenu != null) {
			currentFormationMenu.IsOn = false;
			currentFormationMenu.IsUsed = false;
		}
		currentFormationMenu = selectMenu;
	}

	public void SetEnable (bool _isEnable)
	{
		foreach (var menu in FormationMenuList) {
			menu.IsEnable = _isEnable;
		}
	}
}
