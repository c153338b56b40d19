/*
 * Drives one battalion slot panel: a member's name, level, banner, kind, status and PvP marks,
 * stats and HP bar, plus add, change and detail buttons. SetBattalionNo labels the slot and
 * switches slot 1, or a slot already flagged as leader, to the leader base. SetUnitData only
 * stores the member. MakePanel then either fills everything from it, taking the banner from
 * OrganizationResourceManager, or for an empty slot shows just the add button. A battalionState of
 * 2 disables the buttons. ClearPanel hides the contents and forgets the member. Both paths end in
 * ClearBtnSelect, which resets Select and stops every button blinking.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class UnitInformationObj : BaseModal
{
    /// <summary>
    /// Records which button the player picked; Start and ClearBtnSelect reset it to None.
    /// </summary>
    public enum SelectedBtn
    {
        None = 0,
        Add,
        Change,
        Detail
    }

    [SerializeField] private Text lblBattalionNo;
    [SerializeField] private Text charaNameVal;
    [SerializeField] private Image charaBanner;
    [SerializeField] private Image charaKind;
    [SerializeField] private Text charaLevelVal;
    [SerializeField] private Text prmArmorVal;
    [SerializeField] private Text prmVsInfantryVal;
    [SerializeField] private Text prmVsArmorVal;
    [SerializeField] private Text prmVsAviationVal;
    [SerializeField] private Text prmHpVal;
    [SerializeField] private Image charaState;
	[SerializeField] private Image pvpIcon;
    [SerializeField] private Image imgStriker;

    [Header("Button")]
    [SerializeField]
    private UGUIMenuButton btnAdd;
    [SerializeField]
    private UGUIMenuButton btnChange;
    [SerializeField]
    private BtnUnitDetail btnDetail;


    private int battalionNo;
    private BattalionMember unitData;
    private SelectedBtn select;

    public UGUIMenuButton BtnAdd { get { return btnAdd; } }
    public UGUIMenuButton BtnChange { get { return btnChange; } }
    /// <summary>
    /// The detail button is a BtnUnitDetail, exposed here through its UGUIMenuButton type.
    /// </summary>
    public UGUIMenuButton BtnDetail { get { return btnDetail; } }

    /// <summary>
    /// Nothing in this class ever resets it to false. SetBattalionNo sets it for slot 1, and it
    /// also applies the leader look when set to true beforehand for any slot.
    /// </summary>
    public bool LeaderFlag { get; set; }

    public int BattalionNo { get { return battalionNo; } set { battalionNo = value; } }

    public BattalionMember UnitData { get { return unitData; } set { unitData = value; } }

    public SelectedBtn Select { get { return select; } set { select = value; } }

    void OnDestroy()
    {
        // 画像を開放する ※Resourcesから読み込んでいる画像のみ
        Resources.UnloadUnusedAssets();
    }


    protected override void Start()
    {
        base.Start();
        //初期化処理
        Select = SelectedBtn.None;
    }


    public void SetBattalionNo(int no)
    {
        battalionNo = no;
        lblBattalionNo.GetComponent<Text>().text = battalionNo.ToString();
        if (battalionNo == 1)
        {
            LeaderFlag = true;
        }

        if (LeaderFlag)
        {
            // FindChild returns null for a missing child, so the leader layout needs children
            // named "baseLeader" and "baseNormal", or .gameObject throws.
            GameObject BaseObj = transform.FindChild("baseLeader").gameObject;
            BaseObj.SetActive(true);
            GameObject BaseOldObj = transform.FindChild("baseNormal").gameObject;
            BaseOldObj.SetActive(false);

            lblBattalionNo.GetComponent<Text>().color = new Color32(126, 51, 13, 255);
        }
    }

    /// <summary>
    /// 特定の隊員情報を反映する
    /// </summary>
    /// <param name="data"></param>
    public void SetUnitData(BattalionMember data)
    {
        // Only stores the member; nothing is drawn until MakePanel runs.
        unitData = data;
        if (unitData != null)
        {

        }
    }

    /// <summary>
    /// battalionState 2 locks the buttons; any other value unlocks them.
    /// </summary>
    public void MakePanel(int battalionState)
    {
        if (unitData != null)
        {
            // キャラの名前
            charaNameVal.GetComponent<Text>().text = unitData.nickname;
            
            // キャラのレベル
            charaLevelVal.GetComponent<Text>().text = unitData.lv.ToString();

            // バナーにキャラクターの画像を表示
            Sprite tmpSprite = OrganizationResourceManager.Instance.GetBannerSprite(this);
            // Null when the preload has not finished or no banner matches this member's uid, so
            // the default "banner_base" sprite from Resources is shown instead.
            if (tmpSprite != null) {
                charaBanner.GetComponent<Image>().sprite = tmpSprite;
            }
            else {
                charaBanner.GetComponent<Image>().sprite = Resources.Load<Sprite>("banner_base");
            }

            // キャラの種類
            string targetCharacterKind = UnitDef.GetCharacterKindImagePath(unitData.kind - 1, unitData.mrg);
            charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(targetCharacterKind);

            // キャラのステータスアイコン
            string targetCharacterState = string.Empty;
            // A state of 0 means no status: no icon is loaded and the status object is hidden, so
            // an old icon stays but is invisible.
            if (unitData.state != 0) {
                targetCharacterState = UnitDef.GetUnitStateIconPath(unitData.state);
                charaState.GetComponent<Image>().sprite = Resources.Load<Sprite>(targetCharacterState);
            }

            GameObject charaStateObj = transform.FindChild("unitParameter/charaState").gameObject;
            if (unitData.state != 0) {
                charaStateObj.SetActive(true);
            }
            else {
                charaStateObj.SetActive(false);
            }

			// pvp出撃中のマーク表示
			if (unitData.selected > 0) {
				pvpIcon.gameObject.SetActive(true);
			} else {
				pvpIcon.gameObject.SetActive(false);
			}

            // ストライカーのマーク表示
            imgStriker.enabled = unitData.striker == 0 ? false : true;

            // 防御力
            prmArmorVal.GetComponent<Text>().text = unitData.def.ToString();
            
            // vs 歩兵
            prmVsInfantryVal.GetComponent<Text>().text = unitData.atk_sol.ToString();
            
            // vs 装甲
            prmVsArmorVal.GetComponent<Text>().text = unitData.atk_amr.ToString();
            
            // vs 航空
            prmVsAviationVal.GetComponent<Text>().text = unitData.atk_fly.ToString();
            
            // HP
            prmHpVal.GetComponent<Text>().text = unitData.hp.ToString() + "/" + unitData.hp_max.ToString();

            // HPBar
            GameObject hpBarObj = transform.FindChild("unitParameter/HpBar").gameObject;
            
            // Values are set before HpVarUpdate so the bar redraws with this member's HP; with hp
            // 30 and hp_max 100 the label above reads "30/100".
            HpBarCtrl hpBar = hpBarObj.GetComponent<HpBarCtrl>();
            hpBar.setHp(unitData.hp, unitData.hp_max);
            hpBar.HpVarUpdate();

            // パラメータ用のオブジェクト
            GameObject unitParamObj = transform.FindChild("unitParameter").gameObject;
            unitParamObj.SetActive(true);
            
            // パネル更新用のボタン
            GameObject btnChangeObj = transform.FindChild("btnChange").gameObject;
            btnChangeObj.SetActive(true);

            // キャラクター詳細用のボタン
            GameObject btnDetailObj = transform.FindChild("btnDetail").gameObject;
            // Prepare is called before the button is activated.
            btnDetailObj.GetComponent<UGUIMenuButton>().Prepare();
            btnDetailObj.SetActive(true);

            // 全滅した場合キャラクター変更、詳細が無効になる
            if (battalionState == 2) {
                btnChangeObj.GetComponent<UGUIMenuButton>().IsEnable = false;
                btnChangeObj.GetComponent<UGUIMenuButton>().IsUsed = true;
                btnDetailObj.GetComponent<UGUIMenuButton>().IsEnable = false;
                btnDetailObj.GetComponent<UGUIMenuButton>().IsUsed = true;
            }
            else {
                btnChangeObj.GetComponent<UGUIMenuButton>().IsEnable = true;
                btnChangeObj.GetComponent<UGUIMenuButton>().IsUsed = false;
                btnDetailObj.GetComponent<UGUIMenuButton>().IsEnable = true;
                btnDetailObj.GetComponent<UGUIMenuButton>().IsUsed = false;
            }

            // 隊員追加用のボタン
            GameObject btnAddObj = transform.FindChild("btnAdd").gameObject;
            btnAddObj.GetComponent<UGUIMenuButton>().Prepare();
            // A filled slot never offers the add button.
            btnAddObj.SetActive(false);
        }
        else
        {
            // 隊員追加用のボタン
            GameObject btnAddObj = transform.FindChild("btnAdd").gameObject;
            btnAddObj.GetComponent<UGUIMenuButton>().Prepare();
            btnAddObj.SetActive(true);

            // 全滅した場合キャラクター追加、変更が無効になる
            if (battalionState == 2) {
                btnChange.GetComponent<UGUIMenuButton>().IsEnable = false;
                btnChange.GetComponent<UGUIMenuButton>().IsUsed = true;
                btnDetail.GetComponent<UGUIMenuButton>().IsEnable = false;
                btnDetail.GetComponent<UGUIMenuButton>().IsUsed = true;
                btnAddObj.GetComponent<UGUIMenuButton>().IsEnable = false;
                btnAddObj.GetComponent<UGUIMenuButton>().IsUsed = true;
            }
            else {
                btnAddObj.GetComponent<UGUIMenuButton>().IsEnable = true;
                btnAddObj.GetComponent<UGUIMenuButton>().IsUsed = false;
                
            }
        }

        // Runs on both paths, so a rebuilt panel never keeps an old selection or blinking button.
        ClearBtnSelect();
    }

    /// <summary>
    /// Hides the parameters and all three buttons and resets the banner. The number label and
    /// leader base are left untouched.
    /// </summary>
    public void ClearPanel()
    {
        // パラメータ用のオブジェクト
        GameObject unitParamObj = transform.FindChild("unitParameter").gameObject;
        unitParamObj.SetActive(false);

        // バナーの画像を初期状態に戻す
        charaBanner.GetComponent<Image>().sprite = Resources.Load<Sprite>("banner_base");

        // 隊員追加用のボタン
        GameObject btnAddObj = transform.FindChild("btnAdd").gameObject;
        btnAddObj.SetActive(false);

        // パネル更新用のボタン
        GameObject btnChangeObj = transform.FindChild("btnChange").gameObject;
        btnChangeObj.SetActive(false);

        // キャラクター詳細用のボタン
        GameObject btnDetailObj = transform.FindChild("btnDetail").gameObject;
        btnDetailObj.SetActive(false);

        // パネルに表示している参加者データを空にする
        unitData = null;

        ClearBtnSelect();
    }

    /// <summary>
    /// Also stops the blinking on all three buttons, which the panel keeps as serialized fields.
    /// </summary>
    public void ClearBtnSelect()
    {
        Select = SelectedBtn.None;
        btnChange.GetComponent<UGUIMenuButton>().isBlink = false;
        btnAdd.GetComponent<UGUIMenuButton>().isBlink = false;
        btnDetail.GetComponent<UGUIMenuButton>().isBlink = false;
    }
}
