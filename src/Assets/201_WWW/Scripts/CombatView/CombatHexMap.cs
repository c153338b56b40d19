/*
 * Builds the combat hex map from comma-separated text, where each line is a row and each field an
 * integer terrain type. It creates one HexChipObject per cell and lays the cells out in rows,
 * shifting every odd row half a step to the right. Chips are stored twice: in an [x, y] grid for
 * neighbour lookups, and in a flat row-major array for cube-coordinate searches.
 * CreateMapFromString must run before any lookup, because it fills both arrays along with the chip
 * size and edge length. It then calls CalcWorldSize before CalcMapWorldMargine, because the margin
 * uses the size and scale just computed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 戦闘画面に表示されるヘクスマップ情報を格納するクラス
/// </summary>
public class CombatHexMap : MonoBehaviour
{
	/// <summary>レイド戦広域作戦マップの横幅</summary>
	const int RaidMapWidth = 21;

	/// <summary>レイド戦広域作戦マップの縦幅</summary>
	const int RaidMapHeight = 11;

	/// <summary>通常、戦時対面の横幅</summary>
	const int StandardMapWidth = 14;

	/// <summary>通常、戦時対面の縦幅</summary>
	const int StandardMapHeight = 11;

	/// <summary>ヘクスチップのプレハブ</summary>
	[SerializeField]
	private HexChipObject chipBase;

	/// <summary>
	/// ヘクス方向の向きが縦か横か
	/// 縦向き：true 横向き：false
	/// </summary>
	[SerializeField]
	private bool isVertChip;

	/// <summary>戦闘画面に使用するカメラの参照</summary>
	[SerializeField]
	private Camera castCamera;

	/// <summary>Hex情報 x</summary>
	public int mapWidth { get; set; }
	/// <summary>Hex情報 y</summary>
	public int mapHeight { get; set; }

	/// <summary>
	/// ヘクスチップ情報を格納する二次元配列
	/// </summary>
	private int[,] mapTypes;

	/// <summary>
	/// ヘクスチップ情報を格納する二次元配列
	/// </summary>
	private HexChipObject[,] chipObjs;

	/// <summary>
	/// 一次元配列で保管している理由は
	/// 戦闘引用視点は最終的にZ軸方向のベクトル比較になり、
	/// 一次元配列だとZ軸前に配列しているので、
	/// 一発で比較できるから
	/// </summary>
	private HexChipObject[] unidimensionalAry;

	/// <summary>Hexサイズ</summary>
	private Vector3 chipSize = Vector3.zero;
	public Vector3 ChipSize { get { return chipSize; } }

	/// <summary>HEX間の距離</summary>
	private float edgeSize;
	public float EdgeSize { get { return edgeSize; } }

	/// <summary>
	/// カメラから見て戦術マップの描画範囲情報
	/// </summary>
	private Vector3 mapWorldSize;
	public Vector3 MapWorldSize { get { return mapWorldSize; } }

	/// <summary>マップ生成限界値</summary>
	private Rect mapWorldMargine;
	public Rect MapWorldMargine { get { return mapWorldMargine; } }

	/// <summary>フィールドカメラ視点 </summary>
	public Camera CastCamera { get { return castCamera; } }



	/// <summary>カメラから見たマップとマップ倍率</summary>
	private float mapScale = 1f;
	public float MapScale { get { return mapScale; } }

	/// <summary>
	/// csvファイルを読み込んで、マップ生成に必要な値をハンドリングする
	/// </summary>
	public void LoadHexMapWithCSV( string filepath )
	{
		// The path is relative to a Resources folder, and the asset's whole text goes to
		// CreateMapFromString unchanged.
		string csv = ( Resources.Load( filepath, typeof( TextAsset ) ) as TextAsset ).text;
		CreateMapFromString( csv );
	}

	/// <summary>
	/// マップ生成する
	/// </summary>
	public void CreateMapFromString( string mapData )
	{
		// ファイル行の最終が「\n」で終わってしまっているので、
		// 次回行の読み込みのために、row作成する時に
		// 最終行の後ろにはない「,」が表示されてしまうを防ぐ
		while( mapData.EndsWith( "\n" ) )
		{
			// Trailing newlines are removed one at a time so that Split does not yield an empty
			// final row, which would add to mapHeight and then fail to parse.
			mapData = mapData.Remove( mapData.Length - 1 );
		}
		string[] load = mapData.Split( '\n' );

		// Size comes from the prefab's rendered bounds, so the prefab's scale decides all spacing.
		chipSize = new Vector3( chipBase.ChipRenderer.bounds.size.x, chipBase.ChipRenderer.bounds.size.y, chipBase.ChipRenderer.bounds.size.z );
		// Law of cosines with two sides r = width/2 and a 60° angle: sqrt(2r² − 2r²·0.5) = r, so
		// the edge is half the chip width; a width of 2 gives 1.
		edgeSize = Mathf.Sqrt( Mathf.Pow( chipSize.x / 2, 2 ) * 2 - 2 * Mathf.Pow( chipSize.x / 2, 2 ) * Mathf.Cos( Mathf.Deg2Rad * 60 ) );

		// Height is the line count. Width is the widest row, e.g. rows "1,2,3" and "1,2" give 3.
		mapHeight = load.Length;
		mapWidth = 0;
		foreach( string s in load )
		{
			int columnCount = s.Split( ',' ).Length;
			if( mapWidth < columnCount )
			{
				mapWidth = columnCount;
			}
		}

		mapTypes = new int[ mapWidth, mapHeight ];
		for( int j = 0; j < mapHeight; j++ )
		{
			string[] row = load[ j ].Split( ',' );
			for( int i = 0; i < mapWidth; i++ )
			{
				//Archive！！以下の処理は転置して
				//綺麗なcsvの形を保持したまで作図に対応させる　為に
				//存在した処理。この処理は全てのファイルにある訳ではないが
				//jが奇数のとき、配列の最後は「0」のABYSSであるその為には、
				//「,」でsplitしたstring配列に対して、要素が存在しないと
				//参照は出来ないので、その都度場合分けして余り一が一枚少ないので、
				//その対応。少なくとも戦術画面以外では、この知識が必要なので
				//作図に支障がないので残しておく！！
				if( j % 2 == 1 && i == mapWidth - 1 )
				{
					// On odd rows the last column is set to 0 without reading the field, so odd
					// rows may hold one field fewer than mapWidth; a field missing anywhere else
					// makes row[i] throw.
					mapTypes[ i, j ] = 0;
				}
				else
				{
					// Any non-integer field makes int.Parse throw, so the text must hold only
					// numbers and commas.
					mapTypes[ i, j ] = int.Parse( row[ i ] );
				}
			}
		}

		float offsetX = 0;
		float offsetZ = 0;

		//マップ配置開始位置x
		if( isVertChip )
		{
			// Vertical chips: columns are chipSize.x apart and rows (z + edge)/2 apart, and the
			// start point is half the total span left and up so the grid is centred on this
			// transform.
			offsetX = -( ( mapWidth - 1 ) * chipSize.x ) / 2f;
			offsetZ = ( ( mapHeight - 1 ) * ( ( chipSize.z + edgeSize ) / 2f ) ) / 2f;
		}
		else
		{
			// Horizontal chips use chipSize.x + edgeSize as the column step and a half-chip row
			// step for the centring offset.
			offsetX = -( ( mapWidth - 1 ) * ( chipSize.x + edgeSize ) / 2f );
			offsetZ = ( mapHeight * ( chipSize.z / 2f ) ) / 2f - ( ( chipSize.z + edgeSize ) / 2f );
		}

		chipObjs = new HexChipObject[ mapWidth, mapHeight ];
		// Filled in the same y-then-x order as the grid, so a chip's index is y * mapWidth + x.
		unidimensionalAry = new HexChipObject[ mapWidth * mapHeight ];

		int idx = 0;
		Vector3 pos = new Vector3( offsetX, 0f, offsetZ );

		for( int y = 0; y < mapHeight; y++ )
		{
			for( int x = 0; x < mapWidth; x++ )
			{
				HexChipObject hexChip = Instantiate( chipBase ) as HexChipObject;
				// Parenting comes before SetChipData because that method takes the camera from the
				// parent CombatHexMap.
				hexChip.transform.parent = this.transform;
				hexChip.name = "chip_" + x + "_" + y;
				// Values with no ChipType name are replaced by Flat inside SetChipData; 0 becomes
				// None and is hidden.
				hexChip.SetChipData( new IntVector2( x, y ), ( HexChipObject.ChipType )mapTypes[ x, y ] );
				// A local position lets the whole grid move with this transform.
				hexChip.transform.localPosition = new Vector3( pos.x, pos.y, pos.z );

				if( isVertChip )
				{
					pos.x += chipSize.x;
				}
				else
				{
					pos.x += chipSize.x + edgeSize;
				}

				chipObjs[ x, y ] = hexChip;
				unidimensionalAry[ idx ] = hexChip;
				idx += 1;
			}

			if( isVertChip )
			{
				// Moves down one row; vertical chips step (z + edge)/2, horizontal ones z/2.
				pos.z -= ( chipSize.z + edgeSize ) / 2f;
			}
			else
			{
				pos.z -= chipSize.z / 2f;
			}

			// After an even row, the next (odd) row starts half a column step to the right.
			// GetAroundChips and the cube conversion in HexChipObject rely on this shift.
			pos.x = offsetX;
			//２列目以降ずらす処理
			if( y % 2 == 0 )
			{
				if( isVertChip )
				{
					pos.x += chipSize.x / 2f;
				}
				else
				{
					pos.x += ( chipSize.x + ( edgeSize ) ) / 2f;
				}
			}
		}

		//カメラから見たときのマップサイズを算出し、マップの領域判定の境界値を設定する
		CalcWorldSize();
		//マップの描画領域
		CalcMapWorldMargine();
	}

	/// <summary>
	/// 現在のマップの大きさ
	/// </summary>
	public void CalcWorldSize()
	{
		Vector3 worldSize = Vector3.zero;
		// Width is the plain chip count times chip width, without the half-step of odd rows.
		worldSize.x = mapWidth * chipSize.x;

		// Depth is half a chip per row plus one chip and edge. Multiplying by sin 45° gives its
		// extent as seen at that angle.
		float sinedLength = ( mapHeight * ( chipSize.z / 2f ) ) + ( chipSize.z + edgeSize );

		worldSize.y = sinedLength * Mathf.Sin( Mathf.Deg2Rad * 45f );
		worldSize.z = chipSize.y * Mathf.Sin( Mathf.Deg2Rad * 45f );

		mapWorldSize = worldSize;

		// Only raid battles change mapScale; other modes keep its previous value, which starts at
		// 1. For a 21×11 raid map, 21/14 = 1.5 and 11/11 = 1, so the scale is 1.5.
		if( AppData.Instance.combatGameData.combatType == CombatDef.CombatMode.raid )
		{
			float chipHorizonMag = ( float )mapWidth / StandardMapWidth;
			float chipVerticalMag = ( float )mapHeight / StandardMapHeight;

			mapScale = ( chipHorizonMag >= chipVerticalMag ) ? chipHorizonMag : chipVerticalMag;
		}
	}

	/// <summary>
	/// カメラ視点から描画するマップの領域
	/// </summary>
	public void CalcMapWorldMargine()
	{
		Rect camRect = castCamera.rect;

		//拡大するときに、カメラ視点の位置関係が変わるので、
		//ViewPort補正をしている
		if( AppData.Instance.combatGameData.combatType == CombatDef.CombatMode.raid )
		{
			// The viewport corners are scaled by the raid scale, so a larger map measures a larger
			// visible area.
			camRect.xMin = camRect.xMin * mapScale;
			camRect.xMax = camRect.xMax * mapScale;
			camRect.yMin = camRect.yMin * mapScale;
			camRect.yMax = camRect.yMax * mapScale;
		}

		// The corners are turned into world points at distance 0 from the camera.
		Vector3 leftBottomInWorldPos = castCamera.ViewportToWorldPoint( new Vector3( camRect.xMin, camRect.yMin, 0f ) );
		Vector3 rightTopInWorldPos = castCamera.ViewportToWorldPoint( new Vector3( camRect.xMax, camRect.yMax, 0f ) );

		Vector3 leftTopReWorldPos = new Vector3( leftBottomInWorldPos.x, rightTopInWorldPos.y, leftBottomInWorldPos.z );
		Vector3 rightBottomReWorldPos = new Vector3( rightTopInWorldPos.x, leftBottomInWorldPos.y, rightTopInWorldPos.z );

		// Width and height are measured as distances between rebuilt corners, so a rotated camera
		// still gives edge lengths.
		float distWidth = Vector3.Distance( leftBottomInWorldPos, rightBottomReWorldPos );
		float distHight = Vector3.Distance( leftBottomInWorldPos, leftTopReWorldPos );

		Vector3 cameraReWorldSize = new Vector3( distWidth, distHight );

		mapWorldMargine = new Rect();
		// Each margin is half of the visible extent minus the map extent. The y margins are
		// shifted in opposite directions by this object's height times sin 45°.
		mapWorldMargine.xMin = ( ( cameraReWorldSize.x - mapWorldSize.x ) / 2f ) ;
		mapWorldMargine.xMax = ( ( cameraReWorldSize.x - mapWorldSize.x ) / 2f );
		mapWorldMargine.yMin = ( ( cameraReWorldSize.y - mapWorldSize.y ) / 2f ) + ( transform.position.y * Mathf.Sin( Mathf.Deg2Rad * 45f ) );
		mapWorldMargine.yMax = ( ( cameraReWorldSize.y - mapWorldSize.y ) / 2f ) - ( transform.position.y * Mathf.Sin( Mathf.Deg2Rad * 45f ) );
	}

	/// <summary>
	/// 配置できるエリアの範囲以外の値かどうか
	/// </summary>
	public bool IsOutOfRange( IntVector2 coordinate )
	{
		return IsOutOfRange( coordinate.x, coordinate.y );
	}

	/// <summary>
	/// 配置できるエリアの範囲以外の値かどうか
	/// </summary>
	public bool IsOutOfRange( int x, int y )
	{
		// Cells off the grid and cells of type 0 both count as outside.
		if( x < 0 || x >= mapWidth || y < 0 || y >= mapHeight )
		{
			return true;
		}

		if( mapTypes[ x, y ] == 0 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ２つのチップが範囲内に隣接してるかどうか
	/// </summary>
	public bool IsAdjoin( HexChipObject baseChip, HexChipObject compareChip )
	{
		// A null base chip is never adjacent to anything; otherwise adjacency means being in the
		// base chip's neighbour list.
		if( baseChip == null )
		{
			return false;
		}
		return GetAroundChips( baseChip ).Contains( compareChip );
	}

	/// <summary>
	/// 隣接している座標を６つ配列で返す
	/// </summary>
	/// <returns>The around chips.</returns>
	/// <param name="baseChip">Base chip.</param>
	public List<HexChipObject> GetAroundChips( HexChipObject baseChip )
	{
		var aroundChips = new List<HexChipObject>( );

		int adjoinChipsX = 0;
		int adjoinChipsY = 0;
		// With odd rows shifted right, the diagonal neighbours of an even row are at x−1 and x,
		// and those of an odd row at x and x+1. From (3,2), left-top is (2,1) and right-top is
		// (3,1); from (3,1) they are (3,0) and (4,0).
		int OddAdderLeftValue = ( ( baseChip.Coordinate.y % 2 ) == 0 ) ? -1 : 0;
		int OddAdderRightValue = ( ( baseChip.Coordinate.y % 2 ) != 0 ) ? 1 : 0;

		// The loop index is cast straight to SearchDirection, so it visits the enum's values by
		// position.
		for( int directionIndex = 0; directionIndex < Enum.GetNames( typeof( CombatDef.SearchDirection ) ).Length; directionIndex++ )
		{
			switch( ( CombatDef.SearchDirection )directionIndex )
			{
			case CombatDef.SearchDirection.LeftTop:
				adjoinChipsX = ( baseChip.Coordinate.x + OddAdderLeftValue );
				adjoinChipsY = ( baseChip.Coordinate.y - 1 );
				break;
			case CombatDef.SearchDirection.Left:
				adjoinChipsX = baseChip.Coordinate.x - 1;
				adjoinChipsY = baseChip.Coordinate.y;
				break;
			case CombatDef.SearchDirection.LeftBottom:
				adjoinChipsX = ( baseChip.Coordinate.x + OddAdderLeftValue );
				adjoinChipsY = ( baseChip.Coordinate.y + 1 );
				break;
			case CombatDef.SearchDirection.RightTop:
				adjoinChipsX = ( baseChip.Coordinate.x + OddAdderRightValue );
				adjoinChipsY = ( baseChip.Coordinate.y - 1 );
				break;
			case CombatDef.SearchDirection.Right:
				adjoinChipsX = ( baseChip.Coordinate.x + 1 );
				adjoinChipsY = baseChip.Coordinate.y;
				break;
			case CombatDef.SearchDirection.RightBottom:
				adjoinChipsX = ( baseChip.Coordinate.x + OddAdderRightValue );
				adjoinChipsY = ( baseChip.Coordinate.y + 1 );
				break;
			}

			// Edge and type-0 cells are dropped, so the list holds at most six chips, in direction
			// order.
			if( !IsOutOfRange( adjoinChipsX, adjoinChipsY ) )
			{
				aroundChips.Add( chipObjs[ adjoinChipsX, adjoinChipsY ] );
			}
		}
		return aroundChips;
	}

	/// <summary>
	/// ２つのチップの距離を調べる
	/// Cube座標では３次元的なものとして扱いますので
	/// それを元に距離を計算します
	/// http://www.redblobgames.com/grids/hexagons/#distances-cube
	/// </summary>
	/// <returns>The chip distance.</returns>
	/// <param name="chip_a">Chip a.</param>
	/// <param name="chip_b">Chip b.</param>
	public static int GetChipDistance( HexChipObject chip_a, HexChipObject chip_b )
	{
		// Hex distance in cube coordinates is the largest of the three axis differences; (0,0,0)
		// to (2,-1,-1) gives 2.
		return Mathf.Max(
			Mathf.Abs( chip_a.CubeCoordinate.x - chip_b.CubeCoordinate.x ),
			Mathf.Abs( chip_a.CubeCoordinate.y - chip_b.CubeCoordinate.y ),
			Mathf.Abs( chip_a.CubeCoordinate.z - chip_b.CubeCoordinate.z )
		);
	}

	#region FetchChip

	/// <summary>特定座標のChipを取得する</summary>
	public HexChipObject GetChip( IntVector2 coordinate )
	{
		return GetChip( coordinate.x, coordinate.y );
	}

	/// <summary>特定座標のChipを取得する</summary>
	public HexChipObject GetChip( int x, int y )
	{
		// Returns null only for cells off the grid; type-0 cells are still returned.
		if( x < 0 || x >= mapWidth || y < 0 || y >= mapHeight )
		{
			return null;
		}
		return chipObjs[ x, y ];
	}

	/// <summary>
	/// チップを配列から
	/// Cube座標で検索して取得する
	/// </summary>
	public HexChipObject GetChip( int x, int y, int z )
	{
		return GetChip( new IntVector3( x, y, z ) );
	}

	/// <summary>
	/// チップを配列から
	/// Cube座標で検索して取得する
	/// </summary>
	public HexChipObject GetChip( IntVector3 coord )
	{
		HexChipObject hitTarget = null;
		// A linear search over every chip; Array.Find gives null when no cube coordinate matches.
		hitTarget = Array.Find<HexChipObject>( unidimensionalAry, ( c ) => c.CubeCoordinate.Equals( coord ) );

		return hitTarget;
	}

	#endregion FetchChip

}
