/*
 * Shows a slide-in PVP panel with three views: the current ranking, the previous period's ranking
 * and the player's class info. Start resets the UI and requests the current ranking. Each ranking
 * list is fetched from the server the first time its tab is opened and is kept afterwards, while
 * the class info view reuses whatever the last response held. After a successful response, the
 * banner sprites for the listed characters are loaded into dictBundles, which both lists share and
 * OnDestroy releases, and rows are then cloned from a hidden template into the scroll view. Clicks
 * stay locked during each request and each view change, and a failed banner load closes the panel.
 */
using System;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// PVPランキングパネル
/// </summary>
public class PVPRankingModal : PVPSlideInModalBase
{
    #region inner class definition

    /// <summary>
    /// PVP画面リクエストパラメータ
    /// </summary>
    private class RequestParamPVPRanking
    {
        /// <summary>
        /// 前期
        /// </summary>
        public const int TypePrevRanking = 1;

        #region プロパティ
        /// <summary>期種別</summary>
        public int prev { get; set; }
        #endregion プロパティ

        #region static method
        /// <summary>
        /// 今期情報取得
        /// </summary>
        /// <returns>取得方法</returns>
        public static PVPRankingModal.RequestParamPVPRanking NewRanking()
        {
            // prev keeps its default of 0, and ReadResponse treats 0 as the current period.
            return new PVPRankingModal.RequestParamPVPRanking();
        }

        /// <summary>
        /// 前期情報取得
        /// </summary>
        /// <returns>取得条件</returns>
        public static PVPRankingModal.RequestParamPVPRanking PrevRanking()
        {

            // Setting prev to 1 both asks the server for the previous period and makes
            // ReadResponse store the result in listPvpRankingPrev.
            return new PVPRankingModal.RequestParamPVPRanking()
            {
                prev = PVPRankingModal.RequestParamPVPRanking.TypePrevRanking
            };
        }
        #endregion static method
    }

    /// <summary>
    /// PVPランキング情報レスポンス
    /// </summary>
    private class ResPVPRanking
    {
        #region プロパティ
        /// <summary>共通レスポンス</summary>
        public Api_Res api_res { get; set; }
        /// <summary>クラス情報</summary>
        public PVPClassInfo info { get; set; }
        /// <summary>ランキングリスト</summary>
        public List<PVPRanking> ranking { get; set; }
        #endregion プロパティ
    }

    /// <summary>
    /// クラス情報
    /// </summary>
    public class PVPClassInfo
    {
        #region プロパティ
        /// <summary>現在のPVPクラス</summary>
        public PVPDef.PVPClass cls { get; set; }
        /// <summary>前回のPVPクラス</summary>
        public PVPDef.PVPClass cls_prev { get; set; }
        /// <summary>ポイント</summary>
        public int point { get; set; }
        /// <summary>クラス内ランク</summary>
        public int rank { get; set; }
        /// <summary>対戦総数</summary>
        public int total { get; set; }
        /// <summary>勝利数</summary>
        public int win { get; set; }
        #endregion プロパティ

        /// <summary>
        /// 敗北数取得処理
        /// </summary>
        /// <returns>敗北数</returns>
        public int Lose()
        {
            // Losses are whatever part of total is not a win, so draws or other outcomes would
            // count here too; for example, total 10 and win 6 give 4.
            return this.total - this.win;
        }

        /// <summary>
        /// 勝率取得処理
        /// </summary>
        /// <returns>勝率0-100</returns>
        public int WinRate()
        {
            // This is an integer percentage truncated toward zero, so win 7 and total 9 give 700 /
            // 9 = 77. When win is 0 it returns 0 without dividing.
            return ((this.win > 0) ? (this.win * 100 / this.total) : 0);
        }
    }

    /// <summary>
    /// ランキング情報
    /// </summary>
    public class PVPRanking
    {
        #region プロパティ
        /// <summary>キャラ画像アセット名</summary>
        public string img { get; set; }
        /// <summary>自分のデータか</summary>
        public int is_self { get; set; }
        /// <summary>キャラクターレベル</summary>
        public int lv { get; set; }
        /// <summary>名前</summary>
        public string name { get; set; }
        /// <summary>ポイント</summary>
        public int point { get; set; }
        /// <summary>順位</summary>
        public int rank { get; set; }
        /// <summary>称号</summary>
        public string title { get; set; }
        /// <summary>ユニット名</summary>
        public string unit_name { get; set; }
        #endregion プロパティ
    }

    /// <summary>
    /// バナーバンドル
    /// </summary>
    private class PVPCharaTumbnail
    {
        /// <summary>Dictionaryのkey</summary>
        public string key;
        /// <summary>assetPath</summary>
        public string assetPath;
        /// <summary>スプライト</summary>
        public Sprite sprite;
    }

    /// <summary>
    /// 表示カテゴリ
    /// </summary>
    private enum ViewCategory
    {
        Ranking,
        PrevRanking,
        PrevClassInfo
    }
    #endregion inner class definition

    #region インスペクタ
    [SerializeField, Header("Buttons")] 
    private UGUIMenuButton btnBack;
    [SerializeField]
    private RadioButtonObj btnRankingNow;
    [SerializeField]
    private RadioButtonObj btnRankingPrev;
    [SerializeField]
    private RadioButtonObj btnClassInfo;
    [SerializeField, Header("Hierarchy Images")] 
    private Image imgPointingLine;
    [SerializeField]
    private Image imgClassArrow;
    /// <summary>
    /// This is indexed by class through the mapping in WaitForShowCategory: class value n uses
    /// entry n - 1, and class 0 uses entry 6. That means entry 6 must exist.
    /// </summary>
    [SerializeField]
    private Vector3[] posClassArrow;
    [SerializeField, Header("User Class Info")]
    private PVPClassInfoPanel pnlClassInfo;
    [SerializeField, Header("Ranking")]
    private UGUIPanel pnlRanking;
    [SerializeField]
    private ScrollRect scrRanking;
    [SerializeField]
    private PVPRankingRow pnlRankingRowBase;
    [SerializeField]
    private Image imgArrowUp;
    [SerializeField]
    private Image imgArrowDown;
    /// <summary>
    /// This hint is shown only for the current-period ranking and is hidden for the previous one.
    /// </summary>
    [SerializeField]
    private Text lblRankingHint;
    #endregion インスペクタ

    #region プロパティ
    /// <summary>PVPクラス情報</summary>
    private PVPClassInfo pvpClassInfo;

    /// <summary>PVPランキングリスト</summary>
    private List<PVPRanking> listPvpRanking;

    /// <summary>PVPランキングリスト</summary>
    private List<PVPRanking> listPvpRankingPrev;

    /// <summary>バナーバンドルリスト</summary>
    private Dictionary<string, PVPCharaTumbnail> dictBundles = new Dictionary<string, PVPCharaTumbnail>();
    #endregion プロパティ

    /// <summary>
    /// ランキング項目List
    /// </summary>
    private List<PVPRankingRow> listRankingRows;

    /// <summary>
    /// スクロールするか
    /// </summary>
    private bool isNeedScroll = true; 

    #region MonoBehaviour
    protected override void Start()
    {
        // The base setup runs first because netManager, loadPanel and the click lock used below
        // come from the base classes.
        base.Start();
        this.InitComponents();
        // The panel always opens on the current ranking, which matches btnRankingNow being
        // preselected in InitComponents.
        this.StartCoroutine(WaitForRequestRanking(ViewCategory.Ranking));
    }

    /// <summary>解放処理</summary>
    private void OnDestroy()
    {
        // The sprite textures were loaded by WaitForLoadCharaThumbnail, so they are unloaded here
        // when the panel goes away.
        if (this.dictBundles.Count > 0)
        {
            foreach (var bundle in this.dictBundles.Values)
            {
                if (bundle.sprite != null)
                {
                    // Only entries whose load succeeded have a sprite, and the null check skips
                    // those that were requested but never filled.
                    Resources.UnloadAsset(bundle.sprite.texture);
                    bundle.sprite = null;
                }
            }

            this.dictBundles.Clear();
        }
    }
    #endregion 

    #region Init
    /// <summary>コンポーネント初期化</summary>
    private void InitComponents()
    {
        //==============================
        // ボタンの初期化
        //==============================
        if (this.btnBack != null)
        {
            this.btnBack.onClick = OnClickBack;
        }

        if (this.btnRankingNow != null)
        {
            this.btnRankingNow.onClick = OnClickRankingNow;
            // This marks the current-ranking tab as active to match the view Start requests first.
            this.btnRankingNow.isSelect = true;
        }

        if (this.btnRankingPrev != null)
        {
            this.btnRankingPrev.onClick = OnClickRankingPrev;
        }

        if (this.btnClassInfo != null)
        {
            this.btnClassInfo.onClick = OnClickClassInfo;
        }

        if (this.pnlRankingRowBase != null)
        {
            // The template row stays hidden; SetRankingRecord only clones it.
            this.pnlRankingRowBase.IsVisible = false;
        }

        // Clearing the cached data makes ShowCategory fetch each ranking on its first view.
        this.pvpClassInfo = null;
        this.listPvpRanking = null;
        this.listPvpRankingPrev = null;

        //==============================
        // 階層の初期化
        //==============================
        this.imgClassArrow.gameObject.SetActive(false);
        this.imgPointingLine.gameObject.SetActive(false);
        this.pnlRanking.IsVisible = false;
        this.pnlClassInfo.IsVisible = false;
    }
    #endregion

    #region 画面表示
    private System.Collections.IEnumerator WaitForRequestRanking(ViewCategory category)
    {
        PVPRankingModal.RequestParamPVPRanking param = RequestParamPVPRanking.NewRanking();

        if (category == ViewCategory.PrevRanking)
        {
            param = RequestParamPVPRanking.PrevRanking();
        }

        // OnCloseErrorPopup is handed in as the callback for the network error popup, so
        // dismissing that popup closes this panel. If the post itself is refused, the coroutine
        // returns before any click lock is taken.
        var isSuccess = this.netManager.PostRequest(WWWDef.APIType.PVPRanking, param, OnCloseErrorPopup);

        if (!isSuccess)
        {
            yield break;
        }

        // Clicks are locked only after the request is accepted, and the lines at the end of this
        // method always release them on the paths that do not close the panel.
        this.LockClick();
        this.loadPanel.ShowUp(0f);
        // This polls once per frame until the request finishes, whatever the outcome.
        while (this.netManager.WWWState != WWWDef.WWWState.Finish)
        {
            yield return null;
        }

        switch (this.netManager.Result)
        {
            case WWWDef.Result.Success:
                // The response must be parsed before the view is shown, because
                // WaitForShowCategory reads the list that ReadResponse fills for this period.
                this.ReadResponse(this.netManager.GetReponsJSON(), param);
                bool isLoadSuccess = false;
                // The lambda carries the banner-load result out of the nested coroutine, since an
                // IEnumerator cannot return a value.
                yield return WaitForShowCategory(category, action => { isLoadSuccess = action; });
                if (!isLoadSuccess)
                {
                    // On a failed banner load the panel closes instead of being unlocked;
                    // ClosePopup keeps clicks locked through its fade-out.
                    this.loadPanel.Hide(0f);
                    this.ClosePopup();
                    yield break;
                }
                break;
            // Timeout, server error and any other result fall through to hiding the loading panel
            // and unlocking clicks, leaving the current view unchanged.
            case WWWDef.Result.TimeOut:
                break;
            case WWWDef.Result.SurverError:
                break;
            default:
                break;
        }

        this.loadPanel.Hide(0f);
        this.UnlockClick();
    }

    /// <summary>エラーポップを閉じた</summary>
    private void OnCloseErrorPopup()
    {
        this.loadPanel.Hide(0f);
        this.ClosePopup();
    }

    /// <summary>ランキング情報を読み取る</summary>
    private void ReadResponse(string jsonStr, PVPRankingModal.RequestParamPVPRanking param)
    {
        var info = JsonUtil.Deserialize<ResPVPRanking>(jsonStr);
        // The class info is overwritten by every response, current or previous, so the class info
        // view shows whatever the latest request returned.
        this.pvpClassInfo = info.info;

        // Any non-zero prev is treated as the previous period, and the cached list for that period
        // is replaced.
        if (param.prev != 0)
        {
            this.listPvpRankingPrev = info.ranking;
        }
        else
        {
            this.listPvpRanking = info.ranking;
        }
    }

    /// <summary>カテゴリーを表示する処理を待つ</summary>
    private System.Collections.IEnumerator WaitForShowCategory(ViewCategory category, Action<bool> Result)
    {
        var isSuccess = false;

        switch (category)
        {
            case ViewCategory.Ranking:
                // The banners are loaded before any row is built, because SetRankingRecord looks
                // up each row's sprite in dictBundles by its img key.
                yield return WaitForLoadCharaThumbnail(listPvpRanking, action => { isSuccess = action; });
                // The result is reported before the panels change, and on failure the method stops
                // here, so the class arrow animation is skipped as well.
                Result(isSuccess);

                if (!isSuccess)
                {
                    yield break;
                }

                this.SetRankingRecord(listPvpRanking);
                this.imgPointingLine.gameObject.SetActive(true);
                this.lblRankingHint.gameObject.SetActive(true);
                this.pnlRanking.IsVisible = true;
                this.pnlClassInfo.IsVisible = false;

                break;
            case ViewCategory.PrevRanking:
                yield return WaitForLoadCharaThumbnail(listPvpRankingPrev, action => { isSuccess = action; });
                Result(isSuccess);

                if (!isSuccess)
                {
                    yield break;
                }

                this.SetRankingRecord(listPvpRankingPrev);
                this.imgPointingLine.gameObject.SetActive(true);
                // This is the only difference from the current-ranking branch: the hint label is
                // hidden for the previous period.
                this.lblRankingHint.gameObject.SetActive(false);
                this.pnlRanking.IsVisible = true;
                this.pnlClassInfo.IsVisible = false;
                break;
            case ViewCategory.PrevClassInfo:
                // This view loads nothing, so it always reports success and relies on pvpClassInfo
                // already having been set by ReadResponse.
                Result(true);
                this.pnlClassInfo.SetClassInfo(this.pvpClassInfo);
                this.imgPointingLine.gameObject.SetActive(false);

                this.pnlClassInfo.IsVisible = true;
                this.pnlRanking.IsVisible = false;

                break;
            default:
                break;
        }

        // This maps the class value to a posClassArrow index: class 3 gives index 2, and class 0
        // wraps to index 6.
        var indexClass = ((int)this.pvpClassInfo.cls == 0) ? 6 : (int)this.pvpClassInfo.cls - 1;
        // The arrow animation runs on its own coroutine, so the caller resumes and unlocks clicks
        // without waiting the 1 second glide.
        this.StartCoroutine(WaitForClassArrow(posClassArrow[indexClass], 1f));
    }

    /// <summary>バナー画像読み込み処理を待つ</summary>
    private System.Collections.IEnumerator WaitForLoadCharaThumbnail(List<PVPRanking> ranking, Action<bool> Result)
    {
        // Reporting failure first means the caller sees false on every path that does not reach
        // the success branch below.
        Result(false);

        var bundles = new List<string>();

        foreach (var pvprank in ranking)
        {
            // Each distinct image is requested only once across both lists and later calls,
            // because keys already in dictBundles are skipped; for example, three rows sharing one
            // img add a single entry.
            if (!dictBundles.ContainsKey(pvprank.img))
            {
                var bundle = new PVPCharaTumbnail();
                bundle.key = string.Copy(pvprank.img);
                bundle.assetPath = "/Images/Character/Banner158x78/" + pvprank.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);

                // The entry is registered before loading, so the success branch can find every
                // entry that still lacks a sprite.
                dictBundles[bundle.key] = bundle;

                bundles.Add(bundle.assetPath);
            }
        }

        ABDef.LoadState state = ABDef.LoadState.Connecting;

        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // This waits at least one frame, then polls the bundle manager until it leaves the
        // Connecting state.
        do
        {
            yield return null;
            state = bundleManager.UpdateLoadState();
        }
        while (state == ABDef.LoadState.Connecting);

        if (state == ABDef.LoadState.Success)
        {
            foreach (var bundle in this.dictBundles.Values)
            {
                if (bundle.sprite == null)
                {
                    // Only the first sprite in each banner bundle is used. Entries filled by
                    // earlier calls are skipped because their sprite is already set.
                    bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                }
            }

            Result(true);
        }

        // The loader list is released on both success and failure, after the sprites have been
        // taken out of it.
        bundleManager.ReleaseLoaderList();
    }

    /// <summary>ランキングの項目を削除する</summary>
    private void ClearRanking()
    {
        if (this.listRankingRows != null)
        {
            foreach (var row in this.listRankingRows)
            {
                // A row destroyed elsewhere compares equal to null in Unity, so it is skipped
                // rather than destroyed twice.
                if (row != null)
                {
                    GameObject.Destroy(row.gameObject);
                }
            }
        }
        // A fresh list is created even when there were no rows before, because SetRankingRecord
        // adds to it right after.
        this.listRankingRows = new List<PVPRankingRow>();
    }

    /// <summary>ランキングを描画する</summary>
    private void SetRankingRecord(List<PVPRanking> ranking)
    {
        if (this.pnlRankingRowBase == null)
        {
            return;
        }

        this.ClearRanking();

        // Rows are stacked downward from the template's own position, and each new row sits one
        // row height below the previous one.
        var pos = this.pnlRankingRowBase.transform.localPosition;
        var Max_H = 0f;

        foreach (var rank in ranking)
        {
            var row = GameObject.Instantiate<PVPRankingRow>(this.pnlRankingRowBase);
            // SetParent keeps world transforms by default, so scale and position are reset in
            // local space on the next lines.
            row.transform.SetParent(this.pnlRankingRowBase.transform.parent);
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = pos;

            // For example, three rows 78 high are placed at template y, y - 78 and y - 156, and
            // the content height becomes 234.
            pos.y -= row.rectTransform.sizeDelta.y;
            Max_H += row.rectTransform.sizeDelta.y;
            // The sprite is null if that banner's entry exists but its load did not fill it.
            row.SetRankInfo(rank, dictBundles[rank.img].sprite);
            row.IsVisible = true;

            this.listRankingRows.Add(row);
        }

        var contentRect = this.scrRanking.content.sizeDelta;
        contentRect.y = Max_H;
        // Matching the content height to the summed row heights is what lets the ScrollRect scroll
        // exactly through every row.
        this.scrRanking.content.sizeDelta = contentRect;

	    // A normalized position of 1 is the top in ScrollRect, so each redraw starts at the first
	    // row.
	    this.scrRanking.verticalNormalizedPosition = 1f;
        // Scrolling counts as needed only for more than 5 rows, so 5 rows show no arrows and 6
        // rows do.
        this.isNeedScroll = listRankingRows.Count > 5 ? true : false;

        this.SetScrollUpArrow();
        this.SetScrollDownArrow();
    }

    /// <summary>指定のカテゴリーを表示する</summary>
    private void ShowCategory(ViewCategory category)
    {
        switch (category)
        {
            case ViewCategory.Ranking:
                // A null list means this period has never loaded successfully, so a request is
                // made; otherwise the cached list is shown without contacting the server.
                if (this.listPvpRanking == null)
                {
                    this.StartCoroutine(WaitForRequestRanking(ViewCategory.Ranking));
                    return;
                }
                break;
            case ViewCategory.PrevRanking:
                if (this.listPvpRankingPrev == null)
                {
                    this.StartCoroutine(WaitForRequestRanking(ViewCategory.PrevRanking));
                    return;
                }
                break;
            default:
                break;
        }

        // This is reached for cached rankings and always for class info, which never triggers a
        // request.
        this.StartCoroutine(WaitForCategoryChange(category));
    }

    /// <summary>カテゴリーの切り替えを待つ</summary>
    private System.Collections.IEnumerator WaitForCategoryChange(ViewCategory category)
    {
        this.LockClick();

        var isSuccess = false;
        yield return WaitForShowCategory(category, action => { isSuccess = action; });
        if (!isSuccess)
        {
            // A failed banner load closes the panel, and the clicks stay locked through
            // ClosePopup's fade-out.
            this.ClosePopup();
            yield break;
        }

        this.UnlockClick();
    }

    /// <summary>クラス矢印を指定座標に移動させる</summary>
    /// <param name="moveTo">目標位置</param>
    /// <param name="wait">ウェイト時間</param>
    private System.Collections.IEnumerator WaitForClassArrow(Vector3 moveTo, float wait)
    {
        this.imgClassArrow.gameObject.SetActive(true);
        var pos = this.imgClassArrow.transform.localPosition;
        var waitMax = wait;

        while (wait > 0f)
        {
            wait -= Time.deltaTime;

            // The lerp factor falls from 1 toward 0 over the wait, so the arrow moves linearly
            // from its start position to moveTo. With a 1 second wait, after 0.25 seconds the
            // factor is 0.75 and the arrow has covered a quarter of the distance.
            this.imgClassArrow.transform.localPosition = Vector3.Lerp(moveTo, pos, Mathf.Clamp(wait / waitMax, 0f, 1f));
            yield return null;
        }

        // This snaps to the exact target, since the last frame's factor is clamped at 0 but the
        // loop may end just short of it.
        this.imgClassArrow.transform.localPosition = moveTo;
    }

    #endregion 画面表示

    #region イベント
    /// <summary>戻るボタンを押下した</summary>
    /// <param name="sender">イベント呼出</param>
    private void OnClickBack(ClickableObj sender)
    {
        // Clicks stay locked from here on, because ClosePopup's fade-out unlocks them only just
        // before the panel hides.
        this.LockClick();
        this.ClosePopup();
    }

    /// <summary>上スクロール矢印表示更新</summary>
    private void SetScrollUpArrow()
    {
        // Position 0 is the bottom, so this shows imgArrowDown while rows remain below the visible
        // area.
        bool isNowVisible = isNeedScroll && this.scrRanking.verticalNormalizedPosition > 0;

        // SetActive is called only when the state actually changes, because this runs on every
        // scroll event.
        if(this.imgArrowDown.gameObject.activeSelf != isNowVisible)
        { 
            this.imgArrowDown.gameObject.SetActive(isNowVisible);
        }
    }

    /// <summary>下スクロール矢印表示更新</summary>
    private void SetScrollDownArrow()
    {
        // Position 1 is the top, so this shows imgArrowUp while rows remain above the visible
        // area.
        bool isNowVisible = isNeedScroll && this.scrRanking.verticalNormalizedPosition < 1;

        if(this.imgArrowUp.gameObject.activeSelf != isNowVisible)
        { 
            this.imgArrowUp.gameObject.SetActive(isNowVisible);
        }
    }

    /// <summary>Listスクロール時の矢印表示更新</summary>
    public void OnScrollList()
    { 
        // This is public so the scroll view's value-changed event can call it, keeping both arrows
        // in step with the position.
        this.SetScrollUpArrow();
        this.SetScrollDownArrow();
    }

	/// <summary>CLASS RANKINGボタンを押下した</summary>
    /// <param name="sender">イベント呼出</param>
	private void OnClickRankingNow(ClickableObj sender)
	{
        this.ShowCategory(ViewCategory.Ranking);
	}

    /// <summary>PREV RANKINGボタンを押下した</summary>
    /// <param name="sender">イベント呼出</param>
	private void OnClickRankingPrev(ClickableObj sender)
	{
        this.ShowCategory(ViewCategory.PrevRanking);
	}

    /// <summary>CLASS Infoボタンを押下した</summary>
    /// <param name="sender">イベント呼出</param>
	private void OnClickClassInfo(ClickableObj sender)
	{
        this.ShowCategory(ViewCategory.PrevClassInfo);
	}
    #endregion イベント
}
