/// <summary>
/// ＰＶＰアイテム交換　モーダル
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using static Quarotor.Common.Resource.ABDef;
using System.Collections.Generic;
/// <summary>
/// Shows a paged 3×3 grid of PVP exchange items that the player can buy with coins, and opens the
/// confirm popup for the tapped item. Start copies nine buttons from a template.
/// WaitForRequestItemExList then fetches the lineup and coin count, WaitForLoadItemIcons fills the
/// icon cache, and SetExchangeInfo sizes the pager and fills the current page. Page changes refill
/// the grid through SetItemInPage, which reads the lineup, coin count and icon cache that the
/// request stored. A completed exchange reruns the whole request so the coin count and enabled
/// buttons are refreshed, while icons already in the cache are not loaded again.
/// </summary>
public class PVPItemExModal : PVPSlideInModalBase
{
	#region consts

	/// <summary>
	/// アイテム一覧の行数
	/// </summary>
	private const int RowsItemList = 3;

	/// <summary>
	/// アイテム一覧の列数
	/// </summary>
	private const int ColsItemList = 3;

	/// <summary>
	/// 一覧ページのアイテム数
	/// </summary>
	private const int CountItemsInPage = RowsItemList * ColsItemList;
	#endregion

	#region inspector components

	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField,Header("Buttons")]
	private UGUIMenuButton btnBack = null;
	
	/// <summary>
	/// アイテム一覧のボタン間隔値
	/// </summary>
	[SerializeField,Header("Items")]
	private Vector2 vecButtonGaps = new Vector2();

	/// <summary>
	/// アイテム一覧の先頭アイテム
	/// </summary>
	[SerializeField]
	private PVPItemExButton btnItemBase = null;

	/// <summary>
	/// ページ数表示ラベル
	/// </summary>
	[SerializeField]
	private Text lblPage = null;

	/// <summary>
	/// アイテム一覧のページャー
	/// </summary>
	[SerializeField]
	private UGUIPager pagerItems = null;

	/// <summary>
	/// 自分が所有しているコイン量
	/// </summary>
	[SerializeField,Header("Coin")]
	private Text lblMyCoin = null;
	/// <summary>
	/// コイン名
	/// </summary>
	[SerializeField]
	private Text lblCoinName = null;
	/// <summary>
	/// コインの３Ｄオブジェクト
	/// </summary>
	[SerializeField]
	private Transform coin3D = null;
	/// <summary>
	/// コインの画像
	/// </summary>
	[SerializeField]
	private Image coinImage = null;

	#endregion

	#region member values

	/// <summary>
	/// アイテム交換関連のリクエストクラス
	/// </summary>
	class ResPVPItemEx
	{
		/// <summary>
		/// Filled by deserializing the exchange list response; mycoin becomes the modal's coin
		/// count and lineup the list shown in the grid.
		/// </summary>
		public Api_Res api_res { get; set; }
		public int mycoin {get;set;}
		public List<PVPExchangeItem> lineup {get;set;}
	}

	/// <summary>
	/// アイテム交換情報
	/// </summary>
	public class PVPExchangeItem
	{
		/// <summary>
		/// Cost of one unit in coins; SetItemInPage disables an item whose cost exceeds the
		/// player's coins, and the confirm popup multiplies it by the chosen count.
		/// </summary>
		public int coin {get;set;}
		/// <summary>
		/// exid is the value sent with the exchange request, while type and id choose the icon
		/// bundle path and the cache key.
		/// </summary>
		public int exid {get;set;}
		public int flg {get;set;}
		public int id {get;set;}
		public int idx {get;set;}
		public string info {get;set;}
		public string name {get;set;}
		public int num {get;set;}
		/// <summary>
		/// The confirm popup treats type 5 as a character and runs the character join sequence
		/// after the exchange.
		/// </summary>
		public int type {get;set;}

		/// <summary>
		/// Cache key for dictItemIcons, e.g. type 3 and id 100 give "3_100", so lineup entries with
		/// the same type and id share one loaded sprite.
		/// </summary>
		public string GetKey()
		{
			return string.Format("{0}_{1}", type, id);
		}
	}

	/// <summary>
	/// Set from each list response and passed to the confirm popup; after an exchange the refetched
	/// server value replaces it.
	/// </summary>
	private int myCoin = 0;
	public int MyCoin { get { return myCoin; } }

	/// <summary>
	/// Null until the first successful response, and SetItemInPage reads it without a null check.
	/// </summary>
	private List<PVPExchangeItem> lineupItemEx = null;
	/// <summary>
	/// Nine buttons created once in InitComponents, at index row*3+col, which SetItemInPage fills
	/// in lineup order.
	/// </summary>
	private List<PVPItemExButton> btnItems = null;

	/// <summary>
	/// アイテムのキャッシュ用クラス
	/// </summary>
	private class PVPItemIconBundle
	{
		public string key;
		public string assetPath;
		/// <summary>
		/// Null until its bundle loads; an entry keeps its sprite across list refreshes, so later
		/// loads only fetch keys not seen before.
		/// </summary>
		public Sprite sprite;
	}

	/// <summary>
	/// アイテムのアイコンキャッシュ達
	/// </summary>
	private Dictionary<string, PVPItemIconBundle> dictItemIcons = new Dictionary<string, PVPItemIconBundle>();
	#endregion

	/// <summary>
	/// InitComponents runs first because the request coroutine fills the buttons and pager that it
	/// creates.
	/// </summary>
	protected override void Start()
	{
		InitComponents();
		base.Start();
		StartCoroutine(WaitForRequestItemExList());
	}

	/// <summary>
	/// Unloads the texture of every cached icon sprite when the modal is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (dictItemIcons.Count > 0)
		{
			foreach (var iconBundle in dictItemIcons.Values)
			{
				if (iconBundle.sprite != null)
				{
					Resources.UnloadAsset(iconBundle.sprite.texture);
					iconBundle.sprite = null;
				}
			}
			dictItemIcons.Clear();
		}
	}
	
	/// <summary>
	/// コンポーネントの初期化
	/// </summary>
	private void InitComponents()
	{
		// 戻るボタンの有効化
		if (btnBack != null)
		{
			btnBack.onClick = OnClickBack;
		}
		// ページャーの無効化、イベント登録
		if (pagerItems != null)
		{
			// MaxPage 0 keeps the pager empty until SetExchangeInfo knows how many items there
			// are.
			pagerItems.MaxPage = 0;
			pagerItems.onChangePage = OnChangePage;
		}
		// アイテムの一覧ボタンをコピー
		if (btnItemBase != null)
		{
			btnItems = new List<PVPItemExButton>();
			// The template only supplies the look and the start position; it stays hidden and only
			// the copies are used.
			btnItemBase.IsVisible = false;
			Vector3 gapVec = Vector3.zero;
			for (int row = 0; row < RowsItemList; row++)
			{
				for (int col = 0; col < ColsItemList; col++)
				{
					// Row steps along x and column steps down along y, and the inner loop is the
					// column, so consecutive buttons go down a column first; e.g. button 4 is row
					// 1, col 1 at the template position plus (gaps.x, -gaps.y).
					gapVec.x = vecButtonGaps.x * row;
					gapVec.y = -vecButtonGaps.y * col;
					// どうやらＵｎｉｔｙのGameObject操作はめんどい
					PVPItemExButton btn = Instantiate<PVPItemExButton>(btnItemBase);
					btn.name = string.Format("btnItem{0}_{1}", col, row);
					// The copies share the template's parent so their localPosition offsets are in
					// the same space as the template.
					btn.transform.SetParent(btnItemBase.transform.parent);
					btn.transform.localScale = Vector3.one;
					btn.transform.localPosition = btnItemBase.transform.localPosition + gapVec;
					btn.onClick = OnClickItem;
					btn.IsVisible = false;
					btnItems.Add(btn);
				}
			}
		}
		// １ページ目から始める
		pagerItems.CurrentPage = 1;
		// 現在ページ数表示ラベルを初期化
		lblPage.text = string.Empty;
		// コイン名の設定
		if (lblCoinName != null)
		{
			lblCoinName.text = "チャレンジメダル";
		}
		// とりあえずコイン所持数も初期化……
		lblMyCoin.text = string.Empty;
	}

	
	/// <summary>
	/// サーバーから現在の交換所情報を取得する
	/// </summary>
	private IEnumerator WaitForRequestItemExList()
	{
		// ロードパネルを表示
		// 時間0f通信開始
		// 成功ならjsonStrのデシリアライズ
		// リスト内のキャライメージのLoadAssetBundleを開始させる
		// ページ数を算出し、アイテムを設置
		// LoadAssetBundleの終了を待つ
		// シークエンスの終了
		bool isSuccess = netManager.PostRequest(WWWDef.APIType.PVPItemExchangeList, OnCloseErrorPopup);
		// A false return means the request was not started, so the coroutine ends without locking
		// input or showing the load panel.
		if (!isSuccess)
		{
			yield break;
		}
		LockClick();
		loadPanel.ShowUp();
		// Input stays locked and the load panel shown while the state is polled once per frame
		// until the request finishes.
		while (netManager.WWWState != WWWDef.WWWState.Finish)
		{
			yield return null;
		}
		switch (netManager.Result)
		{
		case WWWDef.Result.Success:
			// Coins and lineup have to be stored before the icon load, which reads lineupItemEx.
			ReadResponse(netManager.GetReponsJSON());
			// 画像の読み込み開始
			bool isLoadSuccess = false;
			// The callback writes the result into isLoadSuccess; it is false when the lineup is
			// empty or the bundle load fails, and either case closes the modal.
			yield return WaitForLoadItemIcons((bool action) => { isLoadSuccess = action;  } );
			if (!isLoadSuccess)
			{
				// 失敗時はポップアップを閉じる
				loadPanel.Hide();
				ClosePopup();
				yield break;
			}
			// 交換情報の設定
			SetExchangeInfo();
			break;
		// For timeout and server error this coroutine only hides the panel and unlocks input;
		// OnCloseErrorPopup, passed to PostRequest, is the handler that closes the modal.
		case WWWDef.Result.TimeOut:
		case WWWDef.Result.SurverError:
			break;
		}
		loadPanel.Hide();
		UnlockClick();
	}

	/// <summary>
	/// エラー表示を終える時の処理内容
	/// </summary>
	private void OnCloseErrorPopup()
	{
		loadPanel.Hide();
		ClosePopup();
	}

	/// <summary>
	/// アイテム交換一覧
	/// </summary>
	private void ReadResponse(string jsonStr)
	{
		var result = JsonUtil.Deserialize<ResPVPItemEx>(jsonStr);
		myCoin = result.mycoin;
		lineupItemEx = result.lineup;
	}
	
	/// <summary>
	/// 読み込んだアイテム交換一覧のアイコンを読み込みコルーチン
	/// </summary>
	private IEnumerator WaitForLoadItemIcons(System.Action<bool> Result)
	{
		// Reports false first, so any early exit leaves the caller with failure; only a successful
		// load reports true.
		Result.Invoke(false);
		if (lineupItemEx == null || lineupItemEx.Count <= 0)
		{
			yield break;
		}
		List<string> bundles = new List<string>();
		foreach (var item in lineupItemEx)
		{
			string key = item.GetKey();
			// Only keys not yet in the cache are added and queued, so a refresh after an exchange
			// loads icons for new lineup entries only.
			if (!dictItemIcons.ContainsKey(key))
			{
				var iconBundle = new PVPItemIconBundle();
				iconBundle.key = key;
				iconBundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.id);
				dictItemIcons[key] = iconBundle;
				bundles.Add(iconBundle.assetPath);
			}
		}
		LoadState state = LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		// Waits at least one frame, then polls the load state each frame while it is still
		// connecting.
		do
		{
			yield return null;
			state = bundleManager.UpdateLoadState();
		}
		while (state == LoadState.Connecting);
		
		if (state == LoadState.Success)
		{
			foreach (var item in dictItemIcons.Values)
			{
				if (item.sprite == null)
				{
					// Each entry still without a sprite takes the first Sprite from the bundle
					// loaded under its asset path.
					item.sprite = bundleManager.LoaderList[item.assetPath].GetBundleAssets<Sprite>()[0];
				}
			}
			Result.Invoke(true);
		}
		// The loader list is released whether or not the load succeeded; the sprites taken above
		// stay referenced by the cache.
		bundleManager.ReleaseLoaderList();
	}

	/// <summary>
	/// 交換一覧をもとにセットする
	/// </summary>
	private void SetExchangeInfo()
	{
		// 所有コインを表示
		lblMyCoin.text = string.Format("×{0:#,0}", myCoin);
		// 交換一覧をもとにページャーの作成
		if (lineupItemEx != null)
		{
			// Ceiling division: 10 items give (10 + 8) / 9 = 2 pages, and 9 items give 1.
			pagerItems.MaxPage = (lineupItemEx.Count + CountItemsInPage - 1) / CountItemsInPage;
			// Clamps the page when a refresh leaves fewer pages than the one being viewed.
			if (pagerItems.CurrentPage > pagerItems.MaxPage)
			{
				pagerItems.CurrentPage = pagerItems.MaxPage;
			}
			// だったら画像とかを設定すればいいのね
			SetItemInPage(pagerItems.CurrentPage);
			FindLockClick();
		}
	}

	/// <summary>
	/// アイテムページの設定処理
	/// </summary>
	/// <param name="page">表示するページ数</param>
	private bool SetItemInPage(int page)
	{
		// Page 2 gives index 9 and endIndex 17; with 10 items only button 0 shows item 9, and
		// buttons 1 to 8 are hidden.
		int index = (page - 1) * CountItemsInPage;
		int endIndex = index + CountItemsInPage - 1;
		// 存在しないページなら何もしない
		if (index < 0 || index >= lineupItemEx.Count)
		{
			return false;
		}
		// それではラフに整列を
		int num = 0;
		for (int i = index; i <= endIndex; i++)
		{
			if (i >= lineupItemEx.Count)
			{
				btnItems[num++].IsVisible = false;
				continue;
			}
			// 画像をくっつけて
			PVPExchangeItem item = lineupItemEx[i];
			// The icon lookup relies on WaitForLoadItemIcons having cached every lineup key.
			btnItems[num].SetExchangeItem(item, dictItemIcons[item.GetKey()].sprite);
			// An item that costs more than the current coins is shown but disabled, e.g. a cost of
			// 50 with 40 coins.
			btnItems[num].IsEnable = item.coin <= myCoin;
			btnItems[num++].IsVisible = true;
		}
		// The label is built from the pager's CurrentPage, not from the page argument.
		lblPage.text = string.Format("{0}/{1}", pagerItems.CurrentPage, pagerItems.MaxPage);
		return true;
	}

	/// <summary>
	/// 戻るボタンを押した際の処理内容
	/// </summary>
	private void OnClickBack(ClickableObj sender)
	{
		LockClick();
		// 自身のポップアップを閉じる
		ClosePopup();
	}

	/// <summary>
	/// ページャーで対象のページを変えた時に呼び出される
	/// </summary>
	/// <param name="sender">ページャー</param>
	/// <param name="pageNew">新しいページ数</param>
	/// <param name="pageOld">古い（現在の）ページ数</param>
	private void OnChangePage(UGUIPager sender, int pageNew, int pageOld)
	{
		// The return value, which is false for a page with no items, is ignored.
		SetItemInPage(pageNew);
	}


	/// <summary>
	/// コインの３Ｄ表示を行うかどうか
	/// </summary>
	/// <param name="isShow3D">３Ｄ表示時=true、画像表示時=false</param>
	private void ShowCoin3D(bool isShow3D = true)
	{
		// Only one of the 3D coin and the flat coin image is shown at a time.
		coin3D.gameObject.SetActive(isShow3D);
		coinImage.gameObject.SetActive(!isShow3D);
	}

	/// <summary>
	/// アイテムをタッチした際の処理
	/// </summary>
	private void OnClickItem(ClickableObj sender)
	{
		// クリックしたアイテムを確認する
		// アイテム交換確認ポップアップに渡すパラメータを作成する
		// 確認ポップアップを生成する
		// 自身を非表示にするコールバックを設定する
		PVPItemExButton btn = sender as PVPItemExButton;
		if (btn != null)
		{
			btn.Prepare();
			// The 3D coin is swapped for the image while the confirm popup is open, and
			// OnCloseExchangePopup swaps it back.
			ShowCoin3D(false);
			// Input stays locked until the confirm popup reports back through
			// OnCloseExchangePopup.
			LockClick();
			PVPItemExConfirmPopup.ParamItemExchange param = new PVPItemExConfirmPopup.ParamItemExchange();
			param.item = btn.exchangeItem;
			param.mycoin = myCoin;
			param.sprite = btn.itemThumbnail;
			// The popup is parented to this modal's parent rather than to the modal, and it
			// reports its Action as an int.
			PVPItemExConfirmPopup.ShowPopup(transform.parent, param, OnCloseExchangePopup);
		}
	}

	/// <summary>
	/// アイテム交換確認で自身が持つアイテムを交換した際の処理内容
	/// </summary>
	private void OnCloseExchangePopup(int action)
	{
		ShowCoin3D(true);
		UnlockClick();
		// Only a completed exchange refetches the list; a cancel leaves it as it is.
		if (action == (int)PVPItemExConfirmPopup.Action.ExchangeDone)
		{
			// 交換したコインを減らすために、再度取得を行わせる
			StartCoroutine(WaitForRequestItemExList());
		}
	}
}
