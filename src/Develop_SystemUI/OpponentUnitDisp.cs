/*
 * Builds and clears a display of the player's unit against an opponent. Prefabs are instantiated
 * under the Canvas, Canvas_UI and Canvas_supplement objects and filled from the data held by the
 * ManeuverView found on MainCamera. CreateDispUnit has to run first, since it creates the tab
 * panel, the opponent panel and the start button that the other methods write to. CreateUnitInfo
 * rebuilds the six unit banners, sums the fuel and ammunition costs and passes them to
 * SetSallyStartBtnEnable. That method either enables the start button or shows the first reason it
 * is blocked. Close hides the instructions text and destroys every created object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentUnitDisp : MNVBaseView
{
	/// <summary>
	/// Button codes that ActionSelBtn stores into Main.mnvstat. Only OPP_UNIT_DISP_BTN_SEL also
	/// records a unit index.
	/// </summary>
	public const int OPP_UNIT_DISP_BTN_NONE = 0;
	public const int OPP_UNIT_DISP_BTN_SEL = 1;
	public const int OPP_UNIT_DISP_BTN_START = 2;


	public GameObject maneuverUnitDispPrefab;
	public GameObject unitCharaGroupPrefab;
	public GameObject opponentUnitDispPrefab;
	public GameObject oppUnitCharaGroupPrefab;
	public GameObject unitDispathingEffPrefab;
	public GameObject notStartExplainEffPrefab;
	public GameObject maneuverStartBtnPrefab;

	/// <summary>
	/// Set by the Main getter to the MainCamera object while it searches for ManeuverView.
	/// </summary>
	protected GameObject env;

	private ManeuverView main;

	/// <summary>
	/// Close destroys all seven of these objects. DeleteDispUnit covers only the first four.
	/// </summary>
	private GameObject maneuverUnitDispObj;
	private GameObject unitCharaGroupObj;
	private GameObject opponentUnitDispObj;
	private GameObject oppUnitCharaGroupObj;
	private GameObject unitDispathingEffObj;
	private GameObject notStartExplainEffObj;
	private GameObject maneuverStartBtnObj;

	/// <summary>
	/// Zero-based index of the tab shown as selected. Only PrepareDispUnit sets it.
	/// </summary>
	private int selectedUnitID;

	public OpponentUnitDisp()
	{
	}

	/// <summary>
	/// Looked up lazily through MainCamera. While either lookup fails it returns null and searches
	/// again on the next access. Every data read in this class goes through this property.
	/// </summary>
	private ManeuverView Main
	{
		get{
			if(main == null){
				env = GameObject.Find("MainCamera");
				if(env != null){
					main = env.GetComponent<ManeuverView>();
				}
			}
			return main;
		}
	}

	public int SelectedUnitID
	{
		get{ return selectedUnitID; }
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//--------------------------------------------------
	// [Function] CreateDispUnit
	// [Explanation] 画面に存在するオブジェクトを生成する
	// [Argument] void
	// [Return] void
	//--------------------------------------------------
	public void CreateDispUnit ()
	{
		//シーン上のCanvasオブジェクトを探す
		GameObject canvasObj = GameObject.Find("Canvas");
		GameObject canvasUiObj = GameObject.Find("Canvas_UI");
		
		// Without Canvas, neither panel is created. The start button below depends only on
		// Canvas_UI.
		if(canvasObj != null){

			maneuverUnitDispObj = (GameObject)Instantiate(maneuverUnitDispPrefab);
			maneuverUnitDispObj.transform.SetParent(canvasObj.transform);
			maneuverUnitDispObj.transform.localScale = Vector3.one;
			// After parenting, x and y are divided by 100 and z is zeroed. For example, (250, -80,
			// 5) becomes (2.5, -0.8, 0). Most objects created here get the same adjustment.
			maneuverUnitDispObj.transform.localPosition = new Vector3(	maneuverUnitDispObj.transform.localPosition.x / 100,
			                                                          	maneuverUnitDispObj.transform.localPosition.y / 100,
			                                                          	0);


			//所持部隊数に応じて、表示部隊バナーを調整する
			for(int i = 0; i < 4; i++){
				// There are four fixed tab slots, and slots at or above act_num are hidden. With
				// act_num 2, unitTab3, unitPanel3 and tabNameUnit3 and their slot-4 counterparts
				// are deactivated.
				if(i >= Main.mnvUnitInfoData.unit.act_num){
					maneuverUnitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).gameObject.SetActive(false);
					maneuverUnitDispObj.transform.FindChild("unitPanel" + (i + 1).ToString()).gameObject.SetActive(false);
					maneuverUnitDispObj.transform.FindChild("tabNameUnit" + (i + 1).ToString()).gameObject.SetActive(false);
				}
			}

			opponentUnitDispObj = (GameObject)Instantiate(opponentUnitDispPrefab);
			opponentUnitDispObj.transform.SetParent(canvasObj.transform);
			opponentUnitDispObj.transform.localScale = Vector3.one;
			opponentUnitDispObj.transform.localPosition = new Vector3(	opponentUnitDispObj.transform.localPosition.x / 100,
			                                                          	opponentUnitDispObj.transform.localPosition.y / 100,
			                                                          	0);
		}

		if(canvasUiObj != null){

			// The previous button is destroyed before a new one is made, so repeated calls keep a
			// single start button.
			if(maneuverStartBtnObj != null){
				Destroy(maneuverStartBtnObj);
			}
			maneuverStartBtnObj = (GameObject)Instantiate(maneuverStartBtnPrefab);
			maneuverStartBtnObj.transform.SetParent(canvasUiObj.transform);
			maneuverStartBtnObj.transform.localScale = Vector3.one;
			maneuverStartBtnObj.transform.localPosition = new Vector3(	maneuverStartBtnObj.transform.localPosition.x / 100,
			                                                          	maneuverStartBtnObj.transform.localPosition.y / 100,
			                                                          	0);
		}
	}

	//--------------------------------------------------
	// [Function] PrepareDispUnit
	// [Explanation] 選択中の部隊に応じて部隊タブの表示を設定する
	// [Argument] selUnitID:選択した部隊のインデックス
	// [Return] void
	//--------------------------------------------------
	public void PrepareDispUnit (int selUnitID)
	{
		selectedUnitID = selUnitID;

		// Child names are one-based while selUnitID is zero-based. With selUnitID 1, unitTab2 is
		// disabled and its unitPanel2 image shown; every other active tab is enabled with its
		// panel image hidden.
		for(int i = 0; i < Main.mnvUnitInfoData.unit.act_num; i++){
			//選択中部隊はタブ非アクティブ
			if(selectedUnitID == i){
				maneuverUnitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).GetComponent<ManeuverUnitCell>().IsEnable = false;
				maneuverUnitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).GetComponent<ManeuverUnitCell>().enabled = false;
				maneuverUnitDispObj.transform.FindChild("unitPanel" + (i + 1).ToString()).GetComponent<Image>().enabled = true;
			}
			//選択中以外の部隊はタブ表示
			else{
				maneuverUnitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).GetComponent<ManeuverUnitCell>().IsEnable = true;
				maneuverUnitDispObj.transform.FindChild("unitTab" + (i + 1).ToString()).GetComponent<ManeuverUnitCell>().enabled = true;
				maneuverUnitDispObj.transform.FindChild("unitPanel" + (i + 1).ToString()).GetComponent<Image>().enabled = false;
			}
		}
	}

	//--------------------------------------------------
	// [Function] CreateUnitInfo
	// [Explanation] 現在指定されている部隊の情報を生成する
	// [Argument] void
	// [Return] void
	//--------------------------------------------------
	public void CreateUnitInfo ()
	{
		GameObject canvasObj = GameObject.Find("Canvas");

		if(canvasObj == null){
			return;
		}

		//既にオブジェクトが生成されていれば削除する
		if(unitCharaGroupObj != null){
			// The group is rebuilt from its prefab on every call. Hidden slots and appended level
			// text from an earlier call therefore do not carry over.
			Destroy(unitCharaGroupObj);
		}

		unitCharaGroupObj = (GameObject)Instantiate(unitCharaGroupPrefab);
		unitCharaGroupObj.transform.SetParent(canvasObj.transform);
		unitCharaGroupObj.transform.localScale = Vector3.one;
		unitCharaGroupObj.transform.localPosition = new Vector3(unitCharaGroupObj.transform.localPosition.x / 100,
		                                                        unitCharaGroupObj.transform.localPosition.y / 100,
		                                                        0);


		// Running totals over the occupied slots. They are handed to SetSallyStartBtnEnable
		// together with whether any slot was filled.
		int fuelVal = 0;
		int ammunitionVal = 0;
		bool isExistMember = false;

		int memberNo = -1;
		// Slot i shows the member whose idx equals i + 1, so a member with idx 3 fills
		// charaBanner3. If several members share an idx, the last one in the list wins. A member
		// whose idx is outside 1 to 6 is not shown.
		for(int i = 0; i < 6; i++){
			memberNo = -1;
			for(int j = 0; j < Main.mnvUnitInfoData.unit.member.Count; j++){
				if(i == Main.mnvUnitInfoData.unit.member[j].idx - 1){
					memberNo = j;
				}
			}

			//該当のメンバーが存在する場合
			if(memberNo >= 0){

				//基本情報設定
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("img").GetComponent<Image>().sprite = MNVUnitResManager.Instance.GetBannerSprite(Main.mnvUnitInfoData.unit.member[memberNo]);

				// The HP gauge fill is hp / hp_max, so hp 30 of 40 gives 0.75. This is float
				// division, so an hp_max of 0 gives Infinity or NaN instead of throwing.
				float hpVal = (float)Main.mnvUnitInfoData.unit.member[memberNo].hp / (float)Main.mnvUnitInfoData.unit.member[memberNo].hp_max;
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("hpGauge").FindChild("gaugeVal").GetComponent<Image>().fillAmount = hpVal;

				// The image lookup takes kind minus one, so a kind of 1 maps to index 0.
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("charaType").GetComponent<Image>().sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(Main.mnvUnitInfoData.unit.member[memberNo].kind - 1, Main.mnvUnitInfoData.unit.member[memberNo].mrg));


				//状態異常アイコン設定
				if(Main.mnvUnitInfoData.unit.member[memberNo].state != 0){
					// Any nonzero state shows the damage icon. States 1, 2, 3, 6 and 7 each pick a
					// sprite name. Any other nonzero value leaves iconName null, and concatenating
					// null leaves just DAMAGE_ICON_IMG_PATH as the load path.
					unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("damageIcon").GetComponent<Image>().enabled = true;

					string iconName = null;
					switch(Main.mnvUnitInfoData.unit.member[memberNo].state){
					case 1:
						iconName = SUSResDefine.DAMAGE_ICON_S;
						break;
					case 2:
						iconName = SUSResDefine.DAMAGE_ICON_H;
						break;
					case 3:
						iconName = SUSResDefine.DAMAGE_ICON_B;
						break;
					case 6:
						iconName = SUSResDefine.DAMAGE_ICON_R;
						break;
					case 7:
						iconName = SUSResDefine.HAKEN_ICON;
						break;
					}
					unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("damageIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(SUSResDefine.DAMAGE_ICON_IMG_PATH + iconName);
				}


				//各種情報設定
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("lvNum").GetComponent<Text>().text += Main.mnvUnitInfoData.unit.member[memberNo].lv.ToString();


				//必要燃料計算
				fuelVal += Main.mnvUnitInfoData.unit.member[memberNo].cost_fel;
				
				//必要弾薬計算
				ammunitionVal += Main.mnvUnitInfoData.unit.member[memberNo].cost_amn;


				// Marks that at least one slot is filled. If it stays false and the tab panel
				// exists, the cost labels show dashes.
				isExistMember = true;
			}
			else{
				//メンバーが存在しない場合は非表示とする
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("img").gameObject.SetActive(false);
				// An empty slot swaps the portrait for img_noSel and hides the gauge, type and
				// level.
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("img_noSel").gameObject.SetActive(true);

				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("hpGauge").gameObject.SetActive(false);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("charaType").gameObject.SetActive(false);
				unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("lvNum").gameObject.SetActive(false);
			}
		}

		SetSallyStartBtnEnable(fuelVal, ammunitionVal,isExistMember);
	}

	//--------------------------------------------------
	// [Function] CreateOpponentUnitInfo
	// [Explanation] 現在指定されている敵部隊の情報を生成する
	// [Argument] void
	// [Return] void
	//--------------------------------------------------
	public void CreateOpponentUnitInfo ()
	{
		GameObject canvasObj = GameObject.Find("Canvas");

		if(canvasObj == null){
			return;
		}

		//既にオブジェクトが生成されていれば削除する
		if(oppUnitCharaGroupObj != null){
			Destroy(oppUnitCharaGroupObj);
		}

		oppUnitCharaGroupObj = (GameObject)Instantiate(oppUnitCharaGroupPrefab);
		oppUnitCharaGroupObj.transform.SetParent(canvasObj.transform);
		oppUnitCharaGroupObj.transform.localScale = Vector3.one;
		oppUnitCharaGroupObj.transform.localPosition = new Vector3(oppUnitCharaGroupObj.transform.localPosition.x / 100,
		                                                           oppUnitCharaGroupObj.transform.localPosition.y / 100,
		                                                           0);


		//表示敵部隊の部隊がメンバーに存在すれば、部隊情報表示
		OpponentInfo opponent = Main.opponentListData.opponents[Main.selOpponentID];

		//敵提督情報表示
		if(opponentUnitDispObj != null){
			// These header labels belong to opponentUnitDispObj from CreateDispUnit and are
			// skipped when that panel does not exist. The level is appended to lv_num's current
			// text rather than replacing it.
			opponentUnitDispObj.transform.FindChild("opponentInfo").FindChild("opponent_name").GetComponent<Text>().text = opponent.pl_name;
			opponentUnitDispObj.transform.FindChild("opponentInfo").FindChild("lv_num").GetComponent<Text>().text += opponent.lv;
			opponentUnitDispObj.transform.FindChild("opponentInfo").FindChild("class_name").GetComponent<Text>().text = opponent.title;
		}

		//敵部隊情報表示
		int memberNo = -1;
		// Uses the same slot matching as CreateUnitInfo, for the opponent at index
		// Main.selOpponentID. Only the portrait and type image are filled for opponents.
		for(int i = 0; i < 6; i++){
			memberNo = -1;
			for(int j = 0; j < opponent.member.Count; j++){
				if(i == opponent.member[j].idx - 1){
					memberNo = j;
				}
			}

			//該当のメンバーが存在する場合
			if(memberNo >= 0){
				oppUnitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("img").GetComponent<Image>().sprite = MNVResManager.Instance.GetBannerSprite(opponent.member[memberNo]);
				// uni_type minus one is the index passed to the image path lookup.
				oppUnitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("charaType").GetComponent<Image>().sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(opponent.member[memberNo].uni_type - 1, opponent.member[memberNo].mrg));
			}
			else{
				//メンバーが存在しない場合は非表示とする
				oppUnitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("img").gameObject.SetActive(false);
				oppUnitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("img_noSel").gameObject.SetActive(true);
				oppUnitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1).ToString()).FindChild("charaType").gameObject.SetActive(false);
			}
		}
	}

	//--------------------------------------------------
	// [Function] DeleteDispUnit
	// [Explanation] 画面に存在するオブジェクトを削除する
	// [Argument] void
	// [Return] void
	//--------------------------------------------------
	public void DeleteDispUnit ()
	{
		// Only the four display panels are destroyed here. The start button and the effect objects
		// are left to Close.
		if(maneuverUnitDispObj != null){
			Destroy(maneuverUnitDispObj);
		}
		if(opponentUnitDispObj != null){
			Destroy(opponentUnitDispObj);
		}
		if(unitCharaGroupObj != null){
			Destroy(unitCharaGroupObj);
		}
		if(oppUnitCharaGroupObj != null){
			Destroy(oppUnitCharaGroupObj);
		}
	}

	//--------------------------------------------------
	// [Function] SetSallyStartBtnEnable
	// [Explanation] 出撃開始ボタンの活性非活性を設定する
	// [Argument] fuelVal:編成部隊の消費燃料
	//            ammunitionVal:編成部隊の消費弾薬
	//            isExistMember:メンバーが存在しているかどうか
	// [Return] void
	//--------------------------------------------------
	public void SetSallyStartBtnEnable (int fuelVal, int ammunitionVal, bool isExistMember)
	{
		// A reason is recorded only while explanationStr is still null, so the first failing check
		// wins. The checks run in this order: unit state 2, no member, too few materials, leader
		// at state 3, no idx-1 leader, any member at state 6, opponent without a leader. Example:
		// a unit at state 2 that is also short of fuel shows only the state-2 reason.
		bool isBtnActive = false;

		string explanationStr = null;

		//オブジェクトが存在していれば削除する
		if(notStartExplainEffObj != null){
			// Effect objects from an earlier call are removed first, so each call leaves at most
			// one of each.
			Destroy(notStartExplainEffObj);
		}
		//オブジェクトが存在していれば削除する
		if(unitDispathingEffObj != null){
			Destroy(unitDispathingEffObj);
		}

		//部隊が派遣中の場合
		if(Main.mnvUnitInfoData.unit.state == 2){
			//部隊派遣中エフェクトを表示する。
			isExistMember = false;

			// Unit state 2 forces isExistMember to false, which keeps the button off. The
			// dispatching effect is added without the position adjustment used for other objects.
			GameObject canvasObj = GameObject.Find("Canvas");
			if(canvasObj != null){
				unitDispathingEffObj = (GameObject)Instantiate(unitDispathingEffPrefab);
				unitDispathingEffObj.transform.SetParent(canvasObj.transform);
				unitDispathingEffObj.transform.localScale = Vector3.one;
			}

			explanationStr = SUSResDefine.NOT_SALLY_REASON_DISPATCH;
		}


		//編成部隊が選択されている場合
		if(maneuverUnitDispObj != null){
			// The cost labels are written only when the tab panel exists. Without the panel, the
			// no-member reason is not recorded either.
			if(isExistMember){
				maneuverUnitDispObj.transform.FindChild("costFuelNum").GetComponent<Text>().text = fuelVal.ToString();
				maneuverUnitDispObj.transform.FindChild("costAmmunitionNum").GetComponent<Text>().text = ammunitionVal.ToString();
			}
			else{
				maneuverUnitDispObj.transform.FindChild("costFuelNum").GetComponent<Text>().text = "-";
				maneuverUnitDispObj.transform.FindChild("costAmmunitionNum").GetComponent<Text>().text = "-";

				if(explanationStr == null){
					explanationStr = SUSResDefine.NOT_SALLY_REASON_NO_LEADER;
				}
			}
		}

		//資源が編成部隊保有量以上であれば、開始ボタン活性化
		if(Main.mnvUnitInfoData.mat.fuel >= fuelVal && Main.mnvUnitInfoData.mat.amm >= ammunitionVal){
			// Costs are checked against the held fuel and amm, so zero costs always pass. Enough
			// materials enables the button only if some member exists.
			if(isExistMember){
				isBtnActive = true;
			}
		}
		else{
			if(explanationStr == null){
				explanationStr = SUSResDefine.NOT_SALLY_REASON_NO_MATERIALS;
			}
		}


		if(isBtnActive){
			//旗艦大破の場合は開始不可能 (よって派遣中はこのレスポンスの対象とはならない)
			bool isExistLeader = false;
			for(int i = 0; i < Main.mnvUnitInfoData.unit.member.Count; i++){
				if(Main.mnvUnitInfoData.unit.member[i].idx == 1){
					isExistLeader = true;
					if(Main.mnvUnitInfoData.unit.member[i].state == 3){
						isBtnActive = false;

						if(explanationStr == null){
							explanationStr = SUSResDefine.NOT_SALLY_REASON_LEADER_DAMAGE;
						}
					}
					else{
						isBtnActive = true;
					}
				}
			}

			//旗艦が不在の場合
			if(!isExistLeader){
				isBtnActive = false;

				if(explanationStr == null){
					explanationStr = SUSResDefine.NOT_SALLY_REASON_NO_LEADER;
				}
			}


			//入渠中は出撃不可能
			for(int i = 0; i < Main.mnvUnitInfoData.unit.member.Count; i++){
				// Any member at state 6 turns the button off, overriding the leader checks.
				if(Main.mnvUnitInfoData.unit.member[i].state == 6){
					isBtnActive = false;

					if(explanationStr == null){
						explanationStr = SUSResDefine.NOT_SALLY_REASON_REPAIRING;
					}
				}
			}
		}



		//敵が出撃可能か判定
		if(isBtnActive){
			// The opponent check runs last and only if every earlier check passed.
			isBtnActive = CheckOpponentUnitMember();

			if(!isBtnActive && explanationStr == null){
				explanationStr = SUSResDefine.NOT_MNV_REASON_NO_OP_LEADER;
			}
		}


		//出撃理由テキスト表示
		SetInstructionsMsg(true);


		// The instructions text was shown just above in both outcomes.
		if(isBtnActive){
			//ボタン表示
			maneuverStartBtnObj.transform.GetComponent<ManeuverStartBtn>().IsEnable = true;
			// maneuverStartBtnObj must already exist from CreateDispUnit. Both IsEnable and the
			// component's enabled flag change together.
			maneuverStartBtnObj.transform.GetComponent<ManeuverStartBtn>().enabled = true;
		}
		else{
			//ボタンは非表示
			maneuverStartBtnObj.transform.GetComponent<ManeuverStartBtn>().IsEnable = false;
			maneuverStartBtnObj.transform.GetComponent<ManeuverStartBtn>().enabled = false;

			//非出撃理由表示オブジェクト生成
			GameObject canvasObj = GameObject.Find("Canvas_supplement");

			if(canvasObj != null){
				//非出撃理由テキストオブジェクトを生成する。
				notStartExplainEffObj = (GameObject)Instantiate(notStartExplainEffPrefab);
				notStartExplainEffObj.transform.SetParent(canvasObj.transform);
				notStartExplainEffObj.transform.localScale = Vector3.one;
				notStartExplainEffObj.transform.localPosition = new Vector3(	notStartExplainEffObj.transform.localPosition.x / 100,
				                                                             notStartExplainEffObj.transform.localPosition.y / 100,
				                                                             0);

				// If no reason was recorded, concatenating onto null leaves only the
				// NOT_MNV_REASON_ADD text.
				explanationStr += SUSResDefine.NOT_MNV_REASON_ADD;

				notStartExplainEffObj.transform.FindChild("str").GetComponent<Text>().text = explanationStr;
			}
		}
	}

	//--------------------------------------------------
	// [Function] DisableManeuverStartBtn
	// [Explanation] 出撃開始ボタンを非活性にする
	// [Argument] 
	// [Return] void
	//--------------------------------------------------
	public void DisableManeuverStartBtn ()
	{
		//ボタン非表示
		maneuverStartBtnObj.transform.GetComponent<ManeuverStartBtn>().IsEnable = false;
		// This is the same disable as the off path of SetSallyStartBtnEnable, but no reason panel
		// is created.
		maneuverStartBtnObj.transform.GetComponent<ManeuverStartBtn>().enabled = false;
	}

	//--------------------------------------------------
	// [Function] CheckOpponentUnitMember
	// [Explanation] 敵部隊の情報を取得する
	// [Argument] 
	// [Return] bool:敵部隊が出撃できるかどうか
	//--------------------------------------------------
	public bool CheckOpponentUnitMember ()
	{
		bool isOpponentUnitSortie = false;

		//メンバーが１隻以上存在するか
		for(int i = 0; i < Main.opponentListData.opponents[Main.selOpponentID].member.Count; i++){
			//1番に旗艦が存在していれば、出撃可能
			if(Main.opponentListData.opponents[Main.selOpponentID].member[i].idx == 1){
				// Any opponent member with idx 1 makes the result true. An empty member list
				// returns false.
				isOpponentUnitSortie = true;
			}
		}

		return isOpponentUnitSortie;
	}

	//--------------------------------------------------
	// [Function] ActionSelBtn
	// [Explanation] 部隊(出撃)選択ボタンを押下した時に行う動作
	// [Argument] selBtn:選択したボタンコード
	//            selUnitID:選択した部隊のインデックス
	// [Return] void
	//--------------------------------------------------
	public void ActionSelBtn (int selBtn, int selUnitID)
	{
		// Every press stores its code in Main.mnvstat. The unit index is stored only for
		// OPP_UNIT_DISP_BTN_SEL and ignored for other codes.
		Main.mnvstat = selBtn;

		if(selBtn == OPP_UNIT_DISP_BTN_SEL){
			Main.selUnitID = selUnitID;
		}
	}

	//--------------------------------------------------
	// [Function] SetInstructionsMsg
	// [Explanation] 出撃理由テキストの表示非表示を行う
	// [Argument] isDisp:非表示にする場合はfalse
	// [Return] void
	//--------------------------------------------------
	private void SetInstructionsMsg (bool isDisp)
	{
		GameObject canvasObj = GameObject.Find("Canvas_supplement");
		if(canvasObj != null){
			// Nothing happens if Canvas_supplement is absent.
			canvasObj.transform.FindChild("instructionsMsg").gameObject.SetActive(isDisp);
		}
	}

	public override void Open()
	{
		base.Open ();
	}

	public override void Close()
	{
		// After the base close, the instructions text is hidden and all seven created objects are
		// destroyed. DeleteDispUnit removes the four panels, then the start button and both effect
		// objects are destroyed.
		base.Close ();

		//出撃理由テキスト非表示
		SetInstructionsMsg(false);

		//画面に存在するオブジェクトを削除する
		DeleteDispUnit();

		if(maneuverStartBtnObj != null){
			Destroy(maneuverStartBtnObj);
		}
		if(unitDispathingEffObj != null){
			Destroy(unitDispathingEffObj);
		}
		if(notStartExplainEffObj != null){
			Destroy(notStartExplainEffObj);
		}
	}
}
