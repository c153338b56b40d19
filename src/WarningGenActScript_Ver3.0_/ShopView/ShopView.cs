/*
 * Runs a shop screen as a per-frame state machine. Update gives priority to an active tutorial,
 * then the icon-loading phases, then the exit wait, then network results, and finally dispatches
 * on shpmode to the item-list or virtual-currency steps. shpstep holds the current step, and
 * shpstat carries a result that popups and other objects write, so a step can wait across frames
 * for it. Entry preloads clerk voices, clerk images and tutorial images, requests the shop list,
 * preloads item icons, then greets the player. A purchase runs confirm popup, payment request,
 * callback, an optional unit reveal, then a list refresh.
 */
using UnityEngine;
using UnityEngine.UI;
 using System.Collections;
 using System.Collections.Generic;
 using System.Linq;
 using System;
using Quarotor.Foundation;
using Quarotor.Helper;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Common.Util;

public partial class ShopView : BaseView
{
		//--------------------------------------------------------
		// On the inspector 
		//--------------------------------------------------------
		[SerializeField] UGUIMenuButton btnVMBuy;
		/// <summary>
		/// Activated only when the shop-list response has state 0, the case where the goods lists
		/// are cleared.
		/// </summary>
		[SerializeField] GameObject goNotice;
		[SerializeField] ShopListDisp winShopListDisp;
		/// <summary>
		/// Its Animator plays the slide-in, and its sprite is swapped to the default and smile
		/// faces supplied by resourceManager; the object is hidden during purchases and effects.
		/// </summary>
		[SerializeField] Image clerk;

		//--------------------------------------------------------
		// Instance
		//--------------------------------------------------------
		Animator animClerk;
		/// <summary>
		/// Created by WaitDelayGetEffect after a successful payment and destroyed when step 16
		/// runs.
		/// </summary>
		GameObject goEffect = null;
		/// <summary>
		/// Unit reveal effect created at the end of the unit branch of step 16 and destroyed in
		/// step 18 once IsUnitGetBtnOK becomes true.
		/// </summary>
		GameObject refPfbMain;
		/// <summary>
		/// Found by name in Awake; hidden while the unit reveal plays and shown again when step 18
		/// ends.
		/// </summary>
		GameObject goCommonUI;
		
		//--------------------------------------------------------
		// Field member
		//--------------------------------------------------------
		public const int SHP_UNABLE = 0;
		public const int SHP_ENABLE = 1;
		public const int SHOP_VIEW_STAT_NONE = 0;

		/// <summary>
		/// SHP_UNABLE until the first Update that gets past the network checks, then 1 for the item
		/// list, 2 after a confirmed purchase view, 4 while the virtual-currency list is open and 5
		/// while exiting; Update dispatches only 1 and 4.
		/// </summary>
		int shpmode = 0;
		/// <summary>
		/// Step codes traced through DoShopListDisp: 1000 preload, 1001 request, 10 greet, 11
		/// release, 12 idle; a purchase goes 14 confirm, 15 pay, 21 wait, 16 reveal or refresh, 18
		/// wait for OK; 41 and 42 belong to the currency list.
		/// </summary>
		int shpstep = 0;
		/// <summary>
		/// Every assignment in this class sets it to 0; nonzero values are read in steps 12 and 14,
		/// and any nonzero value also makes Update delete an open popup.
		/// </summary>
		public int shpstat = 0;
		public bool IsUnitGetBtnOK = false;

		/// <summary>
		/// While non-null, Update stops at the popup check, and CreatePopup will not create a
		/// second popup.
		/// </summary>
		private GameObject popupObj;
		/// <summary>
		/// Holds the hidden confirm popup while the shortage list is shown; CloseVMListMode moves
		/// it back into popupObj.
		/// </summary>
		private GameObject storedPopupObj;

		/// <summary>
		/// Recorded when a request is sent so OnAcceptWWW knows which response it is handling.
		/// </summary>
		private WWWDef.APIType  api;
		/// <summary>
		/// Set in EndPhase of DoLoadPhase; step 10 waits on it, so greeting cannot start before the
		/// icons are loaded.
		/// </summary>
		private bool isEnterScene = false;
		/// <summary>
		/// True only for the first SetPagePhase, which picks the initial item tab; later refreshes
		/// reload the list and update the material panel instead.
		/// </summary>
		private bool isStartupAPI = true;
		private float waitTime;

		/// <summary>
		/// Copied from responseBaseInfo.goods; null when the response state is 0.
		/// </summary>
		private List<SHPItem> itemList; 
		private List<SHPOwnItem> ownList;
		private SHPResponseBaseInfo responseBaseInfo;
	
	public List<SHPItem> ItemList
	{
		get{ return itemList; }
	}

	public List<SHPOwnItem> OwnList
	{
		get{ return ownList; }
	}

	public SHPResponseBaseInfo ResponseBaseInfo
	{
		get{ return responseBaseInfo; }
	}
		
	private bool isEnterSceneLock = false;
	/// <summary>
	/// Set by DoBackView; from then on Update only watches for a tap that leaves for HomeView
	/// immediately.
	/// </summary>
	private bool isExitSceneLock  = false;
	
		//--------------------------------------------------------
		// チュートリアル
		//--------------------------------------------------------
		private bool isTutorial;
		private EventBase     eventPanel;
	    /// <summary>
	    /// Created in step 10 when responseBaseInfo.tuto is above 0; Update drives it until its
	    /// last line is clicked.
	    /// </summary>
	    private TutorialBase  tutorialPanel;
		

	//--------------------------------------------------------
	// 戻るボタン
	//--------------------------------------------------------
	[SerializeField] SHPBackBtn btnBack;
	
	/// <summary>
	/// Seconds WaitForExitShop waits after the farewell voice before loading HomeView.
	/// </summary>
	const float ExitSceneTime = 2.5f;	
	/// <summary>
	/// Used instead of ExitSceneTime once hasPurchased is set.
	/// </summary>
	const float ExitPurchasedSceneTime = 6.0f;	
	
	/// <summary>
	/// Set on a successful payment and never cleared here, so any purchase in this visit selects
	/// ByePurchased and the 6-second exit wait.
	/// </summary>
	private bool hasPurchased = false;
	
	/// <summary>
	/// Filled in step 10 from resourceManager.
	/// </summary>
	AudioClip[] voiceSalesClerk;		
	
	/// <summary>
	/// Each member's value is used as an index into voiceSalesClerk, so Hello reads element 0 and
	/// ByePurchased element 2.
	/// </summary>
	enum Voice
	{
		Hello,
		Bye,
		ByePurchased,
		Purchase1,
		Purchase2,
		Purchase3,		
	}
		
	
	public ShopListDisp WinShopListDisp
	{
		get { return winShopListDisp; }
	}

	public UGUIMenuButton ButtonVMBuy
	{
		get { return btnVMBuy; }
	}	

	//--------------------------------------------------------
	// 表示に必要な[必須]リソース
	//--------------------------------------------------------		
	SHPResourceManager resourceManager;

	/// <summary>
	/// Order of the startup preload stages run in step 1000; None means not started or all stages
	/// finished.
	/// </summary>
	enum InitLoadType
	{
		None,
		ClerkVoices,
		ClerkImages,
		ItemImages,
		TutoImages,

	}
	InitLoadType resLoadType = InitLoadType.None;
	
	enum UnitABType
	{
		None,
		UnitImage,
		UnitVoice,
	}

	enum ABLoadState
	{
		Start,
		Loading,
		End,
	}
	/// <summary>
	/// Not initialised explicitly, so it starts as Start, the first member. It is shared by the
	/// startup stages and the unit-load stages of step 16, and each stage resets it to Start when
	/// handing over.
	/// </summary>
	ABLoadState resLoadState;

	/// <summary>
	/// Stage of the purchased unit's asset load in step 16; it returns to None after the voice
	/// loads.
	/// </summary>
	UnitABType typeAB = UnitABType.None;
	
	public SHPResourceManager ResourceManager
	{
		get { return resourceManager; }
	}


	//--------------------------------------------------------
	//　WWW通信に必要な情報
	//--------------------------------------------------------	
	bool isBuyWWW = false;
	/// <summary>
	/// A finished request is handled only while this is false. Step 15 clears it, and OnAcceptWWW
	/// and OnAcceptedWWWError set it; without that, every frame where WWWState reads Finish would
	/// run the handlers again.
	/// </summary>
	bool isAcceptedWWW = false;

		//--------------------------------------------------------
		// ポップアップの親
		//--------------------------------------------------------
		Transform transCanvasPopup = null;
		/// <summary>
		/// Looks up the object named Canvas on first use and caches it through the ??= style
		/// assignment, so Find is not repeated while the field is non-null.
		/// </summary>
		Transform TransCanvasPopup
		{
			get{ return transCanvasPopup ?? (transCanvasPopup = GameObject.Find("Canvas").transform); }
		}
		
		/// <summary>
		/// DoLoadPhase advances at most one phase per frame in this order and returns to InitPhase
		/// after EndPhase.
		/// </summary>
		const int InitPhase = 0;
		const int ResourcesLoadPhase = 1;
		const int ResourcesLoadEndPhase = 2;
		const int SetPagePhase = 3;
		const int EndPhase = 4;
		/// <summary>
		/// Set by OnAcceptShopList; while true, Update runs only DoLoadPhase.
		/// </summary>
		bool isLoadPhase= false;
		int loadPhase = 0;

		//--------------------------------------------------------
		// Method
		//--------------------------------------------------------
		
		protected override void Awake()
		{
				base.Awake();
				// These lookups run before Start; clerk needs an Animator and SHPResourceManager
				// must sit on this same GameObject, or later calls hit null.
				animClerk      = clerk.GetComponent<Animator>();
 				goCommonUI     = GameObject.Find("CommonUI");
                resourceManager = GetComponent<SHPResourceManager>();
		}
		
	
		//--------------------------------------------------------
		void Start () 
		{
			// Step 1000 begins preloading on the first Update that passes the network checks,
			// which also switches shpmode to 1 and opens the list; the screen and buttons stay
			// locked until the greeting.
			shpmode = ShopView.SHP_UNABLE;
			shpstep = 1000;
			shpstat = 0;
			mainFunction.HideMenuList();
		
			LockAllScreen(true);
			soundManager.PlayBGM(GenAudioRes.BGMClips.Remodel);
			
			netManager.InitParams();
			LockButtons(true);
			btnVMBuy.gameObject.SetActive(true);
			btnVMBuy.onClick = OnClickVMPurchase;
		}
	
		//--------------------------------------------------------
		void Update ()
		{
			// ---------------------------------------------------
			// チュートリアル表示中はチュートリアルを優先する
			// ---------------------------------------------------
			if(isTutorial) 		
			{
				// The && short-circuits, so ClickAction is checked only after UpdateMessage
				// returns true. On the last line this does the unlock, slide-in and Hello voice
				// that step 10 skipped; voiceSalesClerk was already filled in step 10 before this
				// branch first runs.
				if(tutorialPanel.UpdateMessage() && tutorialPanel.ClickAction())
				{
					if(tutorialPanel.IsLastLine())
					{
						LockButtons(false);
						LockAllScreen(false);
						this.winShopListDisp.PlayEnterAnim();
						winShopListDisp.RefreshFontTexture();
						animClerk.Play("Clerk@SlideIn");
			            soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Hello]);
						isTutorial = false;
						tutorialPanel.Hide(true);
					}
					else
					{
						tutorialPanel.ShowNext();
					}
				}
				// Nothing else in Update runs while the tutorial is active.
				return;
			}

			// ---------------------------------------------------
			// 初期表示用ロード実行
			// ---------------------------------------------------
			if(isLoadPhase)
			{
				DoLoadPhase();
				return;
			}

			// ---------------------------------------------------
			// シーン終了処理中は何もしない
			// ---------------------------------------------------
			if(isExitSceneLock == true)
			{
				// A tap during the farewell loads HomeView at once instead of waiting out the exit
				// delay.
				if(Input.GetMouseButtonUp(0))
				{
					if(hasPurchased)
					{
						StopCoroutine(this.WaitForExitShop(ExitPurchasedSceneTime));
						soundManager.StopVoice();
						this.clerk.gameObject.SetActive(false);
						resourceManager.ClearMemory();
						sceneLoader.LoadNextScene("HomeView",SceneLoader.SwitchType.DefaultBlack, 0.1f);
	
					}
					else
					{
						StopCoroutine(this.WaitForExitShop(ExitSceneTime));
						soundManager.StopVoice();
						this.clerk.gameObject.SetActive(false);
						resourceManager.ClearMemory();
						sceneLoader.LoadNextScene("HomeView",SceneLoader.SwitchType.DefaultBlack, 0.1f);
					}
				}					
				// 処理終了
				return;	
			}

			// ---------------------------------------------------
			// WWW通信
			// ---------------------------------------------------
			if(netManager.WWWState == WWWDef.WWWState.Connecting)
			{
				// Every step freezes while a request is in flight.
				return;
			}
			
			// クライアント通信エラー
			if(isAcceptedWWW == false && netManager.WWWState == WWWDef.WWWState.Finish)
			{	
				if(netManager.Result == Quarotor.Common.Network.WWWDef.Result.Error)
				{
					OnAcceptedWWWError();
					return;
				}
				else if(netManager.Result == Quarotor.Common.Network.WWWDef.Result.SurverError)
				{
					OnAcceptedWWWError();
					return;
				}
				else if(isBuyWWW == true &&
					    netManager.Result == Quarotor.Common.Network.WWWDef.Result.SurverError)
				{
					OnAcceptedWWWError();
					return;
				}
				else if(netManager.Result == Quarotor.Common.Network.WWWDef.Result.Success)
				{
					// There is no return here, so the rest of Update still runs in the same frame
					// as the response.
					OnAcceptWWW();
				}
			}	
	
			// ---------------------------------------------------
			// シーン開始ロック中は以下の処理を行わない
			// ---------------------------------------------------
			if(isEnterSceneLock == true)
			{
				return;	
			}

			if(shpmode == ShopView.SHP_UNABLE)
			{
				// Runs once; SwitchView(SHP_ENABLE) opens the item list and shows the currency
				// button.
				shpmode = ShopView.SHP_ENABLE;
				shpstep = 1000;
				SwitchView(shpmode);
			}			

			
			// ---------------------------------------------------
			// ポップアップウィンドウが生成している場合は何もしない
			// ---------------------------------------------------
			if(popupObj != null)
			{
				// DeletePopup does not null the field, but Unity's equality reports a destroyed
				// object as null, so on a later frame the popup check passes and step 12 or 14
				// reads shpstat.
				if(shpstat != 0)
				{
					this.DeletePopup();				
				}
				return;	
			}

			// 戻るボタン
			if(btnBack.ClickAction() == true)
			{
				DoBackView();
				return;
			}
			
			if(shpmode == ShopView.SHP_ENABLE)
			{	
				DoShopListDisp();
				return;
			}

			if(shpmode == 4)
			{	
				DoVMListDisp();
				return;
			}
		}

		/// <summary>
		/// Only a ShopList response is parsed; any other api value is just marked handled, and the
		/// loading panel and list are unlocked.
		/// </summary>
		private void OnAcceptWWW()
		{
			switch(api)
			{
				case WWWDef.APIType.ShopList:
					OnAcceptShopList();
					break;
			}

			isAcceptedWWW = true;
			this.loadPanel.Hide();
			winShopListDisp.IsLockScreen = false;			
		}


		private void OnAcceptShopList()
		{
		string jsonText = netManager.GetReponsJSON();	
			responseBaseInfo = JsonUtil.Deserialize<SHPResponseBaseInfo>(jsonText);
			// With state 0, the goods are discarded and the notice is shown, but the load phase
			// still runs; DoLoadPhase then skips icon loading and ends with the screen unlocked.
			if(responseBaseInfo.state == 0)
			{
				responseBaseInfo.goods = null;
				itemList = null; 
				ownList = null;
				winShopListDisp.SetGoodsToCurrentPage(itemList);
				goNotice.SetActive(true);
				isLoadPhase = true;
				DebugEx.Log("現在購買は利用不可能です。");
				return;
			}	
			
			// リストの取得を行う
			List<SHPItem> li = new List<SHPItem>();
			// Copies into fresh lists, so ItemList and OwnList do not share storage with the
			// response arrays.
			foreach(SHPItem tmp in responseBaseInfo.goods)
			{
				li.Add(tmp);
			}
			itemList = li;	

			// リストの取得を行う
			List<SHPOwnItem> ow = new List<SHPOwnItem>();
			foreach(SHPOwnItem tmp in responseBaseInfo.pl_goods)
			{
				ow.Add(tmp);
			}
			ownList = ow;	

			// Starts DoLoadPhase on the next frame, which preloads the icons for both lists.
			isLoadPhase = true;
			
			// 仮想通貨所持情報の通知
			if(WWWDef.IsVMPaymentOnBuyItem == true)
			{
				// The parent object holds the balance display, so it is shown along with the
				// balance label.
				btnVMBuy.transform.parent.gameObject.SetActive(true);
				btnVMBuy.Label.text  = responseBaseInfo.vm_now.ToString();
			}

		winShopListDisp.RefreshFontTexture();
		
		}


		/// <summary>
		/// A null mat leaves the labels unchanged; the three counts are written to the lblNum
		/// children found by path under the material panel.
		/// </summary>
		private void UpdateMaterialInfoPanel(Materials mat)
		{
			if(mat == null)
			{
				return;
			}
			var panel = mainFunction.MaterialInfoPanel;
			var fuelText  = panel.transform.Find("FuelInfoPanel/lblNum").GetComponent<Text>();
			var ammText   = panel.transform.Find("AmmoInfoPanel/lblNum").GetComponent<Text>();
			var steellText = panel.transform.Find("SteelInfoPanel/lblNum").GetComponent<Text>();

			fuelText.text = "" + mat.fuel;
			ammText.text = "" + mat.amm;
			steellText.text = "" + mat.steel;			
		}

		/// <summary>
		/// The list stays locked until OnAcceptWWW or OnAcceptedWWWError unlocks it.
		/// </summary>
		private void SendWWWShopList()
		{
			api = WWWDef.APIType.ShopList;
			netManager.PostRequest(api);
			loadPanel.ShowUp();
			winShopListDisp.IsLockScreen = true;
		}
	
	//--------------------------------------------------------
	// ショップ商品一覧
	//--------------------------------------------------------
		private void DoShopListDisp()
		{
			switch(shpstep)
			{
			case 1000:
				// Each stage starts its load, then returns every frame until the load reports
				// done. The frame after that, it marks End, hands over to the next stage and
				// starts it in the same frame. Voices, then images, then tutorial images take at
				// least three loading rounds before the code falls through.
				if(resLoadType == InitLoadType.None)
				{
					resLoadType = InitLoadType.ClerkVoices;
				}

				// 店員の音声を事前ロードする
				if(resLoadType == InitLoadType.ClerkVoices)
				{
			        if(resLoadState == ABLoadState.Start)
			        {
			     		resourceManager.StartPreloadClerkVoice();
			     		resLoadState = ABLoadState.Loading;
			        }

			        if(resLoadState == ABLoadState.Loading)
			        {
			     		if(resourceManager.IsPreloadClerkVoice())
			     		{
			     			resLoadState = ABLoadState.End;
			     		}
			            return;            
			        }
					if(resLoadState == ABLoadState.End)
					{
						this.resLoadType = InitLoadType.ClerkImages;
						resLoadState = ABLoadState.Start;
					}
				}

				// 店員の画像を事前ロードする
				if(resLoadType == InitLoadType.ClerkImages)
				{
			        if(resLoadState == ABLoadState.Start)
			        {
						resourceManager.StartPreloadClerkImages();
						resLoadState = ABLoadState.Loading;
			        }
			
			        if(resLoadState == ABLoadState.Loading)
			        {
						if(resourceManager.IsPreloadClerkImages())
						{
							resLoadState = ABLoadState.End;
						}
						return;            
			        }

					if(resLoadState == ABLoadState.End)
					{
						DebugEx.Log("店員画像：ロード完了");
						// The default clerk sprite can be assigned only once the images have
						// loaded.
						clerk.sprite =resourceManager.GetSpriteDefaultSalesClerk();
						this.resLoadType = InitLoadType.TutoImages;
						resLoadState = ABLoadState.Start;
					}
				}

				// チュートリアルの画像を事前ロードする
				if(resLoadType == InitLoadType.TutoImages)
				{
					if(resLoadState == ABLoadState.Start)
					{
						resourceManager.StartPreloadTuto();
						resLoadState = ABLoadState.Loading;
					}
					if(resLoadState == ABLoadState.Loading)
					{
						if(resourceManager.IsPreloadTuto())
						{
							resourceManager.Release();
							resLoadState = ABLoadState.End;
						}
						return;
					}

					if(resLoadState == ABLoadState.End)
					{
						this.resLoadType = InitLoadType.None;
						resLoadState = ABLoadState.Start;
					}
				}

				// Reached only after the tutorial stage resets resLoadType to None.
				shpstep = 1001;
				shpstat = 0;
				
			break;
				case 1001:
					SendWWWShopList();
					// Step 10 then waits until DoLoadPhase has finished with the response.
					shpstep = 10;
					shpstat = 0;
					break;

				case 10:
					if(isEnterScene == false)
					{
						return;
					}				
					
					// A positive tuto value in the response turns on the shop tutorial; zero or
					// below greets the player directly.
					if(this.responseBaseInfo.tuto > 0)
					{
						// チュートリアル発動
						this.isTutorial = true;
					}

					if(isTutorial == true)
					{
						LockAllScreen(true);
						// Parented under the global canvas root, with scale and position reset so
						// it shows at the canvas origin.
						tutorialPanel = Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/TutorialShop")) as TutorialBase;
						tutorialPanel.transform.SetParent(GlobalBox.Instance.GlobalCanvasUIRoot);
						tutorialPanel.transform.localScale = Vector3.one;
						tutorialPanel.transform.localPosition = Vector3.zero;
						tutorialPanel.ShowAndInit(TutorialDef.Section.Shop, resourceManager.GetTutoStandCharaSprite());
					}
					else
					{
						LockAllScreen(false);
					}
				
					// With a tutorial, buttons stay locked until its last line is clicked in
					// Update.
					LockButtons(isTutorial);
					this.voiceSalesClerk = resourceManager.GetVoicesSalesClerk();						
					if(isTutorial == false)
					{
						animClerk.Play("Clerk@SlideIn");
						this.winShopListDisp.PlayEnterAnim();
			            soundManager.PlayVoice(this.voiceSalesClerk[(int)Voice.Hello]);
					}

					shpstep = 11;
					shpstat = 0;
					break;

				case 11:
					loadPanel.Hide();
					resourceManager.DBGIconsInfo();
					resourceManager.Release();
					shpstep = 12;
					shpstat = 0;
					break;

				case 12:
					// Waits for shpstat: 1 opens the purchase confirm popup and moves to step 14,
					// 2 switches to mode 2 at step 20; other values keep waiting.
					switch(shpstat)
					{
					case 1:	// 購入実施

						// ステータスパネルの初期化
						mainFunction.HideAllFunction();
						LockButtons(true);
		
						// ステップ値を変更する
						shpstep = 14;
						// Cleared before the popup appears, so the popup's own nonzero result is
						// what ends it.
						shpstat = 0;
						
						// ポップアップウィンドウを生成する
						this.CreatePopup(winShopListDisp.CreatePopupItemBuyConfPrefab());
						break;
							
					case 2:  // 購入確認OK
						// ビューを切り替える
						shpmode = 2;	
						shpstep = 20;
						shpstat = 0;
						SwitchView(shpmode);

						break;
					}
					
					break;
						
			// アイテム購入確認
			case 14:
					// Reached after the confirm popup is deleted: shpstat 10 proceeds to payment
					// in step 15, and any other value restores the panels and returns to step 12.
					switch(shpstat)
					{
						case 10:
							mainFunction.DispMaterialInfo();
							mainFunction.DispTopInfo();
							LockButtons(false);
							shpstep = 15;
							shpstat = 0;
						
							break;
						default:
							// 初期状態に戻す
							mainFunction.DispMaterialInfo();
							mainFunction.DispTopInfo();
							LockButtons(false);
							shpstep = 12;
							shpstat = 0;
							break;
					}
					break;

							// 購入実行
					case 15:
						// The list, clerk and currency button are hidden before the payment
						// request and restored by OnPaymentResult or OnAcceptedWWWError.
						winShopListDisp.IsLockScreen = true;
						clerk.gameObject.SetActive(false);
						btnVMBuy.gameObject.SetActive(false);
						winShopListDisp.Close();

						try
						{
							var itemInfo = winShopListDisp.GetSelectedItem();
							// Always one consumable unit, with the sku, number, price and name of
							// the selected item.
							StoreItem si = new StoreItem();
		                	si.sku = itemInfo.sku;
							si.type = StoreProductType.Consumable;
		                	si.gno = itemInfo.no;
		                	si.num = 1;
							si.price = itemInfo.price;
							si.name = itemInfo.name;
							isBuyWWW = true;
							isAcceptedWWW = false;
							// Both payment paths report back through OnPaymentResult.
							if(WWWDef.IsVMPaymentOnBuyItem == true)
							{
		           				Purchase.Instance.RequestVMtoItemPayment(si, OnPaymentResult);
							}
							else
							{
		           				Purchase.Instance.RequestPayment(si, OnPaymentResult);
							}
							// Step 21 does nothing; only OnPaymentResult moves on, to step 16 on
							// success or 12 otherwise.
							shpstep = 21;
							
						}
						catch(System.Exception e)
	                	{
							// Any exception while building or sending the request returns the
							// screen to step 12 with the list open.
							OnAcceptedWWWError();
	                	    DebugEx.Log(e.Message);
	                	}
	      						
						break;

					// 購入結果待ち
					case 21:
						break;
							
					// 購入後エフェクト処理
					case 16:
						StopCoroutine(WaitDelayGetEffect());
						Destroy(goEffect);
						SHPItem buyItem = winShopListDisp.GetSelectedItem();
						// Only the first detail entry decides whether the unit reveal runs.
						if(buyItem.detail[0].kind == (int)Def.ItemKindNo.UNIT)
						{
			                // Image, then voice, each across several frames. Every return leaves
			                // shpstep at 16, so this case re-enters on later frames until both
			                // loads finish.
			                if(typeAB == UnitABType.None)
			                {
			                    resLoadState = ABLoadState.Start;
			                    typeAB = UnitABType.UnitImage;
			                }

			                if(typeAB == UnitABType.UnitImage)
			                {
								if(resLoadState == ABLoadState.Start)
								{
									// For example, an img_cid of "c01" requests "c01_standl_n";
									// the same string must be passed to IsPreloadStandCharacter.
									resourceManager.StartPreloadStandCharacter(buyItem.detail[0].img_cid + "_standl_n");
									resLoadState = ABLoadState.Loading;
									return;
								}
								if(resLoadState == ABLoadState.Loading)
								{
									if(resourceManager.IsPreloadStandCharacter(buyItem.detail[0].img_cid + "_standl_n"))
									{
										resLoadState = ABLoadState.End;
									}
									return;
								}
								if(resLoadState == ABLoadState.End)
								{
									typeAB = UnitABType.UnitVoice;
									resLoadState = ABLoadState.Start;
									return;
								}
			                }
			                else if(typeAB == UnitABType.UnitVoice)
			                {
								if(resLoadState == ABLoadState.Start)
								{
									resourceManager.StartPreloadUnitVoice(buyItem.detail[0].voice_cid);
									resLoadState = ABLoadState.Loading;
									return;
								}
								if(resLoadState == ABLoadState.Loading)
								{
									if(resourceManager.IsPreloadUnitVoice(buyItem.detail[0].voice_cid))
									{
										resLoadState = ABLoadState.End;
									}
									return;
								}
								if(resLoadState == ABLoadState.End)
								{
									typeAB = UnitABType.None;
									resLoadState = ABLoadState.Start;
								}
			                }

							// Reached only in the frame after the voice load ends, when typeAB is
							// back at None.
							mainFunction.HideMenuList();
							// サウンド開始
							soundManager.PlaySE(Resources.Load<AudioClip>("Sounds/JINGLE/jingle_getunit"));
							// The unit voice starts 3 seconds after the jingle, through
							// WaitDelayPlayVoice.
							StartCoroutine(WaitDelayPlayVoice(resourceManager.GetUnitVoice()));

							// エフェクトを開始する
						    refPfbMain = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Effect/obtainSHPCharaAnim"));
							// キャラクター立ち絵セット
							refPfbMain.transform.Find("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = 
							resourceManager.GetStandCharacterSprite();
							refPfbMain.transform.Find("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = 
							resourceManager.GetStandCharacterSprite();

							// Starts with the item name; the first detail with a non-empty
							// name_cid replaces it, and the loop stops there.
							refPfbMain.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = buyItem.name + "を獲得しました！";
							for(int i=0;i<buyItem.detail.Length;i++)
							{
								if(!string.IsNullOrEmpty(buyItem.detail[i].name_cid))
								{
									refPfbMain.transform.Find("images/messageCanvas/imgPanelBack/Text").GetComponent<Text>().text = buyItem.detail[i].name_cid + "を獲得しました！";
									break;
								}
							}
							resourceManager.Release();
							btnVMBuy.gameObject.SetActive(false);
							clerk.gameObject.SetActive(false);
							winShopListDisp.gameObject.SetActive(false);
							goCommonUI.SetActive(false);
							// The reveal stays up in step 18 until IsUnitGetBtnOK is set.
							shpstep = 18;
							shpstat = 0;
							waitTime = 0.0f;
						}
						else
						{
							// A purchase that is not a unit returns straight to the idle step with
							// the shop visible.
							mainFunction.DispTopInfo();
							btnVMBuy.gameObject.SetActive(true);
							clerk.gameObject.SetActive(true);
							winShopListDisp.gameObject.SetActive(true);
							shpstep = 12;
							shpstat = 0;
							waitTime = 0.0f;
						
						}
						// Both branches refresh the list. The response passes through
						// OnAcceptShopList and DoLoadPhase again, where isStartupAPI is now false,
						// so the list data and material panel are reloaded.
						clerk.sprite = resourceManager.GetSpriteSmileSalesClerk();
						this.SendWWWShopList();
						break;

					case 18:
						// Adds the frame time each frame; once the total passes 5 seconds (about
						// 300 frames at 60 fps), the OK button is activated.
						waitTime += Time.deltaTime;
						if(IsUnitGetBtnOK == false &&
							waitTime > 5.0f)
							refPfbMain.transform.Find("images/messageCanvas/btnOK").gameObject.SetActive(true);
						
						// Restores the shop UI, destroys the reveal, stops the unit voice and all
						// coroutines, and clears the flag for the next purchase.
						if(IsUnitGetBtnOK == true)
						{
							mainFunction.DispTopInfo();
							btnVMBuy.gameObject.SetActive(true);
							clerk.gameObject.SetActive(true);
							winShopListDisp.gameObject.SetActive(true);
							Destroy(refPfbMain);
							soundManager.StopVoice();
							StopAllCoroutines();
							goCommonUI.SetActive(true);
							shpstep = 12;
							shpstat = 0;
							waitTime = 0.0f;
							IsUnitGetBtnOK = false;
						}
						break;
					}
		}
		
		
		
		/// <summary>
		/// Step 41 hides the status panels once; step 42 then idles until NotifiedCloseVMListPopup
		/// resets the mode.
		/// </summary>
		private void DoVMListDisp()
		{
			// 仮想通貨リストポップアップを開いた時の処理
			switch(shpstep)
			{
					case 41:
						// ステータスパネルの初期化
						mainFunction.HideAllFunction();
						shpstep = 42;
						break;


					case 42:
						break;
				}	
		}
		
		
		/// <summary>
		/// Only modes 1 and 2 react; in any other mode the back button does nothing.
		/// </summary>
		public void DoBackView()
		{
			switch(shpmode)
			{
			case 1: // ショップ商品一覧
				// 別モードへ切り替える
				shpmode = 5;
				SwitchView(shpmode);

			btnVMBuy.gameObject.SetActive(false);
			
			// From here Update only waits for a tap or for WaitForExitShop to change scenes.
			this.isExitSceneLock = true;	
				break;
			case 2: // 購入確認
				shpmode = 1;
				// Returning to step 10 repeats the tutorial check and the greeting.
				shpstep = 10;
				shpstat = 0;
				SwitchView(shpmode);
				break;
				
			}
		}
		

	
		//--------------------------------------------------------
		// ポップアップウィンドウを生成する
		// 引数：ポップアップ対象のゲームオブジェクト
		// 戻値：なし
		//--------------------------------------------------------
		private void CreatePopup(GameObject _popupObj)
		{
			// Only one popup at a time; if no object named Canvas exists, nothing is created.
			if(popupObj == null)
			{
				GameObject parent = GameObject.Find("Canvas");
				if(parent != null)
				{
					popupObj = Instantiate(_popupObj) as GameObject;
					popupObj.transform.SetParent(parent.transform, false);
				}
			}			
		}
		
		//--------------------------------------------------------
		// ポップアップウィンドウを削除する
		// 引数：ポップアップウィンドウ
		// 戻値：なし
		//--------------------------------------------------------
		private void DeletePopup()
		{
			if(popupObj != null)
			{
				Destroy(popupObj);
			}			
		}

		/// <summary>
		/// View切り替え
		/// </summary>
		/// <param name="changeView"></param>
		void SwitchView(int changeView)
		{			
			switch(changeView){
				
				case 5:
					// If the voices were never loaded, no farewell or timer starts, and the scene
					// changes only on the tap handled in Update.
					if(voiceSalesClerk != null)
					{
						if(hasPurchased)
						{
								soundManager.PlayVoice(voiceSalesClerk[(int)Voice.ByePurchased]);
								StartCoroutine(WaitForExitShop(ExitPurchasedSceneTime));
						}
						else
						{
								soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Bye]);
								StartCoroutine(WaitForExitShop(ExitSceneTime));	
						}	
					}
					break;

				case SHP_ENABLE:
					// アイテムリストビューを開く
					winShopListDisp.Open();

					btnVMBuy.gameObject.SetActive(true);
					break;
				// Any mode other than 1 or 5 closes the list and hides the currency button.
				default:
					winShopListDisp.Close();
					btnVMBuy.gameObject.SetActive(false);
					break;
			}

			
		}		


		private void OnPaymentResult(ResultPayment result)
		{
			loadPanel.Hide();
			// The detail string is logged only when the payment fails.
			string msg = string.Format("status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}",result.status,result.phase,result.statDetail,result.msg);
			DebugEx.Log("購入コールバック");
			winShopListDisp.IsLockScreen = false;
				// ステータスパネルの初期化
			if(result.status == ResultPayment.Status.Success)
			{	
				// Moves to step 16, which starts on the next Update; WaitDelayGetEffect creates
				// the item-get effect.
				hasPurchased = true;
				shpstep = 16;
				shpstat = 0;
				mainFunction.HideAllFunction();
			
				CreatePopup(winShopListDisp.CreatePopupItemBuyDonePrefab());
				soundManager.PlayVoice(voiceSalesClerk[(int)Voice.Purchase1]);
				btnVMBuy.gameObject.SetActive(false);
				clerk.gameObject.SetActive(false);
				winShopListDisp.Close();
			
				// アイテム獲得エフェクト開始
				StartCoroutine(WaitDelayGetEffect());
			}
			else
			{
				winShopListDisp.Open();
				btnVMBuy.gameObject.SetActive(true);
				clerk.gameObject.SetActive(true);
				DebugEx.Log(msg);
				shpstep = 12;
				shpstat = 0;
			}
		}

		/// <summary>
		/// Puts the screen back to the idle list in mode 1, step 12, and marks the response handled
		/// so it is not processed again.
		/// </summary>
		private void OnAcceptedWWWError()
		{
			mainFunction.DispTopInfo();
			winShopListDisp.Open();
			clerk.gameObject.SetActive(true);
			btnVMBuy.gameObject.SetActive(true);
				
			loadPanel.Hide();
			LockAllScreen(false);
			winShopListDisp.IsLockScreen = false;
			shpmode = 1;
			shpstep = 12;
			shpstat = 0;		
			isBuyWWW = false;
			isAcceptedWWW = true;			
		}


		// 獲得エフェクト終了
		public void EndOfTheGetEffect()
		{
			// Returns to the idle step directly, without the UI restoration that step 18 performs.
			shpstep = 12;
			shpstat = 0;
		}	
		
		
		
		private void LockAllScreen(bool flag)
		{
			// Writes only when the value differs; Unity's bool conversion skips the write if the
			// list display is missing.
			if( winShopListDisp && winShopListDisp.IsLockScreen != flag)
			{
				winShopListDisp.IsLockScreen = flag;
				
			}
		}	
		
	
		/// <summary>
		/// Locks input, plays the list exit animation, waits exitTime, releases resources, then
		/// waits one more frame end before loading HomeView.
		/// </summary>
		private IEnumerator WaitForExitShop(float exitTime)
		{
			LockAllScreen(true);
			LockButtons(true);
			winShopListDisp.ExitAnimation();
			
			yield return new WaitForSeconds(exitTime);
			btnVMBuy.gameObject.SetActive(false);
			clerk.gameObject.SetActive(false);
			resourceManager.ClearMemory();
			yield return new WaitForEndOfFrame();
			sceneLoader.LoadNextScene("HomeView",SceneLoader.SwitchType.DefaultBlack, 0.1f);
		}
	
		private IEnumerator WaitDelayGetEffect()
	{
		// One target market adds a 1-second delay before the effect; the other and any unlisted
		// market create it at once.
		var deftarget = WWWDef.DefTargetMarket;
		switch(deftarget)
	     	{
		case WWWDef.MarketType.Yabage:
		yield return new WaitForSeconds(1.0f);
		break;
		case WWWDef.MarketType.QooApp:	
		break;
		}
		
			goEffect = Instantiate(Resources.Load<GameObject>("Prefabs/ShopView/Popup/Eff_Item_Get")) as GameObject;
			
			yield return null;
		}	
		
	
		private IEnumerator WaitDelayPlayVoice(AudioClip voice)
		{
			yield return new WaitForSeconds(3.0f);
			soundManager.PlayVoice(voice);
		}
		
		/// <summary>
		/// Runs action after the given number of seconds.
		/// </summary>
		private IEnumerator WaitDelayAction(float seconds,System.Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
		

		
		/// <summary>
		/// Advances at most one phase per frame; DoLoadPhase takes over Update until EndPhase
		/// clears isLoadPhase.
		/// </summary>
		private void DoLoadPhase()
		{
			switch(loadPhase)
			{
				case InitPhase:
					isLoadPhase = true;
					LockAllScreen(true);
					this.loadPanel.ShowUp();

				// With shop state 0 there are no goods, so icon loading is skipped.
				if(responseBaseInfo.state == 0)
				{
					loadPhase = ResourcesLoadEndPhase;
					return;
				}

				// One slot per sold item and per owned item: for example, 3 goods and 2 owned
				// items give 5 paths.
				string[] idArray = new string[responseBaseInfo.goods.Length + responseBaseInfo.pl_goods.Length];
				int wPos = 0;
				foreach(SHPItem item in responseBaseInfo.goods)
				{
					idArray[wPos] = CommonRes.GetShopIconBundlePath(item);
					wPos++;				
				}

				foreach(SHPOwnItem item in responseBaseInfo.pl_goods)
				{
					idArray[wPos] = CommonRes.GetItemIconsBundlePath(item.kind,item.id);
					wPos++;				
				}		
				
				// Duplicate paths are removed, so the 5 paths above collapse to 4 if two items
				// share an icon bundle.
				var iconPathList = idArray.Distinct().ToList<string>();
					if(iconPathList == null)
					{
					loadPhase = ResourcesLoadEndPhase;
					}
					
                	resourceManager.StartPreloadIcons(iconPathList);
					resLoadState = ABLoadState.Loading;
					loadPhase = ResourcesLoadPhase;
					break;

				case ResourcesLoadPhase:
					// Stays in this phase, checking once per frame, until the icons report loaded.
					if(resourceManager.IsPreloadIcons())
					{
						resourceManager.Release();
						loadPhase = ResourcesLoadEndPhase;
					}
					break;

				// Takes one frame with no work, which keeps the state-0 path and the loaded path
				// joining at the same point.
				case ResourcesLoadEndPhase:
					loadPhase = SetPagePhase;
					break;

				case SetPagePhase:
					// ここで一時的にバインドするドロップの種類を変更する
					if ( isStartupAPI )
					{
						int kindNo = (int)Def.ItemKindNo.VALUABLE;
						// もし宝箱が販売されていないなら、ゲーム順路上、家具を買わせる
						if (( itemList != null) &&
						    ( itemList.Count > 0) &&
							( itemList.FindIndex( item => item.kind == kindNo) < 0))
						{
							kindNo = (int)Def.ItemKindNo.FACILITY;
						}
						winShopListDisp.ReloadKindOfItemList(kindNo);
						// onIndex メソッドを流用している関係上、items の配列の順位とリストのインデックスとを一致させるため、getItemKindNo を引いた値をセットする
			            winShopListDisp.SetMenuFocus( kindNo - 1);
					}
					else
					{
						winShopListDisp.ReloadListData();
						this.UpdateMaterialInfoPanel(responseBaseInfo.mat);
					}
					loadPhase = EndPhase;
					break;

				// Ends loading: unlocks the screen, lets step 10 proceed and resets to InitPhase
				// for the next refresh.
				case EndPhase:
					this.isEnterScene = true;
					isLoadPhase = false;
					isStartupAPI = false;
					LockAllScreen(false);
					this.loadPanel.Hide();
					loadPhase = InitPhase;
					break;
			}
		}


		
		//--------------------------------------------------------
		// 仮想通貨を購入する
		//--------------------------------------------------------
		private void OnClickVMPurchase(ClickableObj click)
		{
			DebugEx.Log("仮想通貨購入");
			winShopListDisp.IsLockScreen = true;
			LockButtons(true);
			// Switching to mode 4 makes Update run DoVMListDisp while the currency list is open.
			ChangeVMListShopViewMode();
			CreateVMListPopup(PopupVMList.Mode.Default);
		}
		
		
		/// <summary>
		/// The open confirm popup is hidden and stored, and popupObj is cleared so Update's popup
		/// check neither blocks nor deletes it while the shortage list is shown.
		/// </summary>
		public void NotifyShortageVmoney()
		{
			popupObj.gameObject.SetActive(false);
			storedPopupObj = popupObj;
			popupObj = null;

			winShopListDisp.IsLockScreen = true;
			LockButtons(true);
			CreateVMListPopup(PopupVMList.Mode.Shortage);
			ChangeVMListShopViewMode();
		}
		
		
		private void CreateVMListPopup(PopupVMList.Mode mode)
		{
			
			// Placed under the cached canvas, with position and scale reset, and initialised with
			// the given mode.
			PopupVMList popopVMList = Instantiate(Resources.Load<PopupVMList>("Prefabs/ShopView/Popup/PopupVMList")) as PopupVMList;
			popopVMList.transform.SetParent(this.TransCanvasPopup);
			popopVMList.transform.localPosition = Vector3.zero;
			popopVMList.transform.localScale = Vector3.one;
			popopVMList.Init(mode);
		}
		
		
		public void NotifiedCloseVMListPopup(PopupVMList.Mode mode)
		{
			// Takes the first PopupVMList found under the canvas, so only one should be open.
			PopupVMList goVMList = this.TransCanvasPopup.GetComponentInChildren<PopupVMList>();
			Destroy(goVMList.gameObject);
			
			winShopListDisp.IsLockScreen = false;
			mainFunction.DispTopInfo();
			LockButtons(false);
			
			CloseVMListMode(mode);
		}
		public void ShowLoadCircle()
		{
			this.loadPanel.ShowUp();		
		}

		public void HideLoadCircle()
		{
			this.loadPanel.Hide();		
		}

		//--------------------------------------------------------
		// ビューの切り替え
		//--------------------------------------------------------
		private void ChangeVMListShopViewMode()
		{
			shpmode = 4;
			shpstep = 41;
			shpstat = 0;			
		}

		/// <summary>
		/// Shortage mode restores the stored confirm popup and returns to step 14 to await its
		/// answer; any other mode returns to the idle step 12.
		/// </summary>
		private void CloseVMListMode(PopupVMList.Mode mode)
		{
			// 不足時は退避していた確認ポップアップを表示し直す
			switch(mode)
			{
			case PopupVMList.Mode.Shortage:
				popupObj = storedPopupObj;
				popupObj.gameObject.SetActive(true);
				storedPopupObj = null;	
				
				winShopListDisp.IsLockScreen = true;
				LockButtons(true);
				SHPConfirmPopup popSHPConfirm = popupObj.GetComponent<SHPConfirmPopup>();
				// Called only after the popup is active again and the list and buttons are
				// relocked.
				popSHPConfirm.UnlockOnStored();
					
					break;
			}

			switch(mode)
			{
			case PopupVMList.Mode.Shortage:
				shpmode = 1;
				shpstep = 14;
				shpstat = 0;
					break;
			default:
				shpmode = 1;
				shpstep = 12;
				shpstat = 0;			
					break;
			}
		}
	//--------------------------------------------------------
	// ボタンのロック
	//--------------------------------------------------------
	void LockButtons(bool flag)
	{
		// IsEnable is always the opposite of flag and IsUsed always equals it, for both the back
		// and currency buttons.
		btnBack.IsEnable = !flag;
		btnVMBuy.IsEnable = !flag;
		btnBack.IsUsed = flag;
		btnVMBuy.IsUsed = flag;
	}
}
