/*
 * Scrolling news popup. Show builds one row per news record, then loads each row's banner from
 * asset bundles while a loading panel is up and closing is blocked. Clicking a row's detail button
 * maps that row's position back to its record and switches to the detail pane. It opens an
 * embedded web view for the item and posts a request carrying the record's nid when its nflg is
 * above zero. rowList, refNewsInfo and the bundle name list share one order, and that shared index
 * ties rows, records and loaded sprites together. Closing removes the web view and plays the exit
 * animation.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNews : BasePopup
{
	/// <summary>
	/// The market enum's numeric value is used directly as the index into the ten PFSuffix entries,
	/// so the enum order must line up with the table, and a value of 10 or more throws.
	/// </summary>
	private static string GetPFSuffix(WWWDef.MarketType type)
	{
		return HMPopupScrollNews.PFSuffix[(int)type];
	}

	public HomeView HomeView
	{
		get
		{
			// Found by GameObject name on first access and cached after that.
			return this.homeView ?? (this.homeView = GameObject.Find("HomeView").GetComponent<HomeView>());
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.anim = base.GetComponent<Animator>();
		// Both close buttons get their own handler, and each handler checks that the clicked
		// button is the one it expects.
		this.btnClose.onClick = new UGUIMenuButton.OnClickEvent(this.OnClose);
		this.btnCloseDetail.onClick = new UGUIMenuButton.OnClickEvent(this.OnCloseDetail);
	}

	public void Show(List<HMPopupScrollNews.NewsRowData> newsInfo, BasePopup.PopupActCallBack callback)
	{
		// The records must be stored and the rows created before the banner coroutine starts,
		// because the coroutine reads both by index.
		this.refNewsInfo = newsInfo;
		this.CreateRows(newsInfo);
		base.StartCoroutine(this.AsyncLoadNewsBanners());
		this.Show(callback);
	}

	private void SwitchListView()
	{
		this.WVHide();
		this.scrollDetail.SetActive(false);
		this.scrollList.SetActive(true);
	}

	private void SwitchDetailView(HMPopupScrollNews.NewsRowData data)
	{
		if (data == null)
		{
			return;
		}
		this.detailView.SetTitle(data.title);
		// The detail address always uses the QooApp suffix, with the record's wnid as the item id.
		string pfSuffix = HMPopupScrollNews.GetPFSuffix(WWWDef.MarketType.QooApp);
		string url = string.Concat(new object[]
		{
			"https://news.example/info/game/infodetail.php?pf=",
			pfSuffix,
			"&i=",
			data.wnid
		});
		this.WVShow(url);
		// Only records with nflg above zero post the request, and the row shows its new marker
		// under the same test.
		if (data.nflg > 0)
		{
			base.StartCoroutine(this.AsyncCheckNewsRequest(data.nid));
		}
		this.scrollDetail.SetActive(true);
		this.scrollList.SetActive(false);
	}

	public void CreateRows(List<HMPopupScrollNews.NewsRowData> info)
	{
		// The template row's size and position are read first; after that it is destroyed and
		// serves only as a layout measure.
		Vector2 sizeDelta = this.baseRow.GetComponent<RectTransform>().sizeDelta;
		Vector2 anchoredPosition = this.baseRow.GetComponent<RectTransform>().anchoredPosition;
		// The row stride is the row height plus a 5-unit gap. For example, a 100-high row gives
		// 105, so five records make the content 525 high.
		float num = this.baseRow.GetComponent<RectTransform>().sizeDelta.y + 5f;
		UnityEngine.Object.Destroy(this.baseRow.gameObject);
		Vector2 sizeDelta2 = this.scrollRect.content.sizeDelta;
		sizeDelta2.y = (float)info.Count * num;
		this.scrollRect.content.sizeDelta = sizeDelta2;
		this.rowList = new List<HMPopupScrollNewsRow>();
		int num2 = 0;
		foreach (HMPopupScrollNews.NewsRowData current in info)
		{
			DebugEx.Log(num2.ToString());
			HMPopupScrollNewsRow hmpopupScrollNewsRow = global::UnityEngine.Object.Instantiate<HMPopupScrollNewsRow>(Resources.Load<HMPopupScrollNewsRow>("Prefabs/HomeView/Popup/EventPopup/PopupScrollNewsRow"));
			hmpopupScrollNewsRow.transform.SetParent(this.scrollRect.content.transform);
			hmpopupScrollNewsRow.transform.localPosition = Vector3.zero;
			hmpopupScrollNewsRow.transform.localScale = Vector3.one;
			// Rows hang down from the top: row i's centre sits at minus half a row minus i
			// strides. A 100-high row gives -50, -155 and -260 for the first three rows.
			hmpopupScrollNewsRow.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredPosition.x, -(sizeDelta.y / 2f) - (float)num2 * num);
			hmpopupScrollNewsRow.Init(this, current);
			this.rowList.Add(hmpopupScrollNewsRow);
			num2++;
		}
		// Waits until the end of the frame so layout has settled before the list is scrolled back
		// to its top.
		base.StartCoroutine(this.AsyncElementsReflect());
	}

	private IEnumerator AsyncElementsReflect()
	{
		yield return new WaitForEndOfFrame();
		this.scrollRect.verticalNormalizedPosition = 1f;
		Vector2 contentTopPos = this.scrollRect.content.anchoredPosition;
		contentTopPos.y = 0f;
		this.scrollRect.content.anchoredPosition = contentTopPos;
		yield break;
	}

	private IEnumerator AsyncLoadNewsBanners()
	{
		DebugEx.Log("WaitForLoadNewsBanners() BEGIN");
		float timeoutCounter = 0f;
		List<string> bundles = new List<string>();
		// Bundle names are built in record order, so the i-th loaded sprite goes to the i-th row.
		foreach (HMPopupScrollNews.NewsRowData data in this.refNewsInfo)
		{
			string bundleName = "/Images/Event/" + data.img;
			bundles.Add(bundleName);
		}
		this.loadPanel.ShowUp(0f);
		this.btnClose.IsEnable = false;
		this.bundleManager.LoadAssetBundles(bundles.ToArray(), true);
		do
		{
			// The load state is polled once per frame. After 60 seconds of frame time the loaders
			// are released, closing is enabled again, and the rows keep no banner.
			timeoutCounter += Time.deltaTime;
			if (timeoutCounter >= 60f)
			{
				timeoutCounter = 0f;
				this.loadPanel.Hide(0f);
				this.btnClose.IsEnable = true;
				this.bundleManager.ReleaseLoaderList();
				yield break;
			}
			yield return null;
		}
		while (this.bundleManager.UpdateLoadState() != ABDef.LoadState.Success);
		int i = 0;
		foreach (string bundleName2 in bundles)
		{
			// Each banner is the first Sprite asset in its bundle.
			Sprite sprite = this.bundleManager.LoaderList[bundleName2].GetBundleAssets<Sprite>()[0];
			this.rowList[i].SetSprite(sprite);
			i++;
		}
		this.bundleManager.ReleaseLoaderList();
		this.btnClose.IsEnable = true;
		timeoutCounter = 0f;
		this.loadPanel.Hide(0f);
		DebugEx.Log("WaitForLoadNewsBanners() END");
		yield break;
	}

	public void OnClose(ClickableObj clickObj)
	{
		UGUIMenuButton x = clickObj as UGUIMenuButton;
		if (x == this.btnClose)
		{
			this.PlayCloseAnimation();
			this.WVHide();
		}
	}

	public void OnCloseDetail(ClickableObj clickObj)
	{
		UGUIMenuButton x = clickObj as UGUIMenuButton;
		if (x == this.btnCloseDetail)
		{
			this.SwitchListView();
			this.btnCloseDetail.IsUsed = false;
		}
	}

	public void OnClickDetail(ClickableObj clickable)
	{
		UGUIMenuButton x = clickable as UGUIMenuButton;
		int num = 0;
		// The matching row's position in rowList is used as the index into refNewsInfo. The loop
		// does not stop at the first match.
		foreach (HMPopupScrollNewsRow current in this.rowList)
		{
			if (x == current.ButtonDetail)
			{
				HMPopupScrollNews.NewsRowData data = this.refNewsInfo[num];
				this.SwitchDetailView(data);
			}
			num++;
		}
	}

	private void PlayCloseAnimation()
	{
		this.anim.Play("BattalionDissolvePopupOut");
	}

	/// <summary>
	/// Sends selectedAction, cast to int, to the stored popup callback when one is set. Nothing in
	/// this class calls this method.
	/// </summary>
	public void BattalionDissolveAnimationEnd()
	{
		if (this.PopUpActCallBack != null)
		{
			this.PopUpActCallBack((int)this.selectedAction);
		}
	}

	public void WVShow(string url)
	{
		// The child name matters: WVAdjustSize and WVHide find the web view by this name under the
		// popup, so the object must be parented before WVAdjustSize runs.
		GameObject gameObject = new GameObject("WebViewObject");
		gameObject.AddComponent<WebViewObject>();
		WebViewObject webViewObject = gameObject.GetComponent<WebViewObject>();
		webViewObject.transform.SetParent(base.transform);
		webViewObject.transform.localScale = Vector3.one;
		webViewObject.transform.localPosition = Vector3.zero;
		webViewObject.Init(null);
		this.WVAdjustSize();
		webViewObject.SetVisibility(true);
		webViewObject.LoadURL(url);
	}

	public void WVHide()
	{
		// Returns quietly when no web view is open, so OnClose and SwitchListView can call it
		// either way.
		Transform transform = base.transform.Find("WebViewObject");
		if (transform == null)
		{
			return;
		}
		WebViewObject component = transform.GetComponent<WebViewObject>();
		component.SetVisibility(false);
		GameObject gameObject = component.gameObject;
		UnityEngine.Object.Destroy(gameObject);
	}

	private void WVAdjustSize()
	{
		float num = 1f;
		// Half the gap between the screen edge and the main camera's pixel rect is added to the
		// margins, so they follow a camera that does not fill the screen.
		float num2 = ((float)Screen.width - Camera.main.pixelRect.xMax) / 2f;
		float num3 = ((float)Screen.height - Camera.main.pixelRect.yMax) / 2f;
		// num4 is the width that a 1280:720 area of this height would need. If the screen is
		// narrower, the width sets the scale; otherwise the height does. For example, 1920x1080
		// gives 1920, which is not wider than the screen, so the scale is 1080/720 = 1.5.
		float num4 = (float)Screen.height * 1280f / 720f;
		if (num4 > (float)Screen.width)
		{
			num = (float)Screen.width / 1280f;
		}
		else
		{
			num = (float)Screen.height / 720f;
		}
		Transform transform = base.transform.Find("WebViewObject");
		if (transform == null)
		{
			return;
		}
		WebViewObject component = transform.GetComponent<WebViewObject>();
		// Margins go in left, top, right, bottom order. With a full-screen camera at scale 1.5
		// they come to 307, 240, 307 and 45.
		component.SetMargins((int)(num * (205f + num2)), (int)(num * (160f + num3)), (int)(num * (205f + num2)), (int)(num * (30f + num3)));
	}

	private IEnumerator AsyncCheckNewsRequest(int nid)
	{
		this.loadPanel.ShowUp(0f);
		// Clicks stay locked and the loading panel stays shown while the request is connecting.
		// The response is not read here.
		this.LockClick();
		HMPopupScrollNews.JsonRequestNews param = new HMPopupScrollNews.JsonRequestNews
		{
			nid = nid
		};
		this.netManager.PostRequest<HMPopupScrollNews.JsonRequestNews>(WWWDef.APIType.HiddenNews, param);
		while (this.netManager.WWWState == WWWDef.WWWState.Connecting)
		{
			yield return null;
		}
		this.UnlockClick();
		this.loadPanel.Hide(0f);
		yield break;
	}

	private static readonly string[] PFSuffix = new string[]
	{
		"web",
		"rktn",
		"ym",
		"ios",
		"niji",
		"mixi",
		"gstn",
		"gcity",
		"hang",
		"qap"
	};

	private const string BaseEventDir = "/Images/Event/";

	private HomeView homeView;

	private List<HMPopupScrollNewsRow> rowList;

	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private HMPopupScrollNewsRow baseRow;

	[SerializeField]
	private UGUIMenuButton btnClose;

	[SerializeField]
	private UGUIMenuButton btnCloseDetail;

	[SerializeField]
	private GameObject scrollList;

	[SerializeField]
	private GameObject scrollDetail;

	[SerializeField]
	private HMPopupScrollNewsDetailView detailView;

	private Animator anim;

	/// <summary>
	/// This is the same list instance passed to Show, and its order matches rowList.
	/// </summary>
	private List<HMPopupScrollNews.NewsRowData> refNewsInfo;

	private HMPopupScrollNews.NewsLink selectedAction;

	public class JsonResponseData
	{
		/// <summary>
		/// With isDummy true, five sample records are filled in. nflg runs from 2 down to -2, so
		/// only the first two count as new, and img cycles through three names by index mod 3. With
		/// false, data stays null.
		/// </summary>
		public JsonResponseData(bool isDummy)
		{
			if (isDummy)
			{
				this.data = new HMPopupScrollNews.NewsRowData[5];
				for (int i = 0; i < 5; i++)
				{
					this.data[i] = new HMPopupScrollNews.NewsRowData();
					this.data[i].nid = i;
					this.data[i].wnid = 0;
					this.data[i].title = "○○のお知らせ";
					this.data[i].nflg = 2 - i;
					if (i % 3 == 0)
					{
						this.data[i].img = "ev_170201";
					}
					if (i % 3 == 1)
					{
						this.data[i].img = "gc_170208";
					}
					if (i % 3 == 2)
					{
						this.data[i].img = "sh_170201";
					}
					this.data[i].now = "2017-01-1" + (9 - i) + " 20:00:00";
					this.data[i].start = "2017-01-1" + (9 - i) + " 11:59:00";
					this.data[i].end = "2017-01-2" + (9 - i) + " 23:59:00";
				}
			}
		}

		public HMPopupScrollNews.NewsRowData[] data;
	}

	public class NewsRowData
	{
		public int nid;

		public string title;

		public int nflg;

		public string now;

		public string start;

		public string end;

		public int wnid;

		public string img;

		public int link;
	}

	public enum NewsLink
	{
		None,
		ToShop = 9
	}

	private class JsonRequestNews
	{
		public int nid;
	}
}
