/*
 * Drives a small icon-plus-text widget whose child Image and Text are found by name on first use.
 * SetInfoIcon maps an information type to a sprite under Images/Common/StatusIcon, SetInfo takes a
 * full Resources path instead, and SetInfoString changes only the text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI部品 アイコン/文字列表示
/// </summary>
public class InfoPart : MonoBehaviour
{
	private Image imgInfoIcon;
	private Image ImageInfoIcon{
		get{
			if (imgInfoIcon == null) {
				imgInfoIcon = transform.FindChild ("imgInfoIcon").GetComponent <Image>();
			}
			return imgInfoIcon;
		}
	}

	private Text lblInfo;
	private Text LabelInfo{
		get{
			if (lblInfo == null) {
				lblInfo = transform.FindChild ("lblInfo").GetComponent <Text>();
			}
			return lblInfo;
		}
	}

	/// <summary>
	/// 情報のアイコン種類を設定
	/// </summary>
	/// <param name="infoType">Info type.</param>
	public void SetInfoIcon (CombatDef.InfomationType infoType)
	{

		// The icon is re-enabled up front so an earlier hidden state does not persist; only
		// EquipOtherName or a failed load hides it again.
		ImageInfoIcon.enabled = true;

		string spriteName = string.Empty;
		switch (infoType) {

		case CombatDef.InfomationType.ParamAtkToInfantry:		// 対歩兵火力
			spriteName = "05_atk_sol";
			break;

		case CombatDef.InfomationType.ParamAtkToArmor:			// 対装甲火力
			spriteName = "04_atk_amr";
			break;

		case CombatDef.InfomationType.ParamAtkToAviation:		// 対航空火力
			spriteName = "06_atk_fly";
			break;

		// Defense and armor equipment share one icon.
		case CombatDef.InfomationType.ParamDef:					// 装甲(防御)
		case CombatDef.InfomationType.EquipArmor:
			spriteName = "22_equip_Armor";
			break;

		case CombatDef.InfomationType.ParamMove:						// 移動力
			spriteName = "prm_move";
			break;

		case CombatDef.InfomationType.ParamDex:					// 機動
			spriteName = "prm_Avoidance";
			break;

		case CombatDef.InfomationType.ParamEva:					// 回避
			spriteName = "prm_hit";
			break;

		case CombatDef.InfomationType.ParamLuck:						// 幸運
			spriteName = "prm_luck";
			break;

		case CombatDef.InfomationType.ParamAmmo:						// 残弾数
			spriteName = "11_bullet";
			break;

		case CombatDef.InfomationType.EquipItem:						// 道具
			spriteName = "19_equip_Amulet";
			break;
		
		case CombatDef.InfomationType.EquipMainWeapon:				// 主武装
			spriteName = "20_equip_MainArmament";
			break;

		case CombatDef.InfomationType.EquipSubWeapon1:				
		case CombatDef.InfomationType.EquipSubWeapon2:				// 副武装
			spriteName = "21_equip_AuxiliaryArmament";
			break;

		case CombatDef.InfomationType.EquipSubArmor:					// 補助装甲
			spriteName = "23_equip_AuxiliaryArmor";
			break;
			
		case CombatDef.InfomationType.EquipRifle:						// ライフル
			spriteName = "13_equip_rifle";
			break;
			
		case CombatDef.InfomationType.EquipAntiArmor:					// 対装甲
			spriteName = "14_equip_AntiArmorWeapon";
			break;
			
		case CombatDef.InfomationType.EquipAntiAviation:				// 対空
			spriteName = "15_equip_AntiAircraftFire";
			break;
			
		case CombatDef.InfomationType.EquipVehicle:					// 車両
			spriteName = "17_equip_Vehicle-Helicopter";
			break;
			
		case CombatDef.InfomationType.EquipVehicleWeapon:				// 車両用火器
			spriteName = "18_equip_AutomotiveWeapon";
			break;

		// No sprite name is set here, so the icon stays enabled and keeps whatever sprite it
		// already had; any type not listed behaves the same way.
		case CombatDef.InfomationType.EquipWeaponName:				
			// 武器名
			break;

		case CombatDef.InfomationType.EquipOtherName:
			// その他	
			ImageInfoIcon.enabled = false;
			break;
		}

		// Resources.Load returns null when no sprite exists at the path, and the icon is then
		// hidden.
		if (!string.IsNullOrEmpty (spriteName)) {
			ImageInfoIcon.sprite = Resources.Load <Sprite>("Images/Common/StatusIcon/" + spriteName);
			if (ImageInfoIcon.sprite == null) {
				imgInfoIcon.enabled = false;
			}
		}
	}

	/// <summary>
	/// 情報文字列を設定
	/// </summary>
	/// <param name="infoStr">Info string.</param>
	public void SetInfoString (string infoStr)
	{
		LabelInfo.text = infoStr;
	}

	/// <summary>
	/// 情報部品情報を設定
	/// </summary>
	public void SetInfo (string iconPath, string infoStr)
	{
		// A null or empty path hides the icon; otherwise the path goes to Resources.Load as is,
		// with no folder prefix and no check for a missing sprite.
		if (string.IsNullOrEmpty (iconPath)) {
			ImageInfoIcon.enabled = false;
		} else {
			ImageInfoIcon.enabled = true;
			ImageInfoIcon.sprite = Resources.Load <Sprite>(iconPath);
		}
		// The text is set in both cases, so passing an empty path still updates the label.
		LabelInfo.text = infoStr;
	}
}
