/*
 * Shows the repair screen's units in pages of five, with tab 0 listing injured (repairable) units
 * and tab 1 listing lost (revivable) units; the active tab index lives in the RepairLineView's
 * currentTabNo. Start loads both lists from the main view's JSON data and drops entries with state
 * 6, then selects tab 0, or in tutorial mode calls ClickDisable on the other tabs. Every page
 * change, tab click or deletion goes through ReloadUnitSelect, which lays out the five slots,
 * refreshes the limit display and updates the paging buttons. ClickUnit records the absolute list
 * index that DeleteUnit later removes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Utility;
using Quarotor.Serialize;

public class RLUnitSet : MonoBehaviour {

	private const string	LVPrefix = "Lv.";

	private	RepairLineView	refLineView;
	
	private RepairLineView LineView{
		get{
			if (refLineView == null)
			{
				// Cached after the first successful lookup; the MainCamera object must carry a
				// RepairLineView.
				refLineView = GameObject.Find("MainCamera").gameObject.GetComponent<RepairLineView>();
			}
			
			return refLineView;
		}
	}

	private	GameObject	refLimitObj;

	private GameObject	LimitObj{
		get{
			if (refLimitObj == null){
				// Resolves ItemInfo/ReviveLimit from the grandparent transform, so this component
				// must sit two levels below the object that holds ItemInfo.
				refLimitObj = transform.parent.parent.FindChild("ItemInfo/ReviveLimit").gameObject;
			}
			
			return refLimitObj;
		}
	}

	//各キャラ情報表示のオブジェクト管理
	[SerializeField] private List<GameObject> unitInfoList;

	//隊編成しているロストユニットのリスト
	[HideInInspector] public List<Injured> injuredUnitList;
	public List<Lost> lostUnitList;

	//リストの何ページ(現在ページ)
	private int maxPage;
	public int currentPage = 0;

	//クリックしたキャラの番号
	public int clickUnitNum;
	
	//ページ内にあるユニットボタン
	[SerializeField]private UGUIMenuButton btnPrev;
	[SerializeField]private UGUIMenuButton btnNext;

	//隊員数や復活可能人数が上限を迎えている時に表示するゲームオブジェクト
	[HideInInspector] public GameObject UnitOverObj;

	//タブ切り替えボタン
	public List<RLTabSwitchBtn> switchTab = new List<RLTabSwitchBtn>();

	
	void Start () {
		UnitPrepare();
		// Tab indices are assigned here, so switchTab needs at least two entries, and their TabNum
		// values are set only from Start on.
		switchTab[0].TabNum = 0;
		switchTab[1].TabNum = 1;

		if (!LineView.tutorialFlag)
		{
			ClickTabAction(0);
		} else {
			AllTabDisable(0);
		}
	}
	
	//ユニット情報の取得と配置を行う
	void UnitPrepare(){
		
		injuredUnitList	= LineView.ReadWriteJSON ().repair_info.injured;

		lostUnitList	= LineView.ReadWriteJSON ().repair_info.lost;

		//修理可能なユニットリストに状態が廃棄のユニットがあったら削除
		for (int i=0; i<injuredUnitList.Count; i++){
			if (injuredUnitList[i].state == 6){
				injuredUnitList.RemoveAt(i);
				i--;
			}
		}
		
		//復活可能なユニットリストに状態が廃棄のユニットがあったら削除
		for (int i=0; i<lostUnitList.Count; i++){
			if (lostUnitList[i].state == 6){
				lostUnitList.RemoveAt(i);
				i--;
			}
		}

		currentPage = 0;
		ReloadUnitSelect ();

	}

	void Update () {
		if (btnPrev.ClickAction())
		{
			// No bounds check here: ReloadButton sets IsEnable false on the arrow at either end,
			// and UnitPlacement pulls an overshooting page back by one.
			currentPage--;
			ReloadUnitSelect();
		}
		if (btnNext.ClickAction())
		{
			currentPage++;
			ReloadUnitSelect();
		}
		
		foreach (RLTabSwitchBtn tabSwitch in switchTab)
		{
			if (tabSwitch.ClickAction())
			{
				ClickTabAction(tabSwitch.TabNum);
				currentPage = 0;
			}
		}
	}

	//現在のページ、最大ページをから次へ見るボタンがどこまでつかえるか表示させる
	void ReloadButton()
	{
		if (currentPage == 0)
		{
			btnPrev.IsEnable = false;
			btnPrev.IsUsed = true;
		}
		else
		{
			btnPrev.IsEnable = true;
			btnPrev.IsUsed = false;
		}

		if (currentPage == maxPage)
		{
			btnNext.IsEnable = false;
			btnNext.IsUsed = true;
		}
		else
		{
			btnNext.IsEnable = true;
			btnNext.IsUsed = false;
		}
	}
	
	//隊選択を更新する
	public void ReloadUnitSelect(){
		// Layout runs first because it recomputes maxPage and clamps currentPage, and ReloadButton
		// then reads both values.
		UnitPlacement ();
		ChackUnitLimit();
		ReloadButton ();

		if (!LineView.tutorialFlag){
			UpdateTabBtn ();
		}
	}

	//ユニットの個数でキャラ情報の配置をずらす
	void UnitPlacement(){
		int unitNum;
		if (LineView.currentTabNo == 0){
			unitNum = injuredUnitList.Count;
		} else {
			unitNum = lostUnitList.Count;
		}

		// maxPage is the last zero-based page index: 12 units give 12/5 = 2; 10 units give 2, then
		// 1, because a third page would be empty; 0 units give -1, which is clamped to 0.
		maxPage = unitNum/5;
		
		if(unitNum == maxPage*5){
			maxPage--;
			
			if (maxPage < 0){
				maxPage = 0;
			}
		}
		
		// Steps back at most one page, which covers a deletion that empties the last page; e.g. 6
		// units on page 1, delete one, maxPage becomes 0 and currentPage follows it.
		if (currentPage > maxPage){
			currentPage--;
			
			if (currentPage < 0){
				currentPage = 0;
			}
		}

		// Units remaining after this page: zero or more means all five slots are filled, while -k
		// means only 5 - k are; e.g. 7 units on page 1 give 7 - 10 = -3, so slots 0 and 1 show and
		// 2 to 4 are hidden.
		int isDrawLimit = unitNum - ((currentPage * 5) + 5);
		
		if (isDrawLimit >= 0){
			
			for (int i = 0; i < 5; i++){
				
				unitInfoList[i].SetActive(true);
				
				//どのユニットかを見 隊編成されたユニットの情報を乗せていく
				
				if (LineView.currentTabNo == 0)
				{
					RepairUnitInfoLoad(unitInfoList[i], (currentPage*5) + i);

				}
				else
				{
					RevivalUnitInfoLoad(unitInfoList[i], (currentPage*5) + i);
				}
			}
			
		} else {
			
			for (int i = 0; i < 5 + isDrawLimit; i++){
				
				unitInfoList[i].SetActive(true);

				if (LineView.currentTabNo == 0)
				{
					RepairUnitInfoLoad(unitInfoList[i], (currentPage*5) + i);

				}
				else
				{
					RevivalUnitInfoLoad(unitInfoList[i], (currentPage*5) + i);
				}
			}
			
			// Hides the trailing slots from 4 down to the first empty one; with 0 units
			// isDrawLimit is -5, so all five slots are hidden.
			for (int i = 4; i >= 5 + isDrawLimit; i--){
				
				unitInfoList[i].SetActive(false);
			}
		}
	}


	/// <summary>
	/// 修理可能なキャラの情報を代入していく
	/// </summary>
	/// <param name="unitObj">Unit object.</param>
	/// <param name="listNum">List number.</param>
	void RepairUnitInfoLoad(GameObject unitObj, int listNum)
	{
		GameObject childs = unitObj.transform.FindChild("CharacterFace").gameObject;//キャラ画像
		childs.GetComponent<UnityEngine.UI.Image>().sprite = RLResourceManager.Instance.GetBannerSprite(injuredUnitList[listNum].cid, injuredUnitList[listNum].hp, injuredUnitList[listNum].hp_max);

		childs = unitObj.transform.FindChild("CharacterIcon").gameObject;//キャラ情報
		childs.GetComponent<UnityEngine.UI.Image>().sprite 
			= Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(injuredUnitList[listNum].kind - 1, injuredUnitList[listNum].mrg));

		childs = unitObj.transform.FindChild("CharacterAffiliation").gameObject;//キャラ各陣営
		
		// unit_no 0 hides the affiliation icon; any other value indexes
		// RLDefine.UnitAffiliationIconPath directly.
		if (injuredUnitList[listNum].unit_no == 0){
			childs.GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			childs.GetComponent<UnityEngine.UI.Image>().enabled = true;
			childs.GetComponent<UnityEngine.UI.Image>().sprite 
				= Resources.Load<Sprite>(RLDefine.UnitAffiliationIconPath[injuredUnitList[listNum].unit_no]);
		}
		
		childs = unitObj.transform.FindChild("Damaged").gameObject;//キャラ損傷度
		
		// state 0 hides the damage icon; any other state indexes UnitDamagedIconPath directly.
		if (injuredUnitList[listNum].state == 0){
			childs.GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			childs.GetComponent<UnityEngine.UI.Image>().enabled = true;
			childs.GetComponent<UnityEngine.UI.Image>().sprite 
				= Resources.Load<Sprite>(RLDefine.UnitDamagedIconPath[injuredUnitList[listNum].state]);
		}

		Text text = unitObj.transform.FindChild("LVBack/LV").GetComponent<Text>();		//レベル表示
		text.text = LVPrefix + injuredUnitList[listNum].lv.ToString();
		
		if (injuredUnitList[listNum].selected == 1){	//PVP選択中アイコン
			unitObj.transform.FindChild("PVPSelectedIcon").GetComponent<UnityEngine.UI.Image>().enabled = true;
		} else {
			unitObj.transform.FindChild("PVPSelectedIcon").GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
		
		if (injuredUnitList[listNum].striker == 0){//キャラストライカーフラグ
			unitObj.transform.FindChild("imgStriker").GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			unitObj.transform.FindChild("imgStriker").GetComponent<UnityEngine.UI.Image>().enabled = true;
		}

	}
	
	/// <summary>
	/// ロストユニットの情報の読み込み
	/// </summary>
	/// <param name="unitObj">Unit object.</param>
	/// <param name="listNum">List number.</param>
	void RevivalUnitInfoLoad(GameObject unitObj, int listNum)
	{
		GameObject childs = unitObj.transform.FindChild("CharacterFace").gameObject;//キャラ画像
		childs.GetComponent<UnityEngine.UI.Image>().sprite = RLResourceManager.Instance.GetBannerSprite(lostUnitList[listNum].cid, lostUnitList[listNum].hp, lostUnitList[listNum].hp_max);

		childs = unitObj.transform.FindChild("CharacterIcon").gameObject;//キャラ情報
		childs.GetComponent<UnityEngine.UI.Image>().sprite 
			= Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(lostUnitList[listNum].kind - 1, lostUnitList[listNum].mrg));

		childs = unitObj.transform.FindChild("CharacterAffiliation").gameObject;//キャラ各陣営
		// Lost units never show an affiliation icon, whatever their unit_no.
		childs.GetComponent<UnityEngine.UI.Image>().enabled = false;

		childs = unitObj.transform.FindChild("Damaged").gameObject;//キャラ損傷度
		
		if (lostUnitList[listNum].state == 0){
			childs.GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			childs.GetComponent<UnityEngine.UI.Image>().enabled = true;

			int stateNum = lostUnitList[listNum].state;
			if (stateNum == 5) stateNum = 4;	// 損傷度5は4のアイコンで表示
			childs.GetComponent<UnityEngine.UI.Image>().sprite 
				= Resources.Load<Sprite>(RLDefine.UnitDamagedIconPath[stateNum]);
		}

		unitObj.transform.FindChild("PVPSelectedIcon").GetComponent<UnityEngine.UI.Image>().enabled = false;//PVP選択中アイコン

		if (lostUnitList[listNum].striker == 0){//キャラストライカーフラグ
			unitObj.transform.FindChild("imgStriker").GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			unitObj.transform.FindChild("imgStriker").GetComponent<UnityEngine.UI.Image>().enabled = true;
		}

		Text text = unitObj.transform.FindChild("LVBack/LV").GetComponent<Text>();		//レベル表示
		text.text = LVPrefix + lostUnitList[listNum].lv.ToString();
	}
	
	//どのユニットが押されたかを確認
	public void ClickUnit(string objName){
		for (int i=0; i<5; i++){

			// Matches by GameObject name, so the five slot objects need distinct names; a name
			// that matches no slot leaves clickUnitNum unchanged.
			if (unitInfoList[i].name == objName){
				clickUnitNum = (currentPage*5) + i;
				return;
			}

		}
	}
	
	//選択されたユニットを削除する
	public void DeleteUnit(){

		// Removes from the list the active tab shows, at the index ClickUnit recorded; any other
		// tab number removes nothing but still reloads.
		switch (LineView.currentTabNo){
		case 0:
			injuredUnitList.RemoveAt(clickUnitNum);
			break;
		case 1:
			lostUnitList.RemoveAt(clickUnitNum);
			break;
		}

		ReloadUnitSelect();
	}


	public void ClickTabAction(int tabNum){

		LineView.currentTabNo = tabNum;

		for (int i=0; i<switchTab.Count; i++){
			
			if (switchTab[i].TabNum != tabNum){
				switchTab[i].ChangeEnable(true);
			}else{
				switchTab[i].ChangeEnable (false);
			}
			
		}

		currentPage = 0;
		ChackUnitLimit ();
		ReloadUnitSelect ();
	}

	private void UpdateTabBtn (){
		for (int i=0; i<switchTab.Count; i++){
			
			if (switchTab[i].TabNum != LineView.currentTabNo){
				switchTab[i].ChangeEnable(true);
			}else{
				switchTab[i].ChangeEnable (false);
			}
			
		}
	}

	public void AllTabDisable(int tabNum){

		LineView.currentTabNo = tabNum;
		
		for (int i=0; i<switchTab.Count; i++){
			
			if (switchTab[i].TabNum != tabNum){
				// Uses ClickDisable on the other tabs instead of ChangeEnable(true), which is how
				// tutorial mode keeps the display on tab tabNum.
				switchTab[i].ClickDisable();
			}else{
				switchTab[i].ChangeEnable (false);
			}
			
		}

		ChackUnitLimit ();

		ReloadUnitSelect ();
	}

	public void ChackUnitLimit(){

		//復活タブの時のみ限界値確認のため オブジェを表示
		if (LineView.currentTabNo == 1){
			
			// On the lost tab, a full squad (c_num at or above c_max) creates the warning object
			// and shows the squad limit message.
			if (LineView.ReadWriteJSON().c_max <= LineView.ReadWriteJSON().c_num){
				
				CreateLimitObj();
				UnitOverObj.transform.FindChild("str").GetComponent<Text>().text = "隊員数が上限です";
			}
			LimitObj.SetActive(true);
			
			int lv = LineView.ReadWriteJSON().rev.max;
			int current = LineView.ReadWriteJSON().rev.cnt;
			
			LimitObj.transform.FindChild("Limit").GetComponent<Text>().text = lv.ToString();
			LimitObj.transform.FindChild("Num").GetComponent<Text>().text = current.ToString();
			
			// 復活可能人数を超えている
			if (current >= lv){
				CreateLimitObj();
				UnitOverObj.transform.FindChild("str").GetComponent<Text>().text = "復活可能人数が上限です";
			}
		} else {
			// Leaving the lost tab destroys the warning object, so CreateLimitObj builds a new one
			// the next time it is needed.
			if (UnitOverObj != null){
				Destroy(UnitOverObj);
			}
			LimitObj.SetActive(false);
		}
		
	}

	private void CreateLimitObj(){
		// Creates the warning only while none exists, parented to this object at a fixed local
		// position and unit scale.
		if (UnitOverObj == null){
			UnitOverObj = Instantiate(Resources.Load<GameObject>("Prefabs/RepairLineView/HoldUnitNumOver")) as GameObject;
			UnitOverObj.transform.SetParent(transform);
			UnitOverObj.transform.localScale = Vector3.one;
			UnitOverObj.transform.localPosition = new Vector3(675,35,0);
		}
	}
	
}
