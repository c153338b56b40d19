/*
 * Fills one unit's info panel from a BattalionMember. SetUnitData stores the member and an index,
 * then MakePanel writes the name, level, banner, kind icon, battalion and PvP badges, state icon
 * and HP bar, and highlights any boosted stat or gained experience. MakePanel only switches
 * highlights on and never turns them off, so a panel that is reused needs ClearPanel first to
 * restore the normal colours and hide the up icons. ClearPanel also drops the stored member, so
 * MakePanel draws nothing until SetUnitData is called again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitInfomationMaterialObj : MonoBehaviour {
    [SerializeField] private Text charaNameVal = null;
    [SerializeField] private Image charaBanner = null;
    [SerializeField] private Image charaKind = null;
    [SerializeField] private Text charaLevelVal = null;
    [SerializeField] private Image charaState = null;
    [SerializeField] private Image charaBattlationNo = null;
    [SerializeField] private Image charaPvPBattalionNo = null;
    [SerializeField] private Image imgStriker = null;

    [SerializeField] private Image imgArmorUp = null;
    [SerializeField] private Image imgVsInfantryUp = null;
    [SerializeField] private Image imgVsArmorUp = null;
    [SerializeField] private Image imgVsAviationUp = null;
    [SerializeField] public RemodelingListBtn btnListSelect = null;

    [SerializeField] private Image imgArmorBase = null;
    [SerializeField] private Image imgVsInfantryBase = null;
    [SerializeField] private Image imgVsArmorBase = null;
    [SerializeField] private Image imgVsAviationBase = null;

    [SerializeField] private Text armorStr = null;
    [SerializeField] private Text vsInfantryStr = null;
    [SerializeField] private Text vsArmorStr = null;
    [SerializeField] private Text vsAviationStr = null;

    [SerializeField] private Text txtGetExpVal = null;
    [SerializeField] private GameObject goExpParamRoot = null;
    [SerializeField] private Image imgExpBasePanel = null;

    [SerializeField] private GameObject goDefaultParamRoot = null;

    public int battalionNo = 0; 
    /// <summary>
    /// Set by SetUnitData; the one-argument overload stores -1.
    /// </summary>
    public int unitIndex = 0;
    private BattalionMember unitData = null;

    /// <summary>
    /// Text colours: ClearPanel applies normalColor and MakePanel applies upColor to the stat
    /// labels of boosted stats.
    /// </summary>
    private Color32 normalColor = new Color32(169, 169, 169, 255);
    private Color32 upColor = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Background colours for the stat panels, paired the same way: normal on clear, up when a
    /// bonus is positive.
    /// </summary>
    private Color32 normalBaseColor = new Color32(47, 51, 44, 255);
    private Color32 upBaseColor = new Color32(42, 150, 160, 255);

    public BattalionMember Data {
        get {
            return this.unitData;
        }
    }

    void OnDestroy() {
        // リソース解放
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// パラメータのセット
    /// </summary>
    public void SetUnitData(BattalionMember data) {
        // Uses -1 as the index when the caller has no list position to record.
        SetUnitData(data, -1);
    }

    /// <summary>
    /// パラメータのセット
    /// </summary>
    public void SetUnitData(BattalionMember data, int index) {
        this.unitIndex = index;
        this.unitData = data;
    }

    /// <summary>
    /// パネルにデータを表示する
    /// </summary>
    public void MakePanel(int battalionState) {

        // With no stored member the panel is left exactly as it was.
        if (unitData != null) {
            // 各ステータス情報
            charaNameVal.GetComponent<Text>().text = unitData.nickname;
            charaLevelVal.GetComponent<Text>().text = unitData.lv.ToString();
            charaBanner.GetComponent<Image>().sprite = RemodelingResourceManager.Instance.GetBannerSprite(this);
            // kind is 1-based here and converted to the 0-based value the path lookup takes,
            // together with mrg.
            string kindPath = UnitDef.GetCharacterKindImagePath(unitData.kind - 1, unitData.mrg);
            charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(kindPath);
            // Only unit_no 1 to 4 have icons, mapped to indices 0 to 3 (unit_no 3 uses
            // battalionNoIcon[2]); every other value hides the badge.
            if (Data.unit_no > 0 && Data.unit_no <= 4) {
                charaBattlationNo.GetComponent<Image>().sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[Data.unit_no - 1]);
                charaBattlationNo.gameObject.SetActive(true);
            } else {
                charaBattlationNo.gameObject.SetActive(false);
            }
           
            // Only visibility changes here; the PvP badge keeps whatever sprite it already has.
            if(Data.selected > 0 ) {
                charaPvPBattalionNo.gameObject.SetActive(true);
            } else {
                charaPvPBattalionNo.gameObject.SetActive(false);
            }

            // The striker image is optional on this prefab, and any non-zero striker value shows
            // it.
            if (imgStriker != null) {
                imgStriker.enabled = Data.striker == 0 ? false : true;
            }

            string statePath = "";
            // State 0 means no state: no sprite is loaded, and the child below is hidden.
            if(unitData.state != 0 ) {
                statePath = UODef.GetCharacterStateImagePath(unitData.state);
                charaState.GetComponent<Image>().sprite = Resources.Load<Sprite>(statePath);
            }
            
            // Looked up by child name, so the prefab must contain a direct child called
            // "charaState" or this line throws.
            GameObject _stateParts = this.transform.Find("charaState").gameObject;
            if(unitData.state != 0 ) {
                _stateParts.SetActive(true);
            } else {
				_stateParts.SetActive(false);
			}

            // HP
            GameObject _hpBarParts = this.transform.Find("HpBar").gameObject;
            var _hpBarCtrl = _hpBarParts.GetComponent<HpBarCtrl>();
            // The HpBarCtrl on the "HpBar" child receives the current and maximum HP.
            _hpBarCtrl.setHp(unitData.hp, unitData.hp_max);

			// Only a positive bonus changes the look; zero or negative leaves the colours from the
			// last ClearPanel or MakePanel.
			if (unitData.add_def > 0 ) {
				imgArmorBase.GetComponent<Image>().color = upBaseColor;
                imgArmorUp.gameObject.SetActive(true);
				armorStr.color = upColor;
			}
			
			if (unitData.add_sol > 0 ) {
				imgVsInfantryBase.GetComponent<Image>().color = upBaseColor;
                imgVsInfantryUp.gameObject.SetActive(true);
				vsInfantryStr.color = upColor;
			}

			if (unitData.add_amr > 0 ) {
				imgVsArmorBase.GetComponent<Image>().color = upBaseColor;
                imgVsArmorUp.gameObject.SetActive(true);
				vsArmorStr.color = upColor;
			}

			if (unitData.add_fly > 0 ) {
				imgVsAviationBase.GetComponent<Image>().color = upBaseColor;
                imgVsAviationUp.gameObject.SetActive(true);
				vsAviationStr.color = upColor;
			}
			
			// 戦闘で獲得した経験値
			if (unitData.add_exp > 0) {
				// The experience root and the default root are shown exclusively, depending on
				// whether experience was gained in battle.
				goExpParamRoot.SetActive(true);
				goDefaultParamRoot.SetActive(false);
				txtGetExpVal.text = unitData.add_exp.ToString();
				txtGetExpVal.color = upColor;
				imgExpBasePanel.color = upBaseColor;
			} else {
				goDefaultParamRoot.SetActive(true);
				goExpParamRoot.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Resets every stat highlight to the normal colours, hides the up icons and the default root,
    /// and forgets the member.
    /// </summary>
    public void ClearPanel() {
        imgArmorBase.GetComponent<Image>().color = normalBaseColor;
        imgArmorUp.gameObject.SetActive(false);
        armorStr.color = normalColor;

        imgVsInfantryBase.GetComponent<Image>().color = normalBaseColor;
        imgVsInfantryUp.gameObject.SetActive(false);
        vsInfantryStr.color = normalColor;

        imgVsArmorBase.GetComponent<Image>().color = normalBaseColor;
        imgVsArmorUp.gameObject.SetActive(false);
        vsArmorStr.color = normalColor;

        imgVsAviationBase.GetComponent<Image>().color = normalBaseColor;
        imgVsAviationUp.gameObject.SetActive(false);
        vsAviationStr.color = normalColor;

        goDefaultParamRoot.SetActive(false);
		unitData = null;
    }
}
