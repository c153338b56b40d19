/*
 * One hex cell of the combat map. CombatHexMap instantiates it and calls SetChipData once. That
 * call fixes the cell's offset and cube coordinates and its terrain type, loads the terrain's data
 * asset, and gives the chip its own material copy and, for some terrains, a random decoration
 * sprite. After that the chip holds per-cell state: its occupying unit, plus movement,
 * attack-range and pathfinding fields that other code writes. It also answers whether a unit may
 * be placed on it or pass through it. Flag methods set the material's "_AddLevel", and while the
 * chip is marked movable or current, Update pulses that value every frame. Each effect has a Set
 * and a Start method: Set instantiates a particle prefab, inactive, under the "BurstEff" child,
 * and Start shows and plays it.
 */
using UnityEngine;
using Quarotor.Foundation;


/// <summary>
/// 戦闘画面上の六角形ハンドリングするクラス
/// </summary>
public class HexChipObject : MonoBehaviour
{
	#region Constant

	/// <summary>チップのゲームデータパス</summary>
	private const string DataPathRoot = "Data/HexChipDummyData/";

	/// <summary>チップの種類</summary>
	public enum ChipType
	{
		/// <summary>
		/// The value 0 in map data maps to None, which CombatHexMap treats as out of range and
		/// SetChipData hides.
		/// </summary>
		None = 0,

		/// <summary>平地</summary>
		Flat,

		/// <summary>浅瀬</summary>
		Shoal,

		/// <summary>深海</summary>
		Abyss,

		/// <summary>森林</summary>
		Forest,

		/// <summary>山岳</summary>
		Mountain,

		/// <summary>道路</summary>
		Road,

		/// <summary>建造物</summary>
		Building,

		/// <summary>草原</summary>
		Grass,

		/// <summary>遺跡</summary>
		Ruins,

		/// <summary>レイドボス占拠エリア</summary>
		RaidBossOccupy
	}

	/// <summary>チップ情報の検索状態</summary>
	public enum SearchState
	{
		None = 0,
		Open,
		Closed,
	}
	#endregion Constant

	#region Editor

	/// <summary>デバッグ用コードマップ設置の為にチップ座標を表示するかどうか</summary>
	public bool isShowCoordinate;

	#endregion Editor

	/// <summary>戦闘画面に使用するカメラの参照</summary>
	private Camera castCamera;

	/// <summary>チップの表示座標を管理する変数</summary>
	private TextMesh testTextCoordinate;

	#region Chip Effect

	/// <summary>チップ表示用のマテリアル</summary>
	private Material refMaterial;

	/// <summary>チップの付属スプライトの表示マテリアル</summary>
	private Material spriteMaterial;

	/// <summary>チップ爆発演出エフェクトのプレハブ</summary>
	private Transform burstEffRoot;

	/// <summary>チップ爆発演出エフェクトのプレハブ</summary>
	private ParticleLifeTimeControll burstEff;

	/// <summary>チップ爆発演出エフェクトのプレハブ</summary>
	private ParticleLifeTimeControll multipleRocketParticle;

	/// <summary>チップ爆発演出エフェクトのプレハブ</summary>
	private ParticleLifeTimeControll rangeMissileParticle;
	#endregion Chip Effect

	#region Chip Object

	/// <summary>チップのオブジェクト</summary>
	private MeshRenderer chipRenderer;

	/// <summary>チップの参照モデルステータス</summary>
	public HexChipData data { get; set; }

	/// <summary>チップのオブジェクト</summary>
	public MeshRenderer ChipRenderer
	{
		// Looked up on first use rather than in Awake, so CombatHexMap can measure the prefab
		// itself before any instance exists.
		get
		{
			if( chipRenderer == null )
			{
				// FindChild returns null when the child is missing, so GetComponent would then
				// throw.
				chipRenderer = transform.FindChild( "ChipModel" ).GetComponent<MeshRenderer>( );
			}
			return chipRenderer;
		}
	}

	/// <summary>チップのコライダー</summary>
	private MeshCollider chipColObj;

	/// <summary>チップ上付けオブジェクト</summary>
	private SpriteRenderer chipRideSprite;

	public Vector3 GetChipSize()
	{
		// Renderer bounds are in world space, so the size includes the chip's scale.
		return ChipRenderer.bounds.size;
	}

	public MeshCollider ChipColiderObject { get { return chipColObj; } }

	public SpriteRenderer ChipRideSprite
	{
		get
		{
			if( chipRideSprite == null )
			{
				chipRideSprite = transform.FindChild( "ChipRideSprite" ).GetComponent<SpriteRenderer>( );
			}
			return chipRideSprite;
		}
	}

	#endregion Chip Object

	#region Movable Collider OnOff

	/// <summary>現在位置なのかどうか</summary>
	private bool isPreviewPos;

	/// <summary>現在のチップは表示するかどうか</summary>
	private bool isMovable;

	#endregion Movable Collider OnOff

	#region Attackable Flag Effect

	/// <summary>攻撃可能な座標をエフェクトで表現する為のマーカー</summary>
	private SpriteRenderer attackableFlagSprite;

	public SpriteRenderer AttackableFlagSprite { get { return attackableFlagSprite; } }

	/// <summary>attackableFlagSpriteと等しい</summary>
	private SpriteRenderer attackableFlagSpriteOverlay;

	#endregion Attackable Flag Effect

	#region Chip Coordinate Param

	/// <summary>チップの座標：オフセット座標（デバッグ用）</summary>
	private IntVector2 coordinate = IntVector2.zero;

	/// <summary>チップの座標 － プロパティ</summary>
	public IntVector2 Coordinate { get { return coordinate; } }

	/// <summary>チップのCube座標</summary>
	public IntVector3 cubeCoordinates = IntVector3.zero;

	/// <summary>チップのCube座標</summary>
	public IntVector3 CubeCoordinate { get { return cubeCoordinates; } }

	/// <summary>チップの地形タイプ</summary>
	private ChipType type;

	/// <summary>チップの地形タイプ</summary>
	public ChipType Type { get { return type; } }

	#endregion Chip Coordinate Param

	#region Attack Range Find Param

	/// <summary>検索済みの移動可能座標かどうか</summary>
	public bool isSearchedMovavle { get; set; }

	/// <summary>検索済みの攻撃可能座標かどうか</summary>
	public bool isSearchedAttackable { get; set; }

	/// <summary>チップに配置されているUnitの参照</summary>
	public CombatUnitObj placementUnit { get; set; }

	/// <summary>移動可能な最短手数</summary>
	public int unitRemainingCost;

	/// <summary>攻撃可能な射程</summary>
	public int attackRemainingRange { get; set; }

	#endregion Attack Range Find Param

	#region Chip Selected Effect

	/// <summary>Unitが配置されているチップのEffの点滅時間</summary>
	[SerializeField]
	private float movableBlinkTime = 1.0f;

	/// <summary>点滅時の最小Effの明るさ</summary>
	[SerializeField]
	private float movableBlinkAdditiveMin = 0.8f;

	/// <summary>カウント用</summary>
	private float movableBlinkTimer;

	#endregion Chip Selected Effect

	#region PathFinding

	/// <summary>チップのサーチ状態… 経路探索法であるアルゴリズムに使用するためのもの</summary>
	public SearchState searchState = SearchState.None;

	/// <summary>累積コスト</summary>
	public int fixedCost = 0;

	/// <summary>予測コスト</summary>
	public int heuristicCost = 0;

	/// <summary>チップのスコア</summary>
	public int scoreRate = 0;

	/// <summary>親ノード</summary>
	public HexChipObject parentChip;

	#endregion PathFinding

	#region Tutorial Param

	/// <summary>チュートリアル時に使用する地点矢印オブジェクトの参照</summary>
	private GameObject tutorialFocusArrow;

	#endregion Tutorial Param

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		//チップの足場オブジェクトを検索して格納しておく
		burstEffRoot = transform.FindChild( "BurstEff" );
		// The children are found by fixed names, and a missing child throws here.
		testTextCoordinate = transform.FindChild( "TxtCoordinate" ).GetComponent<TextMesh>( );
		attackableFlagSprite = transform.FindChild( "AttackableFlagSp" ).GetComponent<SpriteRenderer>( );
		attackableFlagSpriteOverlay = transform.FindChild( "AttackableFlagSp" ).GetComponent<SpriteRenderer>( );
	}

	/// <summary>
	/// マップデータへのReflection作業
	/// </summary>
	/// <param name="_coordinate"></param>
	/// <param name="_chipType"></param>
	public void SetChipData( IntVector2 _coordinate, ChipType _chipType )
	{
		//公開されていないタイプが来ないようする処理
		if( System.Enum.GetName( typeof( ChipType ), _chipType ) == null )
		{
			// Enum.GetName returns null for numbers with no named member, e.g. 42 from map data,
			// so such cells become Flat.
			DebugEx.Log( "InvalidChip" );
			_chipType = ChipType.Flat;
		}

		isMovable = false;
		isPreviewPos = false;

		//Cast viewのnull ガードをしておく
		if( castCamera == null )
		{
			// The camera comes from the parent CombatHexMap, so the chip must be parented before
			// this call.
			castCamera = transform.parent.GetComponent<CombatHexMap>( ).CastCamera;
		}

		coordinate = _coordinate;
		type = _chipType;

		//CubeCoordinate
		//偶数のとき　Z軸はこれでOK　奇数の時は－１する処理
		int x = coordinate.x - ( coordinate.y - ( coordinate.y & 1 ) ) / 2;
		int z = coordinate.y;
		int y = -x - z;
		cubeCoordinates = new IntVector3( x, y, z );

		//地形の種類がやたらあっても探すのだるいので、「草原」と「遺跡」は地形的的にフラットなので
		//フラットとして登録して、ステータスデータをリンクさせる
		ChipType tmpChipType = type;
		// Grass, Ruins and RaidBossOccupy share Flat's data asset; only the data lookup changes,
		// not the type.
		if( tmpChipType == ChipType.Grass || tmpChipType == ChipType.Ruins || tmpChipType == ChipType.RaidBossOccupy )
		{
			tmpChipType = ChipType.Flat;
		}
		// The asset is found by enum name; if it is missing, data is null and GetMoveCost then
		// throws.
		data = Resources.Load<HexChipData>( DataPathRoot + System.Enum.GetName( typeof( ChipType ), tmpChipType ) );

		//共通化して同じ色を参照してると共倒れするから一応複製しておく
		//所有者だけが開放してあげたほうがいい
		Material sharedMat = Resources.Load<Material>( "3D/CombatView/Materials/hexMat_" + System.Enum.GetName( typeof( ChipType ), type ) );
		refMaterial = GameObject.Instantiate<Material>( sharedMat );
		ChipRenderer.material = refMaterial;

		if( type == ChipType.Road )
		{
			// Road changes "_AddLevelMax" only on its own copy.
			refMaterial.SetFloat( "_AddLevelMax", 0.8f );
		}

		//Chip上につけるスプライトを読み込んで張り付け
		bool applySprite = ( type == ChipType.Forest );
		applySprite |= ( type == ChipType.Mountain );
		applySprite |= ( type == ChipType.Building );
		applySprite |= ( type == ChipType.Flat );
		applySprite |= ( type == ChipType.Road );
		applySprite |= ( type == ChipType.Grass );
		applySprite |= ( type == ChipType.Ruins );
		applySprite |= ( type == ChipType.RaidBossOccupy );

		// One in three, since the integer Range excludes its upper bound; rolled for every chip
		// even if it gets no sprite.
		bool chipFlip = ( UnityEngine.Random.Range( 0, 3 ) == 0 );

		if( applySprite )
		{
			//スプライトを読み込む
			//チップ上につけるスプライト　з━( ﾟДﾟ)･∵. アキタゾウォ!!
			int randomAllowableRange = UnityEngine.Random.Range( 1, 4 );

			if( type == ChipType.Building )
			{
				// Buildings use variants 1–2 on countryside maps and 2–3 on other maps.
				if( AppData.Instance.combatGameData.mapType == CombatDef.MapType.countryside )
				{
					randomAllowableRange = UnityEngine.Random.Range( 1, 3 );
				}
				else
				{
					randomAllowableRange = UnityEngine.Random.Range( 2, 4 );
				}
			}

			if( type == ChipType.Road )
			{
				// Roads always use variant 1 and keep the sprite only when
				// MathUtil.IsHitOrBlankPPH(10) returns true.
				randomAllowableRange = 1;

				//ランダムで道路に草が生えるエフェクトを差し込む
				if( !MathUtil.IsHitOrBlankPPH( 10 ) )
				{
					applySprite = false;
				}
			}

			if( type == ChipType.Grass || type == ChipType.Ruins )
			{
				// Grass and Ruins use variants 1–2.
				randomAllowableRange = UnityEngine.Random.Range( 1, 3 );
			}

			if( applySprite )
			{
				ChipRideSprite.sprite = Resources.Load<Sprite>( CombatDef.GetChipRideSpritePath( type, randomAllowableRange ) );
				// The position is set after the sprite, because it depends on the sprite's bounds.
				ChipRideSprite.transform.position = GetChipSpritePosition( ChipRideSprite );
				ChipRideSprite.enabled = true;
				ChipRideSprite.flipX = chipFlip;

				//チップ上付けスプライト用にマテリアル複製（即時反応を防ぐため）
				Material sharedSpriteMat = Resources.Load<Material>( "Materials/CombatView/ChipSpriteAdditiveColor" );
				// A separate copy keeps this chip's "_AddLevel" changes off other sprites.
				spriteMaterial = GameObject.Instantiate<Material>( sharedSpriteMat );
				ChipRideSprite.material = spriteMaterial;
			}
		}
		//チップのコライダーを格納しておく
		chipColObj = transform.FindChild( "ChipTouchColloder" ).GetComponent<MeshCollider>( );
		placementUnit = null;

		// The label is always written but hidden unless isShowCoordinate was set on the prefab
		// beforehand.
		testTextCoordinate.text = coordinate.x + "," + coordinate.y;
		if( !isShowCoordinate )
		{
			testTextCoordinate.gameObject.SetActive( false );
		}

		if( _chipType == ChipType.None )
		{
			// A None chip keeps its object and collider; only the renderer is hidden.
			ChipRenderer.enabled = false;
		}
	}

	/// <summary>
	/// 移動地点の探索用の値を初期化する処理
	/// </summary>
	public void ResetParams()
	{
		// Clears only the movement-search fields. ClearMovabeFlag also resets the visuals and the
		// attack marker.
		isMovable = false;
		isSearchedMovavle = false;
		unitRemainingCost = 0;
	}

	/// <summary>
	/// チップの移動コストを取得する
	/// </summary>
	/// <returns></returns>
	public int GetMoveCost( UnitDef.UnitClass unitType, string imgName )
	{
		// The base cost comes from the data asset. An amphibious unit on Abyss costs 2, and
		// Aviation or MechanizedInfantryFlying cost 1 on any terrain. The flying check runs last,
		// so an amphibious aviation unit on Abyss costs 1.
		int moveCost = data.moveCost;

		//水陸両用の処理
		if( UnitDef.IsAmphibiousUnit( imgName ) && type == ChipType.Abyss )
		{
			moveCost = 2;
		}

		if( unitType == UnitDef.UnitClass.Aviation ||
		   unitType == UnitDef.UnitClass.MechanizedInfantryFlying )
		{
			moveCost = 1;
		}
		return moveCost;
	}

	public int GetAdderMoveAmount()
	{
		return data.adderMoveAmount;
	}

	/// <summary>
	/// チップのクリック処理の判定
	/// </summary>
	/// <returns></returns>
	public bool ActionClick()
	{
		//タップ位置から、レイを飛ばし、同じコライダーかどうか判定する
		Ray ray = castCamera.ScreenPointToRay( CustomInputManager.Instance.GetTouchPos( 0 ) );
		// RaycastAll returns every hit along the ray, so the chip counts as clicked even when
		// another collider lies in front of it.
		RaycastHit[] hits = Physics.RaycastAll( ray );

		if( hits == null )
		{
			return false;
		}
		for( int index = 0; index < hits.Length; index++ )
		{
			// Only this chip's own collider object counts, as set in SetChipData.
			if( hits[ index ].transform.gameObject == chipColObj.gameObject )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unitを配置出来るかどうかの判断処理</summary>
	public bool IsCanPutUnit( CombatUnitObj unit )
	{
		// The current-position flag and occupancy are checked first, then raid boss cells, then
		// terrain.
		if( isPreviewPos ) { return false; }
		if( placementUnit != null ) { return false; }

		bool isPut = false;

		//レイド戦の時のみ、マップチップが特定のタイプだったら、
		//配置できないように設定
		if( AppData.Instance.combatGameData.combatType == CombatDef.CombatMode.raid )
		{
			// In raid mode, coordinates listed in CombatDef.RaidBossOccupiedCoords refuse units
			// whatever their terrain.
			foreach( var boss in CombatDef.RaidBossOccupiedCoords )
			{
				if( Coordinate.x == boss.x && Coordinate.y == boss.y )
				{
					return false;
				}
			}
		}

		switch( type )
		{
		case ChipType.None:
			return false;
		// Placement on Abyss allows Aviation and amphibious units, but not
		// MechanizedInfantryFlying, which IsCanPassChip does let through.
		case ChipType.Abyss:
			isPut = ( unit.Data.unitClass == UnitDef.UnitClass.Aviation );
			if( UnitDef.IsAmphibiousUnit( unit.Data.imgName ) )
			{
				isPut = true;
			}
			return isPut;
		case ChipType.Mountain:
			isPut = ( unit.Data.unitClass == UnitDef.UnitClass.Infantry );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.Aviation );
			return isPut;
		case ChipType.Building:
			isPut = ( unit.Data.unitClass == UnitDef.UnitClass.Infantry );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.Aviation );
			return isPut;
		case ChipType.RaidBossOccupy:
			//このチップに、BossDummyが乗っているので、
			//Unitは配置できない
			return false;
		// Flat, Shoal, Forest, Road, Grass and Ruins accept any unit.
		default:
			return true;
		}
	}

	/// <summary>
	/// 敵ユニットが進行できるかどうかの判断処理</summary>
	public bool IsCanPassChip( CombatUnitObj unit )
	{
		// Friendly units may be passed through, but an enemy blocks. The current-position flag is
		// not checked here.
		if( placementUnit != null && unit.IsFriendUnit( placementUnit ) == false )
		{
			return false;
		}

		bool isPut = false;
		switch( type )
		{
		case ChipType.None:
			return false;
		case ChipType.Abyss:
			isPut = ( unit.Data.unitClass == UnitDef.UnitClass.Aviation );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying );

			if( UnitDef.IsAmphibiousUnit( unit.Data.imgName ) )
			{
				isPut = true;
			}
			return isPut;
		case ChipType.Mountain:
			isPut = ( unit.Data.unitClass == UnitDef.UnitClass.Infantry );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.Aviation );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying );
			return isPut;
		case ChipType.Building:
			isPut = ( unit.Data.unitClass == UnitDef.UnitClass.Infantry );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.Aviation );
			isPut |= ( unit.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying );
			return isPut;
		// Unlisted types, including RaidBossOccupy, are passable for every unit.
		default:
			return true;
		}
	}

	/// <summary>
	/// Unit配置設定
	/// </summary>
	/// <param name="unit"></param>
	public void SetUnit( CombatUnitObj unit )
	{
		placementUnit = unit;
	}

	/// <summary>
	/// Unit配置解除
	/// </summary>
	public void ClearUnit()
	{
		placementUnit = null;
	}


	#region Push Flag Actions

	/// <summary>
	/// 現在地であることを表現する
	/// </summary>
	public void SetPreviewFlag()
	{
		// Full brightness; from now on UpdateBlink keeps rewriting this value.
		refMaterial.SetFloat( "_AddLevel", 1f );

		//アバター変身用出現チップにも適応しないといけない
		if( ChipRideSprite.enabled )
		{
			spriteMaterial.SetFloat( "_AddLevel", 1f );
		}

		isPreviewPos = true;
		// With the timer at 0 the pulse starts at its peak, since sin 0 gives a value of 1.
		movableBlinkTimer = 0f;
	}

	/// <summary>
	/// 現在地であるフラグを戻す
	/// </summary>
	public void ClearPreviewFlag()
	{
		refMaterial.SetFloat( "_AddLevel", 0f );

		//アバター変身用出現チップにも適応しないといけない
		if( ChipRideSprite.enabled )
		{
			spriteMaterial.SetFloat( "_AddLevel", 0f );
		}

		// If isMovable is still set, Update keeps the pulse going.
		isPreviewPos = false;
	}

	/// <summary>
	/// 移動可能マスであることを表現する
	/// </summary>
	public void SetMovableFlag()
	{
		// Occupied chips are never marked movable and stay unchanged.
		if( placementUnit == null )
		{
			refMaterial.SetFloat( "_AddLevel", 1f );

			//アバター変身用出現チップにも適応しないといけない
			if( ChipRideSprite.enabled )
			{
				spriteMaterial.SetFloat( "_AddLevel", 1f );
			}

			isMovable = true;
			movableBlinkTimer = 0f;
		}
	}

	/// <summary>
	/// 移動可能マスであるフラグを戻す
	/// </summary>
	public void ClearMovabeFlag()
	{
		refMaterial.SetFloat( "_AddLevel", 0f );

		//アバター変身用出現チップにも適応しないといけない
		if( ChipRideSprite.enabled )
		{
			spriteMaterial.SetFloat( "_AddLevel", 0f );
		}

		isMovable = false;

		isSearchedMovavle = false;
		unitRemainingCost = 0;

		// The marker is hidden and its colour set back to red, the movement-search fields are
		// reset, and the overlay's state is left as it is.
		attackableFlagSprite.enabled = false;
		attackableFlagSprite.color = Color.red;
	}

	/// <summary>
	/// 攻撃可能マスであることを表現する
	/// </summary>
	public void SetAttackableFlag()
	{
		// The search flag is not set here; the range search writes isSearchedAttackable
		// separately.
		attackableFlagSprite.enabled = true;
		attackableFlagSpriteOverlay.enabled = true;
	}

	/// <summary>
	/// 攻撃可能マスであるフラグを戻す
	/// </summary>
	public void ClearAttackableFlag()
	{
		attackableFlagSprite.enabled = false;
		attackableFlagSpriteOverlay.enabled = false;

		isSearchedAttackable = false;
		attackRemainingRange = 0;
	}

	#endregion Push Flag Actions

	#region Set Object Position

	public Vector3 GetTransformSpritePosition( SpriteRenderer sp )
	{
		Vector3 pos = transform.position;

		//チップの横幅 + ２次元平面に置いているスプライトは３次元なので角度分
		//チップに置けないといけないので、高さを補正する
		float spHeight = ( GetChipSize().y / 2f ) + ( ( sp.bounds.size.y * Mathf.Sin( Mathf.Deg2Rad * 45f ) ) / 2f );

		pos.y += spHeight;
		pos.z += -0.15f;

		return pos;
	}

	#endregion Set Object Position

	#region Update

	/// <summary>
	/// 毎フレーム行う更新処理
	/// </summary>
	void Update()
	{
		UpdateBlink();
	}

	/// <summary>
	/// Updateで更新したい処理
	/// </summary>
	public void UpdateBlink()
	{
		//Mouse点滅
		if( isMovable || isPreviewPos )
		{
			// The timer wraps to 0 at movableBlinkTime, so each cycle restarts the pulse.
			movableBlinkTimer += Time.deltaTime;
			if( movableBlinkTimer >= movableBlinkTime )
			{
				movableBlinkTimer = 0;
			}

			//目標の数とカウント値に対して、経過割合をサインカーブとして返して
			//0.8fの間を点滅させるように設定
			float val = 1f - ( Mathf.Sin( Mathf.Deg2Rad * ( ( movableBlinkTimer / movableBlinkTime * 180f ) ) ) * ( 1f - movableBlinkAdditiveMin ) );
			refMaterial.SetFloat( "_AddLevel", val );

			//アバター変身用出現チップにも適応しないといけない
			if( ChipRideSprite.enabled )
			{
				spriteMaterial.SetFloat( "_AddLevel", val );
			}
		}
	}

	/// <summary>
	/// チップに乗せれるUnitの配置位置
	/// </summary>
	/// <returns></returns>
	private Vector3 GetChipSpritePosition( SpriteRenderer sp )
	{
		Vector3 pos = transform.position;

		//チップの横幅 + ２次元平面に置いているスプライトは３次元なので角度分
		//チップに置けないといけないので、高さを補正する
		float spHeight = ( GetChipSize().y / 2f ) + ( ( sp.bounds.size.y * Mathf.Cos( Mathf.Deg2Rad * -45f ) ) / 2f );

		pos.y += spHeight;
		pos.z -= ( sp.bounds.size.y * Mathf.Cos( Mathf.Deg2Rad * -45f ) ) / 2f;

		return pos;
	}
	#endregion Update


	/// <summary>
	/// 支援砲撃系演出の生成
	/// </summary>
	public void SetSupportBombingEffect( bool isCritical )
	{
		var resourcePath = "";
		// Critical hits use the larger burst prefab.
		if( isCritical )
		{
			resourcePath = "Prefabs/CombatView/Effect/HexChip/BurstEffHard";
		}
		else
		{
			resourcePath = "Prefabs/CombatView/Effect/HexChip/BurstEffTiny";
		}

		// burstEff stays null until this runs, so StartSupportBombingEffect must come after it.
		burstEff = Instantiate( Resources.Load<ParticleLifeTimeControll>( resourcePath ) ) as ParticleLifeTimeControll;
		// Parented to the "BurstEff" child at local zero and unit scale, so the effect plays on
		// this chip.
		burstEff.transform.SetParent( burstEffRoot );

		burstEff.transform.localScale = Vector3.one;
		burstEff.transform.localPosition = Vector3.zero;
		burstEff.gameObject.SetActive( false );
	}

	/// <summary>
	/// 支援砲撃演出開始
	/// </summary>
	public void StartSupportBombingEffect()
	{
		burstEff.gameObject.SetActive( true );
		burstEff.Play();
	}

	/// <summary>
	/// 多弾頭ロケット演出生成
	/// </summary>
	public void SetMultipleRocketEffect()
	{
		// Multiple rockets always use the small burst.
		var resourcePath = "Prefabs/CombatView/Effect/HexChip/BurstEffTiny";

		multipleRocketParticle = Instantiate( Resources.Load<ParticleLifeTimeControll>( resourcePath ) ) as ParticleLifeTimeControll;
		multipleRocketParticle.transform.SetParent( burstEffRoot );

		multipleRocketParticle.transform.localScale = Vector3.one;
		multipleRocketParticle.transform.localPosition = Vector3.zero;
		multipleRocketParticle.gameObject.SetActive( false );
	}

	/// <summary>
	/// 多弾頭ロケット演出開始
	/// </summary>
	public void StartMultipleRocketEffect()
	{
		multipleRocketParticle.gameObject.SetActive( true );
		multipleRocketParticle.Play();
	}

	/// <summary>
	/// 範囲ミサイル演出生成
	/// </summary>
	public void SetRangeMissileEffect()
	{
		// Range missiles always use the large burst.
		var resourcePath = "Prefabs/CombatView/Effect/HexChip/BurstEffHard";

		rangeMissileParticle = Instantiate( Resources.Load<ParticleLifeTimeControll>( resourcePath ) ) as ParticleLifeTimeControll;
		rangeMissileParticle.transform.SetParent( burstEffRoot );

		rangeMissileParticle.transform.localScale = Vector3.one;
		rangeMissileParticle.transform.localPosition = Vector3.zero;
		rangeMissileParticle.gameObject.SetActive( false );
	}

	/// <summary>
	/// 範囲ミサイル演出開始
	/// </summary>
	public void StartRangeMissileEffect()
	{
		rangeMissileParticle.gameObject.SetActive( true );
		rangeMissileParticle.Play();
	}

	/// <summary>
	/// チュートリアル用の配置フォーカス用の地域マークを生成する
	/// </summary>
	public void SetTutorialFocusArrow()
	{
		//チュートリアル用配置設置アップを生成して、チップの位置に設置
		tutorialFocusArrow = Instantiate( Resources.Load<GameObject>( "Prefabs/CombatView/Tutorial/TutorialChipFocusRoot" ) ) as GameObject;
		// The local position and angles are zeroed after parenting, so the arrow sits at the
		// chip's origin whatever its world pose.
		tutorialFocusArrow.transform.SetParent( transform );
		tutorialFocusArrow.transform.localPosition = Vector3.zero;
		tutorialFocusArrow.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// チュートリアル用の配置フォーカス用の地域マークを削除する
	/// </summary>
	public void RemoveTutorialFocusArrow()
	{
		//設置エリアの矢印を削除する
		if( tutorialFocusArrow != null )
		{
			Destroy( tutorialFocusArrow.gameObject );
			// Setting the field to null makes another call do nothing.
			tutorialFocusArrow = null;
		}
	}
}
