/*
 * Runs a ship-discharge popup as a state machine that Update advances one step per frame through
 * currentViewPhase. It requests the dischargeable list through the shared WWWManager and preloads
 * banner assets. It then shows the list five rows per page with a numbered pager and a sort popup.
 * Selecting a row fills the source and result areas; confirming opens a check popup, posts the
 * discharge request, shows a result popup, and then removes the unit from the list. Closing plays
 * an out animation and finally sets Select and IsClose, which is the only signal the popup sends
 * back to its owner.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using System;
using LitJson;
using Quarotor.Foundation;

// 艦船解体ポップアップビュークラス
public class DischargePopup : MonoBehaviour
{
    /// <summary>
    /// Marks that no row is selected; ReloadSourceArea hides the source panel while
    /// selectedUnitIndex holds this value.
    /// </summary>
    const int selectedUnitIndexNone = -1; //初期状態のselectedUnitIndex
    /// <summary>
    /// Guide button i is placed at x = -129 + 56 * i, so the five buttons sit at -129, -73, -17, 39
    /// and 95; the head and tail buttons are placed outside this range at -185 and 151.
    /// </summary>
    const float PagerStartX = -129f; //ページャガイドの開始X座標
    const float PagerStartY = 3.2f; //ページャガイドのY座標
    const float PagerStartXGap = 56f; //ページャガイドの間隔

    // それぞれの画面のフェーズ
    public enum ViewPhase
    {
        None = -1,
        PopupIn, //登場演出
        LoadData, //データ取得
        PreLoadImageData, //画像データ取得
        PrepareData, //データ設定
        DischargePopup, //本ポップアップ表示中
        ViewUnitSortPopup, //艦船絞込み選択ポップアップ表示中
        ViewDischargeCheckPopup, //解体可否確認ポップアップ表示中
        ViewDischargeResultPopup, //解体完了ポップアップ表示中
        DoDischarge, //解体
        SendFinish, //データ送信
        Finish, //退場演出
        FinishAnimation, //退場演出中
        FinishWait, //終了
    }

    // ロードステップ
    private enum LoadStep
    {
        GetData, //リクエスト送信
        WaitResponce, //レスポンス待ち
        LoadingEnd, //ロード完了
        End, //終了
    }

    // 画像ロードステップ
    private enum ResourceLoadStep
    {
        GetData, //リクエスト送信
        WaitResponce, //レスポンス待ち
        End, //終了
    }

    /// <summary>
    /// Local positions of the five reusable list rows, one row per index; each row is 106.2 units
    /// below the one before, starting at y 117.1.
    /// </summary>
    public static float[,] CHARA_UNIT_PANEL_POS = new float[,] //艦船リストの座標
    {

        {-249.0f, 117.1f},
        {-249.0f, 10.9f},
        {-249.0f, -95.3f},
        {-249.0f, -201.5f},
        {-249.0f, -307.7f},

    };

    private UnitOrganizationBtnLockManager btnLockManager;
    /// <summary>
    /// Looks the component up on first access and caches it; every popup open and close goes
    /// through this property to lock or unlock the buttons.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager
    {
        get
        {
            if (this.btnLockManager == null)
            {
                this.btnLockManager = this.GetComponent<UnitOrganizationBtnLockManager>();
            }

            return this.btnLockManager;
        }
    }

    private GameObject sortDataObj;
    /// <summary>
    /// Searches the scene for an object named "SortData" and caches it only once it is found, so
    /// the search repeats on every access while it is absent; callers treat null as "no saved sort
    /// settings".
    /// </summary>
    private GameObject SortDataObj
    {
        get
        {
            if (this.sortDataObj == null)
            {
                this.sortDataObj = GameObject.Find("SortData");
            }

            return this.sortDataObj;
        }
    }

    [SerializeField] private SortBtn btnSort; //ソートボタン
    [SerializeField] private UGUIMenuButton btnPrev; //前へ戻るボタン
    [SerializeField] private UGUIMenuButton btnNext; //次へ進むボタン

    [SerializeField] private UGUIMenuButton btnPopupNo; //いいえ
    [SerializeField] private UGUIMenuButton btnPopupYes; //はい

    [SerializeField] private Text fuelVal;
    [SerializeField] private Text SteelVal;
    [SerializeField] private Text AmmunitionVal;

    [SerializeField] private Image weponIcon1;
    [SerializeField] private Image weponIcon2;

    [SerializeField] private Text weponName1;
    [SerializeField] private Text weponName2;


    /// <summary>
    /// The five row objects built once in MakeUnitsListPanel; ChangePage refills them instead of
    /// creating new rows for each page.
    /// </summary>
    List<UnitInformationLongObj> units = new List<UnitInformationLongObj>(); //ビューに配置してある艦船

    ViewPhase currentViewPhase = ViewPhase.PopupIn; //現在のフェーズ
    /// <summary>
    /// Set to DoDischarge just before moving to SendFinish, so that SendFinish can tell which
    /// request has just completed.
    /// </summary>
    ViewPhase currentViewPhaseBackup;

    private bool isClose = false;
    public bool IsClose
    {
        get { return isClose; }
        set { isClose = value; }
    }

    private bool isDischarge = false;
    public bool IsDischarge
    {
        get { return isDischarge; }
        set { isDischarge = value; }
    }

    /// <summary>
    /// Set by PushPopupYesNo and by each Close method, so after the popup closes it holds the
    /// answer from the last popup that was handled.
    /// </summary>
    UODef.SelectedPopUpBtn select; //処理が終了したあとに持っている情報（処理によってどうなるか）
    public UODef.SelectedPopUpBtn Select { get { return this.select; } } //↑

    private Animator animator; //退場演出用

    private BattalionUnit unitJSONData = null;

    // リストで選択された艦船
    private UnitInformationLongObj selectedUnitObj = null;
    /// <summary>
    /// Holds the rows in display order; slot i on page p shows element 5 * p + i, and DoSort may
    /// replace this list with a sorted one.
    /// </summary>
    private List<BattalionMember> unitDataList = null;
    private int unitDataListCount;
    /// <summary>
    /// This is an index into unitDataList, not a slot number, and it stays at selectedUnitIndexNone
    /// until a row is clicked.
    /// </summary>
    private int selectedUnitIndex;
    private BattalionMember selectedUnit = null;
    /// <summary>
    /// The selection frame is matched against this uid rather than a slot, so the frame follows the
    /// selected ship across pages.
    /// </summary>
    private int selectedUnitUid;
    public BattalionUnit UnitJSONData { get { return unitJSONData; } }



    /// <summary>
    /// When true, no request is posted; UpdateLoadingPhase instead reads the list from a bundled
    /// JSON resource.
    /// </summary>
    private bool noConnectingMode = false; //データ取得の際にnetManagerデータ取りに行くか、ローカルから取得するか

    // ページャー情報
    private int maxPage; //ページャが何ページまで行くか
    /// <summary>
    /// Zero-based page shown by ChangePage; it stays within 0..maxPage-1 only because the pager
    /// hides or clamps any step beyond those bounds.
    /// </summary>
    private int pageIndex = 0; //現在の表示画面のページ

    private PagerGuideBtn pagerGuideHeadBtn; //太ったボタン：戻る
    private PagerGuideBtn pagerGuideTailBtn; //太ったボタン：進む
    private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>(); //ガイド用ボタンのリスト

    public List<UnitInformationLongObj> Units { get { return this.units; } }
    /// <summary>
    /// Uids that the server reported as discharged during this popup's lifetime, for the owner to
    /// read after closing.
    /// </summary>
    public List<int> DIschargedUnitUid { get { return this.dischargedUnitUid; } }
    public List<PagerGuideBtn> PagerGuideBtn { get { return this.pagerGuideBtn; } }

    // ソートパラメーター
    private GameObject unitSortPopupObj; //ソート用ポップアップオブジェクト

    //解体可否確認ポップアップオブジェクト
    private GameObject dischargeCheckPopupObj;

    //解体結果ポップアップオブジェクト
    private GameObject dischargeResultPopupObj;

    private int sortType; //ソートタイプ（現在のソート）
    /// <summary>
    /// Written from the sort popup when it closes, then compared against sortType to decide whether
    /// a re-sort is needed.
    /// </summary>
    private int sortTypeNew; //ソートタイプ（変更用）
    public int SortTypeNew
    {
        get { return this.sortTypeNew; }
        set { this.sortTypeNew = value; }
    }

    private DischargeResourceManager dischargeResources; //オアシスから持ってきた、事前に全て読み込んでおいて裏で有効にしておく

    //呼び出しするやつ
    public DischargeResourceManager DischargeResources
    {
        get
        {
            if (this.dischargeResources == null)
            {
                this.dischargeResources = this.GetComponent<DischargeResourceManager>();
            }

            return this.dischargeResources;
        }
    }

    /// <summary>
    /// Step counter for UpdateResourceLoadingPhase; it returns to GetData after each completed run.
    /// </summary>
    private ResourceLoadStep resourceLoadStep;
    /// <summary>
    /// A single step counter shared by both API calls; it is reset to GetData on success and on
    /// failure, so the next call always starts by sending.
    /// </summary>
    private LoadStep loadStep;

    private WWWManager netManager;
    private WWWDef.APIType api;
    private MainFunction mainFunction;
    private List<int> dischargedUnitUid = new List<int>();

    /// <summary>
    /// Caches the shared network and main singletons that later steps use for requests and for the
    /// player's material totals.
    /// </summary>
    void Awake()
    {
        this.netManager = SingletonMonoBehaviour<WWWManager>.Instance;
        this.mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
        this.pageIndex = 0;
    }

    //未使用リソースの解放
    void OnDestroy()
    {
        // Releases assets loaded through Resources (row prefabs, icons, popups) that nothing
        // references once the popup is gone.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Builds every reusable UI piece before the first Update; the rows and pager stay inactive
    /// until PrepareData fills them.
    /// </summary>
    void Start()
    {
        // 画面呼び出し時間計測
        UAEventSender.SendViewCallEvent(GetType().FullName);

        // 登場演出を入力待ちに
        this.currentViewPhase = ViewPhase.PopupIn;
        this.animator = this.GetComponent<Animator>();

        // 艦一覧を生成する
        this.MakeUnitsListPanel();

        // 選択している艦のサマリを生成する
        this.MakeSourceArea(this.selectedUnit);

        // 解体所得物生成
        this.MakeResultPanel();

        // ソートしたかどうか
        Transform sortStr = this.transform.Find("listArea/sortStr");
        sortStr.gameObject.GetComponent<Text>().text = string.Empty;

        // ページャリターンを生成する
        this.MakePagerGuide();
        // Starts each popup with an empty discharged list, replacing the one created by the field
        // initializer.
        dischargedUnitUid = new List<int>();
    }

    //初期化
    public void Init()
    {
        // Reuses the saved discharge sort order when the SortData object exists; otherwise it
        // falls back to sort type 2.
        if (this.SortDataObj != null)
        {
            this.sortType = (int)SortData.Instance.dischargeSortID;
        }
        else
        {
            this.sortType = 2;
        }

        this.selectedUnitIndex = selectedUnitIndexNone;

        this.IsDischarge = false;
    }

    /// <summary>
    /// Only one phase runs per frame, and each loading phase takes several frames because the step
    /// helpers only return true after walking through all of their own steps.
    /// </summary>
    void Update()
    {
        switch (this.currentViewPhase)
        {
            case ViewPhase.None:
                break;
            // Nothing waits here, so loading begins on the next frame.
            case ViewPhase.PopupIn: //0
                this.currentViewPhase = ViewPhase.LoadData;
                break;
            case ViewPhase.LoadData: //1…艦船リストを取得してくる
                // Returns true only after the list has been received and stored; on failure the
                // helper itself switches the phase to Finish.
                if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeList))
                {
                    this.currentViewPhase = ViewPhase.PreLoadImageData;
                }
                break;
            case ViewPhase.PreLoadImageData: //2…前に読み込んどいた画像のデータ格納
                if (this.UpdateResourceLoadingPhase())
                {
                    this.currentViewPhase = ViewPhase.PrepareData;
                }
                break;
            // Runs for a single frame. The pager is sized from the loaded count, then the list is
            // sorted and the current page is drawn.
            case ViewPhase.PrepareData: //3…データ準備が整った
                UnitOrganizationView uov = GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>();
                uov.HideLoadCircle();

                this.SetPagerGuide(this.unitDataListCount, 5, 5);
                this.DoSort();
                this.ChangePage(this.pageIndex);

                this.currentViewPhase = ViewPhase.DischargePopup;
                break;
            case ViewPhase.DischargePopup: //4
                this.BtnLockManager.CheckIsBlink(); //決定カーソルブリンク
                // The sort button is checked first, and its break leaves the whole switch, so
                // nothing else is handled on that frame.
                if (this.btnSort.ClickAction())
                {
                    this.OpenUnitSortPopup(); //ポップアップ表示
                    break;
                }
                foreach (UnitInformationLongObj unit in this.Units)
                {
                    // This break only leaves the foreach, so a pager or yes/no click in the same
                    // frame is still handled below.
                    if (unit.btnListSelect.ClickAction())
                    {
                        this.selectedUnit = unit.Data;
                        this.SelectedUnit(unit.unitIndex, unit.Data.uid);
                        break;
                    }
                }
                // At most one of the following actions runs per frame, and the numbered guide
                // buttons are checked only when none of the others was clicked.
                if (this.pagerGuideHeadBtn.ClickAction()) //ページ切り替え
                {
                    this.PushPagerGuideBtn(this.pagerGuideHeadBtn.PageNo);
                }
                else if (this.pagerGuideTailBtn.ClickAction())
                {
                    this.PushPagerGuideBtn(this.pagerGuideTailBtn.PageNo);
                }
                else if (this.btnPrev.ClickAction()) //前へ
                {
                    this.PushPagerBtn(UODef.PagerBtn.Prev);
                }
                else if (this.btnNext.ClickAction()) //次へ
                {
                    this.PushPagerBtn(UODef.PagerBtn.Next);
                }
                /*
                 * 解体確認画面（ヘッダーフッターが半透明化する奴）を出す
                 */
                else if (this.btnPopupYes.ClickAction()) { this.OpenDischargeCheckPopup(); }
                else if (this.btnPopupNo.ClickAction()) { this.PushPopupYesNo(UODef.SelectedPopUpBtn.No); }
                else
                {
                    foreach (PagerGuideBtn btn in this.PagerGuideBtn)
                    {
                        if (btn.ClickAction())
                        {
                            this.PushPagerGuideBtn(btn.PageNo);
                            break;
                        }
                    }
                }
                break;
            case ViewPhase.ViewUnitSortPopup: //5
                // Polls the sort popup until it reports closed; the chosen type has to be copied
                // before CloseUnitSortPopup destroys the popup.
                if (this.unitSortPopupObj != null 
                    && this.unitSortPopupObj.GetComponent<UnitSortPopup>().IsClose)
                {
                    this.SortTypeNew = unitSortPopupObj.GetComponent<UnitSortPopup>().SortType;
                    this.CloseUnitSortPopup(this.unitSortPopupObj.GetComponent<UnitSortPopup>().Select);
                }
                break;
            case ViewPhase.ViewDischargeCheckPopup: //6…解体確認ポップアップを表示している
                if (this.dischargeCheckPopupObj != null 
                   && this.dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().IsClose)
                {
                    this.CloseDischargeCheckPopup(dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().Select);
                }
                break;
            case ViewPhase.ViewDischargeResultPopup: //7…解体結果ポップアップを表示している
                if (this.dischargeResultPopupObj != null
                    && this.dischargeResultPopupObj.GetComponent<DischargeResultPopup>().IsClose)
                {
                    this.CloseDischargeResultPopup(dischargeResultPopupObj.GetComponent<DischargeResultPopup>().Select);
                }
                break;
            case ViewPhase.DoDischarge: //8……API実行
                // Buttons stay locked from the check popup onward. A failed request returns false
                // and sends the phase back to DischargePopup, so SendFinish is reached only after
                // a completed request.
                if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeDo))
                {
                    this.currentViewPhaseBackup = this.currentViewPhase;
                    this.currentViewPhase = ViewPhase.SendFinish;
                }
                break;
            case ViewPhase.SendFinish: //9……APIが成功したかどうか
                UnitOrganizationView uovCountWithNoFriend = GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>();

                //ローディング状態になっているので、解除
                uovCountWithNoFriend.HideLoadCircle();

                if (this.netManager.Result == WWWDef.Result.Success) //成功の場合
                {
                    //成功後の処理
                    switch (this.currentViewPhaseBackup) //解体の時の成功処理
                    {
                        case ViewPhase.DoDischarge:
                            this.IsDischarge = true;
                            this.dischargedUnitUid.Add(this.selectedUnitUid);
                            this.OpenDischargeResultPopup(); //解体成功画面（リターンした際にPopUp出す）
                            break;
                    }
                }
                else
                {
                    // This clears the local button lock but leaves the phase unchanged.
                    this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
                }
                break;
            case ViewPhase.Finish: //10…ポップアップが終了する演出
                // Leaving FinishAnimation depends on AnimationEnd_DischargePopupOut being called,
                // because Update takes no action in that phase.
                this.animator.Play("DischargePopupOut");
                this.currentViewPhase = ViewPhase.FinishAnimation;
                break;
            case ViewPhase.FinishAnimation: //11……ポップアップが終了する演出中
                break;
            case ViewPhase.FinishWait: //12
                // Moving to None stops all further processing here, and IsClose tells the owner
                // that Select is final.
                this.currentViewPhase = ViewPhase.None;
                this.IsClose = true;
                break;
        }
    }

    //ポップアップ生成時に生成しておくインスタンスの高速化
    private void MakeUnitsListPanel()
    {
        // Builds exactly five rows, the page size that ChangePage, setSelectedUnitFrame and
        // SetPagerGuide all assume; each row is placed from CHARA_UNIT_PANEL_POS and starts
        // inactive.
        for (int i = 0; i < 5; i++)
        {
            UnitInformationLongObj temp = Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
            GameObject unitListParam = this.gameObject.transform.Find("listArea").gameObject;
            temp.transform.SetParent(unitListParam.transform);
            temp.transform.localPosition = new Vector3(DischargePopup.CHARA_UNIT_PANEL_POS[i, 0], DischargePopup.CHARA_UNIT_PANEL_POS[i, 1], 0);
            temp.transform.localScale = Vector3.one;
            temp.transform.GetComponent<UnitInformationLongObj>().Init(UODef.UnitInfoLongType.infoList);
            temp.gameObject.SetActive(false);
            this.Units.Add(temp);
        }
    }


    /*
     * ↓↓ ページャー機能（艦船リスト下の四角いボタン）↓↓
     */

    // ページチェンジ時に中身を入れ替える
    private void ChangePage(int pageNo)
    {
        // showNum is 5 except on a short last page. For example, 12 units on page 2 gives 12 - 10
        // = 2, so slots 0 and 1 show elements 10 and 11; with 0 units it is 0 and every slot stays
        // hidden.
        int showNum = 5;
        int lastPage = this.unitDataListCount - (pageNo * 5);
        if (lastPage < 5)
        {
            showNum = this.unitDataListCount - (5 * pageNo);
        }

        int listStart = 5 * pageNo;

        //ここで5つのListスロットに何を入れるか
        for (int i = 0; i < 5; i++)
        {
            // Every slot is cleared and hidden first, so slots past showNum do not keep rows from
            // the previous page.
            this.Units[i].ClearPanel();
            this.Units[i].transform.gameObject.SetActive(false);
        }
        for (int i = 0; i < showNum; i++)
        {
            // The absolute list index is passed as well, and it comes back as unitIndex when the
            // row is clicked.
            this.Units[i].SetUnitData(this.unitDataList[listStart + i], listStart + i);
            this.Units[i].MakePanel(0, DischargeResourceManager.Instance.GetBannerSprite(this.Units[i]));
            this.Units[i].transform.gameObject.GetComponent<UnitInformationLongObj>().OpenInfo();
            this.Units[i].transform.gameObject.SetActive(true);
        }

        // 現在選択されている艦に枠をつける
        this.setSelectedUnitFrame();

        // 前へ・次へボタンの表示を再設定する
        this.ReloadPrevNextBtn();

        // ページャガイドのリセット
        this.ReloadPagerGuideBtn();
    }

    // 前へ・次へのボタンを押したときの挙動
    // Prev:前へ
    // Next:次へ
    public void PushPagerBtn(UODef.PagerBtn btn)
    {
        // No bounds check is made here; the page stays in range only because ReloadPrevNextBtn
        // hides Prev on the first page and Next on the last.
        if (btn == UODef.PagerBtn.Next)
        {
            this.pageIndex++;
        }
        if (btn == UODef.PagerBtn.Prev)
        {
            this.pageIndex--;
        }
        this.ChangePage(pageIndex);
    }

    // 前へ・次への表示のオンオフ
    private void ReloadPrevNextBtn()
    {
        this.ReloadPrevNextBtn(this.maxPage, this.pageIndex);
    }

    // 前へ・次への表示のオンオフ
    private void ReloadPrevNextBtn(int maxPage, int pageIndex)
    {
        // With a single page, both buttons are hidden because page 0 is also maxPage - 1.
        if (pageIndex == 0)
        {
            this.transform.Find("listArea/PagerPrevBtn").gameObject.SetActive(false);
        }
        else
        {
            this.transform.Find("listArea/PagerPrevBtn").gameObject.SetActive(true);
        }

        if (pageIndex == maxPage - 1)
        {
            this.transform.Find("listArea/PagerNextBtn").gameObject.SetActive(false);
        }
        else
        {
            this.transform.Find("listArea/PagerNextBtn").gameObject.SetActive(true);
        }
    }

    /*
     * ↓↓ソース部↓↓
     */
    //ポップアップ生成時に生成しておくインスタンスの高速化
    private void MakeSourceArea(BattalionMember menber)
    {
        // Creates the single enlarged row in sourceArea and leaves it inactive; ReloadSourceArea
        // reuses it for each selection.
        this.selectedUnitObj = Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
        GameObject soucePanel = this.gameObject.transform.Find("sourceArea").gameObject;
        this.selectedUnitObj.transform.SetParent(soucePanel.transform);
        this.selectedUnitObj.transform.localPosition = new Vector3(323.7001f, 137.0f, 0.0f);
        this.selectedUnitObj.transform.localScale = Vector3.one;
        this.selectedUnitObj.gameObject.SetActive(false);
    }


    /*
     * ↓↓艦リスト選択↓↓
     */
    public void SelectedUnit(int index, int uid)
    {
        // The uid is stored first because setSelectedUnitFrame matches rows by uid. The index is
        // kept for ReloadSourceArea, which reads unitDataList at that position.
        this.selectedUnitUid = uid;

        if (this.selectedUnitIndex != index)
        {
            this.selectedUnitIndex = index;
        }

        // 再設定：選択されている艦に枠をつける
        this.setSelectedUnitFrame();

        // 再設定：ソースエリアに表示する艦
        this.ReloadSourceArea(this.selectedUnitIndex);

        // 再設定：右側の解体所得物情報を再取得
        this.ReloadResultArea();

        // ポップアップのボタンを選択できるようにする
        this.SetPopupYesEnable(true);
    }

    // 選択されている艦（大きく表示されてるやつ）枠を表示
    private void setSelectedUnitFrame()
    {
        // Rows with no data are skipped. Because rows are matched by uid, no frame is shown on a
        // page that does not contain the selected ship.
        for (int i = 0; i < 5; i++)
        {
            if (this.Units[i].Data != null)
            {
                if (this.Units[i].Data.uid == this.selectedUnitUid)
                {
                    this.Units[i].transform.Find("unitParameter/listSelectFrame").gameObject.SetActive(true);
                }
                else
                {
                    this.Units[i].transform.Find("unitParameter/listSelectFrame").gameObject.SetActive(false);
                }
            }
        }
    }

    /*
     * ↓↓ソースエリア選択↓↓
     */
    //解体取得リソース表示部
    public void MakeResultPanel()
    {
        // Disables Yes until a row is selected, so the check popup cannot open without a ship.
        this.SetPopupYesEnable(false);
    }

    //ソースエリアを選択
    public void ReloadSourceArea(int index)
    {
        // This branch is decided by the selectedUnitIndex field, not by the parameter; the
        // parameter is used only to choose the element.
        if (this.selectedUnitIndex != selectedUnitIndexNone)
        {
            this.selectedUnitObj.transform.GetComponent<UnitInformationLongObj>().Init(UODef.UnitInfoLongType.infoFixing);
            this.selectedUnitObj.GetComponent<UnitInformationLongObj>().SetUnitData(this.unitDataList[index]);
            this.selectedUnitObj.GetComponent<UnitInformationLongObj>().MakePanel(0, DischargeResourceManager.Instance.GetBannerSprite(this.selectedUnitObj));
            this.selectedUnitObj.GetComponent<UnitInformationLongObj>().OpenInfo();
            this.selectedUnitObj.gameObject.SetActive(true);
        }
        else
        {
            this.selectedUnitObj.gameObject.SetActive(false);
        }
    }

    //解体取得物情報を更新
    public void ReloadResultArea()
    {
        // A null selection, as set after a discharge, shows the NotSelect panel in place of the
        // material figures.
        if (this.selectedUnit != null)
        {
            //燃料・鋼材・弾薬
            this.fuelVal.text = this.selectedUnit.add_fel.ToString();
            this.SteelVal.text = this.selectedUnit.add_stl.ToString();
            this.AmmunitionVal.text = this.selectedUnit.add_amn.ToString();

            // Both weapon slots are hidden first, so a ship with fewer arms entries does not show
            // items left from the previous selection.
            this.weponIcon1.enabled = false;
            this.weponName1.enabled = false;
            this.weponIcon2.enabled = false;
            this.weponName2.enabled = false;

            int itemCount = 0;

            if (this.selectedUnit.add_arms != null)
            {
                // The first entry fills slot one and every later entry is written into slot two,
                // so with three or more entries only the last one is shown there.
                foreach (Add_Arms a in this.selectedUnit.add_arms)
                {
                    if (itemCount == 0)
                    {
                        this.weponIcon1.enabled = true;
                        this.weponIcon1.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(a.type, a.kind));
                        this.weponName1.text = a.name;
                        this.weponName1.enabled = true;
                    }
                    else
                    {
                        this.weponIcon2.enabled = true;
                        this.weponIcon2.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(a.type, a.kind));
                        this.weponName2.text = a.name;
                        this.weponName2.enabled = true;
                    }

                    itemCount++;
                }
            }

            this.transform.Find("resultArea/getMaterialPanel/NotSelect").gameObject.SetActive(false);
            this.transform.Find("resultArea/getMaterialPanel/materialInfo").gameObject.SetActive(true);
        }
        else
        {
            this.transform.Find("resultArea/getMaterialPanel/NotSelect").gameObject.SetActive(true);
            this.transform.Find("resultArea/getMaterialPanel/materialInfo").gameObject.SetActive(false);
        }
    }

    /*
     * ↓↓ポップアップ部↓↓
     */
    // ポップアップ：はいの表示状態
    public void SetPopupYesEnable(bool isEnable)
    {
        // IsUsed is always the inverse of IsEnable.
        this.btnPopupYes.IsEnable = isEnable;
        this.btnPopupYes.IsUsed = !isEnable;
    }

    // ポップアップの処理終了
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        // Starts the closing sequence; Finish plays the out animation on the next frame.
        this.select = sel;
        this.currentViewPhase = ViewPhase.Finish;
    }

    /*
     * ↓↓退場演出用↓↓
     */
    // 艦船解体ポップアップが閉じ切られたとき
    public void AnimationEnd_DischargePopupOut()
    {
        // Moves on from FinishAnimation, which otherwise waits indefinitely.
        this.currentViewPhase = ViewPhase.FinishWait;
    }

    /*
     * ↓↓ポップアップ生成モジュール（以下）↓↓
     */

    /*
     * 解体可否ポップアップ（遷移後のポップアップ）　※解体ですか？
     */

    //可否ポップアップ開く
    public void OpenDischargeCheckPopup()
    {
        // Buttons are locked before the popup is created and stay locked through the request,
        // until the check is declined or the result popup closes.
        this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        this.CreateDischargeCheckPopup();
        this.currentViewPhase = ViewPhase.ViewDischargeCheckPopup;
    }

    /// <summary>
    /// Any answer other than No proceeds to the discharge request.
    /// </summary>
    public void CloseDischargeCheckPopup(UODef.SelectedPopUpBtn sel)
    {
        this.select = sel;

        Destroy(this.dischargeCheckPopupObj);

        if (this.Select != UODef.SelectedPopUpBtn.No)
        {
            this.currentViewPhase = ViewPhase.DoDischarge; //解体処理に進む
        }
        else
        {
            this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
            this.currentViewPhase = ViewPhase.DischargePopup; //可否ポップアップに戻る
        }

    }

    // ポップアップ生成
    public void CreateDischargeCheckPopup()
    {
        // The popup is parented to the scene object named "Canvas" and receives the selected ship,
        // which has to be non-null at this point.
        this.dischargeCheckPopupObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/DischargeCheckPopup"));
        GameObject canvas = GameObject.Find("Canvas");
        this.dischargeCheckPopupObj.transform.SetParent(canvas.transform);
        this.dischargeCheckPopupObj.transform.localScale = Vector3.one;
        this.dischargeCheckPopupObj.transform.GetComponent<DischargeCheckPopup>().Init(this.selectedUnit);
        this.dischargeCheckPopupObj.gameObject.SetActive(true);
    }

    /*
     * 解体結果ポップアップ（遷移後のポップアップ）　※解体取得物
     */

    // その後、解体結果ポップアップ表示（＝ソースエリアの艦船は解体された。もう存在しない）
    public void OpenDischargeResultPopup()
    {
        // Reached only after the discharge request succeeds; the result popup is given the ship
        // that has just been discharged.
        this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);

        this.CreateDischargeResultPopup();
        this.currentViewPhase = ViewPhase.ViewDischargeResultPopup;
    }

    /// <summary>
    /// The list is rebuilt only once the player dismisses the result, so the discharged ship
    /// remains visible until then.
    /// </summary>
    public void CloseDischargeResultPopup(UODef.SelectedPopUpBtn sel)
    {
        this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);

        this.select = sel;

        Destroy(this.dischargeResultPopupObj);

        // 艦船を解体する
        this.DischargeUnit();

        this.currentViewPhase = ViewPhase.DischargePopup;
    }

    // ポップアップ生成
    public void CreateDischargeResultPopup()
    {
        // Each result popup is a new instance, and it is destroyed in CloseDischargeResultPopup.
        this.dischargeResultPopupObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/DischargeResultPopup"));
        GameObject canvas = GameObject.Find("Canvas");
        this.dischargeResultPopupObj.transform.SetParent(canvas.transform);
        this.dischargeResultPopupObj.transform.localScale = Vector3.one;
        this.dischargeResultPopupObj.transform.GetComponent<DischargeResultPopup>().Init(selectedUnit);
        this.dischargeResultPopupObj.gameObject.SetActive(true);
    }

    // 解体リストビューを再構築するメソッド（解体可能な艦船リストをもう一度作る）
    public void DischargeUnit()
    {
        // 艦の解体処理
        this.setSelectedUnitFrame();
        // Clearing selectedUnit makes ReloadResultArea show NotSelect. The removal matches on uid,
        // so the position of the ship in the sorted list does not matter.
        this.selectedUnit = null;
        this.ReloadResultArea();

        this.unitDataList.RemoveAll(m => m.uid == this.selectedUnitUid);
        // The count is read from unitJSONData.dis_list, not from unitDataList.
        this.unitDataListCount = unitJSONData.dis_list.Count;
        this.selectedUnitIndex = selectedUnitIndexNone;

        this.ReloadSourceArea(this.selectedUnitIndex);
        this.SetPagerGuide(this.unitDataListCount, 5, 5);
        // Clamps the page when the last page disappears. For example, if the count falls from 6 to
        // 5 while page 1 is shown, maxPage becomes 1, so the page becomes 0.
        if (this.pageIndex >= this.maxPage)
        {
            this.pageIndex = this.maxPage - 1;
        }
        this.ChangePage(this.pageIndex);
        this.SetPopupYesEnable(false);
    }

    /*
     * ↓↓ソート機能↓↓
     */
    #region Sort
    // ソート時パネルにガイド表示をする
    public void MakePagerGuide()
    {
        // Creates five numbered guide buttons plus head and tail shortcut buttons, all of them
        // inactive. The tail's page number here is computed before any data exists, and
        // SetPagerGuide overwrites it.
        int loopNum = 5; //ウィンドウ内のスロット数（1ページに表示できる艦船数）
        GameObject pagerGuideObj = this.gameObject.transform.Find("listArea/Pager").gameObject;

        //5つの四角い奴を出す
        for (int i = 0; i < loopNum; i++)
        {
            PagerGuideBtn guideBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
            guideBtn.transform.SetParent(pagerGuideObj.transform);
            guideBtn.transform.localPosition = new Vector3(DischargePopup.PagerStartX + DischargePopup.PagerStartXGap * i, DischargePopup.PagerStartY, 0.0f);
            guideBtn.transform.localScale = Vector3.one;
            guideBtn.gameObject.SetActive(false);
            this.PagerGuideBtn.Add(guideBtn);
        }

        //太く表示するやつ下
        pagerGuideHeadBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
        pagerGuideHeadBtn.transform.SetParent(pagerGuideObj.transform);
        pagerGuideHeadBtn.transform.localScale = Vector3.one;
        pagerGuideHeadBtn.transform.localPosition = new Vector3(-185.0f, DischargePopup.PagerStartY, 0.0f);
        pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        pagerGuideHeadBtn.gameObject.SetActive(false);
        pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];

        pagerGuideTailBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
        pagerGuideTailBtn.transform.SetParent(pagerGuideObj.transform);
        pagerGuideTailBtn.transform.localPosition = new Vector3(151.0f, DischargePopup.PagerStartY, 0.0f);
        pagerGuideTailBtn.transform.localScale = Vector3.one;
        pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = this.maxPage - 1;
        pagerGuideTailBtn.gameObject.SetActive(false);
        pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
    }

    /// <summary>
    /// Pages are counted by rounding up. For example, 12 units at 5 per page gives ceil(2.4) = 3,
    /// so buttons 0, 1 and 2 are shown; 0 units gives 0, which is raised to 1 so that a single
    /// empty page still exists. The listMax argument sets the page count, but the number of buttons
    /// is capped at a literal 5 rather than guideMax.
    /// </summary>
    public void SetPagerGuide(int dataNum, int listMax, int guideMax)
    {
        this.maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);

        if (this.maxPage < 1)
        {
            this.maxPage = 1;
        }

        //何個用意するか
        int showNum = 5;
        if (this.maxPage < showNum)
        {
            showNum = this.maxPage;
        }

        for (int i = 0; i < this.pagerGuideBtn.Count; i++)
        {
            if (i < showNum)
            {
                //用意分は数字を入れて、表示
                this.pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
                this.pagerGuideBtn[i].gameObject.SetActive(true);
            }
            else
            {
                this.pagerGuideBtn[i].gameObject.SetActive(false);
            }
        }

        // 両サイドのガイド
        this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = this.maxPage - 1;
    }

    //ガイドのボタンを押された
    public void PushPagerGuideBtn(int pageNo)
    {
        // Jumps directly to the page number stored on the clicked button; the head and tail
        // buttons carry 0 and maxPage - 1.
        this.pageIndex = pageNo;
        this.ChangePage(this.pageIndex);
    }

    //今押したボタンによって、色を変える
    private void ReloadPagerGuideBtn()
    {
        // Renumbering happens only when there are more than five pages, and it keeps the current
        // page near the middle of the five buttons. With 10 pages, page 0 shows 0-4, page 1 also
        // shows 0-4, page 5 shows 3-7, page 8 shows 5-9, and page 9 shows 5-9.
        int headNo = 0;
        bool isRelo = false;

        if (this.maxPage > 5) //最大ページ数が5を超えた時のみの判定
        {
            //始点を変更
            if (this.pageIndex == 0)
            {
                headNo = 0;
                isRelo = true;
            }
            if (this.pageIndex == this.maxPage - 1)
            {
                headNo = this.pageIndex - 4;
                isRelo = true;
            }

            if (this.pageIndex > 0 && this.maxPage - 1 - this.pageIndex > 0)
            {
                isRelo = true;
                headNo = this.pageIndex - 2;

                if (this.pageIndex == 1)
                {
                    headNo = this.pageIndex - 1;
                }
                if (this.maxPage - 1 - this.pageIndex == 1)
                {
                    headNo = this.pageIndex - 3;
                }
            }

            //左右の端の処理（リターン）
            if (this.pageIndex > 2)
            {
                //左のガイドを点灯
                this.pagerGuideHeadBtn.gameObject.SetActive(true);
            }
            else
            {
                this.pagerGuideHeadBtn.gameObject.SetActive(false);
            }

            if (this.maxPage - 1 - this.pageIndex > 2)
            {
                //右のガイドを点灯
                this.pagerGuideTailBtn.gameObject.SetActive(true);
            }
            else
            {
                this.pagerGuideTailBtn.gameObject.SetActive(false);
            }
        }

        //数字部分を更新
        if (isRelo)
        {
            // Numbers consecutive pages starting at headNo; all five buttons are renumbered, which
            // relies on all five being active whenever there are more than five pages.
            foreach (PagerGuideBtn button in this.PagerGuideBtn)
            {
                button.PageNo = headNo;
                headNo++;
            }
        }

        //色を区別する
        foreach (PagerGuideBtn button in this.PagerGuideBtn)
        {
            if (button.PageNo == this.pageIndex)
            {
                button.PagerColor = UODef.PagerColor[1];
            }
            else
            {
                button.PagerColor = UODef.PagerColor[0];
            }
        }
    }

    /*
     * ↓↓ソートボタン機能
     */
    //艦船ソートポップアップを開く
    public void OpenUnitSortPopup()
    {
        // Each open creates a new sort popup, which CloseUnitSortPopup destroys.
        this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);

        this.CreateUnitSortPopup();
        this.currentViewPhase = ViewPhase.ViewUnitSortPopup;
    }

    /// <summary>
    /// The list is re-sorted only when the popup was not cancelled and the type really changed; the
    /// new type is also saved to SortData when that object exists.
    /// </summary>
    public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel)
    {
        this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);

        Destroy(this.unitSortPopupObj);

        if (sel != UODef.SelectedPopUpBtn.No)
        {
            //選択した（ソート順を変更）
            if (this.sortType != this.SortTypeNew)
            {
                //ソート部を変更
                this.sortType = this.SortTypeNew;
                if (this.SortDataObj != null)
                {
                    SortData.Instance.dischargeSortID = (UODef.SortMenuList)this.sortType;
                }
                this.DoSort();
            }

            this.currentViewPhase = ViewPhase.DischargePopup;
        }
        else
        {
            //選択してない
            this.currentViewPhase = ViewPhase.DischargePopup;
        }

    }

    //開く時は１回しか生成しない
    private void CreateUnitSortPopup()
    {
        // SortType is set before Init so that the popup opens with the current order.
        this.unitSortPopupObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
        GameObject canvas = GameObject.Find("Canvas");
        this.unitSortPopupObj.GetComponent<UnitSortPopup>().SortType = this.sortType;
        this.unitSortPopupObj.GetComponent<UnitSortPopup>().Init(UODef.SortKind.Unit);
        this.unitSortPopupObj.transform.SetParent(canvas.transform);
        this.unitSortPopupObj.transform.localScale = Vector3.one;
        this.unitSortPopupObj.gameObject.SetActive(true);
    }

    // 艦リストをソートする
    private void DoSort()
    {
        // After sorting, the label and the current page are refreshed, but pageIndex itself does
        // not change.
        this.unitDataList = UODef.SortUnitData(this.unitDataList, this.sortType);

        Transform trans = this.transform.Find("listArea/sortStr");
        trans.gameObject.GetComponent<Text>().text = UODef.SortMenuListStr[this.sortType];
        this.ChangePage(this.pageIndex);
    }
    #endregion

    /*
     * ↓↓ロード機能↓↓
     */

    // 画像リソースロード（事前にリソースは全部ロードしておく。その後に非表示にしていて、いざ表示ボタンが押された時に即表示する）
    private bool UpdateResourceLoadingPhase()
    {
        // Starts the bundle preload, polls it until it finishes, and then returns true once while
        // resetting to GetData; the full run takes at least three frames.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                this.DischargeResources.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (this.DischargeResources.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                return true;
        }

        return false;
    }

    /*
     * ↓↓ロードフェーズ↓↓
     */
    #region 送受信

    //リクエストパラメータ生成
    private UODef.DischargeList MakeWWWDischargeList()
    {
        // The request always carries a pid of 1.
        UODef.DischargeList request = new UODef.DischargeList();
        request.pid = 1;

        return request;
    }

    /// <summary>
    /// The discharge request names the ship by its uid, so selectedUnit has to be set at this
    /// point.
    /// </summary>
    private UODef.CharaDischargeDo MakeWWWCharaDischargeDo()
    {
        UODef.CharaDischargeDo request = new UODef.CharaDischargeDo();
        request.pid = 1;
        request.cids = selectedUnit.uid;

        return request;
    }

    //以下コールバック未使用
    private void callback()
    {
    }

    //予めロードしておく
    private bool UpdateLoadingPhase(WWWDef.APIType api)
    {
        // Runs as GetData (show the loading circle and post the request), then WaitResponce (poll
        // until finished), then LoadingEnd, then End, which returns true and resets. The full run
        // takes at least four frames.
        switch (this.loadStep)
        {
            case LoadStep.GetData: //送信
                UnitOrganizationView uov = GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>();
                uov.ShowLoadCircle();

                if (!noConnectingMode)
                {
                    switch (api) //送信部（２種、一覧と解体API）
                    {
                        case WWWDef.APIType.OrganizationCharaDischargeList:
                            //GetRequestだと上手く行かないため、POSTにしている
                            this.netManager.PostRequest<UODef.DischargeList>(api, this.MakeWWWDischargeList());
                            break;
                        case WWWDef.APIType.OrganizationCharaDischargeDo:
                            //GetRequestだと上手く行かないため、POSTにしている
                            this.netManager.PostRequest<UODef.CharaDischargeDo>(api, this.MakeWWWCharaDischargeDo());
                            break;
                    }
                }

                this.loadStep = LoadStep.WaitResponce;
                break;
            case LoadStep.WaitResponce: //結果
                if (noConnectingMode) //ローカルで立ち上げて見れるように、ネットにつながらなくてもエラー吐かないように
                {
                    switch (api)
                    {
                        case WWWDef.APIType.OrganizationCharaDischargeList:
                            this.LoadDischargeListData("");
                            break;
                        case WWWDef.APIType.OrganizationCharaDischargeDo:
                            break;
                    }

                    this.loadStep = LoadStep.LoadingEnd;
                }
                else if (this.netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    // On failure, the loading circle is hidden, the buttons are unlocked and the
                    // phase is set here directly: a failed list request closes the popup, and a
                    // failed discharge returns to the list.
                    if (this.netManager.Result != WWWDef.Result.Success)
                    {
                        UnitOrganizationView uovCountWithNoFriend = GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>();
                        uovCountWithNoFriend.HideLoadCircle();
                        this.BtnLockManager.SetIsUsedUGUIBtnAll(false); //ロック解除

                        switch (api) //解体可否画面でエラー起きたのか、解体APIでエラー起きたのか
                        {
                            case WWWDef.APIType.OrganizationCharaDischargeList:
                                this.PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                                break;
                            case WWWDef.APIType.OrganizationCharaDischargeDo:
                                this.currentViewPhase = ViewPhase.DischargePopup;
                                break;
                        }

                        this.loadStep = LoadStep.GetData;
                        return false;
                    }

                    switch (api) //成功時
                    {
                        case WWWDef.APIType.OrganizationCharaDischargeList: //一覧表示なら変数に格納
                            this.LoadDischargeListData(this.netManager.GetReponsJSON());
                            // The working list starts out as the list held by the freshly parsed
                            // response.
                            this.unitDataList = this.unitJSONData.dis_list;
                            this.unitDataListCount = this.unitJSONData.dis_list.Count;
                            break;
                        case WWWDef.APIType.OrganizationCharaDischargeDo: //解体実行なら、獲得資源を格納
                            this.LoadDischargeMaterialData(this.netManager.GetReponsJSON());
                            break;
                    }

                    this.loadStep = LoadStep.LoadingEnd;
                }
                break;
            case LoadStep.LoadingEnd: //しょりのおわり
                this.loadStep = LoadStep.End;
                break;
            case LoadStep.End: //リセット
                this.loadStep = LoadStep.GetData;
                return true;
        }

        return false;
    }

    // 解体リストを取得
    private void LoadDischargeListData(string jsonStr)
    {
        // In local mode the argument is ignored and the bundled JSON asset is parsed instead.
        if (this.noConnectingMode)
        {
            this.unitJSONData = new BattalionUnit();

            // リリース時はネットに繋ぐ
            jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_dismantle_chara").text;

            //JSONを読み込み
            this.unitJSONData = JsonUtil.Deserialize<BattalionUnit>(jsonStr);
        }
        else
        {
            // ジェイソン形式データを配列に格納
            this.unitJSONData = JsonUtil.Deserialize<BattalionUnit>(jsonStr);
        }
    }

    // 解体完了時の獲得リソースデータを格納
    private LatestMaterials materialJSONData = null;
    /// <summary>
    /// Overwrites the player's fuel, ammo and steel totals in MainFunction with the values from the
    /// response, as strings; in local mode nothing changes.
    /// </summary>
    private void LoadDischargeMaterialData(string jsonStr)
    {
        if (this.noConnectingMode)
        {
            
        }
        else
        {
            // ジェイソン形式データを配列に格納
            this.materialJSONData = JsonUtil.Deserialize<LatestMaterials>(jsonStr);
            this.mainFunction.PlayerFuel = this.materialJSONData.mat.fuel.ToString();
            this.mainFunction.PlayerAmmo = this.materialJSONData.mat.amm.ToString();
            this.mainFunction.PlayerSteel = this.materialJSONData.mat.steel.ToString();
        }
    }

    #endregion

}
