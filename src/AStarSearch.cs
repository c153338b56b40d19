/*
 * Finds a path for one unit across a hex map with A*, using the larger of the x and y coordinate
 * differences as the heuristic. RouteSearchWithAStar seeds the start chip and repeatedly expands
 * the open chip with the lowest score through OpenAroundChip and OpenChip. It stops when the end
 * chip is picked or nothing is left open, then follows parentChip links back and reverses them
 * into SearchResultList. Search state is written onto the chips themselves, and each chip touched
 * is recorded in aStarSearchedNodeList. ClearAStarCache must run before the next search: OpenChip
 * skips any chip whose state is not None, and RouteSearchWithAStar empties that list without
 * resetting the chips.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.GenesisWars.GUI.Game.Map.Board;
using Quarotor.GenesisWars.Unit;
using Quarotor.GenesisWars.Unit.Type;
using Quarotor.GenesisWars.Unit.Type.Chip;

//****************************************************************************
// クラス名    ： AStarSearch
// 注意事項    ： なし
// 作成日時    ： 2017/07/XX
//****************************************************************************
public class AStarSearch : MonoBehaviour {

	#region 変数
	private CombatManager refCombatManager = null;

	private CombatUnitObj searchBaseUnit;

	// AStar探索過程で通過したマス
	private List<HexChipObject> aStarSearchedNodeList = new List<HexChipObject>();
	// AStar探索過程で展開中のマス
	private List<HexChipObject> aStarOpenedNodeList = new List<HexChipObject>();
	// AStar探索結果リスト
	private List<HexChipObject> aStarSearchResultList = new List<HexChipObject>();
    // 侵入不可マスリスト
    private List<HexChipObject> forbidEnterNodeList = new List<HexChipObject>();
	#endregion

	#region プロパティ
	// バトル制御
	private CombatManager combatManager {
		get {
			if (refCombatManager == null) {
				// Fetched lazily from the same GameObject on first use and cached afterwards.
				refCombatManager = GetComponent<CombatManager>();
			}
			return refCombatManager;
		}
	}

	// AStar探索結果リストの参照
	public List<HexChipObject> SearchResultList {
		get {
			return aStarSearchResultList;
		}
	}

    // 侵入不可マスリストの参照
    public List<HexChipObject> ForbitEnterNodeList {
        get {
            return forbidEnterNodeList;
        }
    }
	#endregion

	#region 独自メソッド
	/// <summary>
	/// 経路探索実行
	/// </summary>
	/// <param name="startNode">ツリーの中心</param>
	/// <param name="endNode">目的マス</param>
	public void RouteSearchWithAStar(HexChipObject startNode,HexChipObject endNode,CombatUnitObj unit)
    {
		searchBaseUnit = unit;

		// キャッシュクリア
		aStarOpenedNodeList.Clear();
		// Clearing this list only drops the record of touched chips; their states and costs
		// survive unless ClearAStarCache ran first.
		aStarSearchedNodeList.Clear();
		aStarSearchResultList.Clear();

		startNode.searchState = HexChipObject.SearchState.Open;
		aStarOpenedNodeList.Add(startNode);
		aStarSearchedNodeList.Add(startNode);
		// The start chip's own move cost is included, so every fixedCost along the path carries
		// this same offset.
		startNode.fixedCost = startNode.GetMoveCost(searchBaseUnit.Data.unitClass, searchBaseUnit.Data.imgName);

		// ヒューリスティック コストのアルゴリズム)
		int x = Mathf.Abs(endNode.Coordinate.x-startNode.Coordinate.x);
		int y = Mathf.Abs(endNode.Coordinate.y - startNode.Coordinate.y);
		// Example: start (1,4), end (5,2) gives x=4, y=2, so the heuristic is 4.
		startNode.heuristicCost = x < y ? y : x;

		startNode.scoreRate = startNode.fixedCost + startNode.heuristicCost;
		OpenAroundChip(startNode,endNode);

		HexChipObject nowNode = null;
		bool isDeadEnd = false;
		
        // 移動可能マスがなくなるまで計算し続ける
		while (nowNode != endNode) {
			nowNode = GetMinScoreChip();
			if (nowNode == null) {
				// もうオープンチップがない場合
				isDeadEnd = true;
				break;
			}
			OpenAroundChip(nowNode,endNode);
		}

		// キャラが居なければ終点そのまま
		// キャラが居たら終点が１つ前のマス
		// ゴールが行き止まりだったら候補マスから最も目的マスに近いマスを終点とする
		HexChipObject goalNode = null;
		if (endNode.placementUnit != null) {
			// An occupied end chip is still reachable because OpenChip lets the end chip through
			// and never closes it for its own unit, so the route stops one chip short, next to
			// that unit.
			goalNode = endNode.parentChip;
		}
		else {
			goalNode = endNode;			
		}

		// もしゴールが行き止まりだった場合
		if(isDeadEnd) {
			// This overrides the choice above; a null result leaves the route list empty.
			goalNode = GetRouteWhenDeadEnd(startNode);
		}


		// 終点から親マスを辿って経路を作成
		while (goalNode != null) {
            aStarSearchResultList.AddWithoutOverlap(goalNode);	// 経路探索リストに
			goalNode = goalNode.parentChip; // 次のノードへ
        }

		// リストが終点->始点のままだと使用できないので、逆順にしておく
		aStarSearchResultList.Reverse();
	}

	/// <summary>
	/// 周囲6つのマスから開く
	/// </summary>
	/// <param name="parentChip"></param>
	/// <param name="endNode"></param>
	private void OpenAroundChip(HexChipObject parentChip,HexChipObject endNode)
	{
		int x = parentChip.Coordinate.x;
		int y = parentChip.Coordinate.y;
		
		// Offset rows: for even y the neighbours on rows y±1 are x-1 and x, for odd y they are x
		// and x+1. Example: (3,2) opens (2,1), (3,1), (2,3), (3,3), (2,2) and (4,2).
		int xOppset = y % 2 == 0 ? -1 : 0;
		int xOppset2 = y % 2 == 0 ? 0 : 1;

		this.OpenChip( x + xOppset,y - 1,parentChip,endNode);
		this.OpenChip( x - 1,       y,   parentChip,endNode);
		this.OpenChip( x + xOppset, y + 1,parentChip,endNode);

		this.OpenChip( x + xOppset2, y - 1,parentChip,endNode);
		this.OpenChip( x + 1,        y,    parentChip,endNode);
		this.OpenChip( x + xOppset2, y + 1,parentChip,endNode);
	
		// The parent is closed after its neighbours are opened, so it can never be reopened by
		// them.
		CloseChip(parentChip);
	}		

	/// <summary>
	/// 指定座標を開く
	/// </summary>
	/// <param name="next_x">Next_x.</param>
	/// <param name="next_y">Next_y.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="endNode">End node.</param>
	private void OpenChip( int next_x,int next_y, HexChipObject parent, HexChipObject endNode){

		if (combatManager.HexMap.IsOutOfRange(next_x, next_y)){
			return;
		}
        
		HexChipObject nextNode = combatManager.HexMap.GetChip (next_x,next_y);

		// The first parent to reach a chip keeps it; costs are never lowered later.
		if(nextNode.searchState != HexChipObject.SearchState.None){
			return;
		}	

		// The end chip is exempt so a route can target an impassable or occupied chip.
		if(!nextNode.IsCanPassChip(searchBaseUnit) && nextNode != endNode){
			return;
		}

        // 侵入禁止マスだったら除外する
        if (forbidEnterNodeList.Contains(nextNode))
        {
            return;
        }

        // 味方以外の他ユニットが配置されているマスは閉じる
        if(nextNode.placementUnit != null && nextNode.placementUnit != searchBaseUnit  && nextNode.placementUnit != endNode.placementUnit && !nextNode.placementUnit.IsFriendUnit( searchBaseUnit ))
        {
			// Chips held by other non-friendly units are closed but still recorded, so
			// ClearAStarCache resets them too.
			nextNode.searchState = HexChipObject.SearchState.Closed;
			aStarSearchedNodeList.AddWithoutOverlap(nextNode);
			return;
		}

		nextNode.parentChip = parent;
		nextNode.searchState = HexChipObject.SearchState.Open;
		nextNode.fixedCost = parent.fixedCost + nextNode.GetMoveCost(searchBaseUnit.Data.unitClass, searchBaseUnit.Data.imgName);

		// ヒューリスティック コストのアルゴリズム)
		int x = Mathf.Abs(endNode.Coordinate.x-nextNode.Coordinate.x);
      	int y = Mathf.Abs(endNode.Coordinate.y - nextNode.Coordinate.y);
		nextNode.heuristicCost = x < y ? y : x;

        nextNode.scoreRate = nextNode.fixedCost + nextNode.heuristicCost;

        aStarOpenedNodeList.Add(nextNode);	// オープンリストに新規ノードを登録
		aStarSearchedNodeList.AddWithoutOverlap(nextNode);
	}

	/// <summary>
	/// 経路探索のOpenリストから指定マスを削除する
	/// </summary>
	/// <param name="chip">削除対象のマス</param>
	private void CloseChip(HexChipObject chip)
	{
		chip.searchState = HexChipObject.SearchState.Closed;
		aStarOpenedNodeList.Remove(chip);
	}

	/// <summary>
	/// 最もスコアが低いマスを取得
	/// </summary>
	/// <returns></returns>
	private HexChipObject GetMinScoreChip()
	{
		HexChipObject result = null;

		int nowMinScore = int.MaxValue;
		int nowMinCost = int.MaxValue;

		foreach(HexChipObject chip in aStarOpenedNodeList)
		{
            int score = chip.scoreRate;
			// Ties on score go to the lower fixedCost, then to the earlier chip. Example: score 7
			// with cost 3 beats score 7 with cost 5. An empty open list returns null.
			if (score > nowMinScore){
                continue;
            }

            // コストが低くて、なおかつスコアが低い
            if (score == nowMinScore && chip.fixedCost >= nowMinCost){
				continue;
			}

			nowMinScore = score;
			nowMinCost = chip.fixedCost;
			result = chip;
        }
		return result;
	}

	/// <summary>
	/// 行き止まりだった場合に飛ばす目標地点を算定する
	/// </summary>
	/// <returns>The root when dead end.</returns>
	private HexChipObject GetRouteWhenDeadEnd(HexChipObject startNode){

		HexChipObject result = null;

		int nowMinValue = int.MaxValue;

		foreach(HexChipObject chip in aStarSearchedNodeList)
		{
			int value = chip.heuristicCost;
			if (value > nowMinValue){
				continue;
			}

			//　コストレシオが同じであれば、探索順で判定しているので無視してOK
			if (value == nowMinValue){
				continue;
			}

			if (chip == startNode) {
				continue;
			}

			//　他ユニットが配置されているマスは除外
			if (chip.placementUnit != null && chip.placementUnit != searchBaseUnit) {
				continue; 
			}

			nowMinValue = value;
			result = chip;
		}
		return result;
	}
    #endregion
    #region 外部メソッド
	/// <summary>
	/// 探索キャッシュをクリアする
	/// </summary>
	public void ClearAStarCache(){
		
		// Resets every chip the last search touched, including closed blocking ones, so they count
		// as unvisited again.
		foreach(HexChipObject chip in aStarSearchedNodeList)
		{
			chip.parentChip = null;
			chip.fixedCost = 0;
			chip.heuristicCost = 0;
			chip.scoreRate = 0;
			chip.searchState = HexChipObject.SearchState.None;
		}
		aStarSearchedNodeList.Clear();
	}
	#endregion
}
