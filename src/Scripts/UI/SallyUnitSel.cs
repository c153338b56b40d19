/*
 * Drives the panel where a unit is picked for a sortie or a dispatch. It builds prefabs under
 * named canvases, fills six member banners from Main.sallyUnitInfoData and decides whether the
 * start button is enabled and which reason text explains a refusal. Main is the
 * SallyUnitSelectView found on the "MainCamera" object, and the results flow back to it through
 * susstat, selUnitID, scoutType and isSupportRequest. PrepareSallyOptionRightSpace or
 * PrepareExpeditionOptionRightSpace has to run first, because they set isSally and create the
 * start button that SetSallyStartBtnEnable (reached from CreateUnitInfo) needs. CreateDispUnit has
 * to run before PrepareDispUnit. Close destroys the objects that were parented to canvases.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* 出撃ユニット選択パネルの制御.
*/
public class SallyUnitSel : SUSBaseView
{
	/** 未選択. */
	public const int SALLY_UNIT_BTN_NONE = 0;
	/** バナー選択ボタン. */
	public const int SALLY_UNIT_BTN_SEL = 1;
	/** 出撃開始ボタン. */
	public const int SALLY_UNIT_BTN_START = 2;
	/** 戻るボタン. */
	public const int SALLY_UNIT_BTN_BACK = 3;
	/** 出撃開始ボタンプレハブ. */
	public GameObject battleStartBtnPrefab = null;
	/** 出撃パネルプレハブ. */
	public GameObject unitDispPrefab = null;	
	/** バナーパネルプレハブ. */
	public GameObject unitCharaGroupPrefab = null;
	/** 非選択時パネルプレハブ. */
	public GameObject unitDimmedEffPrefab = null;
	/** 出撃中パネルプレハブ. */
	public GameObject unitDispathingEffPrefab = null;
	/** 出撃できない時の説明パネルプレハブ. */
	public GameObject notSallyExplainEffPrefab = null;
	/** 出撃の右側にあるパネルのプレハブ. */
	public GameObject sallyUnitinfoPrefab = null;
	/** 派遣の右側にあるパネルのプレハブ. */
	public GameObject expeditionInfoPrefab = null;
	/** 出撃条件パネルプレハブ. */
	public GameObject sallyQualificationInfoPrefab = null;
    /** Main取得用. */
    protected GameObject env = null;
    /** Main. */
    private SallyUnitSelectView main = null;
	/** 出撃開始ボタンオブジェクト. */
	private GameObject battleStartBtnObj = null;
	/** 出撃ユニット一覧のオブジェクト. */
	private GameObject unitDispObj = null;	
	/** 選択バナー群のオブジェクト. */
	private GameObject unitCharaGroupObj = null;
	/** 非選択時オブジェクト. */
	private GameObject unitDoNotSelEffObj = null;
	/** 出撃不可時のエフェクトオブジェクト. */
	private GameObject notSallyExplainEffObj = null;
	/** 出撃の右側にあるパネルのオブジェクト. */
	private GameObject sallyUnitinfoObj = null;
	/** 出撃かどうかのフラグ. */
	private bool isSally = false;
	/** 出撃条件オブジェクト. */
	private GameObject sallyQualificationInfoObj = null;
	/** バイク選択可能フラグ. */
	private bool isEnableBike = false;
	/** ヘリ選択可能フラグ. */
	private bool isEnableHeli = false;
	/** カメラ選択可能フラグ. */
	private bool isEnableCapture = false;
	/** 選択ユニット. */
	private int selectedUnitID = 0;
	/** ユニット数. */
	private int unitNum = 0;

	/** Mainプロパティ. */
	private SallyUnitSelectView Main
    {
        get
        {
			// The lookup repeats on every access until a SallyUnitSelectView is cached. If
			// "MainCamera" or its component is absent, the result is null, and every caller here
			// uses it directly, so the view must exist before any of them runs.
			if(this.main == null)
			{
	            // env is reassigned on each lookup attempt and only the component reference is
	            // cached.
	            this.env = GameObject.Find("MainCamera");
	            if (this.env != null)
                {
                    this.main = this.env.GetComponent<SallyUnitSelectView>();
	            }
	        }
			return this.main;
		}
    }
	
	/**
	 * 選択ユニットのID取得処理.
	 * @return 選択ユニットのID
	 */
	public int SelectedUnitID
	{
		get {
			// The value is the zero-based tab index last passed to PrepareDispUnit, and it is 0
			// until then.
			return selectedUnitID;
		}
	}
	
	/**
	 * 出撃中ユニット表示処理.
	 */
	public void CreateDispUnit()
	{
		// Without a "Canvas" object nothing is created and unitDispObj keeps its previous value.
		GameObject canvasDat = GameObject.Find("Canvas");
		if(canvasDat != null)
		{
			this.unitDispObj = (GameObject)Instantiate(this.unitDispPrefab);
			this.unitDispObj.transform.SetParent(canvasDat.transform);
			this.unitDispObj.transform.localScale = Vector3.one;
			// After reparenting, the prefab's local x and y are divided by 100 and z is forced to
			// 0, so (250, -100) becomes (2.5, -1, 0). Every canvas-parented object in this class
			// uses the same step.
			this.unitDispObj.transform.localPosition = new Vector3(this.unitDispObj.transform.localPosition.x / 100.0f, 
			                                                      this.unitDispObj.transform.localPosition.y / 100.0f, 0.0f);

			// 編成数を超えるタブは非表示
			for (int i = 0; i < 4; i++) {
				// There are up to four tabs and their names are 1-based. With act_num 2, the loop
				// reaches i = 2 and 3, which hides unitTab3/unitPanel3/tabNameUnit3 and the
				// matching set numbered 4.
				if (i >= this.Main.sallyUnitInfoData.unit.act_num) {
					this.unitDispObj.transform.FindChild("unitTab" + (i + 1)).gameObject.SetActive(false);
					this.unitDispObj.transform.FindChild("unitPanel" + (i + 1)).gameObject.SetActive(false);
					this.unitDispObj.transform.FindChild("tabNameUnit" + (i + 1)).gameObject.SetActive(false);
				}
			}
		}
	}
	
	/**
	 * 出撃中ユニットデータ決定処理.
	 *@param selUnitID ユニットID
	 */
	public void PrepareDispUnit(int selUnitID)
	{
		// unitDispObj is used without a null check, so CreateDispUnit must have succeeded before
		// this runs.
		this.selectedUnitID = selUnitID;

		for (int i = 0; i < this.Main.sallyUnitInfoData.unit.act_num; i++) {
			// Only indexes below act_num are visited, which matches the tabs CreateDispUnit left
			// active. Selecting 0 disables unitTab1's cell and shows the unitPanel1 image, while
			// every other tab is made pressable again with its panel image hidden.
			if (this.selectedUnitID == i) {
				this.unitDispObj.transform.FindChild("unitTab" + (i + 1)).GetComponent<SallyUnitCell>().IsEnable = false;
				this.unitDispObj.transform.FindChild("unitTab" + (i + 1)).GetComponent<SallyUnitCell>().enabled = false;
				this.unitDispObj.transform.FindChild("unitPanel" + (i + 1)).GetComponent<Image>().enabled = true;
			}
			else {
				this.unitDispObj.transform.FindChild("unitTab" + (i + 1)).GetComponent<SallyUnitCell>().IsEnable = true;
				this.unitDispObj.transform.FindChild("unitTab" + (i + 1)).GetComponent<SallyUnitCell>().enabled = true;
				this.unitDispObj.transform.FindChild("unitPanel" + (i + 1)).GetComponent<Image>().enabled = false;
			}
		}
	}

	/**
	 * 出撃中ユニットデータにメインユニットタブを非表示にする.
	 */
	public void HideMainUnitTab()
	{
		if(this.unitDispObj != null)
		{
			// The first tab set is hidden, and the call does nothing if the list was never
			// created.
			this.unitDispObj.transform.FindChild("unitTab1").gameObject.SetActive(false);
			this.unitDispObj.transform.FindChild("unitPanel1").gameObject.SetActive(false);
			this.unitDispObj.transform.FindChild("tabNameUnit1").gameObject.SetActive(false);
		}
	}

	/**
	 * バナーデータ作成処理.
	 */
	public void CreateUnitInfo()
	{
		GameObject canvasDat = GameObject.Find("Canvas");
		if(canvasDat == null)
		{
			return;
		}
		
		// Any previous banner group is destroyed first so that repeated calls do not stack groups
		// on the canvas.
		if(this.unitCharaGroupObj != null)
		{
			Destroy( this.unitCharaGroupObj );
		}

		// バナーパネル作成
		this.unitCharaGroupObj = (GameObject)Instantiate(this.unitCharaGroupPrefab);
		this.unitCharaGroupObj.transform.SetParent(canvasDat.transform);
		this.unitCharaGroupObj.transform.localScale = Vector3.one;
		this.unitCharaGroupObj.transform.localPosition = new Vector3(this.unitCharaGroupObj.transform.localPosition.x / 100.0f,
		                                                            this.unitCharaGroupObj.transform.localPosition.y / 100.0f, 0.0f);
		
		// バナー情報設定
		int costF = 0;
		int costA = 0;
		bool isExistMember = false;
		int memIdx = -1;
		// There are six fixed banner slots. A member's idx is its 1-based slot, so a member with
		// idx 3 fills charaBanner3 when i = 2. If two members share an idx, the inner loop keeps
		// the later one.
		for(int i = 0; i < 6; i++)
		{
			memIdx = -1;
			for (int j = 0; j < this.Main.sallyUnitInfoData.unit.member.Count; j++) {
				if (i == (this.Main.sallyUnitInfoData.unit.member[j].idx - 1)) {
					memIdx = j;
				}
			}
			
			// memIdx is reset to -1 for each slot, so a slot with no matching member falls to the
			// placeholder branch.
			if(0 <= memIdx)
			{
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("img").GetComponent<Image>().sprite	= SUSResManager.Instance.GetBannerSprite(this.Main.sallyUnitInfoData.unit.member[memIdx]);
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("charaName").GetComponent<Text>().text		= this.Main.sallyUnitInfoData.unit.member[memIdx].nickname;

				// HPゲージ
				float hpGaude = (float)this.Main.sallyUnitInfoData.unit.member[memIdx].hp / (float)this.Main.sallyUnitInfoData.unit.member[memIdx].hp_max;

				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("hpGauge").FindChild("gaugeVal").GetComponent<Image>().fillAmount	= hpGaude;
				
				// kind is passed minus one, so it is stored 1-based. mrg is passed along to pick
				// the image path.
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("charaType").GetComponent<Image>().sprite	= Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(this.Main.sallyUnitInfoData.unit.member[memIdx].kind - 1, this.Main.sallyUnitInfoData.unit.member[memIdx].mrg));

				// The damage icon is enabled only for states other than NOMAL. Its sprite path is
				// DAMAGE_ICON_IMG_PATH plus a suffix chosen by state, and a state outside the five
				// cases leaves resStr null, so only the prefix is loaded.
				if(this.Main.sallyUnitInfoData.unit.member[memIdx].state != (int)SUSBase.DMG.NOMAL)
				{
					this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("damageIcon").GetComponent<Image>().enabled = true;
					string resStr = null;
					switch ((SUSBase.DMG)this.Main.sallyUnitInfoData.unit.member[memIdx].state)
					{
					case SUSBase.DMG.S:
						resStr = SUSResDefine.DAMAGE_ICON_S;
						break;
					case SUSBase.DMG.H:
						resStr = SUSResDefine.DAMAGE_ICON_H;
						break;
					case SUSBase.DMG.B:
						resStr = SUSResDefine.DAMAGE_ICON_B;
						break;
					case SUSBase.DMG.RPR:
						resStr = SUSResDefine.DAMAGE_ICON_R;
						break;
					case SUSBase.DMG.HAKEN:
						resStr = SUSResDefine.HAKEN_ICON;
						break;
					}
					this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("damageIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(SUSResDefine.DAMAGE_ICON_IMG_PATH + resStr);
				}
				// The level is appended to whatever text the prefab's lvNum already holds rather
				// than replacing it.
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("lvNum").GetComponent<Text>().text	+= this.Main.sallyUnitInfoData.unit.member[memIdx].lv.ToString();
				// Fuel and ammunition costs are summed over occupied slots only. isExistMember
				// turns true as soon as any slot is filled.
				costF = costF + this.Main.sallyUnitInfoData.unit.member[memIdx].cost_fel;
				costA = costA + this.Main.sallyUnitInfoData.unit.member[memIdx].cost_amn;
				isExistMember = true;
			}
			else
			{
				// An empty slot shows the img_noSel placeholder and hides the portrait, gauge,
				// type icon, level and name.
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("img").gameObject.SetActive(false);
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("img_noSel").gameObject.SetActive(true);
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("hpGauge").gameObject.SetActive(false);
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("charaType").gameObject.SetActive(false);
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("lvNum").gameObject.SetActive(false);
				this.unitCharaGroupObj.transform.FindChild("charaBanner" + (i + 1)).FindChild("charaName").gameObject.SetActive(false);
			}
		}
		// The summed costs and member flag decide the start button's state. This does nothing
		// until a Prepare*RightSpace call has created the button.
		this.SetSallyStartBtnEnable(costF, costA, isExistMember);
	}

	/**
	 * 出撃中ユニットデータ削除処理.
	 */
	public void DeleteDispUnit()
	{
		if(this.unitDispObj != null)
		{
			// The references are not cleared here. Later null checks still pass after destruction,
			// because Unity's == treats a destroyed object as null.
			Destroy( this.unitDispObj );
		}
		if(this.unitCharaGroupObj != null)
		{
			Destroy( this.unitCharaGroupObj );
		}
	}
	
	/**
	 * 出撃開始ボタン描画設定処理.
	 *@param fuelVal 燃料の必要量
	 *@param ammunitionVal 弾薬の必要量
	 *@param isExistMember 一人以上選択しているかのフラグ
	 */
	public void SetSallyStartBtnEnable(int fuelVal, int ammunitionVal, bool isExistMember)
	{
		//ボタンのオブジェクトが生成されていない場合は処理をしない
		if(this.battleStartBtnObj == null)
		{
			// This early return is taken before a Prepare*RightSpace call has created the button.
			return;
		}
		
		bool isEnableSally = false;
		// Each later check assigns a reason only while noSallyReason is still null, so the
		// earliest failing check supplies the message shown.
		string noSallyReason = null;
		
		//待機非選択次の処理
		if(this.unitDoNotSelEffObj != null)
		{
			// The previous dimmed or dispatching overlay is removed on every call, so it is
			// rebuilt to match the current state.
			Destroy(this.unitDoNotSelEffObj);
		}
		
		//[NG] 派遣の場合は待機を選択しない
		if(!this.isSally && this.Main.selUnitID == (int)SUSBase.USC.FORMATION_PATRON)
		{
			// In dispatch mode, selecting FORMATION_PATRON counts as having no members and shows
			// the dimmed overlay. No reason is set here, so the no-leader reason below applies.
			isExistMember = false;
			
			GameObject canvasDat = GameObject.Find("Canvas");
			if(canvasDat != null)
			{
				this.unitDoNotSelEffObj = (GameObject)Instantiate(this.unitDimmedEffPrefab);
				this.unitDoNotSelEffObj.transform.SetParent(canvasDat.transform);
				this.unitDoNotSelEffObj.transform.localScale = Vector3.one;
				this.unitDoNotSelEffObj.transform.localPosition = new Vector3(this.unitDoNotSelEffObj.transform.localPosition.x / 100.0f, 
				                                                             this.unitDoNotSelEffObj.transform.localPosition.y / 100.0f, 0.0f);
			}
		}
		//[NG] 出撃中の物は選択しない
		if(this.Main.sallyUnitInfoData.unit.state == (int)SUSBase.USC.ST_DOING)
		{
			// A unit whose state is ST_DOING is treated as empty and gets the dispatching overlay.
			// Its reason text depends on whether this is a sortie or a dispatch.
			isExistMember = false;
			
			GameObject canvasDat = GameObject.Find("Canvas");
			if(canvasDat != null)
			{
				this.unitDoNotSelEffObj = (GameObject)Instantiate(this.unitDispathingEffPrefab);
				this.unitDoNotSelEffObj.transform.SetParent(canvasDat.transform);
				this.unitDoNotSelEffObj.transform.localScale = Vector3.one;
				this.unitDoNotSelEffObj.transform.localPosition = new Vector3(this.unitDoNotSelEffObj.transform.localPosition.x / 100.0f, 
				                                                             this.unitDoNotSelEffObj.transform.localPosition.y / 100.0f, 0.0f);
			}
			
			//出撃と派遣で理由を切り替える
			if(this.isSally)
			{
				noSallyReason = SUSResDefine.NOT_SALLY_REASON_DISPATCH;
			}
			else
			{
				noSallyReason = SUSResDefine.NOT_EXPD_REASON_DISPATCH;
			}
		}
		
		//[OK]選択状態
		if(isExistMember)
		{
			// Costs are printed only when at least one member counts. Otherwise both fields show
			// "-".
			this.battleStartBtnObj.transform.FindChild("fuelCost").FindChild("num").GetComponent<TextMesh>().text = "" + fuelVal;
			this.battleStartBtnObj.transform.FindChild("ammunitionCost").FindChild("num").GetComponent<TextMesh>().text = "" + ammunitionVal;
		}
		else
		{
			this.battleStartBtnObj.transform.FindChild("fuelCost").FindChild("num").GetComponent<TextMesh>().text = "-";
			this.battleStartBtnObj.transform.FindChild("ammunitionCost").FindChild("num").GetComponent<TextMesh>().text = "-";
			if(noSallyReason == null)
			{
				noSallyReason = SUSResDefine.NOT_SALLY_REASON_NO_LEADER;
			}
		}
		
		//OK状態かつ資源が足りている場合は出撃可能
		if(this.Main.sallyUnitInfoData.mat.fuel >= fuelVal && this.Main.sallyUnitInfoData.mat.amm >= ammunitionVal)
		{
			// The stock is compared with the summed costs, so needing 120 fuel with 100 in stock
			// fails. When no member counts, the reason is already set and the material shortage
			// cannot replace it.
			if(isExistMember)
			{
				isEnableSally = true;
			}
		}
		else
		{
			if(noSallyReason == null)
			{
				noSallyReason = SUSResDefine.NOT_SALLY_REASON_NO_MATERIALS;
			}
		}
		
		//出撃可能ならリーダーの状態をチェック
		if(isEnableSally == true)
		{
			// The member whose idx equals MEM_MAIN is the leader. A leader in state B blocks the
			// start, and if several members match, the last one decides, because the else branch
			// sets the flag back to true.
			bool isExistFlag = false;
			for(int i = 0; i < this.Main.sallyUnitInfoData.unit.member.Count; i++)
			{
				if(this.Main.sallyUnitInfoData.unit.member[i].idx == (int)SUSBase.USC.MEM_MAIN)
				{
					isExistFlag = true;
					if(this.Main.sallyUnitInfoData.unit.member[i].state == (int)SUSBase.DMG.B)
					{
						isEnableSally = false;
						if(noSallyReason == null) {
							noSallyReason = SUSResDefine.NOT_SALLY_REASON_LEADER_DAMAGE;
						}
					}
					else
					{
						isEnableSally = true;
					}
				}
			}
			
			if(!isExistFlag)
			{
				// If no member has the leader idx, the start is blocked with the no-leader reason.
				isEnableSally = false;
				if(noSallyReason == null)
				{
					noSallyReason = SUSResDefine.NOT_SALLY_REASON_NO_LEADER;
				}
			}
			
			//修理中状態は出撃できない
			for(int i = 0; i < this.Main.sallyUnitInfoData.unit.member.Count; i++)
			{
				// Any member in RPR state blocks the start, whichever slot it is in.
				if(this.Main.sallyUnitInfoData.unit.member[i].state == (int)SUSBase.DMG.RPR)
				{
					isEnableSally = false;
					if(noSallyReason == null)
					{
						noSallyReason = SUSResDefine.NOT_SALLY_REASON_REPAIRING;
					}
				}
			}
		}

		// 出撃条件不可
		if((this.isSally == true) && (isEnableSally == true))
		{
			// In sortie mode the final check is the server-side qualification count.
			isEnableSally = CheckSallyQualification();
			if(isEnableSally == false && noSallyReason == null)
			{
				noSallyReason = SUSResDefine.NOT_SALLY_REASON_NOT_FULFILL;
			}
		}

		// 派遣条件不可
		if((this.isSally == false) && (isEnableSally == true))
		{
			// In dispatch mode the final check compares the member makeup with AreaSelectData's
			// dispatch requirements.
			isEnableSally = CheckDispatchEnable();
			if(isEnableSally == false && noSallyReason == null)
			{
				noSallyReason = SUSResDefine.NOT_EXPD_REASON_NOT_FULFILL;
			}
		}
		
		//表示処理
		if(this.notSallyExplainEffObj != null)
		{
			// The explanation panel is rebuilt on every call, so stale reason text never remains.
			Destroy(this.notSallyExplainEffObj);
		}
		if(isEnableSally)
		{
			// Both IsEnable and the component's enabled flag are set, and the selectedAnime child
			// is toggled to match.
			this.battleStartBtnObj.transform.GetComponent<BattleStartBtn>().IsEnable = true;
			this.battleStartBtnObj.transform.GetComponent<BattleStartBtn>().enabled = true;
			this.battleStartBtnObj.transform.FindChild("selectedAnime").gameObject.SetActive(true);
		}
		else
		{
			this.battleStartBtnObj.transform.GetComponent<BattleStartBtn>().IsEnable = false;
			this.battleStartBtnObj.transform.GetComponent<BattleStartBtn>().enabled = false;
			this.battleStartBtnObj.transform.FindChild("selectedAnime").gameObject.SetActive(false);
			
			// The explanation is parented to "Canvas_supplement". If that object is missing, the
			// button is still disabled but no reason text appears.
			GameObject canvasDat = GameObject.Find("Canvas_supplement");
			if(canvasDat != null)
			{
				this.notSallyExplainEffObj = (GameObject)Instantiate(this.notSallyExplainEffPrefab);
				this.notSallyExplainEffObj.transform.SetParent(canvasDat.transform);
				this.notSallyExplainEffObj.transform.localScale = Vector3.one;				
				this.notSallyExplainEffObj.transform.localPosition = new Vector3(this.notSallyExplainEffObj.transform.localPosition.x / 100.0f, 
				                                                               this.notSallyExplainEffObj.transform.localPosition.y / 100.0f, 0.0f);

				// A suffix specific to the mode is appended to the chosen reason before display.
				if(this.isSally)
				{
					noSallyReason += SUSResDefine.NOT_SALLY_REASON_ADD;
				}
				else {
					noSallyReason += SUSResDefine.NOT_EXPD_REASON_ADD;
				}
				
				this.notSallyExplainEffObj.transform.FindChild("str").GetComponent<Text>().text = noSallyReason;
			}
		}
	}
	
	/**
	 * 出撃開始できないときの切り替え処理.
	 * @param isEnable 出撃開始ができるかのフラグ
	 */
	public void SetEnableBattleStartBtn(bool isEnable)
	{
		if(isEnable)
		{
			// The animator speed is reset to 1 only when enabling. battleStartBtnObj must already
			// exist because it is not null-checked here.
			this.battleStartBtnObj.transform.FindChild("selectedAnime").GetComponent<Animator>().speed = 1.0f;
		}
		
		this.battleStartBtnObj.transform.GetComponent<BattleStartBtn>().IsEnable = isEnable;
		this.battleStartBtnObj.transform.GetComponent<BattleStartBtn>().enabled = isEnable;
		this.battleStartBtnObj.transform.FindChild("selectedAnime").gameObject.SetActive(isEnable);
	}

	/**
	 * 出撃条件単体判定処理.
	 * @return true：判定OK / false：判定NG
	 */
	public bool CheckSallyQualification()
	{
		// Only an ng_num of exactly 0 passes, and any other value fails.
		if(this.Main.sallyUnitInfoData.chk.ng_num == 0)
		{
			return true;
		}
		return false;
	}

	/**
	 * 派遣条件単体判定処理.
	 * @return true：判定OK / false：判定NG
	 */
	public bool CheckDispatchEnable()
	{
		// 艦派遣条件を取得する
		List_Dispatch dispatchInfo = AreaSelectData.Instance.dispatch;
		int num_all = 0;	// 艦数
		int num_sol = 0;	// 陸戦艦数
		int num_amr = 0;	// 装甲艦数
		bool jckMatch = false;	// 条件艦一致フラグ

		// 選択している艦の数をカウントする
		num_all = this.Main.sallyUnitInfoData.unit.member.Count;
		for(int i = 0; i < num_all; i++)
		{
			// Members of class SOL, AMF or ARF count toward num_sol, and AMR or MAR toward
			// num_amr. Any other class counts only toward num_all.
			if(this.Main.sallyUnitInfoData.unit.member[i].cls == (int)SUSBase.CLASS.SOL || this.Main.sallyUnitInfoData.unit.member[i].cls == (int)SUSBase.CLASS.AMF || this.Main.sallyUnitInfoData.unit.member[i].cls == (int)SUSBase.CLASS.ARF)
			{
				num_sol++;
			}
			if(this.Main.sallyUnitInfoData.unit.member[i].cls == (int)SUSBase.CLASS.AMR || this.Main.sallyUnitInfoData.unit.member[i].cls == (int)SUSBase.CLASS.MAR)
			{
				num_amr++;
			}
		}

		// 艦派遣条件の編成が設定されている場合
		if(dispatchInfo.need != string.Empty)
		{
			// 艦派遣条件をクラスカンマで分割し、一つずつ処理する
			string[] strSplit = dispatchInfo.need.Split(',');
			// Only the first comma-separated entry of need is examined. It is split on ':' and its
			// first part is parsed as a member cid, so "12:2,5" requires a member with cid 12 and
			// ignores "5". A non-numeric part makes int.Parse throw a FormatException.
			for( int i = 0; i < strSplit.Length; i++ )
			{
				// 1つ目は条件艦の指定
				if(i == 0)
				{
					string[] strConj = strSplit[i].Split(':');
					for(int j = 0; j < num_all; j++)
					{
						if(this.Main.sallyUnitInfoData.unit.member[j].cid == int.Parse(strConj[0]))
						{
							jckMatch = true;
						}
					}
				}
			}
		}
		// 艦派遣条件の編成が未設定
		else
		{
			// An empty need string imposes no required member.
			jckMatch = true;
		}

		// 選択数が満たされていることと、条件艦が選択されていることが条件
		if(num_all >= dispatchInfo.num_all &&
		   num_sol >= dispatchInfo.num_sol &&
		   num_amr >= dispatchInfo.num_amr &&
		   jckMatch == true)
		{
			// All three counts must reach their minimums and the required member must be present.
			// For example, 4 members against num_all 5 fails.
			return true;
		}
		return false;
	}

	/**
	 * 出撃で選べるアイテムを調べる.
	 */
	public void CheckSortieItemEnable()
	{
		// Both flags start true and are cleared when the owned count is zero or below.
		// sallyUnitinfoObj must already exist, which PrepareSallyOptionRightSpace guarantees.
		this.isEnableBike = true;
		this.isEnableHeli = true;

		// 所持数
		this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").FindChild("item_num").GetComponent<TextMesh>().text += this.Main.sallyUnitInfoData.item.scbike.ToString();
		this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").FindChild("item_num").GetComponent<TextMesh>().text += this.Main.sallyUnitInfoData.item.scheli.ToString();

		if(this.Main.sallyUnitInfoData.item.scbike <= 0)
		{
			this.isEnableBike = false;
			// A scout item with no stock has its button made unpressable and its animation hidden.
			// ActionSelScout then leaves that button untouched because the matching flag is false.
			this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").GetComponent<ScoutSelBtn>().IsEnable = false;
			this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").GetComponent<ScoutSelBtn>().enabled = false;
			this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").FindChild("selectedAnime").gameObject.SetActive(false);
		}
		if(this.Main.sallyUnitInfoData.item.scheli <= 0)
		{
			this.isEnableHeli = false;
			this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").GetComponent<ScoutSelBtn>().IsEnable = false;
			this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").GetComponent<ScoutSelBtn>().enabled = false;
			this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").FindChild("selectedAnime").gameObject.SetActive(false);
		}
	}

	/**
	 * 出撃オプションにあるパネルの用意処理.
	 */
	public void PrepareSallyOptionRightSpace()
	{
		// isSally is set before anything reads it. The info panel is created before
		// CheckSortieItemEnable because that method writes into it.
		this.isSally = true;

		// 出撃の右側にオブジェクトを用意する
		this.sallyUnitinfoObj = (GameObject)Instantiate(this.sallyUnitinfoPrefab);
		// Children of this panel keep the prefab's transform, unlike the canvas-parented objects,
		// which are rescaled.
		this.sallyUnitinfoObj.transform.SetParent(this.transform);
        
		this.CheckSortieItemEnable();
		
		// 出撃開始ボタン作成
		this.battleStartBtnObj = (GameObject)Instantiate(this.battleStartBtnPrefab);
		this.battleStartBtnObj.transform.SetParent(this.transform);
		
		// 出撃条件設定
		GameObject canvasDat = GameObject.Find("Canvas_supplement");
		// The qualification text assignments below assume "Canvas_supplement" was found and the
		// panel created.
		if(canvasDat != null)
		{
			this.sallyQualificationInfoObj = (GameObject)Instantiate(this.sallyQualificationInfoPrefab);
			this.sallyQualificationInfoObj.transform.SetParent(canvasDat.transform);
			this.sallyQualificationInfoObj.transform.localScale = Vector3.one;				
			this.sallyQualificationInfoObj.transform.localPosition = new Vector3(this.sallyQualificationInfoObj.transform.localPosition.x / 100.0f, 
			                                                               this.sallyQualificationInfoObj.transform.localPosition.y / 100.0f, 0.0f);
		}
			
		if(this.Main.sallyUnitInfoData.lmt.flg == (int)SUSBase.LMT.VALID)
		{
            // lmt.info is split on commas and element 0 is never shown. One extra element is shown
            // alone, and two or more are joined with "、" with the rest dropped, so "x,A,B,C" shows
            // "A、B". A single element keeps the fallback text.
            string[] sallyQual = this.Main.sallyUnitInfoData.lmt.info.Split(',');
            string sQualification = "無し";
            if (sallyQual.Length == 2)
            {
                sQualification = sallyQual[1];
            }
            else if (sallyQual.Length > 2)
            {
                sQualification = sallyQual[1] + "、" + sallyQual[2];
            }
            for (int i = 0; i < sallyQual.Length; i++)
            {
                // Each part and the final text are written to the debug log.
                DebugEx.Log(sallyQual[i]);
            }
            DebugEx.Log(sQualification);

            this.sallyQualificationInfoObj.transform.FindChild("qualificationText").GetComponent<Text>().text = sQualification;
        }
		else
		{
			this.sallyQualificationInfoObj.transform.FindChild("qualificationText").GetComponent<Text>().text = "無し";
		}
	}

	/**
	 * 派遣オプションにあるパネルの用意処理.
	 */
	public void PrepareExpeditionOptionRightSpace()
	{
		// Dispatch mode creates only the start button, with no info panel or qualification panel,
		// so CheckSortieItemEnable must not run in this mode.
		this.isSally = false;

		// 派遣開始ボタン作成
		this.battleStartBtnObj = (GameObject)Instantiate(this.battleStartBtnPrefab);
		this.battleStartBtnObj.transform.SetParent(this.transform);

        // Only direct children are searched, and every child named "label" gets the dispatch
        // caption.
        for (int i = 0; i < this.battleStartBtnObj.transform.childCount; i++)
        {
            Transform child = this.battleStartBtnObj.transform.GetChild(i);
			if(child.name.Equals("label"))
			{
				child.GetComponent<TextMesh>().text = "派遣";
			}
        }
	}

	/**
	 * 消費燃料支援の選択処理.
	 * @param isRequest ブール値(適用:true, 解除:false)
	 */
	public void ActionIsSuppotRequest(bool isRequest)
	{
		// The flag is stored on Main, which uses it outside this panel.
		this.Main.isSupportRequest = isRequest;
	}

	/**
	 * 偵察機の選択処理.
	 * @param type 偵察機の種類
	 */
	public void ActionSelScout(int type)
	{
		// scoutType is stored even when the info panel is absent. The chosen button gets IsOn set,
		// is disabled so it cannot be pressed again and shows its overlay and animation, while the
		// other buttons are reset to pressable.
		this.Main.scoutType = type;
		if (this.sallyUnitinfoObj != null)
		{
			if (type == (int)SUSBase.AIR.NONE)
			{
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").GetComponent<ScoutSelBtn>().IsOn = true;
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").GetComponent<ScoutSelBtn>().enabled = false;
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").FindChild("selectedOverlay").gameObject.GetComponent<SpriteRenderer>().enabled = true;
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").FindChild("selectedAnime").gameObject.SetActive(true);
			}
			else
			{
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").GetComponent<ScoutSelBtn>().IsOn = false;
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").GetComponent<ScoutSelBtn>().enabled = true;
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").FindChild("selectedOverlay").gameObject.GetComponent<SpriteRenderer>().enabled = false;
				this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("noUse").FindChild("selectedAnime").gameObject.SetActive(false);
			}

			// The bike and helicopter buttons are touched only when their item is available, so a
			// button disabled for lack of stock keeps that state.
			if(this.isEnableBike == true)
			{
				if (type == (int)SUSBase.AIR.WATCH1)
				{
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").GetComponent<ScoutSelBtn>().IsOn = true;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").GetComponent<ScoutSelBtn>().enabled = false;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").FindChild("selectedOverlay").gameObject.GetComponent<SpriteRenderer>().enabled = true;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").FindChild("selectedAnime").gameObject.SetActive(true);
					
				} else {
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").GetComponent<ScoutSelBtn>().IsOn = false;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").GetComponent<ScoutSelBtn>().enabled = true;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").FindChild("selectedOverlay").gameObject.GetComponent<SpriteRenderer>().enabled = false;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("bike").FindChild("selectedAnime").gameObject.SetActive(false);
				}
			}
			if(this.isEnableHeli == true)
			{
				if (type == (int)SUSBase.AIR.WATCH2)
				{
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").GetComponent<ScoutSelBtn>().IsOn = true;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").GetComponent<ScoutSelBtn>().enabled = false;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").FindChild("selectedOverlay").gameObject.GetComponent<SpriteRenderer>().enabled = true;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").FindChild("selectedAnime").gameObject.SetActive(true);
				} else {
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").GetComponent<ScoutSelBtn>().IsOn = false;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").GetComponent<ScoutSelBtn>().enabled = true;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").FindChild("selectedOverlay").gameObject.GetComponent<SpriteRenderer>().enabled = false;
					this.sallyUnitinfoObj.transform.FindChild("scoutSelect").FindChild("helicopter").FindChild("selectedAnime").gameObject.SetActive(false);
				}
			}
		}
	}

	/**
	 * 各ボタン処理.
	 * @param selBtn 各ボタン識別番号
	 * @param selUnitID 選択した編成ボタンのID
	 *  SALLY_UNIT_BTN_NONE : 未選択
	 *  SALLY_UNIT_BTN_SEL : バナー選択時
	 *  SALLY_UNIT_BTN_START : 「出撃」、「出撃するのをやめる」のボタン共用
	 *  SALLY_UNIT_BTN_BACK : 戻るボタン
	 */
	public void ActionSelBtn(int selBtn, int selUnitID)
	{
		// susstat records every button press. selUnitID is updated only for a banner selection,
		// and the other buttons ignore the passed ID.
		this.Main.susstat = selBtn;
		if(selBtn == SALLY_UNIT_BTN_SEL)
		{
			this.Main.selUnitID = selUnitID;
		}		
	}

	/**
	 * <p> オープン処理 </p>
	 */
	public override void Open()
	{
		base.Open ();
	}
	
	/**
	 * <p> 切る処理 </p>
	 */
	public override void Close()
	{
		// After the base close, the unit list, banners, overlays and qualification panel are
		// destroyed. The start button and info panel are children of this object and are not
		// destroyed here.
		base.Close ();
		this.DeleteDispUnit();
		if(this.notSallyExplainEffObj != null)
		{
			Destroy(this.notSallyExplainEffObj);
		}
		if(this.unitDoNotSelEffObj != null)
		{
			Destroy(this.unitDoNotSelEffObj);
		}
		if(this.sallyQualificationInfoObj != null)
		{
			Destroy(this.sallyQualificationInfoObj);
		}
	}
}
