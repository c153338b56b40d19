/*
 * Holds the sort chosen for each unit organization list as public fields that screens read when
 * they open and write when the user changes a sort. Awake keeps the object alive across scene
 * loads so these choices persist.
 */
using UnityEngine;
using Quarotor.Foundation;

/// <summary>
/// 編成画面の各リストで選ばれたソートの種類を覚えておく入れ物
/// UnitOrganizationViewが"SortData"という名前で一つだけ作り、シーンをまたいで残す
/// </summary>
public class SortData : SingletonMonoBehaviour<SortData> {
	// 隊員変更のソート
	public UODef.SortMenuList replacementSortID = UODef.SortMenuList.MembersNo;
	// 隊員一覧のソート
	public UODef.SortMenuList unitListSortID = UODef.SortMenuList.MembersNo;
	// 解体のソート
	public UODef.SortMenuList dischargeSortID = UODef.SortMenuList.MembersNo;
	// 改造のソート
	public UODef.SortMenuList remodelingSortID = UODef.SortMenuList.MembersNo;

	// 装備変更のソート（武装、車両、防具、携行品）
	public UODef.EquipmentSortMenuList armsSortID = UODef.EquipmentSortMenuList.Get;
	/// <summary>
	/// Each equipment category keeps its own sort choice, and all of them start at Get.
	/// </summary>
	public UODef.EquipmentSortMenuList vehicleSortID = UODef.EquipmentSortMenuList.Get;
	public UODef.EquipmentSortMenuList armoredSortID = UODef.EquipmentSortMenuList.Get;
	public UODef.EquipmentSortMenuList itemSortID = UODef.EquipmentSortMenuList.Get;

	/// <summary>
	/// 起動時最初に実行されます
	/// </summary>
	private void Awake () {
		DontDestroyOnLoad(gameObject);
	}
}
