/*
 * Builds the hex area map from CSV text. One grid gives per-cell map IDs and a second gives
 * ChipType values; the loader instantiates one PrfHexChipObj per cell and lays the cells out in
 * offset rows. A LoadHexMapID method must run before the matching LoadHexMap method, because the
 * latter reads mapHexID for every cell. After loading, SetMapLiberationStatus and SetMapBoss apply
 * HexMapGrid entries matched by chip ID. SetMapEnableSallyStatus then marks cells as enabled, and
 * SetMapEnableSallyEffect highlights them. The CSV and string loaders differ only in where the
 * text comes from.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrfHexMap : MonoBehaviour
{
	[SerializeField]
	private PrfHexChipObj chipBase;
	[SerializeField]
	private PrfHexChipObj chipBase_l;

	[SerializeField]
	private bool isVertChip;
	
	public int mapWidth { get; set; }
	public int mapHeight { get; set; }
	/// <summary>
	/// Indexed [column, row] as filled by the loaders, so the first dimension has length mapWidth.
	/// </summary>
	public PrfHexChipObj[,] chipObjs { get; set; }

	private int[,] mapHexID; // 1, 2, 3 value for Hex Area Liberated map ID
	/// <summary>
	/// ChipType value per cell, [column, row]; cells missing from a short CSV line stay 0, which is
	/// None.
	/// </summary>
	private int[,] mapTypes;
	
	private Vector2 chipSize = Vector2.zero;
	private float edgeSize;

	/// <summary>
	/// Trailing newlines are stripped so the last row is not empty, and the width is the longest
	/// line's field count. Shorter lines leave their missing cells at 0: lines "1,2,3" and "4,5"
	/// give a 3×2 array with [2,1] = 0. A field that is not an integer makes int.Parse throw.
	/// </summary>
	public void LoadHexMapIDWithCSV( string filepath ){
		string csvString = ((TextAsset) Resources.Load(filepath,typeof(TextAsset))).text;
		
		while( csvString.EndsWith("\n") ){
			csvString = csvString.Remove( csvString.Length-1 );
		}
		
		string[] csvLines = csvString.Split('\n');
		
		int height = csvLines.Length;
		int width = 0;
		
		foreach( string csvLine in csvLines ){
			if( width < csvLine.Split(new char[]{','}).Length ){
				width = csvLine.Split(new char[]{','}).Length;
			}
		}
		
		//めんどくさいので、自動で全要素数0で初期化されているのを利用して、値を代入していく
		this.mapHexID = new int[width, height];
		for(int hgt=0; hgt<height; hgt++){
			
			string[] datas = csvLines[hgt].Split(',');
			for(int wdh=0; wdh<datas.Length; wdh++){
				this.mapHexID[wdh,hgt] = int.Parse(datas[wdh]);
			}
		}
	}
	
	public void LoadHexMapWithCSV( string filepath, int hexID )
	{
		this.chipSize = new Vector2( chipBase_l.ChipRenderer.bounds.size.x, chipBase_l.ChipRenderer.bounds.size.y);
		
		// Law of cosines with two sides of half the chip width and a 60° angle, so edgeSize equals
		// chipSize.x/2; a chip 1.0 wide gives sqrt(0.5 − 0.25) = 0.5.
		this.edgeSize = Mathf.Sqrt( Mathf.Pow(chipSize.x / 2, 2) * 2 - 2 * Mathf.Pow(chipSize.x / 2, 2) * Mathf.Cos(60 * Mathf.PI/180) );
		
		string csvString = ((TextAsset) Resources.Load(filepath,typeof(TextAsset))).text;
		
		while( csvString.EndsWith("\n") ){
			csvString = csvString.Remove( csvString.Length-1 );
		}
		
		string[] csvLines = csvString.Split('\n');
		
		this.mapHeight = csvLines.Length;
		this.mapWidth = 0;
		foreach( string csvLine in csvLines ){
			if( this.mapWidth < csvLine.Split(new char[]{','}).Length ){
				this.mapWidth = csvLine.Split(new char[]{','}).Length;
			}
		}
		
		//めんどくさいので、自動で全要素数0で初期化されているのを利用して、値を代入していく
		this.mapTypes = new int[this.mapWidth, this.mapHeight];
		for(int hgt=0; hgt<this.mapHeight; hgt++){
			
			string[] datas = csvLines[hgt].Split(',');
			for(int wdh=0; wdh<datas.Length; wdh++){
				this.mapTypes[wdh,hgt] = int.Parse(datas[wdh]);
			}
		}
		
		float x = 0;
		float y = 0;
		// The start x centres the columns on 0: vertical chips, 5 columns of width 1 give x = -2.
		// The start y sits about half the total row height above centre.
		if( isVertChip ){
			x = -((mapWidth-1)*chipSize.x)/2;
			y = mapHeight*((chipSize.y+edgeSize)/2)/2;
		}else{
			x = -((mapWidth-1)*(chipSize.x+edgeSize)/2);
			y = mapHeight*(chipSize.y/2)/2-(chipSize.y+edgeSize)/2;
		}

		string hexStr = hexID.ToString();
		// Hex IDs of three or more digits are cut to their first two, so 123 becomes 12 and cell
		// ID 3 becomes 12*100 + 3 = 1203; a hexID of 5 with cell ID 3 gives 503.
		if (hexStr.Length >= 3) {
			hexID = int.Parse(hexStr.Substring(0, 2));
		}

		this.chipObjs = new PrfHexChipObj[this.mapWidth, this.mapHeight];
		Vector2 nowPos = new Vector2(x,y);
		for(int hgt=0; hgt<this.mapHeight; hgt++){
			for(int wdh=0; wdh<this.mapWidth; wdh++){
				
				PrfHexChipObj chipObj = Instantiate(chipBase_l) as PrfHexChipObj;
				chipObj.transform.parent = this.transform;

				// Zero or negative cell IDs are kept as they are, so such a chip is named chip_0
				// or similar. mapHexID must be at least as large as mapTypes in both dimensions.
				int mapChipID = this.mapHexID[wdh,hgt];
				if (mapHexID != null) { 
					if (mapChipID > 0) {
						mapChipID = hexID * 100 + mapHexID[wdh,hgt];
					}
				}
				chipObj.name = "chip_" + mapChipID; // should be the ID
				chipObj.SetChipData(new IntVector2(wdh,hgt), (PrfHexChipObj.ChipType)this.mapTypes[wdh,hgt], mapChipID);
				chipObj.transform.localPosition = new Vector3(nowPos.x, nowPos.y, 0);
				
				if( isVertChip ){
					nowPos.x += chipSize.x;
				}else{
					nowPos.x += chipSize.x + edgeSize;
				}
				
				this.chipObjs[wdh,hgt] = chipObj;
			}
			// Moves down one row after each full row of columns.
			if( isVertChip ){
				nowPos.y -= (chipSize.y+edgeSize)/2;
			}else{
				nowPos.y -= (chipSize.y)/2;
			}
			nowPos.x = x;
			// After an even row, the next (odd) row starts half a column step to the right.
			// SetMapEnableSallyStatus relies on this offset when it picks neighbours.
			if( hgt%2 == 0 ){
				if( isVertChip ){
					nowPos.x += chipSize.x/2;
				}else{
					nowPos.x += (chipSize.x+edgeSize)/2;
				}
			}
		}
	}

	/// <summary>
	/// Same parsing as LoadHexMapIDWithCSV, with the CSV text passed in directly.
	/// </summary>
	public void LoadHexMapIDWithStr( string strData )
	{
		string csvString = strData;
		
		while( csvString.EndsWith("\n") ){
			csvString = csvString.Remove( csvString.Length-1 );
		}
		
		string[] csvLines = csvString.Split('\n');
		
		int height = csvLines.Length;
		int width = 0;
		
		foreach( string csvLine in csvLines ){
			if( width < csvLine.Split(new char[]{','}).Length ){
				width = csvLine.Split(new char[]{','}).Length;
			}
		}
		
		//めんどくさいので、自動で全要素数0で初期化されているのを利用して、値を代入していく
		this.mapHexID = new int[width, height];
		for(int hgt=0; hgt<height; hgt++){
			
			string[] datas = csvLines[hgt].Split(',');
			for(int wdh=0; wdh<datas.Length; wdh++){
				this.mapHexID[wdh,hgt] = int.Parse(datas[wdh]);
			}
		}
	}

	/// <summary>
	/// Same steps as LoadHexMapWithCSV, with the CSV text passed in directly; mapHexID must already
	/// be loaded.
	/// </summary>
	public void LoadHexMapWithStr( string strData, int hexID )
	{
		this.chipSize = new Vector2( chipBase_l.ChipRenderer.bounds.size.x, chipBase_l.ChipRenderer.bounds.size.y);
		
		this.edgeSize = Mathf.Sqrt( Mathf.Pow(chipSize.x / 2, 2) * 2 - 2 * Mathf.Pow(chipSize.x / 2, 2) * Mathf.Cos(60 * Mathf.PI/180) );

		string csvString = strData;
		
		while( csvString.EndsWith("\n") ){
			csvString = csvString.Remove( csvString.Length-1 );
		}
		
		string[] csvLines = csvString.Split('\n');
		
		this.mapHeight = csvLines.Length;
		this.mapWidth = 0;
		foreach( string csvLine in csvLines ){
			if( this.mapWidth < csvLine.Split(new char[]{','}).Length ){
				this.mapWidth = csvLine.Split(new char[]{','}).Length;
			}
		}
		
		//めんどくさいので、自動で全要素数0で初期化されているのを利用して、値を代入していく
		this.mapTypes = new int[this.mapWidth, this.mapHeight];
		for(int hgt=0; hgt<this.mapHeight; hgt++){
			
			string[] datas = csvLines[hgt].Split(',');
			for(int wdh=0; wdh<datas.Length; wdh++){
				this.mapTypes[wdh,hgt] = int.Parse(datas[wdh]);
			}
		}
		
		float x = 0;
		float y = 0;
		if( isVertChip ){
			x = -((mapWidth-1)*chipSize.x)/2;
			y = mapHeight*((chipSize.y+edgeSize)/2)/2;
		}else{
			x = -((mapWidth-1)*(chipSize.x+edgeSize)/2);
			y = mapHeight*(chipSize.y/2)/2-(chipSize.y+edgeSize)/2;
		}

		string hexStr = hexID.ToString();
		if (hexStr.Length >= 3) {
			hexID = int.Parse(hexStr.Substring(0, 2));
		}
		
		this.chipObjs = new PrfHexChipObj[this.mapWidth, this.mapHeight];
		Vector2 nowPos = new Vector2(x,y);
		for(int hgt=0; hgt<this.mapHeight; hgt++){
			for(int wdh=0; wdh<this.mapWidth; wdh++){
				
				PrfHexChipObj chipObj = Instantiate(chipBase_l) as PrfHexChipObj;
				chipObj.transform.parent = this.transform;
				int mapChipID = this.mapHexID[wdh,hgt];
				if (mapHexID != null) { 
					if (mapChipID > 0) {
						mapChipID = hexID * 100 + mapHexID[wdh,hgt];
					}
				}
				chipObj.name = "chip_" + mapChipID; // should be the ID
				chipObj.SetChipData(new IntVector2(wdh,hgt), (PrfHexChipObj.ChipType)this.mapTypes[wdh,hgt], mapChipID);
				chipObj.transform.localPosition = new Vector3(nowPos.x, nowPos.y, 0);
				
				if( isVertChip ){
					nowPos.x += chipSize.x;
				}else{
					nowPos.x += chipSize.x + edgeSize;
				}
				
				this.chipObjs[wdh,hgt] = chipObj;
			}
			if( isVertChip ){
				nowPos.y -= (chipSize.y+edgeSize)/2;
			}else{
				nowPos.y -= (chipSize.y)/2;
			}
			nowPos.x = x;
			if( hgt%2 == 0 ){
				if( isVertChip ){
					nowPos.x += chipSize.x/2;
				}else{
					nowPos.x += (chipSize.x+edgeSize)/2;
				}
			}
		}
	}

	/// <summary>
	/// True for coordinates outside the grid and for None cells (type 0). Sea, Mountain and the
	/// other negative types count as in range.
	/// </summary>
	public bool IsOutOfRange( int x, int y ){
		if( ( x < 0 || x >= this.mapWidth ) || ( y < 0 || y >= this.mapHeight ) )
		{
			//範囲外の時はデフォルト値で
			return true;
		}
		
		if( this.mapTypes[x,y] == 0 ){
			//侵入不可の時もデフォルト値で
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// A grid entry whose id equals a chip's MapChipID sets that chip's liberationType to the
	/// entry's state and refreshes its sprite; with duplicate ids the last entry wins. isInitPoint
	/// is only ever set true here, never cleared. The outer index walks the first dimension of
	/// chipObjs, which the loaders fill with columns.
	/// </summary>
	public void SetMapLiberationStatus(HexMapGrid hexMapData) {
		for (int mHeight = 0; mHeight < chipObjs.GetLength(0); mHeight++) {
			for (int mWidth = 0; mWidth < chipObjs.GetLength(1); mWidth++) {
				for (int dataNum = 0; dataNum < hexMapData.grid.Length; dataNum++) {
					if (chipObjs[mHeight,mWidth].MapChipID == hexMapData.grid[dataNum].id) {
						chipObjs[mHeight,mWidth].liberationType = hexMapData.grid[dataNum].state;
						chipObjs[mHeight,mWidth].ChangeHexImgLibaration();
						if (hexMapData.grid[dataNum].ini == 1) {
							chipObjs[mHeight,mWidth].isInitPoint = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each grid entry with a matching id and boss_life above 0 turns its chip into a Boss with the
	/// next index in scan order, column by column. The return value is the number of bosses found:
	/// two living bosses get indices 0 and 1 and the method returns 2.
	/// </summary>
	public int SetMapBoss(HexMapGrid hexMapData) {
		int bossIdx = 0;
		for (int mHeight = 0; mHeight < chipObjs.GetLength(0); mHeight++) {
			for (int mWidth = 0; mWidth < chipObjs.GetLength(1); mWidth++) {
				for (int dataNum = 0; dataNum < hexMapData.grid.Length; dataNum++) {
					if (chipObjs[mHeight,mWidth].MapChipID == hexMapData.grid[dataNum].id && hexMapData.grid[dataNum].boss_life > 0) {
						chipObjs[mHeight,mWidth].ChangeBossChip(bossIdx);
						bossIdx ++;
					}
				}
			}
		}
		return bossIdx;
	}

	// Sally可能なマップをオンにする
	public void SetMapEnableSallyStatus() {

		// MapHeigth is the first dimension of chipObjs, which holds columns, and MapWidth is the
		// second, which holds rows.
		int MapHeigth = chipObjs.GetLength(0);
		int MapWidth = chipObjs.GetLength(1);
		// 基点がある場合
		for (int mHeight = 0; mHeight < MapHeigth; mHeight++) {
			for (int mWidth = 0; mWidth < MapWidth; mWidth++) {
				if (chipObjs[mHeight,mWidth].liberationType == (int) PrfHexChipObj.HexLiberationType.FirstPoint) {
					chipObjs[mHeight,mWidth].isEnableSally = true;
					return;
				}
			}
		}

		// 基点が無い場合
		for (int mHeight = 0; mHeight < MapHeigth; mHeight++) {
			for (int mWidth = 0; mWidth < MapWidth; mWidth++) {
				// Otherwise every Liberation chip is enabled together with its six hex neighbours,
				// each one guarded by the grid bounds. Flags are only set, never cleared.
				if (chipObjs[mHeight,mWidth].liberationType == (int) PrfHexChipObj.HexLiberationType.Liberation) {
					chipObjs[mHeight,mWidth].isEnableSally = true;


					// Neighbours in the same row: first index ±1.
					if (mHeight > 0) {
						chipObjs[mHeight-1,mWidth].isEnableSally = true;
					}
					if (mHeight < (MapHeigth-1)) {
						chipObjs[mHeight+1,mWidth].isEnableSally = true;
					}

					// Neighbours in the rows above and below depend on the row's parity. For an
					// even row they are at first index −1 and 0; for an odd row at 0 and +1. This
					// matches the loaders, which shift odd rows half a column to the right.
					if (mWidth % 2 == 0) {
						if (mHeight > 0 && mWidth > 0) {
							chipObjs[mHeight-1,mWidth-1].isEnableSally = true;
						}
						if (mWidth > 0) {
							chipObjs[mHeight,mWidth-1].isEnableSally = true;
						}
						if (mHeight > 0 && mWidth < (MapWidth-1)) {
							chipObjs[mHeight-1,mWidth+1].isEnableSally = true;
						}
						if (mWidth < (MapWidth-1)) {
							chipObjs[mHeight,mWidth+1].isEnableSally = true;
						}
					} else {
						if (mWidth > 0) {
							chipObjs[mHeight,mWidth-1].isEnableSally = true;
						}
						if (mHeight < (MapHeigth-1) && mWidth > 0) {
							chipObjs[mHeight+1,mWidth-1].isEnableSally = true;
						}
						if (mWidth < (MapWidth-1)) {
							chipObjs[mHeight,mWidth+1].isEnableSally = true;
						}
						if (mHeight < (MapHeigth-1) && mWidth < (MapWidth-1)) {
							chipObjs[mHeight+1,mWidth+1].isEnableSally = true;
						}
					}
				}
			}
		}
	}

	// マップの有効化アニメ
	public void SetMapEnableSallyEffect() {

		int MapHeigth = chipObjs.GetLength(0);
		int MapWidth = chipObjs.GetLength(1);

		for (int mHeight = 0; mHeight < MapHeigth; mHeight++) {
			for (int mWidth = 0; mWidth < MapWidth; mWidth++) {
				if (chipObjs[mHeight,mWidth].isEnableSally) {

					// Only Normal, Base and Boss cells (type ≥ 1) or FirstPoint cells are
					// highlighted; negative and None types stay unmarked even when enabled.
					if (chipObjs[mHeight,mWidth].Type >= PrfHexChipObj.ChipType.Normal || 
					    chipObjs[mHeight,mWidth].liberationType == (int) PrfHexChipObj.HexLiberationType.FirstPoint) {
						// Requires each chip to have a child named SelectableEffect carrying a
						// SpriteRenderer, plus an Animation for DefensiveBattle cells.
						chipObjs[mHeight,mWidth].transform.FindChild("SelectableEffect").GetComponent<SpriteRenderer>().enabled = true;
						if (chipObjs[mHeight,mWidth].liberationType == (int) PrfHexChipObj.HexLiberationType.DefensiveBattle) {
							// DefensiveBattle cells get a red tint starting at zero alpha before
							// the blink clip plays.
							chipObjs[mHeight,mWidth].transform.FindChild("SelectableEffect").GetComponent<SpriteRenderer>().color = new Color(1,0,0,0);
							chipObjs[mHeight,mWidth].transform.FindChild("SelectableEffect").GetComponent<Animation>().Play("HexMapChipEffectDefense@Blink");
						}
					}
				}
			}
		}

	}
}
