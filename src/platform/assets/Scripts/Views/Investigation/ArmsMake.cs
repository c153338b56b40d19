/*
 * Drives the arms-making panel of the investigation view: it spawns the panel prefab under the
 * Canvas, sets up three material sliders (fuel, ammunition, steel) from the view's
 * investBaseInfoData, and decides whether the start and list buttons are enabled. arMakeMode picks
 * the normal panel (1) or the limited panel (2), and the lookups of held materials, slider step
 * and child paths all branch on it, so it must be set before any refresh runs. CreateMaterialPanel
 * builds arMakePanelObj, which most other methods then read. Slider moves go through
 * InputInvestVal and are read back with GetInputMaterial. After a make, the stamp animation
 * methods, ConsumeMaterial and CreatePopupMakeDone use isMakeSuccess. Button choices are reported
 * by writing the IV_AR_MAKE_BTN_* values into the view's ivstat.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ArmsMake : IVBaseView {

	/// <summary>
	/// Button ids that ActionSelBtn and ActionModeSelBtn write into the view's ivstat.
	/// ChangeMakeMode(int) treats MODE_SPECIAL (4) as the limited mode and any other value as
	/// normal.
	/// </summary>
	public const int IV_AR_MAKE_BTN_NONE = 0;
	public const int IV_AR_MAKE_BTN_START = 1;
	public const int IV_AR_MAKE_BTN_LIST = 2;
	public const int IV_AR_MAKE_BTN_MODE_NORMAL = 3;
	public const int IV_AR_MAKE_BTN_MODE_SPECIAL = 4;
	private const string TEXT_NORAMAL_PANEL = "basePanel";
	private const string TEXT_LIMITED_PANEL = "LimitedPanel";

	public GameObject arMakePanelPrefab;
	public GameObject popupMakeDonePrefab;
	public GameObject popupMakeListPrefab;
	public GameObject notARMakeExplainEffPrefab;

	private InvestigationView main;
	private GameObject arMakePanelObj;
	private GameObject notARMakeExplainEffObj;

	/// <summary>
	/// Amounts to put in, counted in material units (slider position times the step of 50 or 100),
	/// not slider positions. GetInputMaterial returns these.
	/// </summary>
	private int inputFuel = 0;
	private int inputAmmunition = 0;
	private int inputSteel = 0;
	/// <summary>
	/// Upper bounds copied from max_arms or max_arms_mg by PrepareInvestSlider. In this class they
	/// are only shown as text.
	/// </summary>
	private int maxFuel = 0;
	private int maxAmmunition = 0;
	private int maxSteel = 0;

	/// <summary>
	/// 1 is the normal panel and 2 the limited panel. It stays 0 until CreateMaterialPanel sets 1.
	/// Most helpers test for 1, so any other value, 0 included, reads limited data and paths.
	/// </summary>
	public int arMakeMode = 0;

	/// <summary>
	/// Held fuel for the current mode: mat in mode 1, mat_mg otherwise. MatAmm and MatSteel follow
	/// the same rule.
	/// </summary>
	private int MatFuel{
		get{
			if(arMakeMode == 1){
				return Main.investBaseInfoData.mat.fuel;
			}else{
				return Main.investBaseInfoData.mat_mg.fuel;
			}
		}
	}
	private int MatAmm{
		get{
			if(arMakeMode == 1){
				return Main.investBaseInfoData.mat.amm;
			}else{
				return Main.investBaseInfoData.mat_mg.amm;
			}
		}
	}
	private int MatSteel{
		get{
			if(arMakeMode == 1){
				return Main.investBaseInfoData.mat.steel;
			}else{
				return Main.investBaseInfoData.mat_mg.steel;
			}
		}
	}


	/// <summary>
	/// Result of the make. PlayRunAfterAnime, BackPlanAnime and CreatePopupMakeDone branch on it,
	/// so it has to be set before they run.
	/// </summary>
	public bool isMakeSuccess {
		get;
		set;
	}

	private InvestigationView Main
	{
		// Looks up the InvestigationView on the main camera once and caches it in main; later
		// reads reuse it.
		get { return main = main ?? Camera.main.gameObject.GetComponent<InvestigationView>(); }
	}
	public void CreateMaterialPanel(){
		// If no object named Canvas exists, nothing is built and arMakeMode is left unchanged.
		GameObject Canvas = GameObject.Find("Canvas");

		if(Canvas != null){
			// A new panel always opens in normal mode.
			arMakeMode = 1;
			arMakePanelObj = Instantiate(arMakePanelPrefab) as GameObject;
			arMakePanelObj.transform.SetParent(Canvas.transform);
			arMakePanelObj.transform.localScale = Vector3.one;
			// Keeps the prefab's x and y but puts the panel on the canvas plane at z 0.
			arMakePanelObj.transform.localPosition = new Vector3(arMakePanelObj.transform.localPosition.x, arMakePanelObj.transform.localPosition.y, 0f);
			// The stamp animator is frozen here. PlayRunAnime sets its speed back to 1 and
			// ResetStampAreaAnime freezes it again.
			arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().speed = 0;
			int techlv = Main.techLevel;
			// Turns on the star child that matches the tech level; for example, techLevel 3 shows
			// panel/star/lv3_star.
			arMakePanelObj.transform.Find("panel/star/lv"+techlv.ToString()+"_star").gameObject.SetActive(true);

			// RenewDisp and PrepareInvestSlider need arMakePanelObj and arMakeMode set above, so
			// they come after them.
			RenewDisp();
			PrepareInvestSlider();

			//ENNのタッチ検知ができないので、作成開始ボタンがフォーカスを得たことにして、表示させておく
			RenewMakeStartBtn();
		}
	}
	public void RenewDisp(){
		if(arMakePanelObj != null){
			// Normal mode shows item.makeitem and limited mode shows item.makelim. A count of
			// 12345, for example, is shown as 9999.
			int buildItemNum = Main.investBaseInfoData.item.makeitem;
			if(arMakeMode == 2){
				buildItemNum = Main.investBaseInfoData.item.makelim;
			}
			//表示は4桁まで
			if(buildItemNum > 9999){
				buildItemNum = 9999;
			}
			arMakePanelObj.transform.Find("panel/makeItemPanel/itemNum").GetComponent<Text>().text = buildItemNum.ToString();
			// Held material counts are written only for the limited panel.
			if(arMakeMode == 2){
				getModuleFuelObj().Find("nowVal").GetComponent<Text>().text = Main.investBaseInfoData.mat_mg.fuel.ToString();
				getModuleAmmunitionObj().Find("nowVal").GetComponent<Text>().text = Main.investBaseInfoData.mat_mg.amm.ToString();
				getModuleSteelObj().Find("nowVal").GetComponent<Text>().text = Main.investBaseInfoData.mat_mg.steel.ToString();
			}
		}
	}
	/// <summary>
	/// Returns the fuel row of the current mode's panel. It reads arMakePanelObj without a null
	/// check, so CreateMaterialPanel must have run. The ammunition and steel getters below work the
	/// same way.
	/// </summary>
	private Transform getModuleFuelObj(){
		Transform tmpFuelObj = null;
		if(arMakeMode == 1){
			tmpFuelObj = arMakePanelObj.transform.Find("panel/basePanel/inputInvest/fuelModulate");
		}else{
			tmpFuelObj = arMakePanelObj.transform.Find("panel/LimitedPanel/inputInvest/fuelModulate");
		}
		return tmpFuelObj;
	}
	private Transform getModuleAmmunitionObj(){
		Transform tmpAmmObj = null;
		if(arMakeMode == 1){
			tmpAmmObj = arMakePanelObj.transform.Find("panel/basePanel/inputInvest/ammunitionModulate");
		}else{
			tmpAmmObj = arMakePanelObj.transform.Find("panel/LimitedPanel/inputInvest/ammunitionModulate");
		}
		return tmpAmmObj;
	}
	private Transform getModuleSteelObj(){
		Transform tmpSteelObj = null;
		if(arMakeMode == 1){
			tmpSteelObj = arMakePanelObj.transform.Find("panel/basePanel/inputInvest/steelModulate");
		}else{
			tmpSteelObj = arMakePanelObj.transform.Find("panel/LimitedPanel/inputInvest/steelModulate");
		}
		return tmpSteelObj;
	}
	/// <summary>
	/// Lowest allowed input per material: 50 in normal mode, 100 otherwise. This is the same number
	/// used as the slider step.
	/// </summary>
	private int GetInvestValMin(){
		int minVal = 50;
		if(arMakeMode != 1){
			minVal = 100;
		}
		return minVal;
	}
	/// <summary>
	/// Slider positions count steps, not materials. The min and the value become 50/50 or 100/100 =
	/// 1, and the max is the cap divided by the step using integer division. For example, max_arms
	/// 1000 in normal mode gives 20, and max_arms_mg 1050 in limited mode gives 10. Each input is
	/// reset to one step and each cap is shown in maxVal; CheckSliderHandleEnabled then overrides
	/// any row whose holding is below one step.
	/// </summary>
	public void PrepareInvestSlider(){
		Transform fuelModulateObj = getModuleFuelObj();
		Transform ammunitionModulateObj = getModuleAmmunitionObj();
		Transform steelModulateObj = getModuleSteelObj();

		int miniVal = 50;
		int sliderVal = 50;
		int armsMaxNum = Main.investBaseInfoData.max_arms;
		if(arMakeMode != 1){
			miniVal = 100;
			sliderVal = 100;
			armsMaxNum = Main.investBaseInfoData.max_arms_mg;
		}
		fuelModulateObj.Find("slider").GetComponent<Slider>().minValue = miniVal / sliderVal;
		fuelModulateObj.Find("slider").GetComponent<Slider>().maxValue = armsMaxNum / sliderVal;
		fuelModulateObj.Find("slider").GetComponent<Slider>().value = miniVal / sliderVal;
		inputFuel = miniVal;
		maxFuel = armsMaxNum;

		ammunitionModulateObj.Find("slider").GetComponent<Slider>().minValue = miniVal / sliderVal;
		ammunitionModulateObj.Find("slider").GetComponent<Slider>().maxValue = armsMaxNum / sliderVal;
		ammunitionModulateObj.Find("slider").GetComponent<Slider>().value = miniVal / sliderVal;
		inputAmmunition = miniVal;
		maxAmmunition = armsMaxNum;

		steelModulateObj.Find("slider").GetComponent<Slider>().minValue = miniVal / sliderVal;
		steelModulateObj.Find("slider").GetComponent<Slider>().maxValue = armsMaxNum / sliderVal;
		steelModulateObj.Find("slider").GetComponent<Slider>().value = miniVal / sliderVal;
		inputSteel = miniVal;
		maxSteel = armsMaxNum;

		fuelModulateObj.Find("dispVal/maxVal").GetComponent<Text>().text = maxFuel.ToString();
		ammunitionModulateObj.Find("dispVal/maxVal").GetComponent<Text>().text = maxAmmunition.ToString();
		steelModulateObj.Find("dispVal/maxVal").GetComponent<Text>().text = maxSteel.ToString();

		CheckSliderHandleEnabled();
	}
	/// <summary>
	/// A material held below the minimum gets its input set to the held amount, a grey fixed handle
	/// and a disabled slider. For example, 30 fuel in normal mode shows 30 in red. If any of the
	/// three is short, the list button is disabled, and then the values are redrawn.
	/// </summary>
	public void CheckSliderHandleEnabled(){
		bool sliderEnabled = true;
		Transform fuelModulateObj = getModuleFuelObj();
		Transform ammunitionModulateObj = getModuleAmmunitionObj();
		Transform steelModulateObj = getModuleSteelObj();

		int minLimit = GetInvestValMin();
		if(MatFuel < minLimit){		//燃料保持数がスライダー最小値下回っている場合は、●を不動の灰色表せに変更、スライダー無効
			inputFuel = MatFuel;
			fuelModulateObj.Find("slider/Handle Slide Area/Handle").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/tsumami_giken");
			fuelModulateObj.Find("slider").GetComponent<Slider>().enabled = false;
			sliderEnabled = false;
		}
		if(MatAmm < minLimit){
			inputAmmunition = MatAmm;
			ammunitionModulateObj.Find("slider/Handle Slide Area/Handle").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/tsumami_giken");
			ammunitionModulateObj.Find("slider").GetComponent<Slider>().enabled = false;
			sliderEnabled = false;
		}
		if(MatSteel < minLimit){
			inputSteel = MatSteel;
			steelModulateObj.Find("slider/Handle Slide Area/Handle").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/tsumami_giken");
			steelModulateObj.Find("slider").GetComponent<Slider>().enabled = false;
			sliderEnabled = false;
		}
		SetEnableListBtn(sliderEnabled);
		DispInvestVal();
	}
	/// <summary>
	/// Sets both the button's IsEnable flag and the component's enabled state.
	/// </summary>
	private void SetEnableListBtn(bool isEnable){
		arMakePanelObj.transform.Find("armsMakeListBtn").GetComponent<ArmsMakeListBtn>().IsEnable = isEnable;
		arMakePanelObj.transform.Find("armsMakeListBtn").GetComponent<ArmsMakeListBtn>().enabled = isEnable;
	}
	/// <summary>
	/// Each of the three rows applies the same rule, using the minimum from GetInvestValMin for the
	/// current mode.
	/// </summary>
	public void DispInvestVal(){
		Transform fuelModulateObj = getModuleFuelObj().Find("dispVal");
		fuelModulateObj.Find("inputVal").GetComponent<Text>().text = inputFuel.ToString();
		int minLimit = GetInvestValMin();
		if(inputFuel < minLimit){
			fuelModulateObj.Find("inputVal").GetComponent<Text>().color = new Color(1.0f, 0.1f, 0.1f, 1f);//投入量が最低保持数にならない場合は赤色
		}else{
			fuelModulateObj.Find("inputVal").GetComponent<Text>().color = new Color32(148, 228, 242, 255);//投入量が最低保持数以上の場合は通常色
		}

		Transform ammunitionModulateObj = getModuleAmmunitionObj().Find("dispVal");
		ammunitionModulateObj.Find("inputVal").GetComponent<Text>().text = inputAmmunition.ToString();
		if(inputAmmunition < minLimit){
			ammunitionModulateObj.Find("inputVal").GetComponent<Text>().color = new Color(1.0f, 0.1f, 0.1f, 1f);//投入量が最低保持数にならない場合は赤色
		}else{
			ammunitionModulateObj.Find("inputVal").GetComponent<Text>().color = new Color32(148, 228, 242, 255);//投入量が最低保持数以上の場合は通常色
		}

		Transform steelModulateObj = getModuleSteelObj().Find("dispVal");
		steelModulateObj.Find("inputVal").GetComponent<Text>().text = inputSteel.ToString();
		if(inputSteel < minLimit){
			steelModulateObj.Find("inputVal").GetComponent<Text>().color = new Color(1.0f, 0.1f, 0.1f, 1f);//投入量が最低保持数にならない場合は赤色
		}else{
			steelModulateObj.Find("inputVal").GetComponent<Text>().color = new Color32(148, 228, 242, 255);//投入量が最低保持数以上の場合は通常色
		}
	}
	/// <summary>
	/// type 0, 1 and 2 stand for fuel, ammunition and steel. The slider position is compared with
	/// how many whole steps the holding covers. In normal mode with 230 fuel that is 230/50 = 4: a
	/// position of 6 is pushed back to 4 and the method returns without changing inputFuel or
	/// redrawing, while a position of 3 sets inputFuel to 150. Any other type only redraws.
	/// </summary>
	public void InputInvestVal(int type){
		Transform seliValAria = null;
		if(arMakeMode == 1){
			seliValAria = arMakePanelObj.transform.Find("panel/basePanel/inputInvest");
		}else{
			seliValAria = arMakePanelObj.transform.Find("panel/LimitedPanel/inputInvest");
		}
		int cutVal = 0;
		int solidVal = 50;
		if(arMakeMode != 1){
			solidVal = 100;
		}
		switch(type){
		case 0:
			cutVal = (int)seliValAria.Find("fuelModulate/slider").GetComponent<Slider>().value;
			if(cutVal > MatFuel / solidVal){		//invest材料の保持量を超えないようにする対応
				seliValAria.Find("fuelModulate/slider").GetComponent<Slider>().value = MatFuel / solidVal;
				return;
			}
			inputFuel = (int)seliValAria.Find("fuelModulate/slider").GetComponent<Slider>().value * solidVal;
			break;
		case 1:
			cutVal = (int)seliValAria.Find("ammunitionModulate/slider").GetComponent<Slider>().value;
			if(cutVal > MatAmm / solidVal){		//invest材料の保持量を超えないようにする対応
				seliValAria.Find("ammunitionModulate/slider").GetComponent<Slider>().value = MatAmm / solidVal;
				return;
			}
			inputAmmunition = (int)seliValAria.Find("ammunitionModulate/slider").GetComponent<Slider>().value * solidVal;
			break;
		case 2:
			cutVal = (int)seliValAria.Find("steelModulate/slider").GetComponent<Slider>().value;
			if(cutVal > MatSteel / solidVal){		//invest材料の保持量を超えないようにする対応
				seliValAria.Find("steelModulate/slider").GetComponent<Slider>().value = MatSteel / solidVal;
				return;
			}
			inputSteel = (int)seliValAria.Find("steelModulate/slider").GetComponent<Slider>().value * solidVal;
			break;
		}
		DispInvestVal();
	}
	/// <summary>
	/// Destroys the panel if one exists; the field itself is not cleared here.
	/// </summary>
	public void DeleteMaterialPanel(){
		if(arMakePanelObj != null){
			Destroy(arMakePanelObj);
		}
	}
	//スライダーの投入値が限界値(=下限)を下回っている場合は下回っている素材種別を灰色にする
	public void RenewMakeStartBtn(){
		//作成開始ボタンを有効にする条件
		//・投入値が下限を下回っている場合1(下限値は通常：50、限定：100)
		//・現在の設置装備数が装備設置上限未満(下限値0)
		//・保有装備製造施設が1(下限値1)以上保持している場合2
		if(arMakePanelObj != null){
			// The && short-circuits, so CheckArmsUpperLimit, and the caution it can spawn, runs
			// only when the material check passes.
			if(	CheckMaterialMinimum() &&
				!CheckArmsUpperLimit() ){ //1
				arMakePanelObj.transform.Find("armsMakeStartBtn").GetComponent<ArmsMakeStartBtn>().IsEnable = true;
				arMakePanelObj.transform.Find("armsMakeStartBtn").GetComponent<ArmsMakeStartBtn>().enabled = true;
			}else{
				arMakePanelObj.transform.Find("armsMakeStartBtn").GetComponent<ArmsMakeStartBtn>().IsEnable = false;
				arMakePanelObj.transform.Find("armsMakeStartBtn").GetComponent<ArmsMakeStartBtn>().enabled = false;
			}
		}
	}
	/// <summary>
	/// True only when the mode's make-item count is above 0 and all three held materials reach the
	/// mode minimum. For example, normal mode with makeitem 2 and fuel 50, ammunition 49, steel 300
	/// fails on ammunition.
	/// </summary>
	public bool CheckMaterialMinimum(){
		int minVal = GetInvestValMin();

		int unitMaxNum = Main.investBaseInfoData.item.makeitem;
		if(arMakeMode == 2){
			unitMaxNum = Main.investBaseInfoData.item.makelim;
		}

		//武装製造施設の保持数が0になった場合
		//武器の投入値が下限値を下回った場合
		if(unitMaxNum > 0 &&
			MatFuel >= minVal &&
			MatAmm >= minVal &&
			MatSteel >= minVal){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Returns true when a_num has reached a_max. On that path it also spawns the caution effect
	/// under Canvas_Caution, but not again while notARMakeExplainEffObj is still set.
	/// </summary>
	public bool CheckArmsUpperLimit(){
		if(Main.investBaseInfoData.a_num >= Main.investBaseInfoData.a_max){
			GameObject canvas = GameObject.Find("Canvas_Caution");
			if(canvas != null && notARMakeExplainEffObj == null){
				//投入素材が武器整備限界値に到達しているというメッセージを表示する
				notARMakeExplainEffObj = Instantiate (notARMakeExplainEffPrefab) as GameObject;
				notARMakeExplainEffObj.transform.SetParent(canvas.transform);
				notARMakeExplainEffObj.transform.localScale = Vector3.one;
				notARMakeExplainEffObj.transform.localPosition = new Vector3(notARMakeExplainEffObj.transform.localPosition.x / 100f, notARMakeExplainEffObj.transform.localPosition.y / 100f, 0f);
			}
			return true;
		}else{
			return false;
		}
	}
	/// <summary>
	/// Called from Close so the caution effect goes away together with the panel.
	/// </summary>
	public void DeleteExplainEffObj(){
		if(notARMakeExplainEffObj != null){
			Destroy(notARMakeExplainEffObj);
		}
	}
	/// <summary>
	/// Using up an item only needs the count redrawn, which RenewDisp does.
	/// </summary>
	public void ConsumeMakeItem(){
		RenewDisp();
	}
	/// <summary>
	/// Re-reads each slider through InputInvestVal so positions above the new holdings are pulled
	/// back, then rechecks the handles.
	/// </summary>
	public void ConsumeMaterial(){
		//製作品確定時に素材入力スライダーを取得値に変更する。失敗しても成功しても素材は使用2017/10/18
		InputInvestVal(0);
		InputInvestVal(1);
		InputInvestVal(2);
		CheckSliderHandleEnabled();//スライダー再セット
	}
	/// <summary>
	/// Snapshot of the current input amounts in material units.
	/// </summary>
	public ARMakeInput GetInputMaterial(){
		ARMakeInput eqData = new ARMakeInput();
		eqData.fuel = inputFuel;
		eqData.amm = inputAmmunition;
		eqData.steel = inputSteel;
		return eqData;
	}

	/// <summary>
	/// Records the chosen button id in the view's ivstat.
	/// </summary>
	public void ActionSelBtn(int selBtn){
		Main.ivstat = selBtn;
	}
	/// <summary>
	/// Restarts the frozen stamp animator. Unlike the other animation methods, it does not check
	/// arMakePanelObj for null.
	/// </summary>
	public void PlayRunAnime(){
		arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().speed = 1;
	}
	/// <summary>
	/// On success, the plan image comes from ARMakeResManager's weapon plan sprite.
	/// </summary>
	public void PlayRunAfterAnime(){
		if(arMakePanelObj != null){
			//製作が成功した場合は武装製造結果をスタンプに反映
			//製作が失敗した場合は製造失敗表示をスタンプに反映
			if(isMakeSuccess){
				arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().Play("ArMakeStamp_Success");
				arMakePanelObj.transform.Find("stampArea/Arms/PlanImage/planImg").GetComponent<Image>().sprite = ARMakeResManager.Instance.GetWeaponPlanSprite();
			}else{
				arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().Play("ArMakeStamp_Fail");
			}
		}
	}
	public void BackPlanAnime(){//OnEventにてセット
		if(arMakePanelObj != null){
			arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().Play("ArMakeStamp_Out");
			//製築に失敗した表示を出す
			if(!isMakeSuccess){
				arMakePanelObj.transform.Find("stampArea/Arms/PlanImage").Find("planImg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/arms_template_failed_png");
			}
		}
	}
	/// <summary>
	/// Returns the stamp to its starting state and freezes it, the same state CreateMaterialPanel
	/// leaves it in.
	/// </summary>
	public void ResetStampAreaAnime(){
		if(arMakePanelObj != null){
			arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().Play("ArMake_Stamp");
			arMakePanelObj.transform.Find("stampArea").GetComponent<Animator>().speed = 0;
		}
	}
	/// <summary>
	/// Plays the legacy Animation component on the panel root, not the stamp Animator.
	/// </summary>
	public void DoBackViewAnimation(){
		if(arMakePanelObj != null){
			arMakePanelObj.transform.GetComponent<Animation>().Play("ARMakePanel@SlideOut");
		}
	}

	/// <summary>
	/// The popup is not given a parent here; it is returned to the caller. On success, the plan
	/// image is set only when arMakeOutputData.aid is above 0, otherwise the prefab's image stays.
	/// On failure, both the message and the image are replaced.
	/// </summary>
	public GameObject CreatePopupMakeDone(){
		GameObject popupMakeDoneObj = Instantiate(popupMakeDonePrefab) as GameObject;
		UAEventSender.SendViewCallEvent("IVPopupARMakeDone");
		if(isMakeSuccess){
			if(Main.arMakeOutputData.aid > 0){
				popupMakeDoneObj.transform.Find("popupPanel/planImg").GetComponent<Image>().sprite = ARMakeResManager.Instance.GetWeaponPlanSprite();
			}
		}else{
			popupMakeDoneObj.transform.Find("popupPanel/popupMsg").GetComponent<Text>().text = "装備の製造に失敗しました…";
			popupMakeDoneObj.transform.Find("popupPanel/planImg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/arms_template_failed_png");
		}
		return popupMakeDoneObj;
	}
	/// <summary>
	/// The instance is named PopupARMakeList instead of the default clone name, and its plan list
	/// is filled from the view's arMakeArmListData.
	/// </summary>
	public GameObject CreatePopupMakeList(){
		GameObject popupArMakeListObj = Instantiate(popupMakeListPrefab) as GameObject;
		popupArMakeListObj.name = "PopupARMakeList";
		//装備リストの内容を作成する
		popupArMakeListObj.GetComponent<ARMakePopupPlanList>().PreparePlanData(Main.arMakeArmListData);

		UAEventSender.SendViewCallEvent("IVPopupARMakeList");
		return popupArMakeListObj;
	}

	/// <summary>
	/// ChangeMakeMode sets arMakeMode before the start button is rechecked, and the tab lock then
	/// follows that mode. All ClickableObj objects are unlocked before the current mode's tab is
	/// locked.
	/// </summary>
	public void ActionModeSelBtn(int selBtn){
		Main.ivstat = selBtn;
		ChangeMakeMode(selBtn);
		//制作開始ボタン表示更新
		for(int i = 0 ; i < 4 ; i++){//タッチディテクトがになるまでいっぱい呼ぶ(1回目ではチャプチャされなかった)
			RenewMakeStartBtn();
		}

		SetIsLockClickableObj(false);
		ChangeModeBtnLock(arMakeMode);
	}
	/// <summary>
	/// Applies the lock to every ClickableObj found in the scene.
	/// </summary>
	private void SetIsLockClickableObj(bool isLock){
		Quarotor.Common.GUI.ClickableObj[] tmpObj = GameObject.FindObjectsOfType<Quarotor.Common.GUI.ClickableObj>();
		for(int i = 0 ; i < tmpObj.Length ; i++){
			tmpObj[i].SetLock(isLock);
		}
	}
	public void ChangeModeBtnLock(){
		ChangeModeBtnLock(arMakeMode);
	}
	/// <summary>
	/// Locks the tab of the active mode so it cannot be clicked again. Mode 2 locks the special tab
	/// and unlocks the normal one; any other mode does the reverse. The panel is found under Canvas
	/// by its instantiated name rather than through arMakePanelObj.
	/// </summary>
	public void ChangeModeBtnLock(int mode){
		bool isSpecial = false;
		if(mode == 2){
			isSpecial = true;
		}else{
			isSpecial = false;
		}
		GameObject Canvas = GameObject.Find("Canvas");
		//タブ切替が振動しないようにクリックロック
		Canvas.transform.Find("arMakePanel(Clone)/arModeNormalBtn").GetComponent<UGUIMenuButton>().SetLock(!isSpecial);
		Canvas.transform.Find("arMakePanel(Clone)/arModeSpecialBtn").GetComponent<UGUIMenuButton>().SetLock(isSpecial);
	}
	/// <summary>
	/// Reapplies the current mode. A value of 2 maps to the special button id, and any other value,
	/// including 0, maps to the normal one.
	/// </summary>
	public void ChangeMakeMode(){
		if(arMakeMode == 2){
			ChangeMakeMode(ArmsMake.IV_AR_MAKE_BTN_MODE_SPECIAL);
		}else{
			ChangeMakeMode(ArmsMake.IV_AR_MAKE_BTN_MODE_NORMAL);
		}
	}
	/// <summary>
	/// arMakeMode must be set first because RenewDisp, ChangeMaterialIcon and PrepareInvestSlider
	/// all branch on it. The start button is not rechecked here; ActionModeSelBtn does that.
	/// </summary>
	public void ChangeMakeMode(int selBtn){
		bool isSpecial = false;
		if(selBtn == ArmsMake.IV_AR_MAKE_BTN_MODE_SPECIAL){
			arMakeMode = 2;
			isSpecial = true;
		}else{
			arMakeMode = 1;
			isSpecial = false;
		}

		GameObject Canvas = GameObject.Find("Canvas");
		Canvas.transform.Find("arMakePanel(Clone)/panel/basePanel").gameObject.SetActive(!isSpecial);
		Canvas.transform.Find("arMakePanel(Clone)/panel/LimitedPanel").gameObject.SetActive(isSpecial);
		//在庫数変更
		RenewDisp();
		//タブに応じて左上のアイコンを変更する
		ChangeMaterialIcon();
		//スライダー値、表示値、注入素材の数値を最低値にリセット
		PrepareInvestSlider();
		//ボタンの見た目を切り替える
		GameObject armsMakeBtnObj = Canvas.transform.Find("arMakePanel(Clone)/arModeNormalBtn").gameObject;
		GameObject armsSpMakeBtnObj = Canvas.transform.Find("arMakePanel(Clone)/arModeSpecialBtn").gameObject;


		// The selected tab gets its active image and the other tab its inactive one, on both the
		// button and its overlay.
		if(arMakeMode == 2){
			armsMakeBtnObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Common/UI/tag_noactive");
			armsMakeBtnObj.transform.Find("imgOverlay").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Common/UI/tag_noactive");
			armsSpMakeBtnObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/tokusyu_tab_on");
			armsSpMakeBtnObj.transform.Find("imgOverlay").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/tokusyu_tab_on");
		}else{
			armsMakeBtnObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Common/UI/tag_active");
			armsMakeBtnObj.transform.Find("imgOverlay").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Common/UI/tag_active");
			armsSpMakeBtnObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/tokusyu_tab_off");
			armsSpMakeBtnObj.transform.Find("imgOverlay").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/tokusyu_tab_off");
		}
	}

	/// <summary>
	/// Mode 2 shows the special item icon and turns on MagMaterialTextPanel. Other modes show the
	/// standard icon with that panel hidden.
	/// </summary>
	private void ChangeMaterialIcon(){
		GameObject Canvas = GameObject.Find("Canvas");
		GameObject materialChangeTargetObj = Canvas.transform.Find("arMakePanel(Clone)/panel/makeItemPanel").gameObject;
		if(arMakeMode == 2){
			materialChangeTargetObj.transform.Find("itemIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/tokusyubukiseizou_item_special");
			materialChangeTargetObj.transform.Find("MagMaterialTextPanel").gameObject.SetActive(true);
		}else{
			materialChangeTargetObj.transform.Find("itemIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/seizou_item");
			materialChangeTargetObj.transform.Find("MagMaterialTextPanel").gameObject.SetActive(false);
		}
	}

	//閉じるにvirtual付けるのが面倒なので Viewの子まで作ったらオブジェクトを削除したかったのでコールした
	public override void Close(){
		// base.Close runs before the panel and the caution effect are destroyed.
		base.Close();
		DeleteMaterialPanel();
		DeleteExplainEffObj();
	}
}
