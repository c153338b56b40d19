/*
 * Drives the equipment discard screen's buttons, list panel, sort popup and list nodes. The
 * check-all, uncheck-all and start buttons each find the ArmsDiscard component on
 * "ArmsDiscardDisp" and pass their click to it. The list panel remembers which tab is open and a
 * separate sort type per tab. It opens the sort popup, and when the popup closes it asks
 * ArmsDiscard.RefInstance to re-sort and returns the pager to page 1. Each node button shows one
 * owned item of the current tab and toggles its selection through ArmsDiscard, with at most 20
 * nodes selected.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using Quarotor.Common;
using Quarotor.Common.GUI;

//武器廃棄Disp
//各GUIの処理
public class ARDiscardAllCheckBtn : UGUIMenuButton {
    /// <summary>
    /// Set by the lookup in _ArmsDiscard to the found "ArmsDiscardDisp" object, or null if it was
    /// not found.
    /// </summary>
    protected GameObject env;

    /// <summary>
    /// 処理用クラスの取得
    /// </summary>
    private ArmsDiscard armsDiscard;
    /// <summary>
    /// Lazy lookup. Once the component is found it is cached. While the object is absent the getter
    /// returns null and searches again on the next access, so ActionDone simply does nothing.
    /// </summary>
    private ArmsDiscard _ArmsDiscard {
        get {
            if(armsDiscard == null) {
                //武器廃棄の親Objを持ってくる
                env = GameObject.Find("ArmsDiscardDisp");
                //nullチェック
                if(env != null) {
                    armsDiscard = env.GetComponent<ArmsDiscard>();
                }
            }
            return armsDiscard;
        }
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Locks clickable objects before the base click handling. ActionDone unlocks them again after
    /// the discard action has run.
    /// </summary>
    protected override void OnClickUp() {
        SetIsLockClickableObj(true);
        //上のボタン（タッチ判定・ボタン画像）
        base.OnClickUp();
    }

    //ボタン動作処理
    //全て選択する
    protected override void ActionDone() {

        //武器廃棄の親objがあれば処理する
        if(_ArmsDiscard != null) {
            _ArmsDiscard.ActionAllCheckBtn();
        }

        // Unlock only after ActionAllCheckBtn has returned, so no other button can act during the
        // change.
        SetIsLockClickableObj(false);

        // Prepare resets the button's look. If the pointer is still over the button, the hover
        // state is applied again so it does not look released.
        this.Prepare();
        if(this.IsPointerIn()) {
            this.OnPointerEnter();
        }
    }
}
/// <summary>
/// Same lock, forward and unlock pattern as ARDiscardAllCheckBtn, but forwards to
/// ActionAllNonCheckBtn.
/// </summary>
public class ARDiscardAllNonCheckBtn : UGUIMenuButton {
    protected GameObject env;

    /// <summary>
    /// 処理用クラスの取得
    /// </summary>
    private ArmsDiscard armsDiscard;
    private ArmsDiscard _ArmsDiscard {
        get {
            if(armsDiscard == null) {
                //武器廃棄の親Objを持ってくる
                env = GameObject.Find("ArmsDiscardDisp");
                //nullチェック
                if(env != null) {
                    armsDiscard = env.GetComponent<ArmsDiscard>();
                }
            }
            return armsDiscard;
        }
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnClickUp() {
        SetIsLockClickableObj(true);
        //上のボタン（タッチ判定・ボタン画像）
        base.OnClickUp();
    }

    //ボタン動作処理
    //全て選択解除する
    protected override void ActionDone() {

        //武器廃棄の親objがあれば処理する
        if(_ArmsDiscard != null) {
            _ArmsDiscard.ActionAllNonCheckBtn();
        }

        SetIsLockClickableObj(false);

        this.Prepare();
        if(this.IsPointerIn()) {
            this.OnPointerEnter();
        }
    }
}
//探すボタンとタブで一つのobjが多すぎたから分割
///        ///リストパネル（タブ毎に変える）
///            ソート名
///            ソートボタン
///            ノード描画生成先obj
///            ページャー<-前後ページ送りとページ表示
///            下地型枠
public class ARDiscardListPanel : UGUIPanel {
    ///// SerializeField群
    [SerializeField]
    private UGUIPager	pagerDiscard	= null;
    [SerializeField]
    private UGUIMenuButton	btnChangeSort	= null;
    [SerializeField]
    private Text		lblSelectedSort	= null;

    ////タブ毎のソートを記憶
    private IVResDefine.DiscardSortType sortTypeFireArms;
    private IVResDefine.DiscardSortType sortTypeVehicle;
    private IVResDefine.DiscardSortType sortTypeArmor;

    /// <summary>
    /// Returns the sort stored for the current tab (0 fire arms, 1 vehicle, 2 armor). Any other
    /// index yields Default, not a stored value.
    /// </summary>
    public IVResDefine.DiscardSortType selectedSortType {
        get {
            switch(selectedTabIndex) {
                case 0: return this.sortTypeFireArms;
                case 1: return this.sortTypeVehicle;
                case 2: return this.sortTypeArmor;
                default: return IVResDefine.DiscardSortType.Default;
            }
        }
    }

    //以下を記憶しておく
    private int selectedTabIndex = 0;

    /// <summary>
    /// Maps the tab index to the equipment type passed to the sort popup. An index outside 0..2
    /// falls back to FireArms.
    /// </summary>
    public IVResDefine.DiscardEquipType selectedEquipType {
        get {
            switch(selectedTabIndex) {
                case 0:	return IVResDefine.DiscardEquipType.FireArms;
                case 1:	return IVResDefine.DiscardEquipType.Vehicle;
                case 2:	return IVResDefine.DiscardEquipType.Armor;
                default:	return IVResDefine.DiscardEquipType.FireArms;
            }
        }
    }


    private UnityEngine.UI.GraphicRaycaster refRaycaster;
    public UnityEngine.UI.GraphicRaycaster raycaster {
        get {
            if(refRaycaster == null) {
                // The search starts at the parent, so only a raycaster on the parent or above is
                // used. It is cached after the first hit.
                refRaycaster = transform.parent.GetComponentInParent<UnityEngine.UI.GraphicRaycaster>();
            }
            return refRaycaster;
        }
    }
    /// <summary>
    /// Turning the raycaster off stops the canvas from taking clicks while the sort popup is open.
    /// OnCloseSortPopup turns it back on.
    /// </summary>
    private void LockCanvas() {
        if(raycaster != null) {
            raycaster.enabled = false;
        }
    }
    private void UnlockCanvas() {
        if(raycaster != null) {
            raycaster.enabled = true;
        }
    }


    private Canvas refCanvasPopup;
    private Canvas canvasPopup {
        get {
            if(refCanvasPopup == null) {
                // Found by name, and only cached once a Canvas component is actually found.
                GameObject go = GameObject.Find("Canvas_Popup");
                if(go != null) {
                    refCanvasPopup = go.GetComponent<UnityEngine.Canvas>();
                }
            }
            return refCanvasPopup;
        }
    }

    ///
    /// 最初だけ動く処理
    ///
    private void Awake() {
        //各GUIの初期化(イベント登録とか)
        if(pagerDiscard != null) {
            // The pager starts with no pages until Initialize supplies the real count. Page
            // changes are routed to OnChangePage.
            pagerDiscard.MaxPage = 0;
            pagerDiscard.onChangePage = OnChangePage;
        }
        if(btnChangeSort != null) {
            btnChangeSort.onClick = OnClickSort;
        }

        // The caption stays empty until InitTabPanel writes the current tab's sort name.
        lblSelectedSort.text = string.Empty;
    }

    ///<summary>
    /// 初期化
    /// タブ、リストをセット
    /// </summary>
    /// <param name='selectedTab'>
    /// 選択タブ
    /// </param>
    /// <param name='maxPage'>
    /// 最大ページ数
    /// </param>
    public void Initialize(int selectedTab, int maxPage) {
        // The tab is set first so the sort caption matches that tab. Then the pager is reset to
        // page 1 of maxPage.
        InitTabPanel(selectedTab);
        InitPager(maxPage);
    }

    ///<summary>
    ///タブパネル初期化
    ///</summary>
    public void InitTabPanel(int selectedTab) {
        // The per-tab sort fields are not touched here, so each tab keeps its own sort across tab
        // switches.
        selectedTabIndex = selectedTab;
        lblSelectedSort.text = IVResDefine.ToCaption(selectedSortType);
    }

    ///<summary>
    ///ページャー初期化
    ///</summary>
    private void InitPager(int maxPage) {
        if(pagerDiscard != null) {
            pagerDiscard.MaxPage = maxPage;
            pagerDiscard.CurrentPage = 1;
        }
    }

    /// <summary>
    /// 表示ページを切り替える
    /// </summary>
    private void OnChangePage(UGUIPager sender, int pageNew, int pageOld) {
        // The pager is 1-based but SwitchDispPage takes a 0-based index; for example, page 3 shows
        // index 2.
        ArmsDiscard.RefInstance.SwitchDispPage(pageNew - 1);
    }

    /// <summary>
    /// ソートタイプポップアップを開く
    /// </summary>
    private void OnClickSort(ClickableObj sender) {
        UGUIMenuButton btn = sender as UGUIMenuButton;
        btn.Prepare();

        this.LockCanvas();
        // The popup gets this tab's equipment type, which decides which sort buttons are usable.
        // It also gets the current sort as its preselected and cancel value, and calls
        // OnCloseSortPopup when it closes.
        ARDiscardListSortPopup.ShowPopup(this.canvasPopup.transform, this.selectedEquipType, this.selectedSortType, this.OnCloseSortPopup);
    }

    /// <summary>
    /// ソートタイプポップアップを閉じる
    /// </summary>
    private void OnCloseSortPopup(BaseModal view) {
        // After Cancel, popup.selectedSortType equals the sort that was passed in, so none of the
        // change branches below runs.
        ARDiscardListSortPopup popup = view as ARDiscardListSortPopup;

        switch(selectedTabIndex) {
            case 0:
                // The list is re-sorted and moved back to page 1 only when the chosen sort really
                // differs. Choosing the same sort leaves the current page as it is.
                if(this.sortTypeFireArms != popup.selectedSortType) {
                    this.sortTypeFireArms = popup.selectedSortType;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.FireArms, this.sortTypeFireArms, true);
                    this.pagerDiscard.CurrentPage = 1;
                }
                break;
            case 1:
                if(this.sortTypeVehicle != popup.selectedSortType) {
                    this.sortTypeVehicle = popup.selectedSortType;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.Vehicle, this.sortTypeVehicle, true);
                    this.pagerDiscard.CurrentPage = 1;
                }
                break;
            case 2:
                if(this.sortTypeArmor != popup.selectedSortType) {
                    this.sortTypeArmor = popup.selectedSortType;
                    ArmsDiscard.RefInstance.SortDiscardList(IVResDefine.DiscardEquipType.Armor, this.sortTypeArmor, true);
                    this.pagerDiscard.CurrentPage = 1;
                }
                break;
        }

        //ソートボタンの表示切り替え
        this.lblSelectedSort.text = IVResDefine.ToCaption(selectedSortType);

        // Pairs with LockCanvas in OnClickSort, giving clicks back to the panel's canvas.
        this.UnlockCanvas();
    }
}

//ポップアップのソートボタン
public class ARDiscardListSortPopup : BaseModal {
    /// <summary>
    /// Inspector で設定
    /// </summary>
    [SerializeField] private SortBtn btnSortBase = null;

    /// <summary>
    /// Inspector で設定
    /// </summary>
    [SerializeField] private UGUIMenuButton btnChange = null;

    /// <summary>
    /// Inspector で設定
    /// </summary>
    [SerializeField] private UGUIMenuButton btnCancel = null;

    /// <summary>
    /// Close state played by CloseStart. The popup is removed only when UnitSortPopupAnimationEnd
    /// runs.
    /// </summary>
    private static readonly int StateIDClosePopup = Animator.StringToHash("UnitSortPopupOut");

    /// <summary>
    /// Grid layout for the sort buttons: button i goes to column i % 4 and row i / 4. For example,
    /// i = 5 lands at x = -345 + 230 = -115 and y = 160 - 80 = 80.
    /// </summary>
    private const float ButtonStartY	= 160f;
    private const float ButtonStartX	= -345f;
    private const float ButtonGapY	= -80f;
    private const float ButtonGapX	= 230f;
    private const int ButtonCols = 4;

    private List<SortBtn> listSortButtons;

    /// <summary>
    /// 選択しているボタン
    /// </summary>
    private SortBtn btnSelected;

    /// <summary>
    /// Holds the sort passed to Initialize, so Cancel can restore it into selSortType.
    /// </summary>
    private IVResDefine.DiscardSortType defaultType = IVResDefine.DiscardSortType.None;
    private IVResDefine.DiscardSortType selSortType = IVResDefine.DiscardSortType.None;
    public IVResDefine.DiscardSortType selectedSortType {
        get { return selSortType; }
    }

    private Animator refAnimator;
    private Animator animator {
        get {
            if(refAnimator == null) {
                refAnimator = GetComponent<Animator>();
            }
            return refAnimator;
        }
    }

    /// <summary>
    /// ソートリストを表示する
    /// </summary>
    public static void ShowPopup(Transform parent, IVResDefine.DiscardEquipType equipType, IVResDefine.DiscardSortType defType, BaseModal.OnCloseModal callBack) {
        // Each call loads and instantiates a new popup from Resources. Initialize must run before
        // Show so the buttons exist when it appears.
        ARDiscardListSortPopup popup = Instantiate(Resources.Load<ARDiscardListSortPopup>("Prefabs/InvestigationView/ArmsDiscard/Popup/PopupARDiscardListSort"));
        popup.Initialize(equipType, defType);
        popup.Show(parent, callBack);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake() {
        base.Awake();

        if(btnChange != null) {
            btnChange.onClick = this.OnClickChange;
        }
        if(btnCancel != null) {
            btnCancel.onClick = this.OnClickCancel;
        }
        // The base button is only a template. It is hidden here, and Initialize clones it for each
        // sort type.
        if(btnSortBase != null) {
            btnSortBase.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize(IVResDefine.DiscardEquipType equipType, IVResDefine.DiscardSortType defType) {
        this.defaultType = defType;
        this.selSortType = defType;

        listSortButtons = new List<SortBtn>();
        // Creates 13 buttons whose index i is cast to DiscardSortType, so sort values 0 to 12 each
        // get one button. The last one (i = 12) sits at column 0, row 3, at y = 160 - 240 = -80.
        int length = 13;
        for(int i = 0; i < length; i++) {
            SortBtn newBtn = Instantiate (btnSortBase);
            // The clone is parented next to the template with worldPositionStays false, so the
            // localPosition set below is relative to that shared parent.
            newBtn.transform.SetParent (btnSortBase.transform.parent, false);
            IVResDefine.DiscardSortType type = (IVResDefine.DiscardSortType)i;
            newBtn.gameObject.SetActive (true);
            newBtn.Text = IVResDefine.ToCaption (type);
            newBtn.transform.localPosition = new Vector3 (ButtonStartX + ButtonGapX * (i % ButtonCols), ButtonStartY + ButtonGapY * (i / ButtonCols), 0f);
            newBtn.SortType = i;
            newBtn.onClick = this.OnClickSort;
            // A button stays visible but disabled when CanUse reports that the sort does not apply
            // to this equipment type.
            newBtn.IsEnable = IVResDefine.CanUse(type, equipType);
            // Marks the button matching the preselected sort. If defType is none of the 13 values,
            // btnSelected stays null and no button starts marked.
            if (type == defType) {
                newBtn.IsUsedSortBtn = true;
                this.btnSelected = newBtn;
            }
            listSortButtons.Add (newBtn);
        }
    }

    /// <summary>
    /// ソートボタンが押された
    /// </summary>
    private void OnClickSort(ClickableObj sender) {
        SortBtn sortBtn = sender as SortBtn;

        // Clicking the already marked button changes nothing but its look. Otherwise the old mark
        // is cleared and this button's sort becomes the result.
        if(sortBtn != this.btnSelected) {
            //前回選択項目のIsSelect = false
            if(this.btnSelected != null) {
                this.btnSelected.IsUsedSortBtn = false;
            }

            this.selSortType = (IVResDefine.DiscardSortType)sortBtn.SortType;
            this.btnSelected = sortBtn;
            this.btnSelected.IsUsedSortBtn = true;
        }

        sortBtn.Prepare();
    }

    /// <summary>
    /// 変更ボタンが押されたとき
    /// </summary>
    private void OnClickChange(ClickableObj sender) {
        // Confirms by closing with selSortType as last chosen. OnCloseSortPopup then reads it.
        this.CloseStart();
    }

    /// <summary>
    /// キャンセルボタンが押されたとき
    /// </summary>
    private void OnClickCancel(ClickableObj sender) {
        // Restores the sort the popup opened with, so the caller sees no change.
        this.selSortType = defaultType;
        this.CloseStart();
    }

    /// <summary>
    /// ポップアップを閉じる処理を開始する
    /// </summary>
    private void CloseStart() {
        // Clicks are blocked during the close animation so no sort can change after Change or
        // Cancel was pressed.
        this.LockClick();
        this.animator.Play(StateIDClosePopup);
    }

    /// <summary>
    /// アニメーションが終了した
    /// </summary>
    public void UnitSortPopupAnimationEnd() {
        // Hide runs before Destroy so the close callback fires while the popup's selectedSortType
        // can still be read.
        Hide();
        Destroy(gameObject);
    }
}
///廃棄一覧ノード
public class ARDiscardNodeBtn : UGUIMenuButton {
    //武器の記録画面と同じように生成元の何番スロットかの記憶に使う
    private int nodeID;
    /// <summary>
    /// Local copy of the selection state. It must match ArmsDiscard's selection, because ActionDone
    /// checks it against the 20-node cap.
    /// </summary>
    private bool isSelected;

    /// <summary>
    /// 武器廃棄処理クラスの取得
    /// </summary>
    private ArmsDiscard armsDiscard {
        // Not cached. Every access returns the current static ArmsDiscard.RefInstance.
        get {
            return ArmsDiscard.RefInstance;
        }
    }

    ///ビューに各ボタンクラスを伝える
    public void SetInfo(int _nodeID, bool _isSelected) {
        nodeID		= _nodeID;
        isSelected	= _isSelected;

        // The child "selected" image is the visible selection mark.
        transform.FindChild("selected").GetComponent<Image>().enabled = isSelected;

        // nodeID indexes the list of the current tab. Tab 0 uses weapons with category 1, tab 1
        // vehicles with category 2, and tab 2 tanks with category 3 and eff_kind. For any other
        // tab only the mark is updated.
        switch(armsDiscard.SelDispTab) {
            case 0:
                //武器種アイコンをかける
                transform.FindChild("armsIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(1, armsDiscard.arDisOwnList.weapons[nodeID].kind));
                //武器種名
                transform.FindChild("armsName").GetComponent<Text>().text = WeaponDef.GetEquipKindStr(1, armsDiscard.arDisOwnList.weapons[nodeID].kind);
                //武器名
                transform.FindChild("armsNameDetail").GetComponent<Text>().text = armsDiscard.arDisOwnList.weapons[nodeID].name;
                break;
            case 1:
                //武器種アイコンをかける
                transform.FindChild("armsIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(2, armsDiscard.arDisOwnList.vehicles[nodeID].kind));
                //武器種名
                transform.FindChild("armsName").GetComponent<Text>().text = WeaponDef.GetEquipKindStr(2, armsDiscard.arDisOwnList.vehicles[nodeID].kind);
                //武器名
                transform.FindChild("armsNameDetail").GetComponent<Text>().text = armsDiscard.arDisOwnList.vehicles[nodeID].name;
                break;
            case 2:
                //武器種アイコンをかける
                transform.FindChild("armsIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(3, armsDiscard.arDisOwnList.tanks[nodeID].eff_kind));
                //武器種名
                transform.FindChild("armsName").GetComponent<Text>().text = WeaponDef.GetEquipKindStr(3, armsDiscard.arDisOwnList.tanks[nodeID].eff_kind);
                //武器名
                transform.FindChild("armsNameDetail").GetComponent<Text>().text = armsDiscard.arDisOwnList.tanks[nodeID].name;
                break;
        }
    }

    //ノード選択
    protected override void ActionDone() {
        // The look is refreshed before the cap check, so a refused click still releases the button
        // visually.
        this.Prepare();
        if(this.IsPointerIn()) {
            this.OnPointerEnter();
        }

        //未選択で選択数が上限に達している時は何もしない
        if(!isSelected && armsDiscard.SelNodeCnt >= 20) {
            return;
        }

        armsDiscard.ActionSelectNode(nodeID);
        // SetSelected flips the state instead of setting it, so it must run exactly once per real
        // change made by ActionSelectNode.
        SetSelected();
    }

    //外部用
    public void SetSelected() {
        // Public so ArmsDiscard can flip this node's mark from outside, for example when its
        // selection changes elsewhere.
        isSelected = !isSelected;
        transform.FindChild("selected").GetComponent<Image>().enabled = isSelected;
    }
}
/// <summary>
/// Same lock, forward and unlock pattern as the check buttons. It starts the discard by calling
/// ActionSelBtn(1).
/// </summary>
public class ARDiscardStartBtn : UGUIMenuButton {
    protected GameObject env;

    /// <summary>
    /// 処理用クラスの取得
    /// </summary>
    private ArmsDiscard armsDiscard;
    private ArmsDiscard _ArmsDiscard {
        get {
            if(armsDiscard == null) {
                //武器廃棄の親Objを持ってくる
                env = GameObject.Find("ArmsDiscardDisp");
                //nullチェック
                if(env != null) {
                    armsDiscard = env.GetComponent<ArmsDiscard>();
                }
            }
            return armsDiscard;
        }
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnClickUp() {
        SetIsLockClickableObj(true);
        //上のボタン（タッチ判定・ボタン画像）
        base.OnClickUp();
    }

    //ボタン動作処理
    //廃棄を開始する
    protected override void ActionDone() {

        //武器廃棄の親objがあれば処理する
        if(_ArmsDiscard != null) {
            _ArmsDiscard.ActionSelBtn(1);
        }

        SetIsLockClickableObj(false);

        this.Prepare();
        if(this.IsPointerIn()) {
            this.OnPointerEnter();
        }
    }
}
