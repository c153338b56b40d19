/*
 * Fills one row of a weapon table for a unit's equipment slot. The slot header's icon and title
 * are picked from the slot index and whether the unit is infantry. The row then shows either a
 * reload countdown, with the three attack cells hidden and one divider shortened, or the highest
 * attack value against each target type. Ammo, range and attack type follow. When there is no
 * weapon data, the fields get dash placeholders instead.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武器ごとの情報表示用クラス
/// </summary>
public class WeaponInfo : MonoBehaviour {

	//1行あたりの長さ
	const float LineHeightMax = 48f;

	//表示ごとの親オブジェクトから取得するコンポーネント
	InfoPart refSlotInfo;
	/// <summary>
	/// Each InfoPart accessor finds its named child once, caches the component, and returns the
	/// cache on later calls.
	/// </summary>
	InfoPart SlotInfo {
		get{
			if (refSlotInfo == null) {
				refSlotInfo = transform.FindChild ("SlotInfo").GetComponent<InfoPart> ();
			}
			return refSlotInfo;
		}
	}
	InfoPart refMainInfo;
	InfoPart MainInfo {
		get{
			if (refMainInfo == null) {
				refMainInfo = transform.FindChild ("MainInfo").GetComponent<InfoPart> ();
			}
			return refMainInfo;
		}
	}
	Text lblReload;
	Text LabelReload {
		get{
			if (lblReload == null) {
				lblReload = transform.FindChild ("lblReload").GetComponent<Text> ();
			}
			return lblReload;
		}
	}
	InfoPart refAtkInfoToInfantry;
	InfoPart AtkInfoToInfantry {
		get{
			if (refAtkInfoToInfantry == null) {
				refAtkInfoToInfantry = transform.FindChild ("AtkInfoToInfantry").GetComponent<InfoPart> ();
			}
			return refAtkInfoToInfantry;
		}
	}
	InfoPart refAtkInfoToArmor;
	InfoPart AtkInfoToArmor {
		get{
			if (refAtkInfoToArmor == null) {
				refAtkInfoToArmor = transform.FindChild ("AtkInfoToArmor").GetComponent<InfoPart> ();
			}
			return refAtkInfoToArmor;
		}
	}
	InfoPart refAtkInfoToAviation;
	InfoPart AtkInfoToAviation {
		get{
			if (refAtkInfoToAviation == null) {
				refAtkInfoToAviation = transform.FindChild ("AtkInfoToAviation").GetComponent<InfoPart> ();
			}
			return refAtkInfoToAviation;
		}
	}
	InfoPart refAmmoInfo;
	InfoPart AmmoInfo {
		get{
			if (refAmmoInfo == null) {
				refAmmoInfo = transform.FindChild ("AmmoInfo").GetComponent<InfoPart> ();
			}
			return refAmmoInfo;
		}
	}
	InfoPart refRangeInfo;
	InfoPart RangeInfo {
		get{
			if (refRangeInfo == null) {
				refRangeInfo = transform.FindChild ("RangeInfo").GetComponent<InfoPart> ();
			}
			return refRangeInfo;
		}
	}
	InfoPart refAttackTypeInfo;
	InfoPart AttackTypeInfo {
		get{
			if (refAttackTypeInfo == null) {
				refAttackTypeInfo = transform.FindChild ("AttackTypeInfo").GetComponent<InfoPart> ();
			}
			return refAttackTypeInfo;
		}
	}

	//テーブル用の構線変更用のパーツ取得
	Transform refVertLines;
	/// <summary>
	/// VertLines sits under Lines. VertLine3 and VertLine4 are the dividers that change when the
	/// attack cells are hidden.
	/// </summary>
	Transform VertLines {
		get{
			if (refVertLines == null) {
				refVertLines = transform.FindChild ("Lines").FindChild ("VertLines");
			}
			return refVertLines;
		}
	}
	Image vertLine3;
	Image VertLine3 {
		get{
			if (vertLine3 == null) {
				vertLine3 = VertLines.FindChild ("imgLine_3").GetComponent<Image> ();
			}
			return vertLine3;
		}
	}
	Image vertLine4;
	Image VertLine4 {
		get{
			if (vertLine4 == null) {
				vertLine4 = VertLines.FindChild ("imgLine_4").GetComponent<Image> ();
			}
			return vertLine4;
		}
	}

	/// <summary>
	/// 武器のスロット情報を設定する
	/// </summary>
	public void SetWeaponInfo (CombatWeaponData data, UnitDef.UnitClass unitClass, int slotIndex) {

		// The slot header is set before the null check, so an empty slot still shows which slot it
		// is.
		SetSlotInfo (unitClass, slotIndex);

		if (data == null) {
			SetNullInfo ();
			return;
		}

		MainInfo.SetInfo (string.Empty, data.weaponName);

		// A positive cooldown replaces the three attack cells with a single reload message, so the
		// divider between them is hidden.
		if (data.coolDownTime > 0) {
			LabelReload.gameObject.SetActive (true);
			AtkInfoToInfantry.gameObject.SetActive (false);
			AtkInfoToArmor.gameObject.SetActive (false);
			AtkInfoToAviation.gameObject.SetActive (false);
			VertLine3.enabled = false;
			// VertLine4 is cut to half of LineHeightMax (24), and the other branch restores the
			// full 48.
			Vector2 size = VertLine4.rectTransform.sizeDelta;
			size.y = LineHeightMax / 2f;
			VertLine4.rectTransform.sizeDelta = size;
			LabelReload.text = string.Format ("再装填中:残り{0}ターン", data.coolDownTime).Color (Color.red);
		} else {
			LabelReload.gameObject.SetActive (false);
			AtkInfoToInfantry.gameObject.SetActive (true);
			AtkInfoToArmor.gameObject.SetActive (true);
			AtkInfoToAviation.gameObject.SetActive (true);
			VertLine3.enabled = true;
			Vector2 size = VertLine4.rectTransform.sizeDelta;
			size.y = LineHeightMax;
			VertLine4.rectTransform.sizeDelta = size;

			// Finds the highest value in the range table, starting from 0. For example, {0, 12, 8}
			// gives 12 in cyan, while an empty or all-zero table gives 0 in red.
			int maxAtk = 0;
			for (int i = 0; i < data.atk_InfactryWithRangeTable.Length; i++) {
				if (maxAtk < data.atk_InfactryWithRangeTable [i])
					maxAtk = data.atk_InfactryWithRangeTable [i];
			}
			string strAtk = maxAtk.ToString ().Color (maxAtk > 0 ? Color.cyan : Color.red);
			AtkInfoToInfantry.SetInfoString ("対歩兵火力:" + strAtk);

			maxAtk = 0;
			for (int i = 0; i < data.atk_ArmoredWithRangeTable.Length; i++) {
				if (maxAtk < data.atk_ArmoredWithRangeTable [i])
					maxAtk = data.atk_ArmoredWithRangeTable [i];
			}
			strAtk = maxAtk.ToString ().Color (maxAtk > 0 ? Color.cyan : Color.red);
			AtkInfoToArmor.SetInfoString ("対装甲火力:" + strAtk);

			maxAtk = 0;
			for (int i = 0; i < data.atk_AviationWithRangeTable.Length; i++) {
				if (maxAtk < data.atk_AviationWithRangeTable [i])
					maxAtk = data.atk_AviationWithRangeTable [i];
			}
			strAtk = maxAtk.ToString ().Color (maxAtk > 0 ? Color.cyan : Color.red);
			AtkInfoToAviation.SetInfoString ("対航空火力:" + strAtk);
		}

		// A count of 999 or more is shown as the infinity sign. Anything lower is shown as the
		// number.
		int bulletCount = data.bulletCount;
		AmmoInfo.SetInfoString ("弾数:" + (bulletCount >= 999 ? "∞" : bulletCount.ToString ()));
		string rangeStr = "射程:";
		// When shortest is not below longest, only longest is shown. For example, 2 and 2 give
		// "2", while 1 and 3 give "1～3".
		if (data.shortestRange >= data.longestRange) {
			rangeStr += data.longestRange;
		} else {
			rangeStr += string.Format ("{0}～{1}", data.shortestRange, data.longestRange);
		}
		RangeInfo.SetInfoString (rangeStr);
		// An area value above 1 selects the area-attack label. A value of 1 or less selects the
		// normal-attack label.
		bool isKindOfType = data.area > 1;
		AttackTypeInfo.SetInfoString ("攻撃タイプ:" + (isKindOfType ? "範囲攻撃" : "通常攻撃"));

	}
		
	/// <summary>
	/// Casts slotIndex to CombatUnitData.IndexType. Each case picks an icon name and a title from a
	/// fixed index in CombatDef.InfoTypeTitleStr, with separate choices for infantry and other
	/// classes.
	/// </summary>
	void SetSlotInfo (UnitDef.UnitClass unitClass, int slotIndex) {
		string iconPath = string.Empty;
		string strSlot = string.Empty;
		switch ((CombatUnitData.IndexType)slotIndex) {
		case CombatUnitData.IndexType.MainWeapon:
			if (unitClass == UnitDef.UnitClass.Infantry) {
				iconPath = "13_equip_rifle";
				strSlot = CombatDef.InfoTypeTitleStr [15];
			} else {
				iconPath = "20_equip_MainArmament";
				strSlot = CombatDef.InfoTypeTitleStr [10];
			}
			break;
		case CombatUnitData.IndexType.SubWeapon1:
			if (unitClass == UnitDef.UnitClass.Infantry) {
				iconPath = "14_equip_AntiArmorWeapon";
				strSlot = CombatDef.InfoTypeTitleStr [16];
			} else {
				iconPath = "21_equip_AuxiliaryArmament";
				strSlot = CombatDef.InfoTypeTitleStr [11];
			}
			break;
		case CombatUnitData.IndexType.SubWeapon2:
			if (unitClass == UnitDef.UnitClass.Infantry) {
				iconPath = "15_equip_AntiAircraftFire";
				strSlot = CombatDef.InfoTypeTitleStr [17];
			} else {
				// Non-infantry units reuse the auxiliary armament icon for both sub-weapon slots,
				// and only the title index differs.
				iconPath = "21_equip_AuxiliaryArmament";
				strSlot = CombatDef.InfoTypeTitleStr [12];
			}
			break;
		case CombatUnitData.IndexType.SubArmorOrVehicleWeapon:
			if (unitClass == UnitDef.UnitClass.Infantry) {
				iconPath = "18_equip_AutomotiveWeapon";
				strSlot = CombatDef.InfoTypeTitleStr [19];
			} else {
				// A non-infantry unit in this slot gets no icon and no title. An index matching no
				// case is handled the same way.
				iconPath = string.Empty;
			}
			break;
		}
		string strtest = string.Empty;
		// The folder prefix is added only when an icon was chosen, so an empty path stays empty.
		if (!string.IsNullOrEmpty (iconPath)) {
			strtest = "Images/Common/StatusIcon/" + iconPath;
		}
		SlotInfo.SetInfo (strtest, strSlot);
	}

	/// <summary>
	/// 武器のスロット情報をクリアする
	/// </summary>
	void SetNullInfo () {
		// Writes dash placeholders into the name and every stat cell, and hides the reload label.
		MainInfo.SetInfo (string.Empty,"―");
		LabelReload.gameObject.SetActive (false);
		AtkInfoToInfantry.SetInfoString ("対歩兵火力: ―");
		AtkInfoToArmor.SetInfoString ("対装甲火力: ―");
		AtkInfoToAviation.SetInfoString ("対航空火力: ―");
		AmmoInfo.SetInfoString ("弾数: ―");
		RangeInfo.SetInfoString ("射程: ―");
		AttackTypeInfo.SetInfoString ("攻撃タイプ: ―");

	}
}
