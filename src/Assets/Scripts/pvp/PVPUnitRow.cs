/*
 * A player row that shows the name, level, title and unit name, and gives a parent transform for
 * the unit banners. Each reference is looked up by child name on first access and then cached; a
 * destroyed reference counts as null and is looked up again. The setters only write label text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 演習のプレイヤー情報行(司令官名・レベル・称号・部隊名と、部隊のバナーを並べる場所)
/// </summary>
public class PVPUnitRow : MonoBehaviour
{
	private Text refLblPlayerName;
	public Text LblPlayerName {
		get {
			if (refLblPlayerName == null) {
				// `FindChild` searches direct children by name, so the child must exist under this
				// transform.
				refLblPlayerName = transform.FindChild ("PlayerName").GetComponent<Text> ();
			}
			return refLblPlayerName;
		}
	}

	private Text refLblPlayerLV;
	public Text LblPlayerLV {
		get {
			if (refLblPlayerLV == null) {
				refLblPlayerLV = transform.FindChild ("PlayerLv").GetComponent<Text> ();
			}
			return refLblPlayerLV;
		}
	}

	private Text refLblPlayerTitle;
	public Text LblPlayerTitle {
		get {
			if (refLblPlayerTitle == null) {
				refLblPlayerTitle = transform.FindChild ("PlayerTitle").GetComponent<Text> ();
			}
			return refLblPlayerTitle;
		}
	}

	private Text refLblUnitName;
	public Text LblUnitName {
		get {
			if (refLblUnitName == null) {
				refLblUnitName = transform.FindChild ("UnitName").GetComponent<Text> ();
			}
			return refLblUnitName;
		}
	}

	// 部隊のバナーを並べる親
	private Transform refTransUnitPanels;
	public Transform TransUnitPanels {
		get {
			if (refTransUnitPanels == null) {
				// Callers place the unit banners under this transform.
				refTransUnitPanels = transform.FindChild ("UnitPanels");
			}
			return refTransUnitPanels;
		}
	}

	/// <summary>
	/// 親の下の原点に置く
	/// </summary>
	public void SetTransform (Transform parent)
	{
		// `SetParent` keeps the world position, so scale and local position are reset to sit at
		// the parent's origin.
		transform.SetParent (parent);
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}

	public void SetPlayerName (string name)
	{
		LblPlayerName.text = name;
	}

	public void SetPlayerLV (int lv)
	{
		// For example, a level of 30 shows "Lv.30".
		LblPlayerLV.text = "Lv." + lv;
	}

	public void SetPlayerTitle (string title)
	{
		LblPlayerTitle.text = title;
	}

	public void SetUnitName (string unitName)
	{
		LblUnitName.text = unitName;
	}
}
