/*
 * Builds the first-level area selection screen: a Japan map whose regions are animated active or
 * inactive, a scrollable list of jurisdiction areas taken from the shared AreaSelectView.jrsData,
 * and optional touch-area buttons. CreateMapOverall must run before CreateScrollView, because the
 * list builder calls the map controller without a null check. Each list rebuild destroys the
 * previous list and touch-area buttons first. Close destroys them again but only hides the map, so
 * the one map instance is reused across opens. A pressed button comes back through ActionSelBtn,
 * which writes the chosen state and area id onto the shared AreaSelectView.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;


public class JurisdictionAreaSel : ASBaseView {

	//	シーンにセットするコンポーネント
	private ASAreaCtrl japanMapCtrl;
	[SerializeField]
	private Transform transCanvas;

	//	インスタンスにセットするコンポーネント
	public CustomScrollRect jrsScrollViewPrefab;
	public Transform jrsScrollNodePrefab;
	public Transform jrsScrollEventNodePrefab;

	//	定数定義
	public const int JRS_AREA_BTN_NONE				= 0;
	public const int JRS_AREA_BTN_SEL				= 1;
	public const int SCROLL_MOVE_NUM				= 5;

	//	クラス内変数定義
	private AreaSelectView refAreaSelectView;
	private bool isSally						= false;
	private bool isSelEvent						= false;
	/// <summary>
	/// The current list instance; replaced on every CreateScrollView and destroyed by
	/// DeleteScrollView.
	/// </summary>
	private CustomScrollRect scrJrs				= null;

	//	別クラス変数定義
	public bool isPushConfBtn					= false;

	//	インスペクター設定
	public GameObject[] jrsTouchAreaPrefab			= new GameObject[ 5 ];
	private GameObject[] jrsTouchAreaObj			= new GameObject[ 5 ];

	/// <summary>
	/// Looks up AreaSelectView on the main camera on first use and caches it; it is looked up again
	/// only while the cache is null.
	/// </summary>
	private AreaSelectView areaSelectView {
		get{
			if (this.refAreaSelectView == null)
			{
				this.refAreaSelectView = Camera.main.GetComponent<AreaSelectView>();
			}

			return this.refAreaSelectView;
		}
	}

	public bool IsSally
	{
		get {
			return isSally;
		}
		set {
			isSally = value;
		}
	}

	public bool IsSelEvent
	{
		get {
			return isSelEvent;
		}
		set {
			isSelEvent = value;
		}
	}

	//	日本地図の生成
	public void CreateMapOverall()
	{
		// Guarded so repeated calls keep the single map instance instead of stacking copies under
		// the canvas.
		if( japanMapCtrl == null )
		{
			//プレハブの作成
			japanMapCtrl = Instantiate( Resources.Load<ASAreaCtrl>( "Prefabs/AreaSelect/AllJapanArea" ) ) as ASAreaCtrl;
			//ヒエラルキー整理
			japanMapCtrl.transform.SetParent( transCanvas );
			//拡大率調整
			japanMapCtrl.transform.localScale		= new Vector3( 0.95f, 0.95f, 1f );
			//フレーム位置の調整
			japanMapCtrl.transform.localPosition	= Vector3.zero;
		}
	}

	//	基本処理（アクティブ化）
	public override void Open(){
		base.Open();

		//	日本地図ビューのアクティブ化
		if( japanMapCtrl != null )
		{
			japanMapCtrl.gameObject.SetActive (true);
		}
	}

	//	エリアボタン表示
	public void CreateJrsAreaBtn( int jrsID )
	{
		// Every slot whose table entry equals jrsID gets its own button, so an id listed twice
		// creates two and an id not in the table creates none.
		for( int i = 0; i < 5; i++ )
		{
			if( jrsID == ASResDefine.JRS_TOUCH_AREA_INFO[ i ] )
			{
				jrsTouchAreaObj[ i ]	= (GameObject)Instantiate( jrsTouchAreaPrefab[ i ] );
				jrsTouchAreaObj[ i ].transform.SetParent( this.transform );

				jrsTouchAreaObj[ i ].GetComponent<JurisdictionAreaBtn>().SetInfo( jrsID );
			}
		}
	}

	public void SetUsedJrsAreaBtn( bool isUsed )
	{
		for( int i = 0; i < 5; i++ )
		{
			if( jrsTouchAreaObj[ i ] != null )
			{
				// Inverted: marking the buttons as used turns their colliders off.
				jrsTouchAreaObj[ i ].GetComponent<JurisdictionAreaBtn>().SetBtnEnabled( !isUsed );
			}
		}
	}

	//	エリアボタン削除
	private void DeleteJrsAreaBtn()
	{
		for( int i = 0; i < 5; i++ )
		{
			if( jrsTouchAreaObj[ i ] != null )
			{
				Destroy( jrsTouchAreaObj[ i ] );
			}
		}
	}


	//	スクロールビュー、スクロールビューノード生成保存
	public void CreateScrollView( bool _isSally )
	{
		// Stored first because the tab states and the event-node filter below both read it.
		this.isSally = _isSally;

		//	出陣と遠征のタブの有効無効切り換え
		GameObject sallyTabBtn		= GameObject.Find ( "sallyTabBtn" );
		GameObject expeditionTabBtn	= GameObject.Find ( "expeditionTabBtn" );
		if (sallyTabBtn != null) {
			// The sally tab is enabled only while the list is not in sally mode and the expedition
			// tab only while it is, so only the tab for the other mode reacts.
			sallyTabBtn.GetComponent<ASSallyTabBtn>().SetEnable( ! this.isSally );
		
		}
		if (expeditionTabBtn != null) {
			// With act_num of 1 or less the expedition tab is hidden outright rather than
			// disabled.
			if (this.areaSelectView.jrsData.act_num <= 1) {
				expeditionTabBtn.SetActive( false );
			} else {
				expeditionTabBtn.GetComponent<ASExpeditionTabBtn>().SetEnable( this.isSally );
			}
		}

		//	タブのアニメーション速度変更（エリア選択の画面に遷移したユーザが、出陣タブ->戻って出陣・遠征タブ->進む->戻ってアニメを再度見ると、速くアニメしてたため）
		GameObject tabArea = GameObject.Find ("tabArea");
		// No null check here: the scene must contain an object named tabArea with an Animator.
		tabArea.transform.GetComponent<Animator>().speed = 1f;

		this.isPushConfBtn		= false;

		//	スクロールビュー生成
		if( scrJrs != null ){
			// The old list is destroyed before its replacement is created, so repeated calls do
			// not accumulate lists.
			Destroy( scrJrs.gameObject );
		}

		//	リストに影響のある、オブジェクトを削除する。
		DeleteJrsAreaBtn();

		GameObject cvsObj = GameObject.Find( "Canvas" );
		if( cvsObj != null ){
			scrJrs						= Instantiate( jrsScrollViewPrefab ) as CustomScrollRect;
			scrJrs.transform.SetParent( cvsObj.transform );
			scrJrs.transform.localScale	= Vector3.one;
			scrJrs.transform.localPosition		= new Vector3( scrJrs.transform.localPosition.x / 100f, scrJrs.transform.localPosition.y / 100f, 0f );
			// A value of 1 scrolls the list to its top.
			scrJrs.verticalNormalizedPosition	= 1;

			//	スクロールビューを動作するかしないか設定
			if( this.areaSelectView.jrsData.area.Length < 5 )
			{
				// The count includes event areas even when the loop skips them; with 5 or more
				// areas the prefab's own movement type is kept.
				scrJrs.movementType		= ScrollRect.MovementType.Clamped;
			}

			// All map regions are made inactive first, and the loop re-lights each area whose
			// state is non-zero; this flag limits the tutorial arrow to the first non-event node.
			bool isAddTutorialFocus = false;
			//	地図の全地域をインアクティブ化
			japanMapCtrl.AllInactiveAnimPlay();

			//	子要素追加
			for( int i = 0; i < this.areaSelectView.jrsData.area.Length; i++){
				Transform nodeObj	= null;
				if (this.areaSelectView.jrsData.area [i].is_ev == 1) {
					//	遠征時とチュートリアルの時はイベントのノードは生成しない
					if (this.isSally == false || AppData.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
						// Skipped areas get no node, so list positions no longer line up with
						// indexes in jrsData.area.
						continue;
					}

					//	イベントのある地域はOBJを変える
					nodeObj				= Instantiate( jrsScrollEventNodePrefab ) as Transform;
				}else{
					nodeObj				= Instantiate( jrsScrollNodePrefab ) as Transform;
				}
				nodeObj.SetParent( scrJrs.content );
				nodeObj.localScale	= Vector3.one;
				nodeObj.localPosition	= new Vector3( nodeObj.localPosition.x, nodeObj.localPosition.y, 0f );

				//	色々分岐する
				bool isEv			= false;
				if( this.areaSelectView.jrsData.area[ i ].is_ev == 1 )
				{
					isEv		= true;
				}

				// Child 0 of each node prefab must be the button carrying JrsNodeBtn and the named
				// children looked up below.
				Transform btnObj	= nodeObj.GetChild( 0 );
				btnObj.gameObject.GetComponent<JrsNodeBtn>().SetInfo( this.areaSelectView.jrsData.area[ i ].id, isEv );
				if( isEv )
				{
					// Event names may contain <br> markers, turned into line breaks here; this
					// path expects a child named Text_AreaName to exist.
					btnObj.gameObject.transform.FindChild( "Text_AreaName" ).GetComponent<Text>().text		= this.areaSelectView.jrsData.area[ i ].name.Replace( "<br>", "\n" );
				}else{
					// Non-event nodes match children by name, so a child that is missing is simply
					// left unfilled.
					for( int j = 0; j < btnObj.gameObject.transform.childCount; j++ )
					{
						Transform btnCObj				= btnObj.gameObject.transform.GetChild( j );
						if( btnCObj.name.Equals( "Text_AreaName" ) )
						{
							btnCObj.gameObject.GetComponent<Text>().text					= this.areaSelectView.jrsData.area[ i ].name;
						}

						if( btnCObj.name.Equals( "AreaLogo" ) )
						{
							// The icon sprite path is AREA_ICON_IMG_PATH followed by the area's
							// icon field.
							btnCObj.gameObject.GetComponent<Image>().sprite					= Resources.Load<Sprite>( ASResDefine.AREA_ICON_IMG_PATH + this.areaSelectView.jrsData.area[ i ].icon );
						}
					}

					//	チュートリアル中ならば、推奨順の矢印出す。
					if( AppData.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat && isAddTutorialFocus == false )
					{
						GameObject arrow		= (GameObject)Instantiate( Resources.Load<GameObject>( "Prefabs/Tutorial/FocusArrow" ) );
						arrow.transform.SetParent( btnObj.transform );
						arrow.transform.localScale				= Vector3.one;
						Vector3 position			= Vector3.zero;
						// Raises the arrow by a third of the button height; for a 90-unit-tall
						// button it sits 30 units above the button's pivot.
						position.y  				= btnObj.GetComponent<RectTransform>().sizeDelta.y / 3f;
						arrow.transform.localPosition			= position;

						arrow.transform.localEulerAngles		= new Vector3( 0f, 0f, 0f );
						arrow.gameObject.SetActive( true );

						//	エリア選択時に、チュートリアルの矢印は１回のみ生成
						isAddTutorialFocus = true;
					}

				}

				//	静的、動的マップの変更
				if( this.areaSelectView.jrsData.area[ i ].state == 0 )
				{
					//	ボタンを無効にする。
					btnObj.gameObject.GetComponent<JrsNodeBtn>().IsEnable	= false;

					//	地域エリアアニメーションのインアクティブ化
					japanMapCtrl.InactiveAnimPlay( this.areaSelectView.jrsData.area[ i ].no );

					// For state 0 the frame, both text labels and, on non-event nodes, the logo
					// are blanked by matching child names.
					for( int j = 0; j < btnObj.gameObject.transform.childCount; j++ )
					{
						Transform btnCObj				= btnObj.gameObject.transform.GetChild( j );
						//	フレームは無効用の画像に差し替える。
						if( btnCObj.name.Equals( "BtnFrame" ) )
						{
							btnCObj.gameObject.GetComponent<Image>().sprite				= Resources.Load<Sprite>( ASResDefine.JRS_MAP_AREA_NODE_DISABLE_IMG_PATH );
						}

						//	文字は表示しない。
						if( btnCObj.name.Equals( "Text_AreaName" ) )
						{
							btnCObj.gameObject.GetComponent<Text>().text					= null;
						}

						if( btnCObj.name.Equals( "Text" ) )
						{
							btnCObj.gameObject.GetComponent<Text>().text					= null;
						}

						if( isEv == false && btnCObj.name.Equals( "AreaLogo" ) )
						{
							btnCObj.gameObject.GetComponent<Image>().enabled				= false;
						}
					}
				}else{
					// Any non-zero state counts as selectable and lights the map region for the
					// area's no and id.
					japanMapCtrl.ChangeEnableArea( areaSelectView.jrsData.area[ i ].no, areaSelectView.jrsData.area[ i ].id );
				}
			}
		}

		//	スクロールビュー内ボタンのクリック判定情報取得
		if( scrJrs != null ){
			scrJrs.FindLockClick();
		}
	}

	//	スクロールビューリストノード削除
	public void DeleteScrollView()
	{
		if( scrJrs != null ){
			Destroy( scrJrs.gameObject );
		}
	}

	//	選択したボタンのセット
	public void ActionSelBtn( int selBtn, int jrsAreaID, bool _isSelEvent )
	{
		// asstat and selJrsAreaID are written to the shared AreaSelectView, so the choice is
		// visible wherever that view is read; isSelEvent stays on this object.
		areaSelectView.asstat			= selBtn;
		areaSelectView.selJrsAreaID		= jrsAreaID;
		isSelEvent						= _isSelEvent;
	}

	//	非アクティブ化（スクロールビューノードの削除もする）
	public override void Close(){
		base.Close();

		//	日本地図ビューの非アクティブ化
		if( japanMapCtrl != null )
		{
			japanMapCtrl.gameObject.SetActive (false);
		}

		// The list and touch-area buttons are destroyed on close, so after Open they appear again
		// only once CreateScrollView and CreateJrsAreaBtn are called.
		DeleteScrollView();
		DeleteJrsAreaBtn();
	}
}
