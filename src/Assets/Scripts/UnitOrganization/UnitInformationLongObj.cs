/*
 * Displays one battalion member as a long information panel. Init picks a layout type (list, fix
 * or fixing), which decides the base object ChangeType shows and the remarks child that OpenInfo,
 * CloseInfo and MakePanel use. SetUnitData only stores the member and its index. MakePanel then
 * fills names, icons, parameters and the HP bar from that member and shows unitParameter, while
 * ClearPanel hides it and drops the member. SetBattalionNo labels the panel on its own and
 * switches to the leader background. All children are looked up by name under this transform, so
 * the prefab must contain them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitInformationLongObj : MonoBehaviour
{
    /// <summary>
    /// SetBattalionNo only ever sets this to true; a caller can set it beforehand so that a number
    /// other than 1 still gets the leader styling.
    /// </summary>
    public bool LeaderFlag { get; set; }


    // 戦隊No由来情報
    [SerializeField] Text battalionNoVal;

    // キャラクター由来情報
    [SerializeField] Text charaNameVal;

    [SerializeField] Image  charaBanner;
    [SerializeField] Image charaKind;
    [SerializeField] Text charaLevelVal;
    [SerializeField] Text prmArmorVal;
    [SerializeField] Text prmVsInfantryVal;
    [SerializeField] Text prmVsArmorVal;
    [SerializeField] Text prmVsAviationVal;
    [SerializeField] Text prmHpVal;

    [SerializeField] Image charaState;

    // キャラクター状態
    [SerializeField] Image charaBattlationNo;
    [SerializeField] Image charaPvPBattalionNo;

    // 資源系
    [SerializeField] Text prmCostAmmunitionVal;
    [SerializeField] Text prmCostFuelVal;

    [SerializeField] Image imgStriker;

    //キャラクター一覧ボタン
    [SerializeField] public Quarotor.Common.GUI.UGUIMenuButton btnListSelect;

    public int battalionNo;

    /// <summary>
    /// Holds -1 when the member was set through the one-argument SetUnitData.
    /// </summary>
    public int unitIndex;

    /// <summary>
    /// Starts as infoList in Awake, so OpenInfo and MakePanel use the list remarks if Init is never
    /// called.
    /// </summary>
    UODef.UnitInfoLongType infoType;

    BattalionMember unitData = null;

    public BattalionMember Data
    {
        get
        {
            return unitData;
        }
    }

    void Awake()
    {
        infoType = UODef.UnitInfoLongType.infoList;
    }

    void OnDestroy()
    {
		Resources.UnloadUnusedAssets();
	}

    //UI処理
    public void Init(UODef.UnitInfoLongType type)
    {
        infoType = type;
        ChangeType(infoType);
    }

    //戦隊Noのセット
    public void SetBattalionNo(int no)
    {
        battalionNo = no;

        // Appending an empty string turns the number into text, so 3 becomes "3".
        battalionNoVal.text = battalionNo + "";

        if (battalionNo == 1)
        {
            LeaderFlag = true;
        }

        // Leader styling swaps baseNormal for baseLeader and recolors the number; the style is
        // applied only here, not undone.
        if (LeaderFlag)
        {
            //戦隊No1のみ背景赤
            GameObject LeaderBase = transform.Find("baseLeader").gameObject;
            LeaderBase.SetActive(true);

            //通常の背景を非表示
            GameObject NormalBase = transform.Find("baseNormal").gameObject;
            NormalBase.SetActive(false);

            //戦隊No1は茶色い文字
            battalionNoVal.color = new Color32(126, 51, 13, 255);
        }
    }

    //キャラクター情報のセット
    public void SetUnitData(BattalionMember data)
    {
        // Index -1 marks a member that has no list position.
        SetUnitData(data, -1);
    }

    //キャラクター情報のセット
    public void SetUnitData(BattalionMember data, int index)
    {
        unitIndex = index;
        unitData = data;
    }

    void ChangeType(UODef.UnitInfoLongType type)
    {
        // Only the objects named in each case are changed; the other bases keep whatever active
        // state the prefab gave them.
        switch (type)
        {
            case UODef.UnitInfoLongType.infoList:
                transform.Find("listBase").gameObject.SetActive(true);
                transform.Find("ListBtn").gameObject.SetActive(true);
                break;
            case UODef.UnitInfoLongType.infoFix:
                transform.Find("listBase").gameObject.SetActive(false);
                transform.Find("fixBase").gameObject.SetActive(true);
                break;
            case UODef.UnitInfoLongType.infoFixing:
                transform.Find("listBase").gameObject.SetActive(false);
                transform.Find("fixingBase").gameObject.SetActive(true);
                break;
        }
    }

    public void OpenInfo()
    {
        transform.Find("unitParameter").gameObject.SetActive(true);

        // The fix and fixing types share unitFixFixingRemarks, and the list type uses
        // unitListRemarks.
        switch (infoType)
        {
            case UODef.UnitInfoLongType.infoList:
                transform.Find("unitListRemarks").gameObject.SetActive(true);
                break;
            case UODef.UnitInfoLongType.infoFix:
            case UODef.UnitInfoLongType.infoFixing:
                transform.Find("unitFixFixingRemarks").gameObject.SetActive(true);
                break;
        }
    }

    public void CloseInfo()
    {
        transform.Find("unitParameter").gameObject.SetActive(false);

        switch (infoType)
        {
            case UODef.UnitInfoLongType.infoList:
                transform.Find("unitListRemarks").gameObject.SetActive(false);
                break;
            case UODef.UnitInfoLongType.infoFix:
            case UODef.UnitInfoLongType.infoFixing:
                transform.Find("unitFixFixingRemarks").gameObject.SetActive(false);
                break;
        }
    }

    //キャラクター情報の更新
    public void MakePanel(int battalionState, Sprite spt)
    {
        // With no member stored, nothing is redrawn and the panel keeps its previous contents, so
        // SetUnitData must come first.
        if (unitData != null)
        {
            //名前
            charaNameVal.text = unitData.nickname;

            //レベル
            charaLevelVal.text = unitData.lv + "";

            // The caller supplies the banner sprite; it is not loaded here.
            charaBanner.sprite = spt;

            // The 1-based kind is shifted to a 0-based index, so kind 3 looks up index 2 together
            // with mrg.
            string pathKind = UnitDef.GetCharacterKindImagePath(unitData.kind - 1, unitData.mrg); //kindには0が入っていないので・・・
            charaKind.sprite = Resources.Load<Sprite>(pathKind);

            //戦隊編成番号
            if(Data.unit_no > 0 && Data.unit_no <= 4)
            {
                // unit_no values 1 to 4 map to icon entries 0 to 3, so unit_no 2 uses entry 1; any
                // other value hides the icon.
                charaBattlationNo.sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[Data.unit_no - 1]);
                charaBattlationNo.gameObject.SetActive(true);
            }
            else
            {
                charaBattlationNo.gameObject.SetActive(false);
            }

            if (Data.selected > 0)
            {
                // Only visibility changes here; the PvP icon keeps the sprite it already has.
                charaPvPBattalionNo.gameObject.SetActive(true);
            }
            else
            {
                charaPvPBattalionNo.gameObject.SetActive(false);
            }


            //特殊状態
            string pathState = "";
            // The sprite is loaded only for a nonzero state; for state 0 the old sprite stays but
            // the image is hidden just below.
            if (unitData.state != 0)
            {
                pathState = UODef.GetCharacterStateImagePath(unitData.state);
                charaState.sprite = Resources.Load<Sprite>(pathState);
            }

            GameObject imgState = transform.Find("unitParameter/charaState").gameObject;
            if (unitData.state != 0)
            {
                imgState.SetActive(true);
            }
            else
            {
                imgState.SetActive(false);
            }

            //パラメータ
            prmArmorVal.text = unitData.def + "";
            prmVsInfantryVal.text = unitData.atk_sol + "";
            prmVsArmorVal.text = unitData.atk_amr + "";
            prmVsAviationVal.text = unitData.atk_fly + "";
            // Shows current and maximum HP, so 40 and 120 give "40/120".
            prmHpVal.text = unitData.hp + "/" + unitData.hp_max;

            prmCostAmmunitionVal.text = unitData.cost_amn + "";
            prmCostFuelVal.text = unitData.cost_fel + "";

            // The null check lets prefabs without a striker image use this panel; any nonzero
            // striker value shows the image.
            if(imgStriker != null)
            {
                imgStriker.enabled = (unitData.striker == 0) ? false : true;
            }

            GameObject HpBar;
            // The HP bar lives under whichever remarks child matches the layout type, and any
            // other type falls back to the list remarks.
            switch (infoType)
            {
                case UODef.UnitInfoLongType.infoList:
                    HpBar = transform.Find("unitListRemarks/HpBar").gameObject;
                    break;
                case UODef.UnitInfoLongType.infoFix:
                case UODef.UnitInfoLongType.infoFixing:
                    HpBar = transform.Find("unitFixFixingRemarks/HpBar").gameObject;
                    break;
                default:
                    HpBar = transform.Find("unitListRemarks/HpBar").gameObject;
                    break;
            }

            HpBarCtrl ctrl = HpBar.GetComponent<HpBarCtrl>();
            ctrl.setHp(unitData.hp, unitData.hp_max);

            //パラメーターを表示
            GameObject unitParameter = transform.Find("unitParameter").gameObject;
            // The parameters are shown only after every field is filled.
            unitParameter.SetActive(true);
        }
    }

    //キャラクター情報の削除
    public void ClearPanel()
    {
        // After this, MakePanel draws nothing until SetUnitData supplies a new member.
        GameObject unitParameter = transform.Find("unitParameter").gameObject;
        unitParameter.SetActive(false);
        unitData = null;
    }
}
