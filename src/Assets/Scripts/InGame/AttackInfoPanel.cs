/*
 * Fills a two-sided panel with the attacker's portrait, name and weapon and the target's portrait,
 * name and unit class, and animates it in and out by scaling. Child UI elements are found by name
 * on first use and cached. ShowInfo and Hide share one coroutine slot, activeRoutine, and the
 * elapsed time showCountTime, so a hide started mid-show shrinks from the current scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 攻撃者&防御者情報の表示用UI
/// </summary>
public class AttackInfoPanel : MonoBehaviour
{
		
	/// <summary>
	/// Root of the attacker half; every attacker element below is looked up under it, so the child
	/// names must match the prefab.
	/// </summary>
	private Transform refAttackerInfo;
	private Transform AttackerInfo{
		get{
			if (refAttackerInfo == null) {
				refAttackerInfo = transform.FindChild ("AttackerInfo");
			}
			return refAttackerInfo;
		}
	}

	private Image imgAttackerSD;
	private Image ImageAttackerSD{
		get{
			if (imgAttackerSD == null) {
				imgAttackerSD = AttackerInfo.FindChild ("imgUnitSD").GetComponent <Image>();
			}
			return imgAttackerSD;
		}
	}

	private Text lblAttackerName;
	private Text LabelAttackerName{
		get{
			if (lblAttackerName == null) {
				lblAttackerName = AttackerInfo.FindChild ("lblUnitName").GetComponent <Text>();
			}
			return lblAttackerName;
		}
	}

	private InfoPart refAttackerStatus;
	private InfoPart AttackerStatus{
		get{
			if (refAttackerStatus == null) {
				refAttackerStatus = AttackerInfo.FindChild ("AttackerStatus").GetComponent <InfoPart>();
			}
			return refAttackerStatus;
		}
	}

	private Text lblWarning;
	private Text LabelWarning{
		get{
			if(lblWarning == null){
				lblWarning = AttackerInfo.FindChild ("lblWarning").GetComponent <Text>();
			}
			return lblWarning;
		}
	}

	private Text lblWeaponName;
	private Text LabelAttackerWeaponName{
		get{
			if (lblWeaponName == null) {
				lblWeaponName = AttackerInfo.FindChild ("lblWeaponName").GetComponent <Text>();
			}
			return lblWeaponName;
		}
	}
	private InfoPart refAttackWeaponInfo;
	private InfoPart AttackWeaponInfo{
		get{
			if (refAttackWeaponInfo == null) {
				refAttackWeaponInfo = AttackerInfo.FindChild ("AttackWeaponInfo").GetComponent <InfoPart>();
			}
			return refAttackWeaponInfo;
		}
	}

	private Transform refTargetInfo;
	private Transform TargetInfo{
		get{
			if (refTargetInfo == null) {
				refTargetInfo = transform.FindChild ("TargetInfo");
			}
			return refTargetInfo;
		}
	}

	private Image imgTargetSD;
	private Image ImageTargetSD{
		get{
			if (imgTargetSD == null) {
				imgTargetSD = TargetInfo.FindChild ("imgUnitSD").GetComponent <Image>();
			}
			return imgTargetSD;
		}
	}

	private Text lblTargetUnitName;
	private Text LabelTargetUnitName{
		get{
			if (lblTargetUnitName == null) {
				lblTargetUnitName = TargetInfo.FindChild ("lblUnitName").GetComponent <Text>();
			}
			return lblTargetUnitName;
		}
	}

	private Transform infoDefClass;
	private Transform DefClassInfo{
		get{
			if(infoDefClass == null){
				infoDefClass = TargetInfo.FindChild ("infoDefClass");
			}
			return infoDefClass;
		}
	}		

	private Image imgDefClassIcon;
	private Image ImageDefClassIcon{
		get{
			if (imgDefClassIcon == null) {
				imgDefClassIcon = DefClassInfo.FindChild ("imgInfoIcon").GetComponent <Image>();
			}
			return imgDefClassIcon;
		}
	}

	private Text lblDefClass;
	private Text LabelDefClass{
		get{
			if (lblDefClass == null) {
				lblDefClass = DefClassInfo.FindChild ("lblInfo").GetComponent <Text>();
			}
			return lblDefClass;
		}
	}

	/// <summary>
	/// Seconds for a full grow or shrink; it divides the elapsed time, so it must stay above zero.
	/// </summary>
	[SerializeField]
	private float showTime = 0.2f;

	private bool showFlag = false;
	public bool ShowFlag{
		get{
			return showFlag;
		}
	}
	private float showCountTime = 0;

	public void ShowInfo (CombatUnitObj attackerUnit, CombatUnitObj targetUnit, CombatWeaponData attackerUseWeapon){
		// The object is activated before the coroutine starts because Unity cannot start a
		// coroutine on an inactive GameObject.
		gameObject.SetActive (true);
		showFlag = true;

		// Any running grow or shrink is stopped so only one animation drives the scale.
		if (activeRoutine != null) {
			StopCoroutine (activeRoutine);
			activeRoutine = null;
		}
		activeRoutine = ShowUpRoutine ();
		StartCoroutine (activeRoutine);

		ImageAttackerSD.sprite = attackerUnit.ImageSD.sprite;
		LabelAttackerName.text = attackerUnit.Data.nickName;

		LabelAttackerWeaponName.text = attackerUseWeapon.weaponName;

		int calcAtk = 0;
		int[] atkTable = null;
		string weaponInfoStr = string.Empty;

		// The target's class chooses both the weapon's per-range attack table and the matching
		// attacker base stat shown; infantry and both mechanized infantry kinds share the
		// anti-infantry values.
		switch (targetUnit.Data.unitClass) {
		case UnitDef.UnitClass.Infantry:
		case UnitDef.UnitClass.MechanizedInfantryGround:
		case UnitDef.UnitClass.MechanizedInfantryFlying:
			atkTable = attackerUseWeapon.atk_InfactryWithRangeTable;
			weaponInfoStr = "対歩兵火力:";
			AttackWeaponInfo.SetInfoIcon (CombatDef.InfomationType.ParamAtkToInfantry);
			this.AttackerStatus.SetInfoIcon (CombatDef.InfomationType.ParamAtkToInfantry);
			AttackerStatus.SetInfoString (weaponInfoStr + attackerUnit.Data.atk_Infantry);
			break;

		case UnitDef.UnitClass.Armar:
			atkTable = attackerUseWeapon.atk_ArmoredWithRangeTable;
			weaponInfoStr = "対装甲火力:";
			AttackWeaponInfo.SetInfoIcon (CombatDef.InfomationType.ParamAtkToArmor);
			this.AttackerStatus.SetInfoIcon (CombatDef.InfomationType.ParamAtkToArmor);
			AttackerStatus.SetInfoString(weaponInfoStr + attackerUnit.Data.atk_Armor);
			break;

		case UnitDef.UnitClass.Aviation:
			atkTable = attackerUseWeapon.atk_AviationWithRangeTable;
			weaponInfoStr = "対航空火力:";
			AttackWeaponInfo.SetInfoIcon (CombatDef.InfomationType.ParamAtkToAviation);
			this.AttackerStatus.SetInfoIcon (CombatDef.InfomationType.ParamAtkToAviation);
			AttackerStatus.SetInfoString(weaponInfoStr + attackerUnit.Data.atk_Aviation);
			break;
		}

		// The displayed power is the highest entry in the range table, starting from 0, so a table
		// of {0, 3, 5} shows 5 and an all-zero or all-negative table shows 0.
		for (int i = 0; i < atkTable.Length; i++) {
			if (calcAtk < atkTable [i]) {
				calcAtk = atkTable [i];
			}
		}

		// Zero power is drawn red and any positive value cyan; the same test toggles the yellow
		// warning that the weapon cannot deal damage.
		string calcAtkStr = calcAtk.ToString ().Color (calcAtk > 0 ? Color.cyan : Color.red);
		AttackWeaponInfo.SetInfoString (weaponInfoStr + calcAtkStr);
		if (calcAtk > 0) {
			this.LabelWarning.gameObject.SetActive (false);
		} else {
			this.LabelWarning.gameObject.SetActive (true);
			this.LabelWarning.text = "※この武器ではダメージを与える事が出来ません！".Color (Color.yellow);
		}

		ImageTargetSD.sprite = targetUnit.ImageSD.sprite;
		LabelTargetUnitName.text = targetUnit.Data.unitName;

		this.ImageDefClassIcon.sprite = Resources.Load<Sprite> (UnitDef.GetUnitClassIcon (targetUnit.Data.unitClass));
		this.LabelDefClass.text = "種別:" + UnitDef.GetUnitClassName (targetUnit.Data.unitClass);
	}

	/// <summary>
	/// Sets the flag to false and restarts the shared coroutine, which then shrinks the panel and
	/// deactivates it at scale 0.
	/// </summary>
	public void Hide (){
		showFlag = false;

		if (activeRoutine != null) {
			StopCoroutine (activeRoutine);
			activeRoutine = null;
		}
		activeRoutine = ShowUpRoutine ();
		StartCoroutine (activeRoutine);
	}

	private IEnumerator activeRoutine;
	/// <summary>
	/// Each frame moves showCountTime toward showTime or toward 0 depending on showFlag, clamps it,
	/// and sets X and Y scale to showCountTime / showTime; with showTime 0.2 and 0.05 s frames the
	/// scale steps 0.25, 0.5, 0.75, 1.
	/// </summary>
	private IEnumerator ShowUpRoutine (){

		float nextScale = 0.0f;
		while (true) {
			if (showFlag) {
				if (showCountTime < showTime) {
					showCountTime += Time.deltaTime;
				}
				if (showCountTime >= showTime) {
					showCountTime = showTime;
				}

				nextScale = showCountTime / showTime;
				transform.localScale = new Vector3 (nextScale, nextScale, 1.0f);

				// The exact comparison holds because the count is clamped to showTime, making the
				// ratio exactly 1 at the end.
				if (nextScale == 1.0f) {
					activeRoutine = null;
					yield break;
				}

			} else {
				if (showCountTime > 0.0f) {
					showCountTime -= Time.deltaTime;
				}
				if (showCountTime <= 0.0f) {
					showCountTime = 0;
					nextScale = 0.0f;
				}

				nextScale = showCountTime / showTime;
				transform.localScale = new Vector3 (nextScale, nextScale, 1.0f);

				// Reaching zero ends the hide: the object is deactivated and the slot cleared, so
				// the next ShowInfo starts a fresh routine.
				if (nextScale == 0.0f) {
					gameObject.SetActive (false);
					activeRoutine = null;
					yield break;
				}
			}
				
			yield return null;
		}
	}
}
