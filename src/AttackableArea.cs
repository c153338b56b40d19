/*
 * Finds which hex chips and units a unit can reach with its weapons, starting from the chip it
 * stands on. AttackableHexSearch walks straight lines outward in each direction and stores on
 * every chip the range left when the walk got there. Chips with range to spare are queued as
 * nodes, and CheckNodeChip expands them in turn until none remain. The reached chips are then
 * filtered into a candidate unit list and an attackable unit list. Results and per-chip flags
 * build up across searches until ClearAttackableChipList resets them; GetOutRangeChips calls it
 * itself after collecting the chips just beyond the reach.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackableArea : MonoBehaviour
{
    private CombatManager refCombatManager;
    private CombatUnitObj searchBaseUnit;
    private int attackMaxRange;
    private int remainingRange;
    /// <summary>
    /// Chips with range left over, waiting to be searched from; CheckNodeChip takes them last-in
    /// first-out.
    /// </summary>
    private List<HexChipObject> nodeChips = new List<HexChipObject>();
    private List<HexChipObject> attackableChipList = new List<HexChipObject>();
    /// <summary>
    /// Reached chips of type None are kept apart from attackableChipList, so their search flags can
    /// still be cleared.
    /// </summary>
    private List<HexChipObject> searchedNoneChipList = new List<HexChipObject>();
    private List<CombatUnitObj> attackableUnitList = new List<CombatUnitObj>();
    /// <summary>
    /// Units a weapon could be chosen for; attackableUnitList holds the units that also pass
    /// CheckAttackableUnit and are marked with SetTarget.
    /// </summary>
    private List<CombatUnitObj> withinRangeUnitList = new List<CombatUnitObj>();

    /// <summary>
    /// Looks up the CombatManager on the same object on first use and caches it; its HexMap
    /// supplies the chips.
    /// </summary>
    private CombatManager combatManager {
        get {
            if (refCombatManager == null) {
                refCombatManager = GetComponent<CombatManager>();
            }
            return refCombatManager;
        }
    }

    public List<HexChipObject> AttackableChipList { get { return attackableChipList; } }
    public List<CombatUnitObj> AttackableUnitList { get { return attackableUnitList; } }
    public List<CombatUnitObj> WithinRangeUnitList { get { return withinRangeUnitList; } }

    public void AttackableHexSearch(HexChipObject baseChip, CombatUnitObj unit)
    {
        searchBaseUnit = unit;

        // 最大射程を計算
        attackMaxRange = searchBaseUnit.GetMaxRange();
        remainingRange = attackMaxRange;

        // ノードリスト初期化
        nodeChips.Clear();

        // 攻撃範囲検索チップセット追加
        baseChip.isSearchedAttackable = true;

        // 前後左右のマスを検索対象に入れる
        for (int i = 0; i < System.Enum.GetNames(typeof(CombatDef.SearchDirection)).Length; ++i) {
            // Each direction starts again from the full range, because the previous direction's
            // walk used remainingRange up.
            remainingRange = attackMaxRange;
            // Casting the loop index to SearchDirection assumes the enum values run from zero, one
            // value per direction.
            CheckAttackableChip(baseChip, (CombatDef.SearchDirection)i);
        }

        // ノードを次の検索に使用し、検索チップが無くなるまで繰り返す
        CheckNodeChip();

        // 攻撃対象検索
        foreach (var target in attackableChipList) {

            // Only chips that hold a unit can yield a target.
            if (target.placementUnit == null) {
                continue;
            }

            // 既に行動しているユニットは除く
            if (!target.placementUnit.IsEnableAction()) {
                continue;
            }

            // 味方ユニットは対象から省く
            if (searchBaseUnit.IsFriendUnit(target.placementUnit)) {
                continue;
            }

            // 弾切れでなければ攻撃候補ユニットとして追加する
            if (!searchBaseUnit.IsOutofAmmo()) {
                // 航空ユニットのチェック
                if (target.placementUnit.Data.unitClass == UnitDef.UnitClass.Aviation && 
                    !searchBaseUnit.CheckAttackableUnit(target.placementUnit)) {
                    // Aviation units are dropped here unless this unit can attack them, so they
                    // never become candidates.
                    continue;
                }

                // 使用武器を計算
                searchBaseUnit.ChoseAttackWeapon(target.placementUnit);
                // ChoseAttackWeapon leaves its pick in LastUseWeapon; null means no weapon fits,
                // and the target is skipped for both lists.
                if (searchBaseUnit.LastUseWeapon == null) {
                    continue;
                }
                withinRangeUnitList.Add(target.placementUnit);
            }

            // 攻撃可能ユニットでなければ省く
            if (!searchBaseUnit.CheckAttackableUnit(target.placementUnit)) {
                continue;
            }

            // SetTarget marks the unit; ClearAttackableChipList undoes the mark with
            // ReleaseTarget.
            target.placementUnit.SetTarget();
            attackableUnitList.Add(target.placementUnit);
        }

        // The base chip is flagged only while the walk runs, so the flag is lifted once the search
        // ends.
        baseChip.isSearchedAttackable = false;
    }

    /// <summary>
    /// Expands the newest node in all directions, using the range stored on that node; this may
    /// queue more nodes. It then removes the node and calls itself while any nodes remain.
    /// </summary>
    private void CheckNodeChip()
    {
        if (nodeChips.Count == 0) {
            return;
        }

        // Taking the last entry means freshly queued nodes are handled before older ones.
        HexChipObject node = nodeChips[nodeChips.Count - 1];

        // ノードに残存している値で前後左右を検索する
        for (int i = 0; i < System.Enum.GetNames(typeof(CombatDef.SearchDirection)).Length; ++i) {
            // Reset before each direction because CheckAttackableChip uses up remainingRange as it
            // walks.
            remainingRange = node.attackRemainingRange;
            CheckAttackableChip(node, (CombatDef.SearchDirection)i);
        }
        // The node is removed only after the loop, because nodes added during the loop are
        // appended after it.
        nodeChips.Remove(node);

        if (nodeChips.Count > 0) {
            CheckNodeChip();
        }
    }

    /// <summary>
    /// Steps one chip from chip toward dir and, if range allows, keeps walking the same way by
    /// calling itself. With a maximum range of 2, the first step stores 1 and queues the chip; the
    /// second step stores 0 and stops.
    /// </summary>
    private void CheckAttackableChip(HexChipObject chip, CombatDef.SearchDirection dir)
    {
        remainingRange--;
        if (remainingRange < 0) {
            return;
        }

        HexChipObject target = null;
        int x = 0;
        int y = 0;
        // Odd rows sit half a chip further right, so diagonal neighbours depend on row parity. For
        // (3,2) on an even row, LeftTop is (2,1) and RightTop is (3,1); for (3,1) on an odd row
        // they are (3,0) and (4,0).
        int doX = (chip.Coordinate.y % 2 == 0 ? -1 : 0);    // 指定行によって左or右になる
        int doX2 = (chip.Coordinate.y % 2 != 0 ? 1 : 0);    // 指定行によって右or左になる
        switch (dir) {
        case CombatDef.SearchDirection.LeftTop:
            x = chip.Coordinate.x + doX;
            y = chip.Coordinate.y - 1;
            break;
        case CombatDef.SearchDirection.Left:
            x = chip.Coordinate.x - 1;
            y = chip.Coordinate.y;
            break;
        case CombatDef.SearchDirection.LeftBottom:
            x = chip.Coordinate.x + doX;
            y = chip.Coordinate.y + 1;
            break;
        case CombatDef.SearchDirection.RightTop:
            x = chip.Coordinate.x + doX2;
            y = chip.Coordinate.y - 1;
            break;
        case CombatDef.SearchDirection.Right:
            x = chip.Coordinate.x + 1;
            y = chip.Coordinate.y;
            break;
        case CombatDef.SearchDirection.RightBottom:
            x = chip.Coordinate.x + doX2;
            y = chip.Coordinate.y + 1;
            break;
        }

        // マップ外なら返す
        if (combatManager.HexMap.IsOutOfRange(x, y)) {
            return;
        }

        target = combatManager.HexMap.GetChip(x, y);

        // 既に高い値で計算済みならリターンする
        if (target.isSearchedAttackable && target.attackRemainingRange >= remainingRange) {
            return;
        }

        // 攻撃可能フラグ & 可動範囲フラグ設定
        target.attackRemainingRange = remainingRange;
        target.isSearchedAttackable = true;

        // 使用不可チップでなければ攻撃可能チップとして追加する
        if (target.Type != HexChipObject.ChipType.None) {
            attackableChipList.AddWithoutOverlap(target);
        } else {
            searchedNoneChipList.AddWithoutOverlap(target);
        }

        // 残り値が0より上なら、次に移動できるノードチップとして登録
        if (remainingRange > 0) {
            // Only chips with range to spare become nodes; the straight walk then goes on from
            // here in the same direction.
            nodeChips.AddWithoutOverlap(target);

            // 登録したノードチップからズレを求める
            CheckAttackableChip(target, dir);
        }
    }

    /// <summary>
    /// Resets the per-chip search flags and the unit marks made by the search, then empties the
    /// chip and unit result lists.
    /// </summary>
    public void ClearAttackableChipList()
    {
        // 攻撃可能エリアのクリア
        foreach (var chip in attackableChipList) {
            chip.ClearAttackableFlag();
        }
        attackableChipList.Clear();
        foreach (var chip in searchedNoneChipList) {
            chip.ClearAttackableFlag();
        }
        searchedNoneChipList.Clear();

        // 攻撃可能ユニットのクリア
        foreach (var unit in attackableUnitList) {
            unit.ReleaseTarget();
        }
        attackableUnitList.Clear();

        // 攻撃候補ユニットのクリア
        foreach (var unit in withinRangeUnitList) {
            unit.ReleaseTarget();
            unit.HideBannerTargetMark();
        }
        withinRangeUnitList.Clear();
    }

    /// <summary>
    /// Runs a full search from the unit's own chip and collects the neighbours of the edge chips
    /// that lie outside the reached set. It then clears the search, which releases every target
    /// mark, including marks from an earlier search that was never cleared.
    /// </summary>
    public List<HexChipObject> GetOutRangeChips(CombatUnitObj baseUnit)
    {
        AttackableHexSearch(baseUnit.rideChip, baseUnit);

        // 攻撃エリアの最端部のチップを取得する
        List<HexChipObject> outRangeChipList = new List<HexChipObject>();
        foreach (var chip in attackableChipList) {
            // A stored range of 0 marks the last ring the unit can reach. With range 2, chips two
            // steps out qualify, and their outward neighbours three steps out are returned.
            if (chip.attackRemainingRange == 0) {
                int x = 0;
                int y = 0;
                int doX = (chip.Coordinate.y % 2 == 0 ? -1 : 0);    // 指定行によって左or右になる
                int doX2 = (chip.Coordinate.y % 2 != 0 ? 1 : 0);    // 指定行によって右or左になる
                for (int i = 0; i < System.Enum.GetNames(typeof(CombatDef.SearchDirection)).Length; ++i) {
                    switch ((CombatDef.SearchDirection)i) {
                    case CombatDef.SearchDirection.LeftTop:
                        x = chip.Coordinate.x + doX;
                        y = chip.Coordinate.y - 1;
                        break;
                    case CombatDef.SearchDirection.Left:
                        x = chip.Coordinate.x - 1;
                        y = chip.Coordinate.y;
                        break;
                    case CombatDef.SearchDirection.LeftBottom:
                        x = chip.Coordinate.x + doX;
                        y = chip.Coordinate.y + 1;
                        break;
                    case CombatDef.SearchDirection.RightTop:
                        x = chip.Coordinate.x + doX2;
                        y = chip.Coordinate.y - 1;
                        break;
                    case CombatDef.SearchDirection.Right:
                        x = chip.Coordinate.x + 1;
                        y = chip.Coordinate.y;
                        break;
                    case CombatDef.SearchDirection.RightBottom:
                        x = chip.Coordinate.x + doX2;
                        y = chip.Coordinate.y + 1;
                        break;
                    }

                    // マップ外なら次へ
                    if (combatManager.HexMap.IsOutOfRange(x, y)) {
                        continue;
                    }

                    HexChipObject outChip = combatManager.HexMap.GetChip(x, y);
                    // Reached chips of type None are not in attackableChipList, so as neighbours
                    // they still count as outside.
                    if (!attackableChipList.Contains(outChip)) {
                        outRangeChipList.AddWithoutOverlap(outChip);
                    }
                }
            }
        }

        // This has to come after the collection, because it empties attackableChipList.
        ClearAttackableChipList();

        return outRangeChipList;
    }
}
