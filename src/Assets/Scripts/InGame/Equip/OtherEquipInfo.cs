/*
 * Shows one non-weapon equipment slot: a slot label with its icon, the equipped item's name and,
 * for armor only, a damage percentage. Each public setter first labels the slot from the unit
 * class and slot index, then either fills in the name or, when data is null, shows a dash and
 * hides the damage row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ装備選択スロット上にある、その他の装備情報表示用部品
/// </summary>
public class OtherEquipInfo : MonoBehaviour
{
	private InfoPart refSlotInfo;
	private InfoPart SlotInfo{
		get{
			if (refSlotInfo == null) {
				refSlotInfo = transform.FindChild ("SlotInfo").GetComponent <InfoPart>();
			}
			return refSlotInfo;
		}
	}

	private InfoPart refMainInfo;
	private InfoPart MainInfo{
		get{
			if (refMainInfo == null) {
				refMainInfo = transform.FindChild ("MainInfo").GetComponent <InfoPart>();
			}
			return refMainInfo;
		}
	}

	private InfoPart refArmorDurability;
	private InfoPart ArmorDurability{
		get{
			if (refArmorDurability == null) {
				refArmorDurability = transform.FindChild("ArmorDurability").GetComponent <InfoPart>();
			}
			return refArmorDurability;
		}
	}

	/// <summary>
	/// Unlike the vehicle and item setters, this one turns the damage row on only after the null
	/// check, since SetNullInfo hides it.
	/// </summary>
	public void SetSlotInfoAsArmor (CombatEquipArmorData data, UnitDef.UnitClass unitClass, int slotIndex)
	{
		SetSlotInfo (unitClass, slotIndex);

		if (data == null) {
			SetNullInfo ();
			return;
		}
		ArmorDurability.gameObject.SetActive (true);

		string equipName = data.armorName;

		string durabilityRateStr = string.Empty;
		// Broken armor shows 100% in red and gets a prefix before its name.
		if (data.isBroken) {
			equipName = "【破損】" + data.armorName;
			durabilityRateStr = "100％".Color (Color.red);
		} else if (data.maxDurability > 0 && data.durability > 0) {
			// Damage is the share of durability lost, truncated: durability 30 of 40 gives (1 -
			// 0.75) * 100 = 25%; zero durability that is not flagged broken, or a max of 0, shows
			// a dash.
			int rate = (int)((1.0f - ((float)data.durability / (float)data.maxDurability)) * 100);
			durabilityRateStr = string.Format ("{0}％", rate).Color (Color.cyan);
		} else {
			durabilityRateStr = "―".Color (Color.white);
		}

		ArmorDurability.SetInfoString ("破損度:" + durabilityRateStr);

		MainInfo.SetInfo (string.Empty, equipName);
	}

	public void SetSlotInfoAsVehicle (CombatEquipVehicleData data, UnitDef.UnitClass unitClass, int slotIndex)
	{
		ArmorDurability.gameObject.SetActive (false);

		SetSlotInfo (unitClass, slotIndex);

		if (data == null) {
			SetNullInfo ();
			return;
		}
		MainInfo.SetInfo (string.Empty, data.vehicleName);
	}

	public void SetSlotInfoAsItem (CombatItemData data, UnitDef.UnitClass unitClass, int slotIndex)
	{
		ArmorDurability.gameObject.SetActive (false);

		SetSlotInfo (unitClass, slotIndex);

		if (data == null) {
			SetNullInfo ();
			return;
		}
		string equipName = data.itemName;
		// A consumed item shows only a dash in place of its name.
		if (data.isUsed) {
			equipName = "－";
		}
		MainInfo.SetInfo (string.Empty, equipName);
	}

	private void SetSlotInfo (UnitDef.UnitClass unitClass, int slotIndex)
	{
		string iconName = string.Empty;
		string infoStr = string.Empty;
		// The slot index is read as a CombatUnitData.IndexType; infantry gets the vehicle icon in
		// the first slot and nothing in the second, while other classes get the armor and
		// sub-armor icons.
		switch ((CombatUnitData.IndexType)slotIndex) {

		case CombatUnitData.IndexType.ArmorOrVehicle:				// 装甲or車両
			if (unitClass == UnitDef.UnitClass.Infantry) {
				iconName = "17_equip_Vehicle-Helicopter";
				infoStr = CombatDef.InfoTypeTitleStr [(int)CombatDef.InfomationType.EquipVehicle];
			} else {
				iconName = "22_equip_Armor";
				infoStr = CombatDef.InfoTypeTitleStr [(int)CombatDef.InfomationType.EquipArmor];
			}
			break;

		case CombatUnitData.IndexType.SubArmorOrVehicleWeapon:		// 補助装甲or車両装備
			if (unitClass == UnitDef.UnitClass.Infantry) {

			} else {
				iconName = "23_equip_AuxiliaryArmor";
				infoStr = CombatDef.InfoTypeTitleStr [(int)CombatDef.InfomationType.EquipSubArmor];
			}
			break;

		case CombatUnitData.IndexType.Accessory:
			iconName = "19_equip_Amulet";
			infoStr = CombatDef.InfoTypeTitleStr [(int)CombatDef.InfomationType.EquipItem];
			break;
		}

		string spritePath = string.Empty;
		// An empty icon name, as for infantry's second slot or an unlisted index, leaves the path
		// empty so InfoPart hides the icon.
		if (!string.IsNullOrEmpty (iconName)) {
			spritePath = "Images/Common/StatusIcon/" + iconName;
		}
		SlotInfo.SetInfo (spritePath, infoStr);
	}

	private void SetNullInfo ()
	{
		MainInfo.SetInfo (string.Empty, "－");
		ArmorDurability.gameObject.SetActive (false);
	}
}
