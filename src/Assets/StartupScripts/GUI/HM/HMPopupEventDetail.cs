/*
 * Shows one event's name, description and picture in a popup, then closes it with an animation.
 * Init fills in the text and sets isResourceLoad. From then on, Update runs DoResourceLoad every
 * frame through the Start, Update and Finish steps until the picture is applied. Only after that
 * does it poll the close button. Both the button and Close play the out animation, and that
 * animation's end event calls BattalionDissolveAnimationEnd, which updates HomeView and destroys
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class HMPopupEventDetail : BasePopup {
	private HomeView main = null;
	public HomeView Main
	{
		get{
			// On first access, finds the scene object named HomeView and caches its HomeView
			// component in main for later calls.
			return this.main ?? 
				(this.main = GameObject.Find( "HomeView" ).GetComponent<HomeView>());
		}
	}

	private enum APIMode
	{
		None,				// 初期状態.

		GetEventInfo,		// イベント概要情報を取得・設定する

		UpdateClear,		// イベントをクリアしたよ命令

	}
	[SerializeField] private UGUIMenuButton		btnClose;		// 閉じるボタンの参照                                                         
	
	private APIMode		apiMode;								// APIの状態

	private WWWDef.APIType	api;

	private bool isAcceptedWWW = false;

	/* メッセージウィンドウ*/
	private Text txtCaption;
	private Text txtInfo;
	private Text txtContents;

	private GameObject			goWebView = null;

	// ロード...
	private bool isResourceLoad = false;

	private enum LoadStep
	{
		Start,
		Update,
		Finish,
	}

	private LoadStep loadStep;

	private EventResourceManager resourceManager;

	private Image imgPicture;

	/// <summary>
	/// 各Component取得.
	/// </summary>
	override protected void Awake()
	{
		base.Awake();

		// These child paths are fixed. Init and DoResourceLoad rely on these fields, so Awake must
		// run before Init.
		txtCaption = transform.Find("popup/txtCaption").GetComponent<Text>();
		txtInfo = transform.Find("popup/txtInfo/label").GetComponent<Text>();
		imgPicture = transform.Find("popup/imgPicture").GetComponent<Image>();

		// resourceManager may be null. In that case DoResourceLoad jumps straight to Finish and
		// leaves the picture unchanged.
		resourceManager = this.GetComponent<EventResourceManager>();
	}

	private void Update()
	{
		if(isAcceptedWWW)
		{
		}

		// While loading is in progress, the close button is not polled, so the popup cannot be
		// closed until the picture is applied.
		if(isResourceLoad)
		{
			// 初期化・リソースロードが完了するまでは単体で更新
			DoResourceLoad();
			return;
		}
		
		// ボタン待ち受け.
		ListenCloseButton();
	}

	/// <summary>
	///閉じるボタンが実行されました。
	/// </summary>
	private void ListenCloseButton()
	{
		if (btnClose.ClickAction() )
		{
			// モーションを再生しアニメーションが終わると自分を削除する。
			GetComponent<Animator>().Play("BattalionDissolvePopupOut");
		}
	}

	private void SendGetEventInfo()
	{
		apiMode = APIMode.GetEventInfo;
		api = WWWDef.APIType.ShopList;

		// API呼び出し
		netManager.PostRequest(api);

		loadPanel.ShowUp();
	}

	private void SendGetClearFlag()
	{
		this.apiMode = APIMode.UpdateClear;
		this.api = WWWDef.APIType.ShopList;

		HMPopupEventMain.JsonRequestEventMain data = new HMPopupEventMain.JsonRequestEventMain();
		data.state = 1;
		// API呼び出し
		netManager.PostRequest(api, data);
		loadPanel.ShowUp();
	}

	private void OnAcceptWWW()
	{
		// Responses are routed first by the stored api value, then by apiMode.
		switch(api){
		case WWWDef.APIType.RewardList:
			// APIのモードを戻す前に他の処理を実行する事も考えて分岐処理に分けておく
			switch(apiMode){
			case APIMode.GetEventInfo:	OnAcceptEventInfo();	break;
			}
			break;
		}
	}


	/// <summary>
	/// イベント情報取得について.
	/// </summary>
	private void OnAcceptEventInfo()
	{
		DebugEx.Log("イベント情報取得レスポンス");

		loadPanel.Hide();

		isAcceptedWWW = true;
	}

	private void OnAcceptWWWError()
	{
		DebugEx.Log("イベント取得エラー");

		loadPanel.Hide();

		isAcceptedWWW = true;
	}

	// 閉じるが押された。
	public override void Close()
	{
		GetComponent<Animator>().Play("BattalionDissolvePopupOut");
	}

	/// <summary>
	/// イベント情報をもとに初期化.
	/// </summary>
	/// <param name="eInfo">たくさんあるイベント情報の１つ.</param>
	public void Init(EventInfo eInfo)
	{
		// イベント情報が無ければ何もしない
		if(eInfo == null) return;

		// イベント名と概要を設定
		txtCaption.text = eInfo.name;
		txtInfo.text = eInfo.info;

		// プレハブリソースを取得開始
		isResourceLoad = true;
	}

	// ロード..................................................................
	private void DoResourceLoad()
	{
		// Shows the load panel once, then chooses the Update step, or Finish when there is no
		// resource manager.
		if(this.loadStep == LoadStep.Start)
		{
			this.loadPanel.ShowUp();
			if(this.resourceManager == null)
			{	
				loadStep = LoadStep.Finish;
				return;
			}else{
				loadStep = LoadStep.Update;
			}
		}

		if(loadStep == LoadStep.Update)
		{	// コールバック
			// Returns every frame until IsPreload is true; the sprite is read on a later frame in
			// Finish, after Release.
			if(resourceManager.IsPreload())
			{
					resourceManager.Release();
					loadStep = LoadStep.Finish;
			}
			return;
		}

		if(this.loadStep == LoadStep.Finish)
		{
			loadPanel.Hide();
			if(resourceManager != null)
			{
				imgPicture.sprite = resourceManager.GetAssetSprite();
			}
			// Resetting to Start lets a later Init run the full load again.
			loadStep = LoadStep.Start;
			isResourceLoad = false;
		} 
	}

	// 退場アニメーション終了時に呼ばれる.
	public void BattalionDissolveAnimationEnd()
	{
		// Called at the end of the out animation, so the popup is destroyed only after the
		// animation finishes, not at the click.
		Main.hmstat = 6;
		// 自分を削除
		Destroy(this.gameObject);
	}
}
