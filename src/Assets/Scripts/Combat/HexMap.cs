/*
 * Builds a hex grid of chip objects from a CSV text resource holding one integer type per cell,
 * and answers range, neighbour and distance queries on that grid. LoadHexMapWithCSV must run
 * first, because it fills mapTypes, mapWidth, mapHeight and chipObjs, which the query methods
 * read. Odd rows are laid out half a column to the right, so neighbour offsets depend on whether
 * the row is odd or even. A cell of type 0 counts as a wall and is treated like a position off the
 * map.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HexMap : MonoBehaviour {

	[SerializeField]
	private HexChipObject chipBase;
	[SerializeField]
	private bool isVertChip;
	public int mapWidth {
		get;
		set;
	}
	public int mapHeight {
		get;
		set;
	}
	public HexChipObject[,] chipObjs {
		get;
		set;
	}
	private int[,] mapTypes;
	// 六角形の縁の大きさ
	private float edgeSize;
	private Vector2 chipSize = Vector2.zero;

	/// <summary>
	/// Needs chipBase's renderer bounds and a CSV TextAsset under Resources at filepath. edgeSize
	/// is the chord between two points at radius r that are 60 degrees apart, which equals r: a
	/// chip 1 wide gives sqrt(0.5 - 0.25) = 0.5.
	/// </summary>
	public void LoadHexMapWithCSV(string filepath) {
		// 出力マス目の大きさ算出
		chipSize = new Vector2(chipBase.ChipRenderer.bounds.size.x, chipBase.ChipRenderer.bounds.size.y);
		// 六角形の縁の大きさを算出 sqrt(2r^2 - 2r^2cos(π/3))
		edgeSize = Mathf.Sqrt(Mathf.Pow(chipSize.x / 2f, 2f) * 2f - 2f * Mathf.Pow(chipSize.x / 2f, 2f) * Mathf.Cos(Mathf.PI / 3f));
		// 六角形マップを読み込み
		string mapTextData = ((TextAsset)Resources.Load(filepath, typeof(TextAsset))).text;
		// 改行がまだ含まれていたら文字列の末尾を削る
		for (; mapTextData.EndsWith( "\n", StringComparison.Ordinal);
			mapTextData = mapTextData.Remove(mapTextData.Length - 1)) {}
		// Trailing newlines are stripped first, so Split yields no empty last row for int.Parse to
		// reject.
		string[] mapLineBuffer = mapTextData.Split(Convert.ToChar("\n"));

		mapHeight = mapLineBuffer.Length;
		mapWidth = 0;
		foreach (string s in mapLineBuffer) {
			if (mapWidth < s.Length) {
				mapWidth = s.Split(Convert.ToChar(",")).Length;
			}
		}
		// The array is indexed [column, row]. Every row needs at least mapWidth comma-separated
		// integers, otherwise mapRow[x] throws, and a non-numeric cell makes int.Parse throw.
		mapTypes = new int[mapWidth, mapHeight];
		for (int y = 0; y < mapHeight; y++) {
			string[] mapRow = mapLineBuffer[y].Split(Convert.ToChar(","));
			for (int x = 0; x < mapWidth; x++) {
				mapTypes[x, y] = int.Parse(mapRow[x]);
			}
		}
		// 六角形マップの初期配置位置を算出するための計算
		float chipPosX = 0f;
		// The start x centres the rows on the parent. With vertical chips 1 wide and mapWidth 5, x
		// starts at -(4 * 1) / 2 = -2, so the columns sit at -2 to 2. y starts positive and each
		// row steps downward.
		float chipPosY = 0f;
		// 縦マスの時と横マスの時と計算方法が違うため判定する
		if (isVertChip) {
			// マップ配列の横繋ぎ-1 * 画像の横の大きさ
			chipPosX = -((mapWidth - 1) * (chipSize.x)) / 2f;
			chipPosY = mapHeight * ((chipSize.y + edgeSize) / 2f) / 2f;
		} else {
			chipPosX = -((mapWidth - 1) * (chipSize.x + edgeSize) / 2f);
			chipPosY = (mapHeight * ((chipSize.y)/2f) / 2f) - (chipSize.y + edgeSize) / 2f;
		}

		// マップ六角形オブジェクトの二次元配列を作成、画像情報などを読み込む
		chipObjs = new HexChipObject[mapWidth, mapHeight];
		Vector2 drawPosVec2 = new Vector2(chipPosX, chipPosY);
		for (int cnt_h = 0; cnt_h < mapHeight; cnt_h++) {
			for (int cnt_w = 0; cnt_w < mapWidth; cnt_w++) {
				// チップを生成
				HexChipObject chipBuf = UnityEngine.Object.Instantiate(chipBase);
				// The parent is set before localPosition, so the position is relative to the map
				// object.
				chipBuf.transform.parent = transform;
				chipBuf.name = "chip_" + cnt_w + "_" + cnt_h;
				chipBuf.SetChipData(new IntVector2(cnt_w, cnt_h), (HexChipObject.ChipType)mapTypes[cnt_w, cnt_h]);
				// 位置を設定する
				chipBuf.transform.localPosition = new Vector3(drawPosVec2.x, drawPosVec2.y, 0f);
				// オブジェクトの位置を配置していく
				if (isVertChip) {
					drawPosVec2.x += chipSize.x;
				} else {
					drawPosVec2.x += chipSize.x + (edgeSize);
				}
				// 二次元配列に格納
				chipObjs[cnt_w, cnt_h] = chipBuf;
			}
			if (isVertChip) {
				drawPosVec2.y -= (chipSize.y + edgeSize) / 2f;
			} else {
				drawPosVec2.y -= (chipSize.y)/2f;
			}
			// After each even row, the next row's start is shifted right by half a column step.
			// This makes odd rows the offset ones, which matches the row-parity offsets in
			// GetAroundChips.
			drawPosVec2.x = chipPosX;
			// 六角形マップは縦配置の場合画像幅半分、横配置の場合マスの縁+画像幅半分おきに配置する
			if (cnt_h % 2 == 0) {
				if (isVertChip) {
					drawPosVec2.x += chipSize.x / 2f;
				}
				else {
					drawPosVec2.x += (chipSize.x + edgeSize) / 2f;
				}
			}
		}
	}

	/// <summary>
	/// 座標で範囲外か確認
	/// </summary>
	/// <returns><c>true</c>, if out of range was ised, <c>false</c> otherwise.</returns>
	/// <param name="coordinate">Coordinate.</param>
	public bool IsOutOfRange(IntVector2 coordinate) {
		return IsOutOfRange(coordinate.x, coordinate.y);
	}
	/// <summary>
	/// 範囲外か確認
	/// </summary>
	/// <returns><c>true</c>, if out of range was ised, <c>false</c> otherwise.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public bool IsOutOfRange(int x, int y) {
		// マップ外か？
		if (x < 0 || x >= mapWidth || y < 0 || y >= mapHeight) {
			// Bounds are tested before mapTypes is read, so the array is indexed only inside its
			// range.
			return true;
		}
		// 壁か？
		if (mapTypes[x, y] == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// オブジェクト隣接判定
	/// </summary>
	/// <returns><c>true</c>, if adjoin was ised, <c>false</c> otherwise.</returns>
	/// <param name="compareChip">Compare chip.</param>
	public bool IsAdjoin(HexChipObject baseChip, HexChipObject compareChip) {
		// Adjacency is membership in the neighbour list, so walls, off-map positions and the base
		// chip itself never count as adjacent.
		return GetAroundChips(baseChip).Contains(compareChip);
	}
	/// <summary>
	/// 現在チップ基準で周囲のチップリストを返す
	/// </summary>
	/// <returns>周囲のチップリスト</returns>
	/// <param name="baseChip">Base chip.</param>
	public List<HexChipObject> GetAroundChips(HexChipObject baseChip) {
		List<HexChipObject> arroundChips = new List<HexChipObject>();
		int arroundX = 0;
		int arroundY = 0;
		// 六角形マップの為、上下段で周辺位置が異なる
		int nCorr = baseChip.Coordinate.y % 2 == 0 ? -1 : 0;
		int pCorr = baseChip.Coordinate.y % 2 != 0 ? 1 : 0;

		// The loop casts each integer to SearchDirection, so the switch matches only if the enum's
		// values run from 0 to its member count minus one.
		for (int i = 0; i < Enum.GetNames(typeof(CombatDef.SearchDirection)).Length; i++)
		{
			switch ((CombatDef.SearchDirection)i)
			{
			case CombatDef.SearchDirection.LeftTop:
				arroundX = baseChip.Coordinate.x + nCorr;
				arroundY = baseChip.Coordinate.y - 1;
				break;
			case CombatDef.SearchDirection.Left:
				arroundX = baseChip.Coordinate.x - 1;
				arroundY = baseChip.Coordinate.y;
				break;
			case CombatDef.SearchDirection.LeftBottom:
				arroundX = baseChip.Coordinate.x + nCorr;
				arroundY = baseChip.Coordinate.y + 1;
				break;
			case CombatDef.SearchDirection.RightTop:
				arroundX = baseChip.Coordinate.x + pCorr;
				arroundY = baseChip.Coordinate.y - 1;
				break;
			case CombatDef.SearchDirection.Right:
				arroundX = baseChip.Coordinate.x + 1;
				arroundY = baseChip.Coordinate.y;
				break;
			case CombatDef.SearchDirection.RightBottom:
				arroundX = baseChip.Coordinate.x + pCorr;
				arroundY = baseChip.Coordinate.y + 1;
				break;
			}
			// Off-map and wall neighbours are skipped, so each direction adds at most one chip,
			// and the list is empty for a chip walled in on every side.
			if (!IsOutOfRange(arroundX, arroundY)) {
				arroundChips.Add(chipObjs[arroundX, arroundY]);
			}
		}
		return arroundChips;
	}

	/// <summary>
	/// マス目の距離を算出する
	/// 算出式 : キューブ座標の各軸の差の絶対値の最大値
	/// 差算出には、座標データをキューブ座標系に変換して算出している
	/// </summary>
	/// <returns>マス目の距離</returns>
	/// <param name="chip_a">Chip a.</param>
	/// <param name="chip_b">Chip b.</param>
	public static int GetChipDistance(HexChipObject chip_a, HexChipObject chip_b) {
		// Example: cube (0,0,0) to (2,-1,-1) gives max(2, 1, 1) = 2 steps.
		return Mathf.Max(Mathf.Abs(chip_a.CubeCoordinate.x - chip_b.CubeCoordinate.x),
			Mathf.Abs(chip_a.CubeCoordinate.y - chip_b.CubeCoordinate.y),
			Mathf.Abs(chip_a.CubeCoordinate.z - chip_b.CubeCoordinate.z));
	}
}
