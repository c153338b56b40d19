/*
 * Runs the character detail panel. Start sends a view event, plays the unit's voice when it has
 * one, turns each LightList image into a locked button, and then UnitInfoUpdate fills every text
 * and sprite from DictionaryView.resCDDetail.detail and CDResourceManager. Update polls the card,
 * the two tab buttons and the lights, and handles at most one of these groups per frame. Tapping
 * the card or a light sets clickPageIndex and calls ShowStandImage, which passes the unit id and
 * state back to CharaDictionaryView. Child components are found by hierarchy path on first access
 * and then cached.
 */
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CDInfoManager : MonoBehaviour {
	
	/// <summary>
	/// Both the UnitPanel and SkillPanel properties and the tab-label lookups in UnitInfoUpdate
	/// build their paths from these two constants.
	/// </summary>
	const string HierarchyUnitPanel = "UnitInfo/UnitPanel";
	const string HierarchySkillPanel = "UnitInfo/SkillPanel";

    /// <summary>
    /// キャラのページのどのページが表示されているかのインデックス
    /// </summary>
    [HideInInspector]
    public int clickPageIndex;

	private CharaDictionaryView refDictionaryView;
	private Image refUnitImage;
	private Image refUnitOverlay;
	private Text refUnitNickName;
	private Text refUnitName;
	private Image refUnitSDImage;
	private Text refUnitCVName;
	private Text refUnitAmm;
	private Text refUnitFuel;
	private GameObject refIlustChangeObj;
	private UGUIMenuButton refNormalBtn;
	private UGUIMenuButton refEvilBtn;
	private Image refEvilCardUnit;
	private Transform refActiveTabBtn;
	private Text refHP;
	private Text refAttackSol;
	private Text refAttackTank;
	private Text refAttackFly;
	private Text refDeffence;
	private Text refProficiency;
	private Text refAvoid;
	private Text refSerch;
	private Text refLuck;
	private Text refMove;	
	private Text refSkillClass;
	private Text refSkillName;
	private Text refSkillInfo;
	private UGUIPanel refUnitPanel;
	private UGUIPanel refSkillPanel;
	private UGUIMenuButton refTabSkillBtn;
	private Image refTabDetail;
	private UGUIMenuButton refTabDetailBtn;
	private UGUIMenuButton refUnitCardBtn;
	private Image refOverray;
	/// <summary>
	/// SetNote resizes this label to the height of its text.
	/// </summary>
	[SerializeField,Header("Chara")]
	private Text lblNote;
	[SerializeField]
	private ScrollRect scrNote;

	/// <summary>
	/// Order matters: index i in this list is page i. UnitInfoUpdate unlocks indices 0 through
	/// detail.state, so the list needs at least state + 1 entries.
	/// </summary>
	[SerializeField, Space(20)]
	List<Image> LightList;

	/// <summary>
	/// Filled in Start with the same indices as LightList, so both lists can be addressed with one
	/// index.
	/// </summary>
	private List<UGUIMenuButton> lightBtnList = new List<UGUIMenuButton>();

	public CharaDictionaryView DictionaryView {
		get {
			if (refDictionaryView == null) {
				// Uses the camera tagged as main, while the button scripts find "MainCamera" by
				// name.
				refDictionaryView = Camera.main.GetComponent<CharaDictionaryView>();
			}
			return refDictionaryView;
		}
	}

	public Image UnitImage {
		get {
			if (refUnitImage == null) {
				// The same UnitImageBtn object also supplies UnitCardBtn, so this image is the
				// card that the player taps.
				refUnitImage = transform.FindChild("UnitInfo/UnitImageBtn").GetComponent<Image>();
			}
			return refUnitImage;
		}
	}

	public Image UnitOverlay {
		get {
			if (refUnitOverlay == null) {
				refUnitOverlay = transform.FindChild("UnitInfo/UnitImageBtn/imgOverlay").GetComponent<Image>();
			}
			return refUnitOverlay;
		}
	}

	public Text UnitNickName {
		get {
			if (refUnitNickName == null) {
				refUnitNickName = transform.FindChild("UnitInfo/UnitNickName").GetComponent<Text>();
			}
			return refUnitNickName;
		}
	}

	public Text UnitName {
		get {
			if (refUnitName == null) {
				refUnitName = transform.FindChild("UnitInfo/UnitName").GetComponent<Text>();
			}
			return refUnitName;
		}
	}

	public Image UnitSDImage {
		get {
			if (refUnitSDImage == null) {
				refUnitSDImage = transform.FindChild("UnitInfo/SD/SDUnit").GetComponent<Image>();
			}
			return refUnitSDImage;
		}
	}

	public Text UnitCVName {
		get {
			if (refUnitCVName == null) {
				refUnitCVName = transform.FindChild("UnitInfo/SD/CVName").GetComponent<Text>();
			}
			return refUnitCVName;
		}
	}

	public Text UnitAmm {
		get {
			if (refUnitAmm == null) {
				refUnitAmm = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Cost/AmmText").GetComponent<Text>();
			}
			return refUnitAmm;
		}
	}

	public Text UnitFuel {
		get {
			if (refUnitFuel == null) {
				refUnitFuel = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Cost/FuelText").GetComponent<Text>();
			}
			return refUnitFuel;
		}
	}

	public GameObject IlustChangeObj {
		get {
			if (refIlustChangeObj == null) {
				refIlustChangeObj = transform.FindChild("UnitInfo/UnitIlustChange").gameObject;
			}
			return refIlustChangeObj;
		}
	}

	public UGUIMenuButton NormalBtn {
		get {
			if (refNormalBtn == null) {
				refNormalBtn = transform.FindChild("UnitInfo/UnitIlustChange/NormalBtn").GetComponent<UGUIMenuButton>();
			}
			return refNormalBtn;
		}
	}

	public UGUIMenuButton EvilBtn {
		get {
			if (refEvilBtn == null) {
				refEvilBtn = transform.FindChild("UnitInfo/UnitIlustChange/EvilBtn").GetComponent<UGUIMenuButton>();
			}
			return refEvilBtn;
		}
	}

	public Image EvilCardUnit {
		get {
			if (refEvilCardUnit == null) {
				refEvilCardUnit = transform.FindChild("UnitInfo/UnitImageBtn/Mask/UnitStandImage").GetComponent<Image>();
			}
			return refEvilCardUnit;
		}
	}

	public Transform ActiveTabBtn {
		get {
			if (refActiveTabBtn == null) {
				refActiveTabBtn = transform.FindChild("UnitInfo/UnitIlustChange/ActiveBtn");
			}
			return refActiveTabBtn;
		}
	}

	public Text HP {
		get {
			if (refHP == null) {
				refHP = transform.FindChild("UnitInfo/UnitPanel/UnitParam/HP/Text").GetComponent<Text>();
			}
			return refHP;
		}
	}

	public Text AttackSol {
		get {
			if (refAttackSol == null) {
				refAttackSol = transform.FindChild("UnitInfo/UnitPanel/UnitParam/AttackSol/Text").GetComponent<Text>();
			}
			return refAttackSol;
		}
	}

	public Text AttackTank {
		get {
			if (refAttackTank == null) {
				refAttackTank = transform.FindChild("UnitInfo/UnitPanel/UnitParam/AttackTank/Text").GetComponent<Text>();
			}
			return refAttackTank;
		}
	}

	public Text AttackFly {
		get {
			if (refAttackFly == null) {
				refAttackFly = transform.FindChild("UnitInfo/UnitPanel/UnitParam/AttackFly/Text").GetComponent<Text>();
			}
			return refAttackFly;
		}
	}

	public Text Deffence {
		get {
			if (refDeffence == null) {
				refDeffence = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Deffence/Text").GetComponent<Text>();
			}
			return refDeffence;
		}
	}

	public Text Proficiency {
		get {
			if (refProficiency == null) {
				refProficiency = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Proficiency/Text").GetComponent<Text>();
			}
			return refProficiency;
		}
	}

	public Text Avoid {
		get {
			if (refAvoid == null) {
				refAvoid = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Avoid/Text").GetComponent<Text>();
			}
			return refAvoid;
		}
	}

	public Text Serch {
		get {
			if (refSerch == null) {
				refSerch = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Serch/Text").GetComponent<Text>();
			}
			return refSerch;
		}
	}

	public Text Luck {
		get {
			if (refLuck == null) {
				refLuck = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Luck/Text").GetComponent<Text>();
			}
			return refLuck;
		}
	}

	public Text Move {
		get {
			if (refMove == null) {
				refMove = transform.FindChild("UnitInfo/UnitPanel/UnitParam/Move/Text").GetComponent<Text>();
			}
			return refMove;
		}
	}

	public Text SkillClass {
		get {
			if (refSkillClass == null) {
				refSkillClass = transform.FindChild("UnitInfo/SkillPanel/SkillParam/SkillName/Label").GetComponent<Text>();
			}
			return refSkillClass;
		}
	}

	public Text SkillName {
		get {
			if (refSkillName == null) {
				refSkillName = transform.FindChild("UnitInfo/SkillPanel/SkillParam/SkillName/NameText").GetComponent<Text>();
			}
			return refSkillName;
		}
	}

	public Text SkillInfo {
		get {
			if (refSkillInfo == null) {
				refSkillInfo = transform.FindChild("UnitInfo/SkillPanel/SkillParam/InfoText").GetComponent<Text>();
			}
			return refSkillInfo;
		}
	}

	public UGUIPanel UnitPanel {
		get {
			if (refUnitPanel == null) {
				refUnitPanel = transform.FindChild(HierarchyUnitPanel).GetComponent<UGUIPanel>();
			}
			return refUnitPanel;
		}
	}

	public UGUIPanel SkillPanel {
		get {
			if (refSkillPanel == null) {
				refSkillPanel = transform.FindChild(HierarchySkillPanel).GetComponent<UGUIPanel>();
			}
			return refSkillPanel;
		}
	}

	public UGUIMenuButton TabSkillBtn {
		get {
			if (refTabSkillBtn == null) {
				refTabSkillBtn = transform.FindChild("UnitInfo/UnitPanel/TabToSkill").GetComponent<UGUIMenuButton>();
			}
			return refTabSkillBtn;
		}
	}

	public Image TabDetail {
		get {
			if (refTabDetail == null) {
				refTabDetail = transform.FindChild("UnitInfo/UnitPanel/TabDetail").GetComponent<Image>();
			}
			return refTabDetail;
		}
	}

	public UGUIMenuButton TabDetailBtn {
		get {
			if (refTabDetailBtn == null) {
				refTabDetailBtn = transform.FindChild("UnitInfo/SkillPanel/TabToDetail").GetComponent<UGUIMenuButton>();
			}
			return refTabDetailBtn;
		}
	}

	public UGUIMenuButton UnitCardBtn {
		get {
			if (refUnitCardBtn == null) {
				refUnitCardBtn = transform.FindChild("UnitInfo/UnitImageBtn").GetComponent<UGUIMenuButton>();
			}
			return refUnitCardBtn;
		}
	}

	public Image OverrayImage {
		get {
			if (refOverray == null) {
				refOverray = transform.FindChild("Overlay").GetComponent<Image>();
			}
			return refOverray;
		}
	}

	// Use this for initialization
	void Start () {
		
		UAEventSender.SendViewCallEvent(GetType().FullName);
				
		// 種別ごとのボイス再生
		switch(DictionaryView.clickUnitMGFlag)
		{
			case CDDefine.UnitMgFlagNorml:// 通常キャラクター
			case CDDefine.UnitMgFlagMG:	// メカのガレキ
				// ボイスの再生処理
				DictionaryView.DoVoiceBtn(CDResourceManager.Instance.GetUnitVoice());
				break;
			case CDDefine.UnitMgFlagEWG:// Electronic Warfareガレキ
				//CVない場合
				break;
			default:
				break;
		}
		
		//  Lightの初期化
		for(int i=0;i<LightList.Count;i++)
		{
			lightBtnList.Add(LightList[i].GetComponent<UGUIMenuButton>());
			lightBtnList[i].IsEnable = (false);
			lightBtnList[i].IsUsed = (true);
		}
		UnitInfoUpdate();
	}
		
	/// <summary>
	/// Hides the detail and skill tab controls together. It is called when the unit has no skills.
	/// </summary>
	private void EnableSkillTabButton(bool isTabEnable)
	{
		TabDetail.gameObject.SetActive(isTabEnable);
		TabSkillBtn.gameObject.SetActive(isTabEnable);
	}

	void Update () {
		// The else-if chain handles only one click per frame. The card comes first, then the
		// detail tab, then the skill tab, and the lights are checked only when none of those was
		// clicked.
		if (UnitCardBtn.ClickAction())
		{
			clickPageIndex = 0;
			ShowStandImage();
		}
		else if (TabDetailBtn.ClickAction())
		{
			// The two tab buttons switch between the unit panel and the skill panel, so only one
			// of the two is visible at a time.
			UnitPanel.IsVisible = true;
			SkillPanel.IsVisible = false;
		}
		else if (TabSkillBtn.ClickAction())
		{
			SkillPanel.IsVisible = true;
			UnitPanel.IsVisible = false;
		}
		else
		{
			foreach (UGUIMenuButton button in lightBtnList)
			{
				if (button.ClickAction())
				{
					// Finds the clicked button's position in the list so that clickPageIndex
					// matches the LightList index.
					for(int i=0;i<lightBtnList.Count;i++)
					{
						if(lightBtnList[i] == button)
						{
							clickPageIndex = i;
						}
					}
					ShowStandImage();
				}
			}
		}
	}
	
	/// <summary>
	/// Proficiency shows detail.hit. Every stat is prefixed with a full-width colon, so an hp of
	/// 120 gives "：120". UnitImage and UnitOverlay both get the same normal sprite.
	/// </summary>
	private void UnitInfoUpdate()
	{
		var detail = DictionaryView.resCDDetail.detail;
		UnitImage.sprite = CDResourceManager.Instance.GetNormalSprite();
		UnitOverlay.sprite = CDResourceManager.Instance.GetNormalSprite();
		UnitName.text = detail.name;
		UnitNickName.text = detail.nickname;
		SetNote(detail.note);
		UnitSDImage.sprite = CDResourceManager.Instance.GetSDSprite();
		UnitCVName.text = detail.cv;
		UnitAmm.text = detail.cost_ammun.ToString();
		UnitFuel.text = detail.cost_fuel.ToString();
		HP.text = "：" + detail.hp.ToString();
		AttackSol.text = "：" + detail.atk_sol.ToString();
		AttackTank.text = "：" + detail.atk_tnk.ToString();
		AttackFly.text = "：" + detail.atk_fly.ToString();
		Deffence.text = "：" + detail.def.ToString();
		Proficiency.text = "：" + detail.hit.ToString();
		Avoid.text = "：" + detail.avoid.ToString();
		Luck.text = "：" + detail.luk.ToString();
		Move.text = "：" + detail.move.ToString();
		Serch.text = "：" + detail.search.ToString();
		
		//  ここのLight処理
		for( var i=0 ; i <= detail.state; i++ )
		{
			LightList[i].sprite = Resources.Load<Sprite>("Images/CharaDictionaryView/info/light_on");
			lightBtnList[i].IsEnable = true;
			lightBtnList[i].IsUsed = false;
		}
		
		var lstSkill = detail.skill;
		// Only the first skill is shown. A title "X" at level 3 gives "X：Lv.3". A null or empty
		// list hides the tabs.
		if (lstSkill != null && lstSkill.Count > 0)
		{
			var skill = lstSkill[0];
			SkillName.text = string.Format("{0}：Lv.{1}", skill.title, skill.lv);
			SkillInfo.text = skill.info;

			// detail.kind is one-based, so kind 1 is cast to enum value 0. Kinds that match
			// neither case keep their existing labels.
			switch ((UnitDef.UnitKind)(detail.kind - 1))
			{
				case UnitDef.UnitKind.Garrison:
					SkillClass.text = "職種";
					transform.Find(HierarchyUnitPanel + "/TabToSkill/Label").GetComponent<Text>().text = "職種";
					transform.Find(HierarchySkillPanel + "/TabSkill/Label").GetComponent<Text>().text = "職種";
					break;
				case UnitDef.UnitKind.Weapon:
					SkillClass.text = "合成強化";
					transform.Find(HierarchyUnitPanel + "/TabToSkill/Label").GetComponent<Text>().text = "合成";
					transform.Find(HierarchySkillPanel + "/TabSkill/Label").GetComponent<Text>().text = "合成";
					break;
			}
		}
		else
		{
			EnableSkillTabButton(false);
		}
	}
	
	/// <summary>
	/// Stops the voice and turns on the overlay image. It then copies the unit's id and state into
	/// the dictionary view and sets cdStand to 2 for the view to act on.
	/// </summary>
	private void ShowStandImage(){
		DictionaryView.DoStopVoiceBtn();		
		OverrayImage.enabled = true;			

		DictionaryView.clickUnitID = DictionaryView.resCDDetail.detail.id;
		DictionaryView.stateNum = DictionaryView.resCDDetail.detail.state;
		
		DictionaryView.cdStand = 2;
	}

	// 作品の台詞をセット
	private void SetNote(string str)
	{
		lblNote.text = str;
		var size = lblNote.rectTransform.sizeDelta;
		size.y = lblNote.preferredHeight;
		lblNote.rectTransform.sizeDelta = size;

		StartCoroutine(WaitStrReflection());
	}
	/// <summary>
	/// Waits until the end of the frame so the resized label is laid out, then scrolls to the top
	/// (1 is the top in ScrollRect).
	/// </summary>
	IEnumerator WaitStrReflection()
	{
		yield return new WaitForEndOfFrame();
		scrNote.verticalNormalizedPosition = 1;
	
	}
}
