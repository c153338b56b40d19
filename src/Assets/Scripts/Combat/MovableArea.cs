/*
 * Works out which hex chips a unit can reach with its move amount, using the HexMap of the
 * CombatManager on the same GameObject. SearchMoveArea seeds the base chip and walks a straight
 * line in each direction from it. CheckNodeChip then repeats those walks from every chip queued
 * along the way. Finally, chips the unit cannot stand on are dropped and the rest are flagged. The
 * per-chip fields isSearchedMovavle and unitRemainingCost live on the chips themselves, and later
 * walks use them to decide whether a new route leaves more movement.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MovableArea : MonoBehaviour {

	private CombatManager refCombatManager;

	private CombatUnitObj searchBaseUnit;
	private List<HexChipObject> nodeChips = new List<HexChipObject>();
	private int baseUnitMoveAmount;
	private int unitMoveAmount;
	private List<HexChipObject> movableChipList = new List<HexChipObject>();
	public List<HexChipObject> MovableChipList {
		get { return movableChipList; }
	}
	/// <summary>
	/// Fetched lazily from the same GameObject and cached on first use.
	/// </summary>
	private CombatManager combatManager {
		get {
			if (refCombatManager == null) {
				refCombatManager = GetComponent<CombatManager>();
			}
			return refCombatManager;
		}
	}

	// Use this for initialization
	void Start () {
		searchBaseUnit = null;
		baseUnitMoveAmount = 0;
		unitMoveAmount = 0;
	}

	/// <summary>
	/// Searchs the move area.
	/// </summary>
	/// <param name="baseChip">Base chip.</param>
	/// <param name="unit">Unit.</param>
	public void SearchMoveArea(HexChipObject baseChip, CombatUnitObj unit) {
		searchBaseUnit = unit;
		movableChipList.Clear();
		nodeChips.Clear();
		// ユニットのデータと基準マスの移動力修正を使用し基本移動力算出
		baseUnitMoveAmount = searchBaseUnit.Data.moveAmount + baseChip.GetAdderMoveAmount();
		// 自身の地点をリストに格納
		movableChipList.AddWithoutOverlap(baseChip);
		baseChip.isSearchedMovavle = true;
		baseChip.unitRemainingCost = baseUnitMoveAmount;
		// ユニットの移動力より自身のマスに移動する際に必要なコストが高い場合、
		// どちらでも必要な動きを考慮し、移動力を自身の移動コストと同じにする
		if (baseUnitMoveAmount - baseChip.GetMoveCost(
			searchBaseUnit.Data.unitClass,
			searchBaseUnit.Data.imgName) < 0) {
			// CheckMovalChip charges the cost of the chip being left, so raising the budget to the
			// base chip's cost still lets the first neighbours be reached. Example: move 1 on a
			// cost-2 chip becomes 2, which leaves 0, so adjacent chips are recorded but nothing
			// beyond them.
			baseUnitMoveAmount = baseChip.GetMoveCost(
				searchBaseUnit.Data.unitClass,
				searchBaseUnit.Data.imgName
			);
		}
		// 上下左右斜めの６方向を考慮したうえでチップを格納
		for (int i = 0; i < Enum.GetNames(typeof(CombatDef.SearchDirection)).Length; i++)
		{
			// CheckMovalChip spends the shared unitMoveAmount as it recurses, so the budget is
			// reset before each direction.
			unitMoveAmount = baseUnitMoveAmount;
			CheckMovalChip(baseChip, (CombatDef.SearchDirection)i);
		}
		CheckNodeChip();
		// 到達不可能マスの存在チェック
		List<HexChipObject> removeChips = new List<HexChipObject>();
		// Chips the unit cannot be placed on are collected and removed afterwards, because a List
		// cannot be modified while foreach enumerates it.
		foreach(HexChipObject chip in movableChipList) {
			if (!chip.IsCanPutUnit(searchBaseUnit)) {
				removeChips.Add(chip);
				continue;
			}
			chip.SetMovableFlag();
		}
		foreach(HexChipObject removeChip in removeChips) {
			removeChip.ClearMovabeFlag();
			movableChipList.Remove(removeChip);
		}
		removeChips.Clear();
		removeChips = null;
	}

	/// <summary>
	/// ノードのチェック
	/// </summary>
	private void CheckNodeChip() {
		// Takes the most recently queued node and walks every direction from it, starting from its
		// recorded unitRemainingCost. Those walks can append new nodes. The node is then removed,
		// and the method recurses until the queue is empty, so recursion depth grows with the
		// number of nodes processed.
		if (nodeChips.Count == 0) {
			return;
		}
		HexChipObject nodeChip = nodeChips [nodeChips.Count - 1];
		for (int i = 0; i < Enum.GetNames(typeof(CombatDef.SearchDirection)).Length; i++)
		{
			unitMoveAmount = nodeChip.unitRemainingCost;
			CheckMovalChip (nodeChip, (CombatDef.SearchDirection)i);
		}
		nodeChips.Remove(nodeChip);
		if (nodeChips.Count > 0) {
			CheckNodeChip();
		}
	}

	/// <summary>
	/// 移動可能なチップをチェックし、リストに格納
	/// </summary>
	/// <param name="chip">Chip.</param>
	private void CheckMovalChip(HexChipObject chip, CombatDef.SearchDirection dir) {
		// 移動コスト分考慮
		unitMoveAmount -= chip.GetMoveCost(
			searchBaseUnit.Data.unitClass,
			searchBaseUnit.Data.imgName
		);
		// A negative value means the current chip's cost exceeds what remains, so the walk cannot
		// leave it.
		if (unitMoveAmount < 0) {
			return;
		}
		HexChipObject arroundChip = null;
		int arroundX = 0;
		int arroundY = 0;
		// 六角形マップの為、上下段で周辺位置が異なる
		int nCorr = chip.Coordinate.y % 2 == 0 ? -1 : 0;
		int pCorr = chip.Coordinate.y % 2 != 0 ? 1 : 0;

		switch (dir) {
		case CombatDef.SearchDirection.LeftTop:
			arroundX = chip.Coordinate.x + nCorr;
			arroundY = chip.Coordinate.y - 1;
			break;
		case CombatDef.SearchDirection.Left:
			arroundX = chip.Coordinate.x - 1;
			arroundY = chip.Coordinate.y;
			break;
		case CombatDef.SearchDirection.LeftBottom:
			arroundX = chip.Coordinate.x + nCorr;
			arroundY = chip.Coordinate.y + 1;
			break;
		case CombatDef.SearchDirection.RightTop:
			arroundX = chip.Coordinate.x + pCorr;
			arroundY = chip.Coordinate.y - 1;
			break;
		case CombatDef.SearchDirection.Right:
			arroundX = chip.Coordinate.x + 1;
			arroundY = chip.Coordinate.y;
			break;
		case CombatDef.SearchDirection.RightBottom:
			arroundX = chip.Coordinate.x + pCorr;
			arroundY = chip.Coordinate.y + 1;
			break;
		}
		// マップ外だった場合は中断
		if (combatManager.HexMap.IsOutOfRange(arroundX, arroundY)) {
			return;
		}
		arroundChip = combatManager.HexMap.GetChip(arroundX, arroundY);
		// 探索済みのチップかどうか
		if (!IsNeedCheckNextChip(arroundChip, chip)) {
			return;
		}
		/* 途中マスとして格納
		 * 自身に駒が乗っていたらその時点で中断し、movableChipListに格納だけして終了
		 */
		AddMovableChipList(arroundChip);
		// With exactly 0 left, including after an impassable chip zeroed the budget, the neighbour
		// is recorded as reachable. It is not queued and the line goes no further.
		if (unitMoveAmount > 0) {
			nodeChips.AddWithoutOverlap(arroundChip);
			// 決まった方向へ探索を続ける
			CheckMovalChip(arroundChip, dir);
		}
	}

	/// <summary>
	/// 周囲マスを探索する必要があるか判定する
	/// </summary>
	/// <returns><c>true</c>, if need check next chip was ised, <c>false</c> otherwise.</returns>
	/// <param name="targetChip">Target chip.</param>
	/// <param name="currentChip">Current chip.</param>
	private bool IsNeedCheckNextChip(HexChipObject targetChip, HexChipObject currentChip) {
		// A searched chip is revisited only if reaching it now would leave strictly more movement
		// than it has recorded. Example: current 4 minus cost 1 gives 3, so a target recorded with
		// 3 is skipped, while one recorded with 2 is updated and walked again.
		if (targetChip.isSearchedMovavle) {	// 探索済みマスかどうか判断
			// 探索済みで自身の移動力のほうが高い場合探索
			if (currentChip.unitRemainingCost - currentChip.GetMoveCost(
				searchBaseUnit.Data.unitClass,
				searchBaseUnit.Data.imgName) <= targetChip.unitRemainingCost) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 移動可能リストにチップを格納する
	/// </summary>
	/// <param name="chip">Chip.</param>
	private void AddMovableChipList(HexChipObject chip) {
		// 移動可能かどうか
		if (!chip.IsCanPassChip(searchBaseUnit)) {
			// A chip the unit cannot pass still enters the list, but with 0 remaining, so the walk
			// stops there. The final pass in SearchMoveArea decides whether the unit may stand on
			// it.
			unitMoveAmount = 0;
		}
		movableChipList.AddWithoutOverlap (chip);
		chip.isSearchedMovavle = true;
		chip.unitRemainingCost = unitMoveAmount;
	}

	/// <summary>
	/// マップ移動可能範囲のフラグをクリアする
	/// </summary>
	public void ClearMovableChipList() {
		// Flags are cleared chip by chip before the list is emptied; SearchMoveArea empties the
		// list without clearing any flags.
		foreach (HexChipObject movableChip in movableChipList) {
			movableChip.ClearMovabeFlag ();
		}
		movableChipList.Clear ();
	}
}
