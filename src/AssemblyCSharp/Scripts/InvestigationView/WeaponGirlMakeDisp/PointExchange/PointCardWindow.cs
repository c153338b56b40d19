/*
 * Paged modal that lists exchangeable items, six per page, along with the player's point total.
 * Start clones six buttons from a hidden template. A coroutine then posts the exchange-list
 * request, reads the lineup and points (also writing the points to the WGmakePanel), loads missing
 * item icons into a cache keyed by type and id, and fills the current page. Clicking an item opens
 * IVExchangeConfPopup, and a close with ExchangeDone requests the list again. OnDestroy unloads
 * the cached icon textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;

public class PointCardWindow : PVPSlideInModalBase {
	// コレクションのアイテムを並べるやつ

	[SerializeField]
	[Header("Buttons")]
	private UGUIMenuButton		btnBack;

	[SerializeField]
	private	IVItemExButton	btnItemBase;

	[SerializeField]
	private	Text	lblPage;

	[SerializeField]
	private	UGUIPager	pagerItems;

	private	const	int		RowsItemList = 2;
	private	const	int		ColsItemList = 3;
	/// <summary>
	/// Must equal RowsItemList times ColsItemList, because SetItemInPage indexes listItemBtn up to
	/// CountItemsInPage - 1.
	/// </summary>
	private	const	int		CountItemsInPage = 6;

	[SerializeField]
	[Header("Point")]
	private	Text	lblMyPoint;

	[SerializeField]
	private	Text	lblPointName;

	private	int		myPointNum = 0;
	public	int		MyPointNum {
		get { return (myPointNum); }
	}

	/// <summary>
	/// Has to be assigned through wgMakePanel before a response arrives, since ReadResponse writes
	/// the point total into it.
	/// </summary>
	WGmakePanel refWGMakePanel;
	public	WGmakePanel		wgMakePanel {
		set { refWGMakePanel = value; }
	}

	List<IVExchangeItem>	lineupItemEx;
	List<IVItemExButton>	listItemBtn;

	[SerializeField]
	[Header("Items")]
	private	Vector2 vecButtonGaps = Vector2.zero;

	private class IVItemIconBundle {
		public	string key;
		public	string assetPath;
		public	Sprite sprite = null;
	}
	/// <summary>
	/// Entries persist across refetches, so only keys not yet in the cache cause a bundle load.
	/// </summary>
	Dictionary<string, IVItemIconBundle> dictItemIcons = new Dictionary<string, IVItemIconBundle>();

	protected override	void	Start() {
		InitComponents();
		base.Start();

		StartCoroutine(WaitForRequestItemExList());
	}

	void OnDestroy() {
		if (dictItemIcons.Count > 0) {
			foreach (var bundle in dictItemIcons.Values) {
				if (bundle.sprite != null) {
					Resources.UnloadAsset(bundle.sprite.texture);
					bundle.sprite = null;
				}
			}
			dictItemIcons.Clear();
		}
	}

	private	void	InitComponents() {
		if (btnBack != null) {
			btnBack.onClick = OnClickBack;
		}

		if (pagerItems != null) {
			pagerItems.MaxPage = 0;
			pagerItems.onChangePage = OnChangePage;
		}

		if (btnItemBase != null) {
			listItemBtn = new List<IVItemExButton>();

			btnItemBase.IsVisible = false;

			Vector3 vecPosGap = Vector3.zero;
			// Buttons are built column by column, so page slots fill down a column before moving
			// right. For example, slot 3 lands at row 1, col 1.
			for (int col = 0; col < ColsItemList; col++) {
				for (int row = 0; row < RowsItemList; row++) {
					vecPosGap.x = vecButtonGaps.x * col;
					// Negated so that later rows sit lower on screen.
					vecPosGap.y = -vecButtonGaps.y * row;
					
					var btnNew = Instantiate(btnItemBase);
					btnNew.name = string.Format("btnItem{0}_{1}", row, col);
					btnNew.transform.SetParent(btnItemBase.transform.parent);
					btnNew.transform.localScale = Vector3.one;
					btnNew.transform.localPosition = btnItemBase.transform.localPosition + vecPosGap;

					btnNew.onClick = OnClickItem;
					btnNew.IsVisible = false;
					listItemBtn.Add(btnNew);
					}
				}
			FindLockClick();
		}

		pagerItems.CurrentPage = 1;
		lblPage.text = string.Empty;

		if (lblPointName != null) {
			lblPointName.text = "限定製造Pt";
		}
		lblMyPoint.text = string.Empty;
	}

	private	bool	SetItemInPage(int page) {
		var start = (page - 1) * CountItemsInPage;// リストのどこからはじめる？
		// Example: page 2 gives start 6 and end 11.
		var end = start + CountItemsInPage - 1;

		// Returns false without touching any button when the page is out of range, for example
		// page 0 or an empty lineup.
		if (start < 0 || start >= lineupItemEx.Count) {
			return (false);
		}

		// page: having 0~5 items, 6~11 items....


		var idxBtn = 0;
		for (var idx = start; idx <= end; idx++) {
			// Slots past the end of the lineup are hidden. A page 2 with 8 items in total shows 2
			// buttons and hides 4.
			if (idx >=  lineupItemEx.Count) {
				listItemBtn[idxBtn++].IsVisible = false;
				continue;
			}

			var item = lineupItemEx[idx];
			// The key is always present here, because WaitForLoadItemIcons adds every lineup key
			// before a page is filled.
			listItemBtn[idxBtn].SetExchangeItem(item, dictItemIcons[item.GetKey()].sprite);
			listItemBtn[idxBtn++].IsVisible = true;
		}

		lblPage.text = string.Format("{0}/{1}", pagerItems.CurrentPage, pagerItems.MaxPage);

		return (true);
	}

	private	void	OnClickBack(ClickableObj sender) {
		LockClick();

		ClosePopup();
	}

	private	void	OnChangePage(UGUIPager sender, int pageNew, int pageOld) {
		SetItemInPage(pageNew);
	}

	private	void	OnClickItem(ClickableObj sender) {
		var btn = sender as IVItemExButton;
		if (btn != null) {

			btn.Prepare();

			// ポップアップで交換ボタンを押す
			LockClick();

			// The window stays locked until OnCloseExchangePopup runs, so no other item can be
			// opened while the popup is up.
			var param = new IVExchangeConfPopup.ParamItemExchange();
			param.item = btn.exchangeItem;
			param.mypt = myPointNum;
			param.sprite = btn.itemThumbnail;
			IVExchangeConfPopup.ShowPopup(
				transform.parent,
				param,
				OnCloseExchangePopup
				);
		}
	}

	/// <summary>
	/// Any close unlocks the window; only ExchangeDone fetches the lineup and points again.
	/// </summary>
	private	void	OnCloseExchangePopup(int action) {
		UnlockClick();

		if (action == (int)IVExchangeConfPopup.Action.ExchangeDone) {
			StartCoroutine(WaitForRequestItemExList());
		}
	}

	// アイテム交換画面の表示
	private	IEnumerator	WaitForRequestItemExList() {
		// When PostRequest returns false, the coroutine ends without locking or showing the
		// loading panel. OnCloseErrorPopup, given as the callback, hides the panel and closes this
		// window.
		var isSuccess = netManager.PostRequest(WWWDef.APIType.InvExchangeItem, OnCloseErrorPopup);
		if (isSuccess) {
			LockClick();
			loadPanel.ShowUp(0.0f);
			// Polls once per frame until the network manager reports Finish.
			while (netManager.WWWState != WWWDef.WWWState.Finish) {
				yield return null;
			}

			switch(netManager.Result) {
			case WWWDef.Result.Success:
				ReadResponse(netManager.GetReponsJSON());

				var isLoadSuccess = false;
				yield return WaitForLoadItemIcons((bool action) => {
					isLoadSuccess = action;
				});

				// A failed icon load, or a null or empty lineup, closes the window instead of
				// showing a page.
				if (isLoadSuccess == false) {
					loadPanel.Hide(0.0f);
					ClosePopup();
					yield break;
				}

				// 取ってきたデータ指定
				SetExchangeInfo();

				break;
			case WWWDef.Result.TimeOut:
			case WWWDef.Result.SurverError:
			// Timeouts and server errors only fall through to hiding the panel and unlocking, and
			// the earlier page contents stay as they were.
			default:
				break;
			}
			loadPanel.Hide(0.0f);
			UnlockClick();
		}
	}
	
	private	void	OnCloseErrorPopup() {
		loadPanel.Hide(0.0f);
		ClosePopup();
	}

	private	void	ReadResponse(string jsonStr) {
		var jsResInvEx  = JsonUtil.Deserialize<ResIVExchange>(jsonStr);

		lineupItemEx = jsResInvEx.lineup;
		myPointNum = jsResInvEx.pt;

		refWGMakePanel.PointNum = jsResInvEx.pt; 
	}

	//アイコン用の画像を一括ロード
	private	IEnumerator	WaitForLoadItemIcons(System.Action<bool> Result) {
		// Reports false first, so every early exit leaves the caller's flag false.
		Result(false);
		if (lineupItemEx == null || lineupItemEx.Count <= 0) {
			yield break;
		}

		var bundles = new List<string>();
		foreach (var item in lineupItemEx) {
			var key = item.GetKey();
			if (dictItemIcons.ContainsKey(key) == false) {
				var bundle = new IVItemIconBundle();
				bundle.key = key;
				bundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.id);
				dictItemIcons[key] = bundle;
				bundles.Add(bundle.assetPath);
			}
		}

		var state = ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		do {
			yield return null;
			state = bundleManager.UpdateLoadState();
		} while (state == ABDef.LoadState.Connecting);

		// Fills only sprites that are still null, keeping icons cached by earlier loads, and takes
		// the first Sprite in each bundle.
		if (state == ABDef.LoadState.Success) {
			foreach (var bundle in dictItemIcons.Values) {
				if (bundle.sprite == null) {
					bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
				}
			}
			Result(true);
		}

		// Runs whether or not the load succeeded.
		bundleManager.ReleaseLoaderList();
	}

	#region UGUI setting
	private	void	SetExchangeInfo() {
		lblMyPoint.text = string.Format("{0:#,0}Pt", myPointNum);

	  	if (lineupItemEx != null) {
			// Ceiling division: 7 items give (7 + 5) / 6 = 2 pages, and 0 items give 0 pages.
			pagerItems.MaxPage = (lineupItemEx.Count + CountItemsInPage - 1) / CountItemsInPage;
			// Clamps the current page when a refetch returns fewer pages. With 0 pages it becomes
			// 0, and SetItemInPage then returns false.
			if (pagerItems.CurrentPage > pagerItems.MaxPage) {
				pagerItems.CurrentPage = pagerItems.MaxPage;    
			}
			SetItemInPage(pagerItems.CurrentPage);

			FindLockClick();

		}
	}

	#endregion

	public class IVExchangeItem {
		public int		idx { get; set; }
		public int		exid { get; set; }
		public string	name { get; set; }
		public string	info { get; set; }
		public int		pt { get; set; }
		public int		max { get; set; }
		public int		now { get; set; }
		public int		flg { get; set; }
		public int		id { get; set; }
		public int		num { get; set; }
		public int		type { get; set; }
		public string	end { get; set; }
		public string	img_cid { get; set; }
		public string	voice_cid { get; set; }
		public string	name_cid { get; set; }

		public string GetKey() {
			// Items sharing both type and id share one cached icon.
			return (string.Format("{0}_{1}", type, id));
		}
	}

	private class ResIVExchange {
		public List<IVExchangeItem>		lineup { get; set; }
		public int						pt { get; set; }
	}
}
