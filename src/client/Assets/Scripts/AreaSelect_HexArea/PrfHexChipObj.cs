/*
 * One hex cell of the area map. SetChipData stores the cell's grid coordinate, type and map ID,
 * loads per-type data and picks a sprite from HexIconImgNames. Later, ChangeHexImgLibaration or
 * ChangeBossChip swap that sprite as liberation and boss data is applied. Both name arrays are
 * indexed by the ChipType value plus NOENTER_CHIP_TYPE_NUM, so they must keep eight entries in
 * enum order.
 */
using UnityEngine;

public class PrfHexChipObj : MonoBehaviour
{
	public enum ChipType
	{
		Sea = -4,
		ConnectOutside = -3,
		Waterside = -2,
		Mountain = -1,
		None = 0,
		Normal = 1,
		Base = 2,
		Boss = 3,
	}

	public enum HexLiberationType
	{
		Undecided = -1,
		NoLiberation = 0,
		Liberation = 1,
		FirstPoint = 2,
		DefensiveBattle = 3,
	}
	
	/// <summary>
	/// Shifts the lowest ChipType, Sea = -4, to array index 0; Boss = 3 lands on index 7.
	/// </summary>
	public const int NOENTER_CHIP_TYPE_NUM = 4;

	private const string DataPathRoot = "Data/HexChipDummyData/";
	
	public const string HexIconImgPathRoot = "Images/AreaSelect/HexIcon/";
	public static string[] HexIconImgNames = new string[]
	{
		"maphex_sea_v2", //Sea
		"maphex_sea", //水面描画
		"maphex_sea_v2", //Waterside chip
		"maphex_moutain_2", //Mountain chip
		"maphex_sea", //None chip
		"maphex_lock", //NonLiberation Normal　ロック
		"maphex_c_lock", //NonLiberation Base ロック
		"maphex_boss", //NonLiberation Boss
	};
	public static string[] HexIconImgNames_Liberation = new string[]
	{
		"maphex_sea_v2", //Sea
		"maphex_sea", //水面描画
		"maphex_sea_v2", //Waterside chip
		"maphex_moutain_2", //Mountain chip
		"maphex_sea", //None chip
		"maphex_clear_v2", //Liberation Normal　解放
		"maphex_c_clear", //Liberation Base	解放
		"maphex_clear", //Liberation Boss	解放
	};
	
	public HexChipData data { get; set; }

	private SpriteRenderer chipRenderer;

	public SpriteRenderer ChipRenderer
	{
		get {
			// The renderer is looked up on first use and then cached.
			if( chipRenderer == null ){
				chipRenderer = GetComponent<SpriteRenderer>() as SpriteRenderer;
			}
			return chipRenderer;
		}
	}

	private IntVector2 coordinate = IntVector2.zero;
	private ChipType type;
	public int bossIdx = -1;
	public int mapChipID;
	public int liberationType { get; set; }
	public bool isEnableSally { get; set; }
	public bool isInitPoint { get; set; }

	public IntVector2 Coordinate
	{
		get { return coordinate; }
	}

	public ChipType Type
	{
		get { return type; }
	}

	public int MapChipID
	{
		get { return mapChipID; }
	}
	
	void Awake()
	{

	}
	
	public void SetChipData( IntVector2 _coordinate, ChipType _chipType, int _mapID )
	{
		this.coordinate = _coordinate;
		this.type = _chipType;
		
		// The resource name is the enum member name; type -1, for example, loads
		// Data/HexChipDummyData/Mountain.
		this.data = Resources.Load( DataPathRoot + System.Enum.GetName( typeof(ChipType), type ) ) as HexChipData;

		// Requires the type to lie in -4..3 so the index stays within the eight names.
		ChipRenderer.sprite = Resources.Load<Sprite>( HexIconImgPathRoot + HexIconImgNames[(int)type + NOENTER_CHIP_TYPE_NUM] );

		// Sea and ConnectOutside are drawn at 60% alpha and None at 20%; all other types keep the
		// renderer's alpha.
		if( (int)type <= -3 ){
			ChipRenderer.color = new Color( ChipRenderer.color.r, ChipRenderer.color.g, ChipRenderer.color.b, 0.6f);
		}
		if( (int)type == 0 ){
			ChipRenderer.color = new Color( ChipRenderer.color.r, ChipRenderer.color.g, ChipRenderer.color.b, 0.2f);
		}

		this.mapChipID = _mapID;
		// -1 is HexLiberationType.Undecided until SetMapLiberationStatus supplies a state.
		this.liberationType = -1;
		this.isEnableSally = false;
		this.isInitPoint = false;
	}

	public void ChangeHexImgLibaration()
	{
		// Only state 1 (Liberation) swaps the image; every other state keeps the current sprite.
		if (liberationType == 1) {
			ChipRenderer.sprite = Resources.Load<Sprite>( HexIconImgPathRoot + HexIconImgNames_Liberation[(int)type + NOENTER_CHIP_TYPE_NUM] );
		}
	}

	public int BossIdx
	{
		get { return bossIdx; }
	}

	public void ChangeBossChip(int _bossIdx) {
		this.type = ChipType.Boss;
		bossIdx = _bossIdx;
		// Index 7 is the Boss entry, (int)ChipType.Boss + NOENTER_CHIP_TYPE_NUM.
		ChipRenderer.sprite = Resources.Load<Sprite>(HexIconImgPathRoot + HexIconImgNames[7]);
	}

}
