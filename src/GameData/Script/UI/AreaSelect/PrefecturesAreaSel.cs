/*
 * Builds the second-level selection for the jurisdiction area chosen earlier, which
 * AreaSelectView.selJrsAreaID names. It shows that area's static map image, a scrollable list of
 * its prefectures, a touch area on the map for each enabled prefecture and a one-second zoom
 * effect. Both PrfNodeBtn rows and PrefectureAreaBtn touch areas report through ActionSelBtn,
 * which writes asstat and selPrefectureID onto the shared AreaSelectView found on MainCamera.
 * isPushConfBtn is the press flag shared by both button types. Close destroys the list, the map
 * group and every touch area.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quarotor.Common;

public class PrefecturesAreaSel : ASBaseView {

	//	クラス内変数定義
	private AreaSelectView refAreaSelectView;
	/// <summary>
	/// Tracked so DeleteJrsAreaGroup and Close can destroy it.
	/// </summary>
	private GameObject jrsAreaGroupObj			= null;
	private GameObject prfScrollViewObj			= null;

	//	別クラス変数定義
	public bool isPushConfBtn					= false;

	//	シーンにセットするコンポーネント
	protected GameObject env;

	//	インスペクター設定
	public GameObject jrsAreaGroupPrefab;
	/// <summary>
	/// Each prefab array is paired with an ASResDefine table of the same length; CreatePrfAreaBtn
	/// picks the pair by jurisdiction id.
	/// </summary>
	public GameObject[] prfTouchAreaJrs10Prefab	= new GameObject[ 6 ];
	public GameObject[] prfTouchAreaJrs12Prefab	= new GameObject[ 6 ];
	public GameObject[] prfTouchAreaJrs1Prefab	= new GameObject[ 8 ];
	public GameObject[] prfTouchAreaJrs6Prefab	= new GameObject[ 2 ];
	public GameObject[] prfTouchAreaJrs4Prefab	= new GameObject[ 2 ];
	/// <summary>
	/// Shared by all five tables, so at most the first 8 of its 10 slots are filled for any one
	/// jurisdiction.
	/// </summary>
	private GameObject[] prfTouchAreaObj		= new GameObject[ 10 ];
	public GameObject prfAreaBtnPrefab;
	[SerializeField]
	private GameObject mapMagnificationEffPrefab;
	public GameObject prfScrollViewPrefab;
	public GameObject prfScrollNodePrefab;

	//	定数定義
	public const int PRF_AREA_BTN_NONE				= 0;
	public const int PRF_AREA_BTN_SEL				= 1;
	/// <summary>
	/// Prefecture lists shorter than this are clamped in CreateScrollView.
	/// </summary>
	public const int SCROLL_MOVE_NUM				= 11;

	/// <summary>
	/// Finds the object named MainCamera on first use and caches its AreaSelectView; the result is
	/// null while that object is missing.
	/// </summary>
	private AreaSelectView areaSelectView {
		get{
			if( refAreaSelectView == null ){
				env = GameObject.Find( "MainCamera" );
				if( env != null ){
					refAreaSelectView = env.GetComponent<AreaSelectView>();
				}
			}

			return refAreaSelectView;
		}
	}

	//	静的地図の地域オブジェクト生成
	public void CreateJrsAreaGroup( int jrsAreaID )
	{
		//	一旦設定してある値を検索する。(たまに、よく分からん例外でる、、、。）
		int jrsNo	= -1;
		// Keeps the last index whose id matches; the id must be present, because the index is used
		// unchecked below.
		for( int i = 0; i < this.areaSelectView.jrsData.area.Length; i++ )
		{
			if( jrsAreaID == this.areaSelectView.jrsData.area[ i ].id )
			{
				jrsNo			= i;
			}
		}

		jrsAreaGroupObj			= (GameObject)Instantiate( jrsAreaGroupPrefab );
		jrsAreaGroupObj.transform.SetParent( this.transform );
		for( int i = 0; i < jrsAreaGroupObj.transform.childCount; i++ )
		{
			Transform checkObj			= jrsAreaGroupObj.transform.GetChild( i );
			if( checkObj.name.Equals( "GroupBase" ) )
			{
				// Only the child named GroupBase gets the area's map sprite, loaded from
				// JRS_MAP_IMG_PATH plus the area's img field.
				checkObj.GetComponent<SpriteRenderer>().sprite  = Resources.Load<Sprite>( ASResDefine.JRS_MAP_IMG_PATH + this.areaSelectView.jrsData.area[ jrsNo ].img );
			}
		}
	}

	//	地域の選択オブジェクト削除
	public  void DeleteJrsAreaGroup()
	{
		if( jrsAreaGroupObj != null ){
			Destroy( jrsAreaGroupObj );
		}
	}

	//	名称表示オブジェクト生成
	public  void CreatePrfAreaBtn( int jrsID, int prfID )
	{
		// jrsID selects a table and prefab array: 1 uses the Jrs10 pair, 2 Jrs12, 3 Jrs1, 4 Jrs6
		// and 5 Jrs4, and any other id creates nothing. A match at table index i writes slot i;
		// for example, a prefID equal to the third entry of the Jrs12 table puts an instance of
		// prfTouchAreaJrs12Prefab[2] into prfTouchAreaObj[2].
		switch( jrsID) 
		{
			case 1:
				for( int i = 0; i < 6; i++ )
				{
					if( prfID == ASResDefine.PRF_TOUCH_AREA_IN_JRS_10_INFO[ i ] )
					{
						prfTouchAreaObj[ i ]	= (GameObject)Instantiate( prfTouchAreaJrs10Prefab[ i ] );
						prfTouchAreaObj[ i ].transform.SetParent( this.transform );

						prfTouchAreaObj[ i ].GetComponent<PrefectureAreaBtn>().SetInfo( prfID );
					}
				}
				break;
			case 2:
				for( int i = 0; i < 6; i++ )
				{
					if( prfID == ASResDefine.PRF_TOUCH_AREA_IN_JRS_12_INFO[ i ] )
					{
						prfTouchAreaObj[ i ]	= (GameObject)Instantiate( prfTouchAreaJrs12Prefab[ i ] );
						prfTouchAreaObj[ i ].transform.SetParent( this.transform );

						prfTouchAreaObj[ i ].GetComponent<PrefectureAreaBtn>().SetInfo( prfID );
					}
				}
				break;
			case 3:
				for( int i = 0; i < 8; i++ )
				{
					if( prfID == ASResDefine.PRF_TOUCH_AREA_IN_JRS_1_INFO[ i ] )
					{
						prfTouchAreaObj[ i ]	= (GameObject)Instantiate( prfTouchAreaJrs1Prefab[ i ] );
						prfTouchAreaObj[ i ].transform.SetParent( this.transform );

						prfTouchAreaObj[ i ].GetComponent<PrefectureAreaBtn>().SetInfo( prfID );
					}
				}
				break;
			case 4:
				for( int i = 0; i < 2; i++ )
				{
					if( prfID == ASResDefine.PrfTouchAreaInJrs6Info[ i ] )
					{
						prfTouchAreaObj[ i ]	= (GameObject)Instantiate( prfTouchAreaJrs6Prefab[ i ] );
						prfTouchAreaObj[ i ].transform.SetParent( this.transform );

						prfTouchAreaObj[ i ].GetComponent<PrefectureAreaBtn>().SetInfo( prfID );
					}
				}
				break;
			case 5:
				for( int i = 0; i < 2; i++ )
				{
					if( prfID == ASResDefine.PrfTouchAreaInJrs4Info[ i ] )
					{
						prfTouchAreaObj[ i ]	= (GameObject)Instantiate( prfTouchAreaJrs4Prefab[ i ] );
						prfTouchAreaObj[ i ].transform.SetParent( this.transform );

						prfTouchAreaObj[ i ].GetComponent<PrefectureAreaBtn>().SetInfo( prfID );
					}
				}
				break;
		}
	}

	//	名称表示オブジェクト削除
	public void DeletePrfAreaBtn()
	{
		// Walks all 10 slots because which ones are filled depends on the table that was used.
		for( int i = 0; i < 10; i++ )
		{
			if( prfTouchAreaObj[ i ] != null )
			{
				Destroy( prfTouchAreaObj[ i ] );
			}
		}
	}

	//	スクロールビュー、スクロールビューノード生成保存
	public void CreateScrollView()
	{
		// Reset so the new list and touch areas start with presses accepted.
		isPushConfBtn			= false;
		//	一旦設定してある値を検索する。(たまに、よく分からん例外でる、、、。）
		int jrsNo	= -1;
		// Same lookup as CreateJrsAreaGroup, keyed by AreaSelectView.selJrsAreaID, which must be
		// set before this call.
		for( int i = 0; i < this.areaSelectView.jrsData.area.Length; i++ )
		{
			if( this.areaSelectView.selJrsAreaID == this.areaSelectView.jrsData.area[ i ].id )
			{
				jrsNo			= i;
			}
		}

		GameObject cvsObj = GameObject.Find( "Canvas" );
		if( cvsObj != null ){
			//	スクロールビューリストインスタンス化
			prfScrollViewObj						= (GameObject)Instantiate( prfScrollViewPrefab );
			prfScrollViewObj.transform.SetParent( cvsObj.transform );
			prfScrollViewObj.transform.localScale	= Vector3.one;
			prfScrollViewObj.transform.localPosition= new Vector3( prfScrollViewObj.transform.localPosition.x / 100f, prfScrollViewObj.transform.localPosition.y / 100f, 0f );

			Transform contentObj					= prfScrollViewObj.transform.GetChild( 0 );
			// The list is filled only when child 0 of the prefab is named Content; otherwise an
			// empty scroll view stays under the Canvas.
			if( contentObj.name.Equals( "Content" ) )
			{
				prfScrollViewObj.GetComponent<ScrollRect>().verticalNormalizedPosition		= 1;

				//	スクロールビューを動作するかしないか設定
				if( this.areaSelectView.jrsData.area[ jrsNo ].pref.Length < SCROLL_MOVE_NUM )
				{
					// With fewer than SCROLL_MOVE_NUM (11) prefectures, for example 6, the list is
					// clamped; 11 or more keep the prefab's setting.
					prfScrollViewObj.GetComponent<ScrollRect>().movementType	= ScrollRect.MovementType.Clamped;
				}

				//	子要素追加
				for( int i = 0; i < this.areaSelectView.jrsData.area[ jrsNo ].pref.Length; i++){
					//	スクロールビューリストノード追加
					GameObject nodeObj					= (GameObject)Instantiate( prfScrollNodePrefab );
					nodeObj.transform.SetParent( contentObj );
					nodeObj.transform.localScale		= Vector3.one;

					Transform btnObj					= nodeObj.transform.GetChild( 0 );
					btnObj.gameObject.GetComponent<PrfNodeBtn>().SetInfo( this.areaSelectView.jrsData.area[ jrsNo ].pref[ i ].id );
					for( int j = 0; j < btnObj.gameObject.transform.childCount; j++ )
					{
						Transform btnCObj				= btnObj.gameObject.transform.GetChild( j );
						if( btnCObj.name.Equals( "Text" ) )
						{
							btnCObj.gameObject.GetComponent<Text>().text	= this.areaSelectView.jrsData.area[ jrsNo ].pref[ i ].name;
						}
					}

					// A state 0 row stays visible but disabled and faded and gets no map touch
					// area; enabled rows pass the area's id as CreatePrfAreaBtn's jrsID.
					if( this.areaSelectView.jrsData.area[ jrsNo ].pref[ i ].state == 0 )
					{
						//	ボタンを無効にする。
						btnObj.gameObject.GetComponent<PrfNodeBtn>().IsEnable				= false;

						for( int j = 0; j < btnObj.gameObject.transform.childCount; j++ )
						{
							Transform btnCObj			= btnObj.gameObject.transform.GetChild( j );
							if( btnCObj.name.Equals( "Text" ) )
							{
								// Keeps the label's colour and sets its alpha to 50/255, about
								// 0.2.
								btnCObj.gameObject.GetComponent<Text>().color	= new Color( btnCObj.gameObject.GetComponent<Text>().color.r, btnCObj.gameObject.GetComponent<Text>().color.g, btnCObj.gameObject.GetComponent<Text>().color.b, 50f / 255f );
							}
						}
					}else{
						//	対象エリアタッチボタン生成
						CreatePrfAreaBtn( this.areaSelectView.jrsData.area[ jrsNo ].id, this.areaSelectView.jrsData.area[ jrsNo ].pref[ i ].id );

						//	チュートリアルならばフォーカスを設置
						if( AppData.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat )
						{
							// In the Combat tutorial every enabled prefecture row gets an arrow,
							// not only the first.
							GameObject arrow		= (GameObject)Instantiate( Resources.Load<GameObject>( "Prefabs/Tutorial/FocusArrow" ) );
							arrow.transform.SetParent( btnObj.transform );
							arrow.transform.localScale				= Vector3.one;
							Vector3 position			= Vector3.zero;
							position.y  				= btnObj.GetComponent<RectTransform>().sizeDelta.y / 3f;
							arrow.transform.localPosition			= position;

							arrow.transform.localEulerAngles		= Vector3.zero;
							arrow.gameObject.SetActive( true );
							
							arrow.transform.SetAsLastSibling();	// 全表示 静的エリアイメージオブジェクトの前に描画させる
						}
					}
				}
			}
		}
	}

	//	スクロールビュー削除
	public void DeleteScrollView()
	{
		if( prfScrollViewObj != null ){
			Destroy( prfScrollViewObj );
		}
	}

	//	拡大エフェクトの生成
	public void CreateMapMagnificationEff( int selJrsAreaID ){
		// Ids 1 to 5 follow the same order as CreatePrfAreaBtn, going by the clip names; any other
		// id plays nothing, and the effect is destroyed after 1 second in every case.
		GameObject trg = (GameObject)Instantiate( mapMagnificationEffPrefab );
		switch( selJrsAreaID )
		{
			//10師団管区
			case 1:
				trg.GetComponent<Animation>().Play( "Map_10shidan@MoveCenter" );
				break;
			//12旅団管区
			case 2:
				trg.GetComponent<Animation>().Play( "Map_12ryodan@MoveCenter" );
				break;
			//1師団管区
			case 3:
				trg.GetComponent<Animation>().Play( "Map_1shidan@MoveCenter" );
				break;
			//6師団管区
			case 4:
				trg.GetComponent<Animation>().Play( "Map_6shidan@MoveCenter" );
				break;
			//4師団管区
			case 5:
				trg.GetComponent<Animation>().Play( "Map_4shidan@MoveCenter" );
				break;
		}
		Destroy( trg, 1f );
	}

	//	選択したボタンのセット
	public void ActionSelBtn( int selBtn, int prfAreaID )
	{
		// Writes to the shared AreaSelectView rather than to this view, so the choice is visible
		// wherever that view is read.
		areaSelectView.asstat			= selBtn;
		areaSelectView.selPrefectureID	= prfAreaID;
	}

	//	基本処理（アクティブ化）
	public override void Open(){
		base.Open();
	}

	//	非アクティブ化（エリア提示オブジェクトの削除もする）
	public override void Close(){
		base.Close();

		// Destroys the list, the map group and every touch area, so the Create methods must run
		// again after the next Open.
		DeleteScrollView();
		DeleteJrsAreaGroup();
		DeletePrfAreaBtn();
	}

	public struct PrefecturesData
	{
		public int prefectures_id;			//	エリアに対する連番

		public int jurisdiction_id;			//	管区連番

		public string prefectures;			//	都道府県名
		public string prefectures_file;		//	都道府県エリア画像の名前
		public string prefectures_idfile;	//	都道府県エリア画像のID表示画像の名前
	}
}
