/*
 * Runs the organization screen as a phase machine that Update advances. Init builds the regular
 * and PvP member panels and enters LoadData. UpdateLoadingPhase posts the request for the current
 * phase and parses the reply, then asset preload and PrepareData fill the panels before the screen
 * settles in Organization. From Organization each click opens a popup under LockForPopup, and the
 * popup is either polled for IsClose or calls a public method back. ClosePopup returns to
 * Organization or restarts LoadData. battalionNo, IsPvPBattalionMode and the two JSON replies
 * carry state between these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 部隊編成の画面
/// 大隊のタブで大隊を選び、その大隊の隊員6人をパネルで表示する。
/// パネルから隊員の追加・変更（ReplacementPopup）、隊員詳細（UnitDetailPopup）を開き、
/// 大隊の解散、解体、隊員一覧、能力への切り替えを行う。
/// 対人戦大隊のタブでは対人戦大隊の隊員を対人戦用のパネル（PvPUnitInformationObj）で表示し、名前も変えられる。
/// </summary>
public class Organization : BaseView
{
    // 画面フェーズ
    public enum ViewPhase
    {
        /// <summary>
        /// Update does nothing in None, so no request is made until Init sets LoadData.
        /// </summary>
        None = -1,
        LoadData,
        PreLoadImageData,
        PrepareData,
        Organization,
        ViewReplacementPopup,
        DoMemberChange,
        ViewUnitDetailPopup,
        ViewBattalionDissolvePopup,
        DoDissolve,
        ViewDischargePopup,
        ViewPlayerAbilityPopup,
        ViewPvPNameInputPopup,
    }

    /// <summary>
    /// Each request takes the cycle GetData, WaitResponce, End. GetData posts once, WaitResponce
    /// polls the reply, and End resets to GetData and returns true on the following call.
    /// </summary>
    private enum LoadStep
    {
        GetData,
        WaitResponce,
        End
    }

    private const string PvPNameInputPopupPrefabPath = UODef.OrganizationPrefabPath + "Popup/PvPNameInputPopup";

    // 隊員パネルの位置（2列×3行）
    private static readonly float[,] UnitPanelPos = new float[,] {
        { -232f, 178f },
        { 232f, 178f },
        { -232f, 12f },
        { 232f, 12f },
        { -232f, -154f },
        { 232f, -154f }
    };

    // 大隊のタブ（第1～第4大隊、対人戦大隊）
    [SerializeField] private List<BtnTagBattlation> btnTagBattalions = new List<BtnTagBattlation>();
    /// <summary>
    /// Set from the name in the reply for the shown battalion, regular or PvP.
    /// </summary>
    [SerializeField] private Text lblBattalionName;
    // 隊員一覧へ
    [SerializeField] private UGUIMenuButton btnUnitList;
    // 大隊解散
    [SerializeField] private UGUIMenuButton btnDissolve;
    // 解体
    [SerializeField] private UGUIMenuButton btnDischarge;
    // 能力
    [SerializeField] private UGUIMenuButton btnAbility;
    // 対人戦大隊の名前変更
    [SerializeField] private UGUIMenuButton btnPvPTeamName;

    private ViewPhase currentViewPhase = ViewPhase.None;
    private LoadStep loadStep;
    private WWWDef.APIType api;
    /// <summary>
    /// Makes the first PrepareData close the scene loader and set up the main menu. Later reloads
    /// skip that.
    /// </summary>
    private bool isFirstLoad = true;

    // 表示中の大隊（0～3、対人戦大隊は4）
    private int battalionNo;
    /// <summary>
    /// The last regular battalion reply. It stays set while the PvP battalion is shown, because
    /// ReloadTabs reads act_num from it and error recovery reads idx from it.
    /// </summary>
    private UnitOrganizationJSONData unitJSONData;
    private PvPUnitOrganizationJSONData pvpUnitJSONData;

    /// <summary>
    /// Filled in step with pvpBattalionUnits, so slot i is at index i in both lists. MakePanels
    /// indexes both with battalionUnits.Count.
    /// </summary>
    private List<UnitInformationObj> battalionUnits = new List<UnitInformationObj>();
    private List<PvPUnitInformationObj> pvpBattalionUnits = new List<PvPUnitInformationObj>();

    // 隊員変更の対象パネルと、選ばれた隊員
    private int selectedPanelIndex;
    /// <summary>
    /// Set by the replacement popup through SetReplacementUnit or SetPvPReplacementUnit. Reset to
    /// null on open, so CloseReplacementPopup sends nothing when no unit was chosen.
    /// </summary>
    private BattalionMember replacementUnit;

    private GameObject replacementPopupObj;
    private UnitDetailPopup unitDetailPopup;
    private BattalionDissolvePopup battalionDissolvePopup;
    private DischargePopup dischargePopup;
    private PlayerAbilityPopup playerAbilityPopup;

    private UnitOrganizationView view;
    /// <summary>
    /// Found by object name on first use and then cached. GameObject.Find only sees active objects.
    /// </summary>
    private UnitOrganizationView View
    {
        get
        {
            if (view == null)
            {
                view = GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>();
            }
            return view;
        }
    }

    private UnitOrganizationBtnLockManager btnLockManager;
    /// <summary>
    /// Fetched from this GameObject on first use and then cached.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager
    {
        get
        {
            if (btnLockManager == null)
            {
                btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
            }
            return btnLockManager;
        }
    }

    private OrganizationResourceManager organizationResources;
    /// <summary>
    /// Fetched from this GameObject on first use and then cached. It preloads the asset bundles
    /// between LoadData and PrepareData.
    /// </summary>
    private OrganizationResourceManager OrganizationResources
    {
        get
        {
            if (organizationResources == null)
            {
                organizationResources = GetComponent<OrganizationResourceManager>();
            }
            return organizationResources;
        }
    }

    /// <summary>
    /// 対人戦大隊を表示しているか
    /// </summary>
    public bool IsPvPBattalionMode { get; private set; }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see the panels as this screen changes
    /// them.
    /// </summary>
    public List<UnitInformationObj> BattalionUnits { get { return battalionUnits; } }

    public List<PvPUnitInformationObj> PvPBattalionUnits { get { return pvpBattalionUnits; } }

    /// <summary>
    /// Lets Unity free assets that the destroyed panels and popups no longer reference.
    /// </summary>
    private void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 画面の初期化（UnitOrganizationViewから生成直後に呼ばれる）
    /// </summary>
    public void Init()
    {
        // Opens on battalion 1 in regular mode. The first request asks for that battalion.
        battalionNo = (int)UODef.BattalionNo.Battalion1;
        IsPvPBattalionMode = false;
        // The panels exist before any reply arrives, so SetUnitData always has slots to fill.
        MakeUnitPanels();

        foreach (var tab in btnTagBattalions)
        {
            // Every tab shares one handler, which reads BattalionNo from the tab that was pressed.
            tab.onClick = OnClickBattalionTab;
        }

        View.ShowLoadCircle();
        loadStep = LoadStep.GetData;
        // The next Update starts the first info request.
        currentViewPhase = ViewPhase.LoadData;
    }

    private void Update()
    {
        switch (currentViewPhase)
        {
            case ViewPhase.None:
                break;

            // Once the reply is parsed, members go onto their panels and the image preload starts.
            case ViewPhase.LoadData:
                if (UpdateLoadingPhase())
                {
                    SetUnitData();
                    OrganizationResources.StartPreloadAssetBundles();
                    currentViewPhase = ViewPhase.PreLoadImageData;
                }
                break;

            case ViewPhase.PreLoadImageData:
                if (OrganizationResources.IsPreloadFinished())
                {
                    currentViewPhase = ViewPhase.PrepareData;
                }
                break;

            // Runs for one frame only: it shows the panels, refreshes the tabs, unlocks the
            // screen's buttons and moves to Organization.
            case ViewPhase.PrepareData:
                MakePanels();
                ReloadTabs();
                View.HideLoadCircle();
                BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // Only the first load closes the scene loader and builds the main menu. Tab
                    // switches and reloads do not.
                    sceneLoader.CloseLoader();
                    mainFunction.BtnChange(MainFunction.MenuId.MenuForm);
                    mainFunction.DispMenuList();
                    mainFunction.DispTopInfo();
                }
                mainFunction.LockMenuBtn(false);
                currentViewPhase = ViewPhase.Organization;
                break;

            case ViewPhase.Organization:
                UpdateOrganization();
                break;

            case ViewPhase.ViewReplacementPopup:
                // ReplacementPopupからCloseReplacementPopupが呼ばれるのを待つ
                break;

            // The reply to a member change or a dissolve is parsed as battalion data, the same way
            // as an info reply. These phases then share the preload path with LoadData.
            case ViewPhase.DoMemberChange:
            case ViewPhase.DoDissolve:
                if (UpdateLoadingPhase())
                {
                    SetUnitData();
                    OrganizationResources.StartPreloadAssetBundles();
                    currentViewPhase = ViewPhase.PreLoadImageData;
                }
                break;

            case ViewPhase.ViewUnitDetailPopup:
                // Polled until the popup reports it has closed. The popup is read first and then
                // destroyed.
                if (unitDetailPopup != null && unitDetailPopup.IsClose)
                {
                    // A reload is needed when the popup asks for one or when a unit was
                    // discharged, which shows as a DischargeUid other than UnitDischargeUidNone.
                    bool isReload = unitDetailPopup.IsNeedReload || unitDetailPopup.DischargeUid != UODef.UnitDischargeUidNone;
                    Destroy(unitDetailPopup.gameObject);
                    unitDetailPopup = null;
                    ClosePopup(isReload);
                }
                break;

            case ViewPhase.ViewBattalionDissolvePopup:
                if (battalionDissolvePopup != null && battalionDissolvePopup.IsClose)
                {
                    UODef.SelectedPopUpBtn select = battalionDissolvePopup.Select;
                    Destroy(battalionDissolvePopup.gameObject);
                    battalionDissolvePopup = null;
                    // Only Yes posts the dissolve. Any other answer returns to the screen without
                    // a reload.
                    if (select == UODef.SelectedPopUpBtn.Yes)
                    {
                        View.ShowLoadCircle();
                        StartRequest(ViewPhase.DoDissolve);
                    }
                    else
                    {
                        ClosePopup(false);
                    }
                }
                break;

            case ViewPhase.ViewPlayerAbilityPopup:
                // PlayerAbilityPopupからDestroyPlayerAbilityPopupが呼ばれるのを待つ
                break;

            case ViewPhase.ViewPvPNameInputPopup:
                // PvPNameInputPopupからDestroyPvPTeamNameInputPopupが呼ばれるのを待つ
                break;

            case ViewPhase.ViewDischargePopup:
                if (dischargePopup != null && dischargePopup.IsClose)
                {
                    // Reloads only when a discharge actually happened.
                    bool isReload = dischargePopup.IsDischarge;
                    Destroy(dischargePopup.gameObject);
                    dischargePopup = null;
                    ClosePopup(isReload);
                }
                break;

        }
    }

    /// <summary>
    /// 編成画面の操作
    /// </summary>
    private void UpdateOrganization()
    {
        // Handles at most one click per frame: the first button found pressed opens its action and
        // returns.
        BtnLockManager.CheckIsBlink();

        // 表示していない大隊のパネルは非表示なので押されない
        for (int i = 0; i < pvpBattalionUnits.Count; i++)
        {
            PvPUnitInformationObj panel = pvpBattalionUnits[i];
            if (panel.BtnAdd.ClickAction())
            {
                panel.Select = PvPUnitInformationObj.SelectedBtn.Add;
                OpenReplacementPopup(i);
                return;
            }
            if (panel.BtnChange.ClickAction())
            {
                panel.Select = PvPUnitInformationObj.SelectedBtn.Change;
                OpenReplacementPopup(i);
                return;
            }
            if (panel.BtnDetail.ClickAction())
            {
                panel.Select = PvPUnitInformationObj.SelectedBtn.Detail;
                OpenUnitDetailPopup(i);
                return;
            }
        }

        // Regular panels share index i with the PvP loop above, so OpenReplacementPopup and
        // OpenUnitDetailPopup get the same slot index whichever set is shown.
        for (int i = 0; i < battalionUnits.Count; i++)
        {
            UnitInformationObj panel = battalionUnits[i];
            if (panel.BtnAdd.ClickAction())
            {
                panel.Select = UnitInformationObj.SelectedBtn.Add;
                OpenReplacementPopup(i);
                return;
            }
            if (panel.BtnChange.ClickAction())
            {
                panel.Select = UnitInformationObj.SelectedBtn.Change;
                OpenReplacementPopup(i);
                return;
            }
            if (panel.BtnDetail.ClickAction())
            {
                panel.Select = UnitInformationObj.SelectedBtn.Detail;
                OpenUnitDetailPopup(i);
                return;
            }
        }

        if (btnUnitList.ClickAction())
        {
            View.SwitchView(UnitOrganizationView.ViewPhase.UnitList);
            return;
        }
        if (btnDissolve.ClickAction())
        {
            OpenBattalionDissolvePopup();
            return;
        }
        if (btnDischarge.ClickAction())
        {
            OpenDischargePopup();
            return;
        }
        if (btnAbility.ClickAction())
        {
            OpenPlayerAbilityPopup();
            return;
        }
        if (btnPvPTeamName.ClickAction())
        {
            OpenPvPTeamNameInputPopup();
            return;
        }
    }

    /// <summary>
    /// タブで大隊を切り替える
    /// </summary>
    private void OnClickBattalionTab(ClickableObj sender)
    {
        // The cast holds because Init sets this handler only on BtnTagBattlation tabs.
        BtnTagBattlation tab = (BtnTagBattlation)sender;
        // Tabs are ignored while a request or popup is running, and the current battalion's tab
        // does nothing.
        if (currentViewPhase != ViewPhase.Organization || tab.BattalionNo == battalionNo)
        {
            return;
        }
        // battalionNo changes before the request, so UpdateLoadingPhase picks the regular or PvP
        // info API from the tab that was pressed.
        battalionNo = tab.BattalionNo;
        View.ShowLoadCircle();
        StartRequest(ViewPhase.LoadData);
    }

    /// <summary>
    /// 隊員パネルを6つ作る（対人戦大隊のパネルも6つ）
    /// </summary>
    private void MakeUnitPanels()
    {
        // Both panel sets are parented to the same unitArea child and share positions, and
        // MakePanels shows one set at a time.
        Transform parent = transform.Find("unitArea");
        // Builds UODef.MaxOfUnit panels of each kind. The PvP set starts hidden because the screen
        // opens in regular mode.
        for (int i = 0; i < UODef.MaxOfUnit; i++)
        {
            UnitInformationObj panel = Instantiate(Resources.Load<UnitInformationObj>(UODef.OrganizationUnitObjPrefabPath));
            panel.name = "unit" + (i + 1);
            PlaceUnitPanel(panel.transform, parent, i);
            battalionUnits.Add(panel);

            PvPUnitInformationObj pvpPanel = Instantiate(Resources.Load<PvPUnitInformationObj>(UODef.PvPOrganizationUnitObjPrefabPath));
            pvpPanel.name = "pvpUnit" + (i + 1);
            PlaceUnitPanel(pvpPanel.transform, parent, i);
            pvpPanel.gameObject.SetActive(false);
            pvpBattalionUnits.Add(pvpPanel);
        }
    }

    private void PlaceUnitPanel(Transform panel, Transform parent, int index)
    {
        panel.SetParent(parent);
        panel.localScale = Vector3.one;
        // The row of UnitPanelPos is the slot, e.g. index 3 gives (232, 12), the right column of
        // the middle row. Index must stay below the table's six rows.
        panel.localPosition = new Vector3(UnitPanelPos[index, 0], UnitPanelPos[index, 1], 0f);
    }

    /// <summary>
    /// 表示中の大隊のindex番目のパネルの隊員
    /// </summary>
    private BattalionMember PanelUnit(int index)
    {
        // Picks the panel set by the current mode. An empty slot returns null.
        return IsPvPBattalionMode ? pvpBattalionUnits[index].UnitData : battalionUnits[index].UnitData;
    }

    /// <summary>
    /// 受け取った大隊の隊員を各パネルに割り当てる（隊員のidxが何番目のパネルか）
    /// </summary>
    private void SetUnitData()
    {
        // PvP replies carry their own member list, so they are routed to SetPvPUnitData.
        if (IsPvPBattalionMode)
        {
            SetPvPUnitData();
            return;
        }
        // Every panel is cleared first, so members from the previously shown battalion are not
        // left on slots the new reply leaves empty.
        for (int i = 0; i < battalionUnits.Count; i++)
        {
            battalionUnits[i].SetUnitData(null);
        }
        if (unitJSONData.unit.member == null)
        {
            return;
        }
        foreach (BattalionMember member in unitJSONData.unit.member)
        {
            // idx is 1-based: idx 1 goes to panel 0, and idx 6 to panel 5. Null members and idx
            // outside 1 to Count are skipped.
            if (member != null && member.idx >= 1 && member.idx <= battalionUnits.Count)
            {
                battalionUnits[member.idx - 1].SetUnitData(member);
            }
        }
    }

    private void SetPvPUnitData()
    {
        for (int i = 0; i < pvpBattalionUnits.Count; i++)
        {
            pvpBattalionUnits[i].SetUnitData(null);
        }
        // A null member list leaves every PvP panel empty.
        if (pvpUnitJSONData.unit.member == null)
        {
            return;
        }
        foreach (BattalionMember member in pvpUnitJSONData.unit.member)
        {
            // Same 1-based mapping as the regular panels, e.g. idx 2 goes to panel 1.
            if (member != null && member.idx >= 1 && member.idx <= pvpBattalionUnits.Count)
            {
                pvpBattalionUnits[member.idx - 1].SetUnitData(member);
            }
        }
    }

    /// <summary>
    /// 各パネルを表示する（表示中の大隊のパネルだけを出す）
    /// </summary>
    private void MakePanels()
    {
        for (int i = 0; i < battalionUnits.Count; i++)
        {
            // Only the set for the current mode stays active, which is why UpdateOrganization can
            // check clicks on both sets.
            battalionUnits[i].gameObject.SetActive(!IsPvPBattalionMode);
            pvpBattalionUnits[i].gameObject.SetActive(IsPvPBattalionMode);
        }
        btnPvPTeamName.gameObject.SetActive(IsPvPBattalionMode);
        if (IsPvPBattalionMode)
        {
            MakePvPPanels();
            return;
        }

        int state = unitJSONData.unit.state;
        lblBattalionName.text = unitJSONData.unit.name;
        for (int i = 0; i < battalionUnits.Count; i++)
        {
            UnitInformationObj panel = battalionUnits[i];
            BattalionMember member = panel.UnitData;
            // Empty slots are cleared before SetUnitData(null) and MakePanel redraw them.
            if (member == null)
            {
                panel.ClearPanel();
            }
            // Passes the 1-based slot number, e.g. the third panel gets 3.
            panel.SetBattalionNo(i + 1);
            panel.SetUnitData(member);
            // The battalion state from the reply goes to every panel.
            panel.MakePanel(state);
        }

        // 出撃中の大隊は解散できない
        btnDissolve.IsEnable = state != (int)UODef.BattalionState.OnMission;
    }

    private void MakePvPPanels()
    {
        int state = pvpUnitJSONData.unit.state;
        lblBattalionName.text = pvpUnitJSONData.unit.name;
        for (int i = 0; i < pvpBattalionUnits.Count; i++)
        {
            PvPUnitInformationObj panel = pvpBattalionUnits[i];
            BattalionMember member = panel.UnitData;
            if (member == null)
            {
                panel.ClearPanel();
            }
            panel.SetBattalionNo(i + 1);
            panel.SetUnitData(member);
            panel.MakePanel(state);
        }

        // As for regular battalions, dissolve is disabled while the PvP battalion is on a mission.
        btnDissolve.IsEnable = state != (int)UODef.BattalionState.OnMission;
    }

    /// <summary>
    /// 選択中の大隊のタブを押せなくし、未放出の大隊のタブを無効にする（対人戦大隊のタブは放出に関わらない）
    /// </summary>
    private void ReloadTabs()
    {
        foreach (var tab in btnTagBattalions)
        {
            tab.Prepare();
            // A tab is enabled when it is not the current battalion and is either the PvP tab or
            // below act_num. E.g. with act_num 2 and battalion 0 shown, only tab 1 and the PvP tab
            // can be pressed.
            tab.IsEnable = tab.BattalionNo != battalionNo
                && (tab.BattalionNo == (int)UODef.BattalionNo.PvPBattalion || tab.BattalionNo < unitJSONData.unit.act_num);
        }
    }

    /// <summary>
    /// ポップアップを閉じて編成画面に戻る
    /// </summary>
    private void ClosePopup(bool isReload)
    {
        // A reload keeps battalionNo, so the same battalion is asked for again.
        if (isReload)
        {
            View.ShowLoadCircle();
            StartRequest(ViewPhase.LoadData);
            return;
        }
        // Without a reload, the buttons locked by LockForPopup are released and the tabs are
        // refreshed for the current battalion.
        BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        mainFunction.LockMenuBtn(false);
        ReloadTabs();
        currentViewPhase = ViewPhase.Organization;
    }

    /// <summary>
    /// ポップアップを開く間、編成画面のボタンを押せなくする
    /// </summary>
    private void LockForPopup()
    {
        // Locks the screen's buttons and the main menu. Either ClosePopup(false) or a finished
        // reload's PrepareData unlocks them.
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        mainFunction.LockMenuBtn(true);
    }

    /// <summary>
    /// Loads the prefab by component type from Resources and places it under this screen's parent
    /// at zero position and unit scale.
    /// </summary>
    private T CreatePopup<T>(string path) where T : Component
    {
        T popup = Instantiate(Resources.Load<T>(path));
        popup.transform.SetParent(transform.parent);
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;
        return popup;
    }

    #region 隊員変更
    /// <summary>
    /// 隊員変更のポップアップを開く
    /// </summary>
    private void OpenReplacementPopup(int index)
    {
        LockForPopup();
        selectedPanelIndex = index;
        replacementUnit = null;
        // Marks slot 0 of battalion 1 for the popup.
        bool isFirstBattalionLeader = battalionNo == (int)UODef.BattalionNo.Battalion1 && index == 0;
        ReplacementPopup popup = CreatePopup<ReplacementPopup>(UODef.OrganizationReplacementPopupPrefabPath);
        // Gives the popup this GameObject, from which it reaches SetReplacementUnit and
        // CloseReplacementPopup.
        popup.ParentObj = gameObject;
        popup.init(PanelUnit(index), battalionNo, isFirstBattalionLeader, IsPvPBattalionMode);
        replacementPopupObj = popup.gameObject;
        // Update waits in this phase until the popup calls CloseReplacementPopup.
        currentViewPhase = ViewPhase.ViewReplacementPopup;
    }

    /// <summary>
    /// 隊員変更のポップアップで選ばれた隊員（外すときは今の隊員）
    /// </summary>
    public void SetReplacementUnit(BattalionMember unit)
    {
        // When the current member is picked again, the request built later sends ecid 0 to remove
        // that member.
        replacementUnit = unit;
    }

    /// <summary>
    /// 対人戦大隊の隊員変更のポップアップで選ばれた隊員
    /// </summary>
    public void SetPvPReplacementUnit(BattalionMember unit)
    {
        // Writes the same field as SetReplacementUnit. The regular or PvP API is chosen later from
        // battalionNo.
        replacementUnit = unit;
    }

    /// <summary>
    /// 隊員変更のポップアップが閉じた。「はい」なら隊員を入れ替える
    /// </summary>
    public void CloseReplacementPopup(UODef.SelectedPopUpBtn select)
    {
        // The popup is destroyed before deciding, so it is gone on both paths below.
        Destroy(replacementPopupObj);
        replacementPopupObj = null;

        // Anything other than Yes, or Yes with no unit chosen, returns without a request.
        if (select != UODef.SelectedPopUpBtn.Yes || replacementUnit == null)
        {
            ClosePopup(false);
            return;
        }
        View.ShowLoadCircle();
        StartRequest(ViewPhase.DoMemberChange);
    }
    #endregion

    #region 対人戦大隊の名前
    /// <summary>
    /// 対人戦大隊の名前入力のポップアップを開く（ポップアップは編成画面の親から編成画面を探す）
    /// </summary>
    private void OpenPvPTeamNameInputPopup()
    {
        LockForPopup();
        PvPNameInputPopup popup = CreatePopup<PvPNameInputPopup>(PvPNameInputPopupPrefabPath);
        // Shows the popup with a null argument.
        popup.Show(null);
        currentViewPhase = ViewPhase.ViewPvPNameInputPopup;
    }

    /// <summary>
    /// 対人戦大隊の名前入力のポップアップが閉じた。「はい」なら名前は変わったので読み直す
    /// </summary>
    public void DestroyPvPTeamNameInputPopup(PvPNameInputPopup.Action closeAction, string teamName)
    {
        // No reference is kept, so the popup is found among the parent's children and destroyed.
        // Only OK reloads to show the new name.
        Destroy(transform.parent.GetComponentInChildren<PvPNameInputPopup>().gameObject);
        ClosePopup(closeAction == PvPNameInputPopup.Action.OK);
    }
    #endregion

    #region 隊員詳細
    private void OpenUnitDetailPopup(int index)
    {
        LockForPopup();
        // Marks slot 0 of battalion 1 as the first battalion's leader for the popup.
        bool isFirstBattalionLeader = battalionNo == (int)UODef.BattalionNo.Battalion1 && index == 0;
        unitDetailPopup = CreatePopup<UnitDetailPopup>(UODef.OrganizationUnitDetailPopupPrefabPath);
        unitDetailPopup.Init(PanelUnit(index), isFirstBattalionLeader, UnitDetailPopup.OpenMode.SelectedBattalion);
        currentViewPhase = ViewPhase.ViewUnitDetailPopup;
    }
    #endregion

    #region 大隊解散
    private void OpenBattalionDissolvePopup()
    {
        LockForPopup();
        // No Init call; Update reads the popup's Select once IsClose is set.
        battalionDissolvePopup = CreatePopup<BattalionDissolvePopup>(UODef.OrganizationBattalionDissolvePopupPrefabPath);
        currentViewPhase = ViewPhase.ViewBattalionDissolvePopup;
    }
    #endregion

    #region 解体
    private void OpenDischargePopup()
    {
        LockForPopup();
        dischargePopup = CreatePopup<DischargePopup>(UODef.OrganizationDischargePopupPrefabPath);
        dischargePopup.Init();
        currentViewPhase = ViewPhase.ViewDischargePopup;
    }
    #endregion

    #region 能力
    /// <summary>
    /// 能力の画面（UnitOrganizationViewの能力リスト）を開く
    /// </summary>
    private void OpenPlayerAbilityPopup()
    {
        LockForPopup();
        View.CreateAbilityList();
        // The list is made by the view, so the popup is found afterward among this screen's
        // parent's children.
        playerAbilityPopup = transform.parent.GetComponentInChildren<PlayerAbilityPopup>();
        currentViewPhase = ViewPhase.ViewPlayerAbilityPopup;
    }

    /// <summary>
    /// 能力の画面が閉じ終わった
    /// </summary>
    public void DestroyPlayerAbilityPopup()
    {
        // Expects playerAbilityPopup to have been found when the popup opened.
        Destroy(playerAbilityPopup.gameObject);
        playerAbilityPopup = null;
        ClosePopup(false);
    }
    #endregion

    #region 通信
    private void StartRequest(ViewPhase phase)
    {
        // Locks buttons for the request, so a tab switch with no popup is locked too.
        LockForPopup();
        // Resetting the step makes the next UpdateLoadingPhase post a new request for the given
        // phase.
        loadStep = LoadStep.GetData;
        currentViewPhase = phase;
    }

    /// <summary>
    /// 今のフェーズの通信を行い、受け取った大隊をunitJSONDataに入れる。終わったらtrue
    /// </summary>
    private bool UpdateLoadingPhase()
    {
        switch (loadStep)
        {
            case LoadStep.GetData:
                // 対人戦大隊は一つだけなので、大隊の番号を送らない（隊員変更は同じ形で送る）
                bool isPvP = battalionNo == (int)UODef.BattalionNo.PvPBattalion;
                switch (currentViewPhase)
                {
                    case ViewPhase.DoMemberChange:
                        api = isPvP ? WWWDef.APIType.PvPOrganizationUnitMemberDo : WWWDef.APIType.OrganizationUnitMemberDo;
                        UODef.UnitMemberDo memberDo = new UODef.UnitMemberDo();
                        memberDo.pid = 1;
                        // Indexes are sent 1-based, e.g. battalionNo 1 and panel index 2 give uidx
                        // 2 and midx 3.
                        memberDo.uidx = battalionNo + 1;
                        memberDo.midx = selectedPanelIndex + 1;
                        BattalionMember before = PanelUnit(selectedPanelIndex);
                        // An empty slot sends bcid 0.
                        memberDo.bcid = before != null ? before.uid : 0;
                        // 今の隊員が選ばれたら（解除）外す
                        memberDo.ecid = before != null && before.uid == replacementUnit.uid ? 0 : replacementUnit.uid;
                        netManager.PostRequest<UODef.UnitMemberDo>(api, memberDo);
                        break;
                    case ViewPhase.DoDissolve:
                        if (isPvP)
                        {
                            api = WWWDef.APIType.PvPOrganizationUnitDisband;
                            // The PvP dissolve is posted with no body.
                            netManager.PostRequest(api);
                            break;
                        }
                        api = WWWDef.APIType.OrganizationUnitDisband;
                        UODef.UnitDisband disband = new UODef.UnitDisband();
                        disband.pid = 1;
                        disband.uidx = battalionNo + 1;
                        netManager.PostRequest<UODef.UnitDisband>(api, disband);
                        break;
                    default:
                        // LoadData and any other phase fetch the shown battalion's data.
                        if (isPvP)
                        {
                            api = WWWDef.APIType.PvPOrganizationUnitInfo;
                            netManager.PostRequest(api);
                            break;
                        }
                        api = WWWDef.APIType.OrganizationUnitInfo;
                        UODef.UnitSettingInfo info = new UODef.UnitSettingInfo();
                        info.pid = 1;
                        info.idx = battalionNo + 1;
                        netManager.PostRequest<UODef.UnitSettingInfo>(api, info);
                        break;
                }
                // The response is checked from the next call on.
                loadStep = LoadStep.WaitResponce;
                break;

            case LoadStep.WaitResponce:
                // Stays in WaitResponce until the network state reaches Finish.
                if (netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    if (netManager.Result != WWWDef.Result.Success)
                    {
                        // エラーは通信側で表示される。今の大隊のまま戻る
                        loadStep = LoadStep.GetData;
                        View.HideLoadCircle();
                        // When a battalion has been shown before, battalionNo reverts to it and
                        // the screen returns to Organization. When nothing has loaded yet, the
                        // phase stays as it is with loadStep at GetData, so the next Update posts
                        // again.
                        if (unitJSONData != null)
                        {
                            // idx is 1-based, e.g. idx 2 restores battalionNo 1.
                            battalionNo = IsPvPBattalionMode ? (int)UODef.BattalionNo.PvPBattalion : unitJSONData.unit.idx - 1;
                            ClosePopup(false);
                        }
                        return false;
                    }
                    // 受け取った大隊を表示する
                    if (battalionNo == (int)UODef.BattalionNo.PvPBattalion)
                    {
                        // The PvP reply leaves battalionNo and unitJSONData unchanged.
                        pvpUnitJSONData = JsonUtil.Deserialize<PvPUnitOrganizationJSONData>(netManager.GetReponsJSON());
                    }
                    else
                    {
                        unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(netManager.GetReponsJSON());
                        // The reply decides the battalion shown, e.g. idx 3 gives battalionNo 2.
                        battalionNo = unitJSONData.unit.idx - 1;
                    }
                    // The mode follows the parsed battalion, so SetUnitData and MakePanels pick
                    // the matching panel set.
                    IsPvPBattalionMode = battalionNo == (int)UODef.BattalionNo.PvPBattalion;
                    // True is returned on the next call, from End.
                    loadStep = LoadStep.End;
                }
                break;

            case LoadStep.End:
                loadStep = LoadStep.GetData;
                return true;
        }
        // False while a request is posted or waiting, and on failure.
        return false;
    }
    #endregion
}
