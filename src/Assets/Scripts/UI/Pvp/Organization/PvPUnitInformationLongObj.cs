/*
 * Shows one BattalionMember as a list row in one of three layouts chosen by
 * UODef.UnitInfoLongType: list, fix or fixing. Init picks the layout and switches the base
 * objects, and SetUnitData stores the member. MakePanel then fills the serialized Text and Image
 * widgets from that member and reveals "unitParameter", while ClearPanel hides it and drops the
 * data. OpenInfo and CloseInfo toggle the expanded frame and the remarks child for the current
 * layout. Children are looked up by name with transform.Find on each call, so the prefab hierarchy
 * must keep these names.
 */
using UnityEngine;
using UnityEngine.UI;
using MatchData;
//
//
// ユニット情報表示(配備、修復、修復中)
//

public class PvPUnitInformationLongObj : MonoBehaviour
{

	// ユニット情報
	[SerializeField]
    private Text battalionNoVal;
	[SerializeField]
    private Text charaNameVal;
	[SerializeField]
    private Image charaBanner;
	[SerializeField]
    private Image   charaKind;
	[SerializeField]
    private Text charaLevelVal;
	[SerializeField]
    private Text prmArmorVal;
   	[SerializeField]
    private Text prmVsInfantryVal;
   	[SerializeField]
    private Text prmVsArmorVal;
   	[SerializeField]
    private Text prmVsAviationVal;
	[SerializeField]
    private Text prmHpVal;
	[SerializeField]
    private Image   charaState;
	[SerializeField]
    private Image   charaBattlationNo;
	[SerializeField]
    private Image charaPvPBattalionNo;
	[SerializeField]
    private Image iconStriker;
	[SerializeField]
    private Text prmCostAmmunitionVal;
	[SerializeField]
    private Text prmCostFuelVal;
	[SerializeField]
    private Text prmSkillNameHeader;	// 合成強化：or職種：
	[SerializeField]
    private Text prmSkillNameVal;
	[SerializeField]
    private Text prmSkillInfoVal;
	
    /// 詳細とデッキ編成メニューの情報を表示することが条件のパネルの場合は、インスペクターから追加して
    [SerializeField]
    public Quarotor.Common.GUI.UGUIMenuButton btnListSelect;
    public int battalionNo;
	public int unitIndex;


    /// <summary>
    /// Awake defaults this to infoList, so a row used without Init still takes the list branch in
    /// OpenInfo, CloseInfo and MakePanel. Awake does not call ChangeType, so the base objects keep
    /// their prefab state.
    /// </summary>
    private UODef.UnitInfoLongType infoType;
    public bool LeaderFlag { get; set; }
	
	private BattalionMember unitData;
	public BattalionMember Data { get { return unitData; } }


	private void Awake(){
        infoType = UODef.UnitInfoLongType.infoList;
    }

	/// <summary>
	/// UnloadUnusedAssets frees assets nothing references any more, including sprites that
	/// MakePanel loaded through Resources. It runs asynchronously and scans all loaded assets.
	/// </summary>
	private void OnDestroy(){
		// GameObjectが破棄されたときにスプライトを１つのパスのみでキャッシュしている部分を解放

		// キャッシュの解放
		Resources.UnloadUnusedAssets();
	}

    public void Init(UODef.UnitInfoLongType type)
    {
        this.infoType = type;
        ChangeType(this.infoType);
    }

    /// <summary>
    /// Number 1 marks the leader: baseNormal is swapped for baseLeader and the number is
    /// recoloured. LeaderFlag is public, so setting it before this call gives the leader look to
    /// any number.
    /// </summary>
    public void SetBattalionNo(int no)
    {
        this.battalionNo = no;
        battalionNoVal.text = this.battalionNo.ToString();
        if (this.battalionNo == 1) { this.LeaderFlag = true; }
        if (this.LeaderFlag)
        {
            GameObject baseLeader = this.transform.Find("baseLeader").gameObject;
            baseLeader.SetActive(true);
            GameObject baseNormal = this.transform.Find("baseNormal").gameObject;
            baseNormal.SetActive(false);

			battalionNoVal.color = new Color32(126,51,13,255);
        }
    }

		/// <summary>
		/// Used when the row has no list position; the index is stored as -1.
		/// </summary>
		public void SetUnitData(BattalionMember data){
		SetUnitData(data, -1);
	}

	public void SetUnitData(BattalionMember data, int index){
		unitIndex = index;
		unitData = data;
	}

    /// <summary>
    /// Each case only turns objects on, apart from listBase. Nothing here turns fixBase, fixingBase
    /// or ListBtn off.
    /// </summary>
    private void ChangeType(UODef.UnitInfoLongType type)
    {
        switch (type)
        {
            case UODef.UnitInfoLongType.infoList:
                this.transform.Find("listBase").gameObject.SetActive(true);
                this.transform.Find("ListBtn").gameObject.SetActive(true);
                break;

            case UODef.UnitInfoLongType.infoFix:
                this.transform.Find("listBase").gameObject.SetActive(false);
                this.transform.Find("fixBase").gameObject.SetActive(true);
                break;

            case UODef.UnitInfoLongType.infoFixing:
                this.transform.Find("listBase").gameObject.SetActive(false);
                this.transform.Find("fixingBase").gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 詳細とデッキ編成メニューの情報を表示することが条件のパネルの場合は、インスペクターから追加して
    /// </summary>
    public void OpenInfo()
    {
        // フレームを広げる
        this.transform.Find("unitParameter").gameObject.SetActive(true);
        // The list layout uses unitListRemarks, while fix and fixing share unitFixFixingRemarks.
        switch (this.infoType)
        {
            case UODef.UnitInfoLongType.infoList:
                this.transform.Find("unitListRemarks").gameObject.SetActive(true);
                break;

            case UODef.UnitInfoLongType.infoFix:
            case UODef.UnitInfoLongType.infoFixing:
                this.transform.Find("unitFixFixingRemarks").gameObject.SetActive(true);
                break;
        }
    }



    public void CloseInfo()
    {
        this.transform.Find("unitParameter").gameObject.SetActive(false);
        switch (this.infoType)
        {
            case UODef.UnitInfoLongType.infoList:
                this.transform.Find("unitListRemarks").gameObject.SetActive(false);
                break;

            case UODef.UnitInfoLongType.infoFix:
            case UODef.UnitInfoLongType.infoFixing:
                this.transform.Find("unitFixFixingRemarks").gameObject.SetActive(false);
                break;
        }
    }
    /// 表示処理
    public void MakePanel(int battalionState, Sprite spt, bool isPvPFixUnit = false)
    {
        // With no data nothing changes, so the widgets keep whatever they showed before.
        if (unitData != null)
        {
            // 各種情報を表示
            charaNameVal.text = unitData.nickname;
            charaLevelVal.text = unitData.lv.ToString();

            // キャラのバナー
            charaBanner.sprite = spt;

            // 種別
            var image = UnitDef.GetCharacterKindImagePath(unitData.kind - 1, unitData.mrg);
            charaKind.sprite = Resources.Load<Sprite>(image);


            // unit_no 1 to 4 picks battalionNoIcon[unit_no - 1], e.g. unit_no 3 uses element 2.
            // Any other value hides the icon.
            if (Data.unit_no > 0 &&
                Data.unit_no <= 4)
            { // 運用時
                charaBattlationNo.sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[Data.unit_no - 1]);
                charaBattlationNo.gameObject.SetActive(true);
            }
            else
            { // 運用時以外
                charaBattlationNo.gameObject.SetActive(false);
            }

            // The PvP number badge shows when selected is above 0, or always when isPvPFixUnit is
            // true.
            charaPvPBattalionNo.gameObject.SetActive(Data.selected > 0);
            if (isPvPFixUnit)
            {
                charaPvPBattalionNo.gameObject.SetActive(true);
            }

            // ストライカー (非表示)
            if(iconStriker!=null)
                iconStriker.enabled = unitData.striker == 0 ? false : true;

            // unit_state
            string iconGrahpPath = string.Empty;
            // State 0 means no status. The sprite is left as it was, but its object is hidden just
            // below.
            if (unitData.state != 0)
            { // State = 0 表示なし
                iconGrahpPath = UODef.GetCharacterStateImagePath(unitData.state);
                charaState.sprite = Resources.Load<Sprite>(iconGrahpPath);
            }

            GameObject charaStateObj = this.transform.Find("unitParameter/charaState").gameObject;
            charaStateObj.SetActive(unitData.state != 0);

            // パラメータ
            prmArmorVal.text = unitData.def.ToString();
            prmVsInfantryVal.text = unitData.atk_sol.ToString();
            prmVsArmorVal.text = unitData.atk_amr.ToString();
            prmVsAviationVal.text = unitData.atk_fly.ToString();

            // hp
            prmHpVal.text =
                unitData.hp.ToString() + "/" + unitData.hp_max.ToString();

            // 補給
            prmCostAmmunitionVal.text = unitData.cost_amn.ToString();
            prmCostFuelVal.text = unitData.cost_fel.ToString();

            // gage
            GameObject hpBar;
            // The HP bar sits under the remarks child that matches the layout, and unknown types
            // fall back to the list one.
            switch (infoType)
            {
                case UODef.UnitInfoLongType.infoList:
                    hpBar = this.transform.Find("unitListRemarks/HpBar").gameObject;
                    break;

                case UODef.UnitInfoLongType.infoFix:
                case UODef.UnitInfoLongType.infoFixing:
                    hpBar = this.transform.Find("unitFixFixingRemarks/HpBar").gameObject;
                    break;

                default:
                    hpBar = this.transform.Find("unitListRemarks/HpBar").gameObject;
                    break;
            }
            var hpBarCtrl = hpBar.GetComponent<HpBarCtrl>();
            hpBarCtrl.setHp(unitData.hp, unitData.hp_max);

            // スキル
            if (!CommonDef.IsNullOrEmpty(unitData.skill))
            {
                // The enum value minus 1 matches the kind - 1 offset used above, e.g. kind 2
                // becomes enum value 1.
                switch ((UnitDef.UnitKind)unitData.kind - 1)
                {
                    case UnitDef.UnitKind.Garrison:     // 歩兵
                        prmSkillNameHeader.text = "職種：";
                        break;

                    case UnitDef.UnitKind.Weapon:       // 兵器
                        prmSkillNameHeader.text = "合成強化：";

                        // skill父要素を右に寄せる
                        Vector3 pos = prmSkillNameVal.rectTransform.anchoredPosition;
                        // The absolute values make repeated calls give the same layout. No other
                        // branch puts the position or size back.
                        pos.x = 123f;   // 152 - 29
                        Vector2 size = prmSkillNameVal.rectTransform.sizeDelta;
                        size.x = 201.8f;    // 231.8 - 30  
                        prmSkillNameVal.rectTransform.anchoredPosition = pos;
                        prmSkillNameVal.rectTransform.sizeDelta = size;
                        break;
                    default:
                        break;
                }
                prmSkillNameVal.text = unitData.skill[0].title;
                prmSkillInfoVal.text = unitData.skill[0].info;
				
                prmSkillNameVal.gameObject.SetActive(true);
                prmSkillInfoVal.gameObject.SetActive(true);
            }
            else
            {
                // Placeholders show when there is no skill. The objects' active state is left
                // unchanged in this branch.
                prmSkillNameVal.text = "-";
                prmSkillInfoVal.text = "-";
            }


            // The expanded frame opens here whether or not OpenInfo was called.
            GameObject unitParam = this.transform.Find("unitParameter").gameObject;
            unitParam.SetActive(true);
        }
    }

    /// <summary>
    /// After this, MakePanel does nothing until SetUnitData supplies a new member.
    /// </summary>
    public void ClearPanel()
    {
        GameObject unitParam = this.transform.Find("unitParameter").gameObject;
        unitParam.SetActive(false);
		unitData = null;
    }

}
