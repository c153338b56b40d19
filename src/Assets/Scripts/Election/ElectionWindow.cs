/*
 * Shows election candidate units in a paged grid of ten buttons, filtered by All, weapon and
 * normal-kind tabs, and lets the player open a vote popup for one of them. Start builds the
 * buttons from a hidden template and requests the candidate list. The response is split into
 * per-tab lists, and listElectUnit points at the tab named by dispNow. A page redraw loads the
 * banner sprites for that slice into a cache keyed by image name, then fills the buttons. Network
 * and redraw coroutines show the loading panel and lock input while they run. Closing the popup
 * after a vote requests the list again, and cached textures are unloaded when the object is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
	
namespace Quarotor.Election {
	public class ElectionWindow : BaseWindow {
		/// <summary>
		/// 一度に表示する列数
		/// </summary>
		private const int colNum = 5;
		/// <summary>
		///  一度に表示する行数
		/// </summary>
		private const int RowNum = 2;

		/// <summary>
		/// Equals colNum × RowNum (5 × 2), so one page fills exactly the buttons built by
		/// CreateElectBtns.
		/// </summary>
		public const int CountUnitsInPage = 10;	// 一度に表示するUnit数
		/// <summary>
		/// Holds a reference to one of listAll, listWapone or listGarrison, not a copy;
		/// UpdateElectBtns and the page count read from it.
		/// </summary>
		private List<ElectDef.ElectUnit> listElectUnit = new List<ElectDef.ElectUnit>();	// 表示するリスト
		private List<ElectDef.ElectUnit> listAll       = new List<ElectDef.ElectUnit>();
		private List<ElectDef.ElectUnit> listWapone    = new List<ElectDef.ElectUnit>();
		private List<ElectDef.ElectUnit> listGarrison  = new List<ElectDef.ElectUnit>();
		/// <summary>
		/// Lets ReadRespons re-point listElectUnit at the same tab after the list is fetched again.
		/// </summary>
		private DispList dispNow = DispList.All;	// 表示中のリスト

		//--- inspector設定
		[SerializeField]
		private UnityEngine.UI.Text	lblPollRightNum;	// 投票券枚数
		[SerializeField]
		private ElectButton btnBase;	// 選挙ボタンのベース
		[SerializeField]
		private RadioButtonObj btnAll;	// 全てタブ
		[SerializeField]
		private RadioButtonObj btnWeapon;	// 武器タブ
		[SerializeField]
		private RadioButtonObj btnGarrison;	// 歩兵タブ
		[SerializeField]
		private UGUIMenuButton	btnCancel;	// 閉じるボタン
		[SerializeField]
		private UGUIPager pagerElections;	// ページャー

		private List<ElectButton> listBtnElects = new List<ElectButton> ();		// 選挙ボタン

		private ElectDef.ElectionInfo electionInfo;	// 選挙の基本情報
		/// <summary>
		/// Replaced by the response's item on each successful request and handed to the popup
		/// together with the clicked unit.
		/// </summary>
		private ItemInfo electionTicketInfo = new ItemInfo();		// 選挙投票券の情報（所持枚数を入れる）
		private ElectionPopup	popup;				// 投票実行ポップアップ

		public ElectionView electionView {
			get {
				return refElectionView;
			}
			set {
				refElectionView = value;		// 親ビューの参照
			}
		}
		private ElectionView		refElectionView;	// 親ビューの参照

		//======
		// 内部キャッシュクラス
		private enum ReqCategory
		{
			None,
			List,	// リスト取得
			update,	// 動く子を送信して、リスト更新
		}

		private enum DispList
		{
			None,
			All,
			Weapone,	// 兵器
			Garrison,	// 待機
		}
		
		private class ElectUnitBundle
		{
			public string key;
			public string assetPath;
			public Sprite sprite;
		}
		
		/// <summary>
		/// Keyed by unit img; entries survive page and tab changes so each image is queued for
		/// loading once, and OnDestroy unloads their textures.
		/// </summary>
		private Dictionary<string, ElectUnitBundle> dictUnitCards = new Dictionary<string, ElectUnitBundle>();
		
		/// <summary>
		/// UnitIcon画像の為のリソース解放の為に、GameObject破壊時に呼ぶ。
		/// </summary>
		private void OnDestroy() {
			if( dictUnitCards.Count > 0) {
				foreach( var member in dictUnitCards.Values) {
					if( member.sprite != null) {
						// Unloads the texture behind each loaded sprite; entries whose load never
						// produced a sprite are skipped.
						Resources.UnloadAsset(member.sprite.texture);
						member.sprite = null;
					}
				}
				dictUnitCards.Clear();
			}
		}
		
		/// <summary>
		/// 初期化処理.
		/// </summary>
		protected override void Start () {
			base.Start ();
			if (pagerElections != null) {
				// No data has arrived yet, so there are no pages until SetDispList recalculates
				// MaxPage from the server list.
				pagerElections.MaxPage = 0;
				pagerElections.CurrentPage = 1;
				pagerElections.onChangePage = OnChangePage;
			}
			
			InitBtns ();

			// The buttons must exist before the request starts, because handling the response
			// fills them.
			CreateElectBtns ();
			// 通信開始
			StartCoroutine(WaitForInitConnect(ReqCategory.List));
		}
		/// <summary>
		/// 初回の選挙ボタンを生成
		/// </summary>
		private void CreateElectBtns() {
			if (btnBase != null) {
				listBtnElects = new List<ElectButton> ();
				// baseは非表示に
				btnBase.IsVisible = false;

				// 初回は１０個表示
				Vector3 vec = Vector3.zero;
				float FirstPosSpaceX = 210;
				float FirstPosSpaceY = 210;
				for (int ride = 0; ride < RowNum; ride++) {
					for (int col = 0; col < colNum; col++) {

						// 生成位置をずらしながら表示
						vec.x = FirstPosSpaceX * col;
						// Worked example: row 1, column 3 gives an offset of (630, -210) from the
						// base button, so the grid runs right and downward in 210-unit steps.
						vec.y = -FirstPosSpaceY * ride;
	
						// 生成
						ElectButton newbtn = GameObject.Instantiate(btnBase);
						// Shares the base button's parent so the offset is applied in the same
						// local space as the template.
						newbtn.transform.SetParent(btnBase.transform.parent);
						// scale値を1に戻す
						newbtn.transform.localScale = Vector3.one;
						newbtn.transform.localPosition = btnBase.transform.localPosition + vec;
						// ボタンのハンドラ設定
						newbtn.onClick = OnClickElect;
						newbtn.IsVisible = false;
						// Buttons are appended row by row, so indices 0–4 are the top row and 5–9
						// the bottom row, matching the order units are assigned in
						// UpdateElectBtns.
						listBtnElects.Add(newbtn);
					}
				}
				// ロック、解除の呼び出しにより、非表示の子を探し出し、インタラクティブを解除してくれている
				FindLockClick();
			}
		}

		/// <summary>
		/// 選挙で表示するユニットのリストから全員リストを作成
		/// </summary>
		/// <param name="electList">Elect list.</param>
		private void SetTabListUnit(List<ElectDef.ElectUnit> electList) {
			// 初期化
			listAll.Clear();
			listGarrison.Clear();
			listWapone.Clear();

			// listAll takes the response list by reference; units whose kind is neither normal nor
			// weapon appear only in this tab.
			listAll = electList;
			// 分類戦略
			for (int ii = 0; ii < electList.Count; ii++) {
				switch (electList[ii].kind) {
				case UnitDef.UnitKind.normal:	// 兵科
					listGarrison.Add(electList[ii]);
					break;
				case UnitDef.UnitKind.weapon:	// 武器
					listWapone.Add(electList[ii]);
					break;
				}
			}
		}

		/// <summary>
		/// 表示リストをセット
		/// </summary>
		/// <param name="electList">Elect list.</param>
		private void SetDispList(List<ElectDef.ElectUnit> electList) {
			// リストのセット
			listElectUnit = electList;

			// ページ数を再計算
			pagerElections.MaxPage = (listElectUnit.Count + CountUnitsInPage-1) / CountUnitsInPage;
			// Ceiling division: 23 units give (23 + 9) / 10 = 3 pages and 20 give 2. An empty list
			// gives 0, which also pulls CurrentPage down to 0, so UpdateElectBtns hides every
			// button.
			if (pagerElections.CurrentPage > pagerElections.MaxPage) {
				pagerElections.CurrentPage = pagerElections.MaxPage;
			}
		}
		/// <summary>
		/// 表示するユニットを指定して、表示を更新
		/// </summary>
		/// <returns>The elect btns.</returns>
		private IEnumerator UpdateElectBtns(int page) {
			// The loading panel and input lock cover the whole update, including the image load,
			// and both are released on each exit path.
			loadPanel.ShowUp ();
			LockClick ();

			// 表示するユニットを抜き出し
			int idxStart = (page-1) * CountUnitsInPage;
			// Worked example: page 2 gives indices 10 to 19; with 13 units idxEnd is past the end,
			// so only 3 units (10–12) are taken.
			int idxEnd = idxStart + CountUnitsInPage -1;
			// Page 0, or a page beyond the list such as one on an empty tab, ends here with all
			// ten buttons hidden.
			if( idxStart < 0 || idxStart >= listElectUnit.Count) {
				// 範囲外の表示
				foreach (var btn in listBtnElects) {
					btn.IsVisible = false;
				}
				loadPanel.Hide ();
				UnlockClick ();
				yield break;
			}
			// 表示できる数
			int getNumRange;
			if( idxEnd < listElectUnit.Count) {
				getNumRange = CountUnitsInPage;
			}
			else {
				getNumRange = listElectUnit.Count - idxStart;
			}
			// Only the visible slice is passed to WaitLoadUnit, so images are fetched page by page
			// rather than for the whole list.
			List<ElectDef.ElectUnit> selectList = listElectUnit.GetRange(idxStart , getNumRange);

			// 画像をロード
			yield return WaitLoadUnit( selectList);

			// ボタンにセット
			int idx = 0;
			// Walks all ten slots of the page so that buttons left over from a fuller previous
			// page are hidden; idx advances on both branches.
			for( int ii = idxStart; ii <= idxEnd; ii++) {
				if( ii >= listElectUnit.Count) {
					// 存在しない場合は非表示
					listBtnElects[idx++].IsVisible = false;
				}
				else {
					// セットする
					ElectDef.ElectUnit unit = listElectUnit[ii];
					// The lookup relies on WaitLoadUnit having added a cache entry for unit.img;
					// the sprite stays null if that load did not succeed.
					listBtnElects[idx].SetUnitData( unit, dictUnitCards[unit.img].sprite, electionInfo.is_latter); 
					// ボタン表示を有効にする
					listBtnElects[idx++].IsVisible = true;
				}
			}

			// ロード画面を隠す
			loadPanel.Hide ();
			UnlockClick ();
		}
		/// <summary>
		/// 投票ポップアップを閉じたハンドラ
		/// </summary>
		private void CallbackClosePopup(int actTag = 0) {
			// Only tag 1 starts a new list request to refresh the data after a vote; any other tag
			// just closes the popup.
			switch (actTag) {
			case 1:	// 投票しました
				// 通信開始
				StartCoroutine(WaitForConnect(ReqCategory.update));
				break;
			}
			// ロード画面を隠す
			loadPanel.Hide ();
			UnlockClick ();

			// OnClickElect creates a new popup on each click, so it is destroyed here each time it
			// closes.
			Destroy (popup.gameObject);
		}
		

		//======
		// ハンドラ
		private void InitBtns() {
			// 閉じるボタンに処理設定
			if (btnCancel != null) {
				btnCancel.onClick = OnClickClose;
			}
			// 全てセレクトボタンに処理設定 & 初期状態で選択にする
			if (btnAll != null) {
				btnAll.onClick = OnClickAll;
				// The All tab starts selected, matching the initial value of dispNow.
				btnAll.isSelect = true;
			}
			// 武器ボタンに処理設定
			if (btnWeapon != null) {
				btnWeapon.onClick = OnClickWeapon;
			}
			// 歩兵ボタンに処理設定
			if (btnGarrison != null) {
				btnGarrison.onClick = OnClickGarrison;
			}
		}
		/// <summary>
		/// 選挙ボタンを押下したときのハンドラ
		/// </summary>
		/// <param name="sender">Arg sender.</param>
		private void OnClickElect(ClickableObj sender) {
			// ボタンからユニット情報を取得
			ElectButton btn = sender as ElectButton;
			btn.Prepare ();

			LockClick ();

			// 投票ポップアップを開く
			var awakePopup = Resources.Load<ElectionPopup>("Prefabs/ElectionView/ElectionPopup");
			// The popup prefab is loaded from Resources on each click and placed under this
			// window's parent at its origin with unit scale.
			popup = Instantiate (awakePopup);
			popup.SetTransform(transform.parent);
			// viewに張り付ける
			popup.transform.localScale = Vector3.one;
			popup.transform.localPosition = Vector3.zero;
			// Show receives CallbackClosePopup, which unlocks input and destroys the popup when it
			// closes.
			popup.Show (CallbackClosePopup);
			// データをポップアップにセット
			popup.SetElectionData (electionTicketInfo, btn.ElectUnit , electionInfo);
		}
		/// <summary>
		/// 全てタブのボタンのハンドラ
		/// </summary>
		/// <param name="sender">Sender.</param>
		private void OnClickAll(ClickableObj sender) {
			dispNow = DispList.All;

			// Resetting to page 1 before SetDispList means the clamp there only takes effect when
			// the new tab is empty.
			pagerElections.CurrentPage = 1;
			SetDispList (listAll);

			// 非表示の子の再検索
			FindLockClick ();

			// ボタンの更新
			StartCoroutine(UpdateElectBtns(pagerElections.CurrentPage));
		}
		/// <summary>
		/// 武器タブのボタンのハンドラ
		/// </summary>
		/// <param name="sender">Sender.</param>
		private void OnClickWeapon(ClickableObj sender) {
			dispNow = DispList.Weapone;

			pagerElections.CurrentPage = 1;
			SetDispList (listWapone);

			// 非表示の子の再検索
			FindLockClick ();

			// ボタンの更新
			StartCoroutine(UpdateElectBtns(pagerElections.CurrentPage));
		}
		/// <summary>
		/// 歩兵タブのボタンのハンドラ
		/// </summary>
		/// <param name="sender">Sender.</param>
		private void OnClickGarrison(ClickableObj sender) {
			dispNow = DispList.Garrison;
			
			pagerElections.CurrentPage = 1;
			SetDispList (listGarrison);
			
			// 非表示の子の再検索
			FindLockClick ();
			
			// ボタンの更新
			StartCoroutine(UpdateElectBtns(pagerElections.CurrentPage));
		}
		/// <summary>
		/// ページを変更したときのハンドラ実態(ボタンページャ用)
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="pageNew">Page new.</param>
		/// <param name="pageOld">Page old.</param>
		void OnChangePage(UGUIPager sender, int pageNew, int pageOld)
		{
			// Only the new page number is used; it is drawn from the current tab's list.
			StartCoroutine(UpdateElectBtns(pageNew));
		}
		/// <summary>
		/// 閉じるボタンのハンドラ
		/// </summary>
		/// <param name="sender">Sender.</param>
		private void OnClickClose(ClickableObj sender) {
			UGUIMenuButton btn = sender as UGUIMenuButton;
			btn.Prepare ();
			
			LockClick ();
			// Input stays locked and the loading panel stays shown while the home scene loads.
			loadPanel.ShowUp ();
			
			// トップ画面へ
			sceneLoader.LoadNextScene ("HomeView");
		}

		//======
		// Coroutine
		/// <summary>
		/// 初回のサーバ接続
		/// </summary>
		/// <returns>The for connect.</returns>
		private IEnumerator WaitForInitConnect( ReqCategory category) {
			// サーバ接続
			yield return WaitForConnect( category);
			// electionInfo is only set by ReadRespons, so null here means no response was read and
			// nothing is drawn.
			if (electionInfo == null) {
				yield break;
			}

			electionView.SetTitle( electionInfo.name);

			// ボタンの種類を最初に反映
			yield return UpdateElectBtns( 1);	// 1ページ目を表示

			// 非表示の子の再検索
			FindLockClick ();
			loadPanel.Hide ();
			UnlockClick ();
		}

		/// <summary>
		/// サーバへアクセスするための一連の流れ
		/// </summary>
		/// <returns>The for valid player.</returns>
		private IEnumerator WaitForConnect(ReqCategory category) {
			loadPanel.ShowUp ();
			LockClick ();
			
			// If the post could not be started, the panel and lock are released and no response is
			// read.
			bool isSuccess = RequestConnect ();
			if (!isSuccess) {
				// 通信に失敗しました
				loadPanel.Hide ();
				UnlockClick ();
				yield break;
			}
			// 通信完了を待つ
			while (netManager.WWWState != WWWDef.WWWState.Finish) {
				// Polls once per frame until the network manager reports that it has finished.
				yield return null;
			}
			// 通信結果を取得する
			WWWDef.Result result = netManager.Result;
			// On success the response is parsed and handled per category; any other result sends
			// the player back to the home scene.
			if (result == WWWDef.Result.Success) {
				// 次の処理
				yield return SuccessProcess(category);
			} else {
				// 接続失敗時の処理
				ConectionErrorProcess();
			}
			yield break;
		}
		/// <summary>
		/// 選挙リストの画像を読込みし、格納する
		/// </summary>
		/// <param name="eleList">List popup unit.</param>
		private IEnumerator WaitLoadUnit(List<ElectDef.ElectUnit> eleList) {
			// 読込UnitBundleリストを作成
			List<string> bundles = new List<string>();
			// Only images not yet in dictUnitCards are queued. Each new entry is added at once, so
			// a duplicate img in the same list is queued only once.
			if (eleList.Count > 0) {
				foreach (var member in eleList) {
					if( ! dictUnitCards.ContainsKey( member.img)) {
						ElectUnitBundle newBundle = new ElectUnitBundle();
						newBundle.key = string.Copy( member.img);
						newBundle.assetPath = UnitDef.Get188BannerIconPath( UnitDef.UnitState.None, member.img);
						dictUnitCards[ newBundle.key] = newBundle;
						bundles.Add( newBundle.assetPath);
					}
				}
				
				// ロード処理
				var state = ABDef.LoadState.Connecting;
				// After the request starts, UpdateLoadState is polled once per frame while the
				// bundle manager reports Connecting.
				bundleManager.LoadAssetBundles(bundles.ToArray(), true);
				do {
					yield return null;
					state = bundleManager.UpdateLoadState();
				} while (state == ABDef.LoadState.Connecting);
				
				if (state == ABDef.LoadState.Success) {
					// 成功したらロード結果を格納
					foreach (var member in dictUnitCards.Values) {
						// Only entries queued in this call receive a sprite, taken as the first
						// Sprite in their bundle; earlier entries keep the sprite they already
						// have.
						if( member.sprite == null && bundles.Contains( member.assetPath)) {
							member.sprite = bundleManager.LoaderList[member.assetPath].GetBundleAssets<Sprite>()[0];
						}
					}
				}
				
			}
			// ロード領域を解放
			bundleManager.ReleaseLoaderList();
			yield break;
		}
		/// <summary>
		/// 通信成功時の処理
		/// </summary>
		/// <returns>The process.</returns>
		private IEnumerator SuccessProcess( ReqCategory category) {
			// The response is parsed first so that the tab lists, page count and election info are
			// current before the buttons are redrawn.
			ReadRespons (netManager.GetReponsJSON ());

			switch (category) {
			// None only loads images for the current list without redrawing buttons; List and
			// update redraw the current page.
			case ReqCategory.None:	// 初期表示と同じ
				// 現在表示されている選挙リストの画像をロード
				yield return WaitLoadUnit( listElectUnit);

				break;
			case ReqCategory.List:	// 初期表示
			case ReqCategory.update:	// 再表示
				// ボタンの更新（非表示の絞込みしている）
				yield return UpdateElectBtns( pagerElections.CurrentPage);

				break;
			}

		}
		/// <summary>
		/// 接続失敗時の処理
		/// </summary>
		private void ConectionErrorProcess() {
			// トップ画面へ
			sceneLoader.LoadNextScene ("HomeView");
		}
		/// <summary>
		/// Rebuilds the tab lists from res.candidate and re-points the display list at the tab in
		/// dispNow, so MaxPage is recalculated. Then it stores the ticket and election info and
		/// shows the ticket count with the N0 format, e.g. 1234 as "1,234枚".
		/// </summary>
		private void ReadRespons(string jsonStr) {
			ElectDef.ResElectList res = JsonUtil.Deserialize <ElectDef.ResElectList>(jsonStr);

			SetTabListUnit (res.candidate);
			
			// 状態に応じて必要なリストをセットしなおさなければならない
			switch (dispNow) {
			case DispList.All:			// 全て
				SetDispList(listAll);
				break;
			case DispList.Garrison:	// 歩兵
				SetDispList(listGarrison);
				break;
			case DispList.Weapone:	// 武器
				SetDispList(listWapone);
				break;
			}
			
			electionTicketInfo = res.item;	// 投票チケット情報
			electionInfo = res.info;

			// 枚数表示
			lblPollRightNum.text = string.Format ("{0:N0}枚", res.item.num);
		}
		
		private bool RequestConnect() {
			// The bool only reports whether the request was started; the response is read later
			// from netManager once its state is Finish.
			return netManager.PostRequest (WWWDef.APIType.ElectionList);
		}
	}
}
