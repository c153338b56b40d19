/*
 * Drives the blueprint-making screen: it builds a material panel under the scene's Canvas with
 * four production lines, mode tabs, investment sliders and popups, and keeps them in step with the
 * line and resource data held by InvestigationView. CreateMaterialPanel places the panel, shows
 * the ticket count, creates one special tab per gacha and sets up the sliders. PrepareLine builds
 * each production line's widgets from its state, and ChangeLine rebuilds one line when its state
 * moves on. Update counts running lines down each frame, writes the seconds left back into the
 * shared line data and switches a line to complete at zero. ActionSelBtn and AddMaterial only post
 * button codes to InvestigationView.ivstat, while ChangeMakeMode swaps between the normal sliders
 * and a limited panel whose featured character rotates on a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class WeaponGirlMake : IVBaseView
{
	/// <summary>
	/// Button codes of this kind end up in InvestigationView.ivstat: ActionSelBtn and AddMaterial
	/// copy whatever code they are given, and Update writes IV_WG_MAKE_BTN_SPCHARA_NET directly.
	/// </summary>
	public const int IV_WG_MAKE_BTN_NONE = 0;				//!< 未選択
	public const int IV_WG_MAKE_BTN_START = 1;				//!< 設計図作成開始ボタン
	public const int IV_WG_MAKE_BTN_COMPLETE = 2;			//!< 設計図作成完了ボタン
	public const int IV_WG_MAKE_BTN_FAST = 3;				//!< 設計図作成高速化ボタン
	public const int IV_WG_MAKE_BTN_ADDLINE = 4;			//!< 設計図作成ライン追加ボタン
	public const int IV_WG_MAKE_BTN_LIST = 5;				//!< 設計図リスト表示ボタン
	public const int IV_WG_MAKE_BTN_MODE_NORMAL = 6;		//!< 設計図作成モードノーマル
	/// <summary>
	/// The three special mode codes are 71 to 73, so no code in this list is 7.
	/// </summary>
	public const int IV_WG_MAKE_BTN_MODE_SPECIAL_SEL1 = 71;	//!< 設計図作成モードスペシャル1
	public const int IV_WG_MAKE_BTN_MODE_SPECIAL_SEL2 = 72;	//!< 設計図作成モードスペシャル2
	public const int IV_WG_MAKE_BTN_MODE_SPECIAL_SEL3 = 73;	//!< 設計図作成モードスペシャル3
	public const int IV_WG_MAKE_BTN_ADDMATERIAL = 8;		//!< 設計図作成追加素材選択ポップアップボタン
	public const int IV_WG_MAKE_BTN_CHARADETAIL = 9;		//!< キャラ詳細ポップアップ開く
	public const int IV_WG_MAKE_BTN_CHARADETAIL_CLOSE = 10;	//!< キャラ詳細ポップアップ閉じる
	public const int IV_WG_MAKE_BTN_SPCHARA_PREV = 11;		//!< SPキャラ見せる前ボタン
	public const int IV_WG_MAKE_BTN_SPCHARA_NET = 12;		//!< SPキャラ見せる次ボタン

	/// <summary>
	/// Once a running production line has this many seconds or fewer left, Update disables its
	/// fast-make button, e.g. at 1.5 seconds left the button is switched off on every frame until
	/// the line completes.
	/// </summary>
	public const float BTN_FAST_DISABLE_TIME = 2f; //! < 高速製造ボタンを非活性にする時間
	/// <summary>
	/// Seconds the limited panel shows one featured character before Update moves on to the next;
	/// CreateMaterialPanel, ChangeMakeMode and every SPCharaChange reset the countdown to this
	/// value.
	/// </summary>
	private const float SP_DISP_WAIT_TIME = 10f;

	/// <summary>
	/// Status and effect prefabs for a production line, one pair per line state; PrepareLine and
	/// ChangeLine pick them by state, and the fast-running state has its own effect prefab but
	/// reuses the complete status prefab.
	/// </summary>
	public GameObject wgMakeStatusClosedPrefab;
	public GameObject wgMakeStatusStandbyPrefab;
	public GameObject wgMakeStatusRunningPrefab;
	public GameObject wgMakeStatusCompletePrefab;
	public GameObject wgMakeEffClosedPrefab;
	public GameObject wgMakeEffStandbyPrefab;
	public GameObject wgMakeEffRunningPrefab;
	public GameObject wgMakeEffRunningFastPrefab;
	public GameObject wgMakeEffCompletePrefab;
	/// <summary>
	/// Countdown label placed beside a running line's effect; a line ticks in Update only while
	/// this label exists.
	/// </summary>
	public GameObject wgMakeEffTimeLeftPrefab;
	/// <summary>
	/// Caution effect that CheckCharaUpperLimit spawns when the character count is at its cap;
	/// DeleteExplainEffObj removes it.
	/// </summary>
	public GameObject notWGReceiveExplainEffPrefab;

	/// <summary>
	/// Each CreatePopup method instantiates one of these prefabs and returns it without parenting
	/// it, so the caller decides where it goes.
	/// </summary>
	[Header("Popup")]
	public GameObject popupMakeFastConfPrefab;
	public GameObject popupAddLineConfPrefab;
	public GameObject popupAddLineDonePrefab;
	public GameObject popupAddMaterialDonePrefab;
	public GameObject popupMakeListPrefab;
	public GameObject popupAddMaterialConfPrefab;
	public GameObject popupCharaDetailPrefab;

	/// <summary>
	/// Backing field of the investigationView property; GachaMemberCount and GachaFromPrevTabIdxSum
	/// read it directly, so the property must have been read at least once before they are used.
	/// </summary>
	private InvestigationView refInvestigationView;
	/// <summary>
	/// Backing field of TransCanvas.
	/// </summary>
	private Transform transCanvas;
	/// <summary>
	/// Panel created by CreateMaterialPanel; RenewDisp, DeleteMaterialPanel and DoBackViewAnimation
	/// skip their work when it is null, while most other methods assume it exists.
	/// </summary>
	private WGmakePanel wgMakePanel;
	/// <summary>
	/// Per-line widgets indexed 0 to 3 by production line: the status object holds the state's
	/// buttons and text, the effect object the background and animation, and the time-left slot is
	/// filled only for lines built as running.
	/// </summary>
	private GameObject[] wgMakeLineStatusObj = new GameObject[4];
	private GameObject[] wgMakeLineEffectObj = new GameObject[4];
	private GameObject[] wgMakeLineEffTimeLeftObj = new GameObject[4];
	/// <summary>
	/// Seconds left per production line, with -1 meaning no countdown; PrepareLine sets every slot
	/// to -1 before rebuilding.
	/// </summary>
	private float[] runningTimeLeft = new float[4];
	private GameObject notWGReceiveExplainEffObj;
	/// <summary>
	/// Amounts the player intends to invest, returned by GetInputMaterial; the sliders,
	/// RepeatInvestSlider and InputInvestMaterial set them, and in normal mode they drop to the
	/// stock when the stock is under the minimum.
	/// </summary>
	private int inputFuel;			//!< 投下燃料
	private int inputAmmunition;	//!< 投下弾薬
	private int inputSteel;			//!< 投下鋼材
	/// <summary>
	/// Upper limits shown beside each slider; PrepareInvestSlider sets all three from max_mwg.
	/// </summary>
	private int maxFuel;			//!< 燃料上限
	private int maxAmmunition;		//!< 弾薬上限
	private int maxSteel;			//!< 鋼材上限
	/// <summary>
	/// Compared against IVResDefine.WgMakeMode values; within this class it is assigned only in
	/// ChangeMakeMode(int).
	/// </summary>
	public int wgMakeMode;			//!< 設計図作成モード
	/// <summary>
	/// Index into limited.gacha of the selected special tab, 0 to 2; ChangeMakeMode sets it and
	/// leaves it unchanged when switching to normal mode.
	/// </summary>
	private int gachaIdx;
	/// <summary>
	/// Position of the featured character in the selected gacha's recommend list.
	/// </summary>
	private int spCharaIndex;
	/// <summary>
	/// Seconds until the next automatic character change.
	/// </summary>
	private float waitTime;

	/// <summary>
	/// Fetched lazily from the main camera; the ?? test uses the plain C# reference, so once cached
	/// the component is not looked up again.
	/// </summary>
	private InvestigationView investigationView { get { return refInvestigationView ?? (refInvestigationView = Camera.main.gameObject.GetComponent<InvestigationView>()); } }
	/// <summary>
	/// Found by name the first time it is needed and cached the same way.
	/// </summary>
	private Transform TransCanvas { get { return transCanvas ?? (transCanvas = GameObject.Find("Canvas").transform); } }
	public int GachaIdx { get { return gachaIdx; } }
	/// <summary>
	/// Number of featured characters in the selected gacha.
	/// </summary>
	public int GachaMemberCount { get { return refInvestigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].recommend.Length; } }
	/// <summary>
	/// Flat index of the selected gacha's first character across all gachas, made by adding the
	/// recommend lengths of every earlier gacha; with lists of 3 and 2 characters and GachaIdx 2,
	/// the result is 3 + 2 = 5.
	/// </summary>
	public int GachaFromPrevTabIdxSum
	{
		get
		{
			int memberCount = 0;
			for (int i = 0; i < GachaIdx; ++i)
			{
				memberCount += refInvestigationView.wgMakeLineInfoData.limited.gacha[i].recommend.Length;
			}
			return memberCount;
		}
	}

	/**
	 * @brief Update function.
	 * 		  Update remain-time info.
	 */
	private void Update()
	{
		// In a limited mode at view step 23, the featured character advances every
		// SP_DISP_WAIT_TIME seconds; SPCharaChange(false) moves forward and restarts waitTime.
		if (IVResDefine.IsWgMakeModeLimited(wgMakeMode) && investigationView._ivstep == 23)
		{
			waitTime -= Time.deltaTime;
			if (waitTime <= 0f)
			{
				SPCharaChange(false);
			}
		}

		// 各ラインの残り時間情報の自動更新
		for (int i = 0; i < 4; ++i) {
			// Only production lines with a time-left label tick; Unity's null check turns true
			// once the label has been destroyed, which ends that line's countdown.
			if (wgMakeLineEffTimeLeftObj[i] != null) {
				// At zero the line is marked complete in the shared data and rebuilt by
				// ChangeLine, which picks the complete widgets from the new state. A running line
				// restored with remain 0 keeps the -1 from PrepareLine and so completes on its
				// first frame.
				if (runningTimeLeft[i] <= 0) {
					//製造完了状態に変更
					SetLineStatus(i, IVDefine.IV_CALL_WG_MAKE_STATUS_COMPLETE);
					ChangeLine(i);
					runningTimeLeft[i] = -1;
					// ChangeLine destroys only the status and effect objects, so the countdown
					// label is removed here.
					Destroy(wgMakeLineEffTimeLeftObj[i]);
				} else {
					// In the last BTN_FAST_DISABLE_TIME seconds, the fast button of a normal or
					// limited running line is prepared and disabled on every frame, clearing both
					// IsEnable and the component's enabled flag.
					if (runningTimeLeft[i] <= BTN_FAST_DISABLE_TIME) {
						//高速製造ボタンを非活性にする
						if (investigationView.wgMakeLineInfoData.lines[i].state == IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING ||
							investigationView.wgMakeLineInfoData.lines[i].state == IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING_LIMITED) {
							if (wgMakeLineStatusObj[i] != null) {
								wgMakeLineStatusObj[i].transform.Find("wgMakeFastBtn").GetComponent<WGMakeFastBtn>().Prepare();
								wgMakeLineStatusObj[i].transform.Find("wgMakeFastBtn").GetComponent<WGMakeFastBtn>().IsEnable = false;
								wgMakeLineStatusObj[i].transform.Find("wgMakeFastBtn").GetComponent<WGMakeFastBtn>().enabled = false;
								// When view step 25 has this line selected and ivstat is still 0,
								// the value of IV_WG_MAKE_BTN_SPCHARA_NET, 12, is written into
								// ivstat for InvestigationView to handle.
								if (investigationView._ivstep == 25 &&
									investigationView.wgMakeSelLine == i && investigationView.ivstat == 0) {
									investigationView.ivstat = IV_WG_MAKE_BTN_SPCHARA_NET;
								}
							}
						}
					}

					// 高速製造中はタイムアップ時に即時完了するので残り時間を早送りで減らす
					if (investigationView.wgMakeLineInfoData.lines[i].state == IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING_FAST) {
						runningTimeLeft[i] -= Time.deltaTime%60*1000;
					} else {
						runningTimeLeft[i] -= Time.deltaTime%60;
					}

					// プレイヤー情報中に高速化ボタン実行前の残り時間を保存
					investigationView.wgMakeLineInfoData.lines[i].remain = (int)runningTimeLeft[i];
					DispTime(i, runningTimeLeft[i]);
				}
			}
		}
	}

	/*
	 * マテリアルパネルの表示
	 */
	public void CreateMaterialPanel()
	{
		// Does nothing without a Canvas; otherwise the panel is loaded from Resources, given the
		// shared line data and the view, and placed under the canvas at unit scale with local z
		// forced to 0.
		if (TransCanvas != null) {

			//----------------------
			// マテリアルパネルの設置
			//----------------------
			wgMakePanel = Instantiate(Resources.Load<WGmakePanel>("Prefabs/InvestigationView/WeaponGirlMakeDisp/wgMakePanel"));
			wgMakePanel.SetData(investigationView.wgMakeLineInfoData);
			wgMakePanel.IVView = investigationView;
			Transform transWgMakePanel = wgMakePanel.transform;
			transWgMakePanel.SetParent(TransCanvas);
			transWgMakePanel.localScale = Vector3.one;
			transWgMakePanel.localPosition = new Vector3(transWgMakePanel.localPosition.x, transWgMakePanel.localPosition.y, 0);

			//----------------------
			// 技術Lv表示
			//----------------------
			int lv = investigationView.techLevel;
			// Each new panel starts the featured-character rotation at the first character with a
			// full wait.
			spCharaIndex = 0;
			waitTime = SP_DISP_WAIT_TIME;
			// Activates the star object named after the tech level, e.g. level 3 turns on
			// panel/star/lv3_star; a level with no such child makes Find return null and this call
			// throw.
			transWgMakePanel.Find("panel/star/lv" + lv + "_star").gameObject.SetActive(true);

			//----------------------
			// 基本情報の描画
			//----------------------
			RenewDisp();

			// 各ボタンの配置計算
			CreateMakeWgTabs(wgMakePanel.transform);
			// PrepareInvestSlider reads controls inside wgMakePanel, so it has to run after the
			// panel is created above.
			PrepareInvestSlider();
		}
	}

	/**
	 * @brief 設計図作成画面のボタンを作成し、配置する
	 *
	 * @param[in] transWgMakePanel Panelのtransform
	 *
	 */
	private void CreateMakeWgTabs(Transform transWgMakePanel)
	{
		var makeLineInfo = investigationView.wgMakeLineInfoData;

		// Collects one special tab per gacha so that SetMakeButtonsLayout can size and place them
		// beside the normal tab.
		var btnLimited = new System.Collections.Generic.List<WGModeSpecialBtn>();

		// 特別設計図ボタンのGameObject生成
		// 特別設計図ボタンの文字設定
		int gachaIdx = 0;
		// This local counter hides the gachaIdx field and only numbers the tabs 0, 1, 2 in gacha
		// order; the field is not changed.
		foreach(var gacha in makeLineInfo.limited.gacha){
			WGModeSpecialBtn tmp = Instantiate(Resources.Load<WGModeSpecialBtn>("Prefabs/InvestigationView/WeaponGirlMakeDisp/wgModeSpecialBtn"));
			Vector3 initPos = tmp.transform.localPosition;
			tmp.transform.SetParent(transWgMakePanel);
			tmp.transform.localScale = Vector3.one;

			var newPos = initPos;
			// The tab is moved 60 units right of the prefab's local position; SetMakeButtonsLayout
			// then sets its anchoredPosition from its layout table.
			newPos.x += 60;
			tmp.transform.localPosition = newPos;
			tmp.Label.text = gacha.name;
			// SetTabIndex receives 0 for the first gacha, 1 for the second and so on, matching the
			// order of limited.gacha.
			tmp.SetTabIndex(gachaIdx++);

			// リストで保持(1のときは配置しないので変更なし
			btnLimited.Add(tmp);
		}

		// 通常設計図ボタンのインスタンス取得
		WGModeNormalBtn btnNormal = TransCanvas.Find("wgMakePanel(Clone)/wgModeNormalBtn").GetComponent<WGModeNormalBtn>();

		// 通常設計図ボタンと特別設計図ボタンの表示位置調整
		SetMakeButtonsLayout(btnNormal, btnLimited);
	}

	/**
	 * @brief 設計図作成各ボタンの表示位置を制御する
	 *
	 * @param[in,out] btnNormal 通常設計図ボタンのインスタンス
	 * @param[in,out] btnLimited 特別設計図ボタンのインスタンスリスト
	 *
	 * @attention 仕様がコロコロ変わる可能性が高いため、変更するときはこの関数を変更するように
	 */
	private void SetMakeButtonsLayout(WGModeNormalBtn btnNormal, System.Collections.Generic.List<WGModeSpecialBtn> btnLimited)
	{
		// Returns without changes when either argument is null.
		if (btnNormal == null || btnLimited == null) {
			// そもそもインスタンスがないならなにもしない
			return;
		}

		// Tabの数を取得
		int tabNum = 1 + btnLimited.Count;

		// 上記のボタン数ごとの設計図ボタンの位置を設定する
		Vector3[] layoutPosition = null;	// 設定する座標を格納する
		// The defaults of 160 by 67 and font size 32 serve the two-tab layout; the other counts
		// change width and font size, and the height stays 67.
		Vector2 btnRectSize = new Vector2(160, 67);	// ボタンの表示サイズを格納する
		int eachFontSize = 32;				// ボタンの文字フォントサイズを格納する
		// The tab count is the normal tab plus one per gacha, and layouts exist for one to four
		// tabs; e.g. two gachas make three tabs at y 260, spaced 120 units apart from x -510.
		switch (tabNum) {
			case 1: // 倉庫通常向け
				// With no gacha, the lone normal tab sits at the origin and widens to 360.
				layoutPosition = new Vector3[1];
				layoutPosition[0] = Vector3.zero;
				btnRectSize.x = 360;	// 倉庫用はサイズを直接調整
				eachFontSize = 30;
				break;
			case 2: // 初期
				layoutPosition = new Vector3[2];
                layoutPosition[0] = new Vector3(-475.0f, 260.0f, 0.0f);
                layoutPosition[1] = new Vector3(-305.0f, 260.0f, 0.0f);
				break;
			case 3:
				layoutPosition = new Vector3[3];
                layoutPosition[0] = new Vector3(-510.0f, 260.0f, 0.0f);
                layoutPosition[1] = new Vector3(-390.0f, 260.0f, 0.0f);
                layoutPosition[2] = new Vector3(-270.0f, 260.0f, 0.0f);
				btnRectSize.x = 120;
				eachFontSize = 24;
				break;
			case 4:
				layoutPosition = new Vector3[4];
                layoutPosition[0] = new Vector3(-520.0f, 260.0f, 0.0f);
                layoutPosition[1] = new Vector3(-430.0f, 260.0f, 0.0f);
                layoutPosition[2] = new Vector3(-340.0f, 260.0f, 0.0f);
                layoutPosition[3] = new Vector3(-250.0f, 260.0f, 0.0f);
				btnRectSize.x = 90;
				eachFontSize = 18;
				break;
			default:
				break;
		}

		// インスタンスに表示位置を反映
		btnNormal.GetComponent<RectTransform>().anchoredPosition = layoutPosition[0];
		btnNormal.GetComponent<RectTransform>().sizeDelta = btnRectSize;
		btnNormal.OverlaySprite.rectTransform.sizeDelta = btnRectSize;
		btnNormal.Label.rectTransform.sizeDelta = btnRectSize;
		btnNormal.Label.fontSize = eachFontSize;

		// Special tab i-1 takes slot i, so the first gacha's tab sits just right of the normal
		// tab.
		for (int i = 1; i < tabNum; ++i) {
			btnLimited[i-1].GetComponent<RectTransform>().anchoredPosition = layoutPosition[i];
			btnLimited[i-1].GetComponent<RectTransform>().sizeDelta = btnRectSize;
			btnLimited[i-1].OverlaySprite.rectTransform.sizeDelta = btnRectSize;
			btnLimited[i-1].Label.rectTransform.sizeDelta = btnRectSize;
			btnLimited[i-1].Label.fontSize = eachFontSize;
		}
	}

	/*
	 * マテリアルパネルの更新
	 */
	public void RenewDisp()
	{
		// Shows the count of the ticket the current mode uses, makeitem in normal mode and makesp
		// in limited modes, capped at 9999 for display only; a stock of 12000 shows as 9999 while
		// the data keeps 12000.
		if (wgMakePanel != null) {		// マテリアルパネルが置いてある時のみ
			//----------------------
			// 設計図作成素材情報
			//----------------------
			int makeItem = investigationView.wgMakeLineInfoData.items.makeitem;
			if(IVResDefine.IsWgMakeModeLimited(wgMakeMode)){
				makeItem = investigationView.wgMakeLineInfoData.items.makesp;
			}
			if (makeItem > 9999) {
				makeItem = 9999;
			}
			wgMakePanel.transform.Find("panel/makeItemPanel/itemNum").GetComponent<Text>().text = makeItem.ToString();
		}
	}

	/*
	 * 投資予定値スライダーの初期化
	 */
	public void PrepareInvestSlider()
	{
		//----------------------
		// 投資スライダーの初期化
		//----------------------
		Transform transFuelInvest = wgMakePanel.transform.Find("panel/basePanel/inputInvest/fuelModulate");
		Transform transAmmunitionInvest = wgMakePanel.transform.Find("panel/basePanel/inputInvest/ammunitionModulate");
		Transform transSteelInvest = wgMakePanel.transform.Find("panel/basePanel/inputInvest/steelModulate");

		//----------------------
		// Slider class setting
		int initVal = (int)IVResDefine.WgMakeMaterialMin;
		// The sliders work in hundreds: their minimum, maximum and start value are the amounts
		// divided by 100 with integer division, so a max_mwg of 999 gives a slider maximum of 9
		// while the text beside it shows 999.
		int limitVal = investigationView.investBaseInfoData.max_mwg;

		// 燃料投資
		var sliderFuelInvest = CommonDef.FindComponent<Slider>(transFuelInvest, "slider");
		sliderFuelInvest.minValue = initVal/100;
		sliderFuelInvest.maxValue = limitVal/100;
		sliderFuelInvest.value = initVal/100;
		// Each input starts at the minimum amount whatever the stock; in normal mode
		// CheckSliderHandleEnabled then lowers it to the stock when the stock is short.
		inputFuel = initVal;
		maxFuel = limitVal;
		
		// 弾薬投資
		var sliderAmmunitionInvest = CommonDef.FindComponent<Slider>(transAmmunitionInvest, "slider");
		sliderAmmunitionInvest.minValue = initVal/100;
		sliderAmmunitionInvest.maxValue = limitVal/100;
		sliderAmmunitionInvest.value = initVal/100;
		inputAmmunition = initVal;
		maxAmmunition = limitVal;
		
		// 鋼材投資
		var sliderSteelInvest = CommonDef.FindComponent<Slider>(transSteelInvest, "slider");
		sliderSteelInvest.minValue = initVal/100;
		sliderSteelInvest.maxValue = limitVal/100;
		sliderSteelInvest.value = initVal/100;
		inputSteel = initVal;
		maxSteel = limitVal;
		
		//----------------------
		// max value set.
		CommonDef.FindComponent<Text>(transFuelInvest, "dispVal/maxVal").text = maxFuel.ToString();
		CommonDef.FindComponent<Text>(transAmmunitionInvest, "dispVal/maxVal").text = maxAmmunition.ToString();
		CommonDef.FindComponent<Text>(transSteelInvest, "dispVal/maxVal").text = maxSteel.ToString();

		//----------------------
		// 初期化処理
		CheckSliderHandleEnabled();
	}

	/*
	 * 投資予定値スライダーの更新
	 */
	public void RepeatInvestSlider(Mat mat_val)
	{
		// Puts earlier chosen amounts back into the sliders and inputs; a Mat with fuel 250 sets
		// the fuel slider to 2 and inputFuel to 250, after which the handles are checked again.
		Transform transFuelInvest = wgMakePanel.transform.Find("panel/basePanel/inputInvest/fuelModulate");
		Transform transAmmunitionInvest = wgMakePanel.transform.Find("panel/basePanel/inputInvest/ammunitionModulate");
		Transform transSteelInvest = wgMakePanel.transform.Find("panel/basePanel/inputInvest/steelModulate");
		
		//----------------------
		// 燃料投資
		transFuelInvest.Find("slider").GetComponent<Slider>().value = mat_val.fuel / 100;
		inputFuel = mat_val.fuel;

		// 弾薬投資
		transAmmunitionInvest.Find("slider").GetComponent<Slider>().value = mat_val.amm / 100;
		inputAmmunition = mat_val.amm;

		// 鋼材投資
		transSteelInvest.Find("slider").GetComponent<Slider>().value = mat_val.steel / 100;
		inputSteel = mat_val.steel;

		CheckSliderHandleEnabled();
	}

	/*
	 * 投資予定値スライダーのハンドルの設定
	 */
	public void CheckSliderHandleEnabled()
	{
		// Starts true and stays true outside normal mode, so in limited modes the list button is
		// enabled whatever the stocks are.
		bool isOverAllMaterials = true;
		//----------------------
		// 素材不足時はスライダーの編集不可
		if (wgMakeMode == (int)IVResDefine.WgMakeMode.Normal) {
			Transform transWGMakePanel = wgMakePanel.transform;
			Transform transFuelInvest = transWGMakePanel.Find("panel/basePanel/inputInvest/fuelModulate");
			Transform transAmmunitionInvest = transWGMakePanel.Find("panel/basePanel/inputInvest/ammunitionModulate");
			Transform transSteelInvest = transWGMakePanel.Find("panel/basePanel/inputInvest/steelModulate");

			// 燃料がもったいない
			if (investigationView.investBaseInfoData.mat.fuel < (int)IVResDefine.WgMakeMaterialMin) {
				inputFuel = investigationView.investBaseInfoData.mat.fuel;
                transFuelInvest.Find("slider/Handle Slide Area/Handle").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Images/InvestigationView/tsumami_giken");
				transFuelInvest.Find("slider").GetComponent<Slider>().enabled = false;
				isOverAllMaterials = false;
			}
			
			// 弾薬がもったいない
			if (investigationView.investBaseInfoData.mat.amm < (int)IVResDefine.WgMakeMaterialMin) {
				inputAmmunition = investigationView.investBaseInfoData.mat.amm;
                transAmmunitionInvest.Find("slider/Handle Slide Area/Handle").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Images/InvestigationView/tsumami_giken");
				transAmmunitionInvest.Find("slider").GetComponent<Slider>().enabled = false;
				isOverAllMaterials = false;
			}

			// 鋼材がもったいない
			if (investigationView.investBaseInfoData.mat.steel < (int)IVResDefine.WgMakeMaterialMin) {
				inputSteel = investigationView.investBaseInfoData.mat.steel;
                transSteelInvest.Find("slider/Handle Slide Area/Handle").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Images/InvestigationView/tsumami_giken");
				transSteelInvest.Find("slider").GetComponent<Slider>().enabled = false;
				isOverAllMaterials = false;
			}
		} else {
			isOverAllMaterials = true;
		}
		SetEnableListBtn(isOverAllMaterials);
		//----------------------
		// 現在値の表示
		DispInvestVal();
	}

	/// <summary>
	/// Switches the plan-list button through both its IsEnable flag and the component's enabled
	/// flag, finding it by name under the panel.
	/// </summary>
	private void SetEnableListBtn(bool isEnable)
	{
		Transform transWGMakePanel = wgMakePanel.transform;
		CommonDef.FindComponent<WGMakeListBtn>(transWGMakePanel, "wgMakeListBtn").IsEnable = isEnable;
		CommonDef.FindComponent<WGMakeListBtn>(transWGMakePanel, "wgMakeListBtn").enabled = isEnable;
	}

	/*
	 * 投資予定値の表示
	 */
	public void DispInvestVal()
	{
		// Writes the three input amounts into their labels and tints any amount below the minimum
		// red.
		Transform transWGMakePanel = wgMakePanel.transform;
		
		//-------------------------
		// 燃料投資テキストの更新
		Transform transFuelInvest = transWGMakePanel.Find("panel/basePanel/inputInvest/fuelModulate/dispVal");
		Text txtFuelValue = CommonDef.FindComponent<Text>(transFuelInvest, "inputVal");
	
		txtFuelValue.text = inputFuel.ToString();
		// MINに達成していない場合は赤く
		if (inputFuel < (int)IVResDefine.WgMakeMaterialMin) {
			txtFuelValue.color = new Color( 1f, 0.1f, 0.1f, 1f );
		}

		// 弾薬投資テキストの更新
		Transform transAmmunitionInvest = transWGMakePanel.Find("panel/basePanel/inputInvest/ammunitionModulate/dispVal");
		Text txtAmmunitionValue = CommonDef.FindComponent<Text>(transAmmunitionInvest, "inputVal");
		
		txtAmmunitionValue.text = inputAmmunition.ToString();
		// MINに達成していない場合は赤く
		if (inputAmmunition < (int)IVResDefine.WgMakeMaterialMin) {
			txtAmmunitionValue.color = new Color( 1f, 0.1f, 0.1f, 1f );
		}
		
		// 鋼材投資テキストの更新
		Transform transSteelInvest = transWGMakePanel.Find("panel/basePanel/inputInvest/steelModulate/dispVal");
		Text txtSteelValue = CommonDef.FindComponent<Text>(transSteelInvest, "inputVal");
		
		txtSteelValue.text = inputSteel.ToString();
		// MINに達成していない場合は赤く
		if (inputSteel < (int)IVResDefine.WgMakeMaterialMin) {
			txtSteelValue.color = new Color( 1f, 0.1f, 0.1f, 1f );
		}
	}

	//------------------------------
	// 投資予定数の入力
	//------------------------------
	public void InputInvestVal(int type)
	{
		// type picks the material, 0 fuel, 1 ammunition, 2 steel; any other value only refreshes
		// the labels.
		Transform transInvestInput = wgMakePanel.transform.Find("panel/basePanel/inputInvest");
		int intSliderVal = 0;
		switch (type) {
		case 0: // fuel
			Slider sliderFuel = CommonDef.FindComponent<Slider>(transInvestInput, "fuelModulate/slider");
			intSliderVal = (int)sliderFuel.value;
			// If the slider asks for more than the stock allows, it is pulled back to the stock
			// divided by the radix and the method returns without changing the input or the
			// labels; with a radix of 100, 450 fuel and the slider at 6, the slider drops to 4.
			if (intSliderVal > investigationView.investBaseInfoData.mat.fuel/IVResDefine.WgMakeMaterialRadix) {
				sliderFuel.value = investigationView.investBaseInfoData.mat.fuel/IVResDefine.WgMakeMaterialRadix;
				// マテリアル不足
				return;
			}
			// Otherwise the input becomes whole slider steps times the radix, so the amount is
			// always a multiple of it.
			inputFuel = (int)sliderFuel.value * IVResDefine.WgMakeMaterialRadix;
			break;
		case 1: // ammunition
			Slider sliderAmmo = CommonDef.FindComponent<Slider>(transInvestInput, "ammunitionModulate/slider");
			intSliderVal = (int)sliderAmmo.value;
			if (intSliderVal > investigationView.investBaseInfoData.mat.amm/IVResDefine.WgMakeMaterialRadix) {
				sliderAmmo.value = investigationView.investBaseInfoData.mat.amm/IVResDefine.WgMakeMaterialRadix;
				// マテリアル不足
				return;
			}
			inputAmmunition = (int)sliderAmmo.value * IVResDefine.WgMakeMaterialRadix;
			break;
		case 2: // steel
			Slider sliderSteel = CommonDef.FindComponent<Slider>(transInvestInput, "steelModulate/slider");
			intSliderVal = (int)sliderSteel.value;
			if (intSliderVal > investigationView.investBaseInfoData.mat.steel/IVResDefine.WgMakeMaterialRadix) {
				sliderSteel.value = investigationView.investBaseInfoData.mat.steel/IVResDefine.WgMakeMaterialRadix;
				// マテリアル不足
				return;
			}
			inputSteel = (int)sliderSteel.value * IVResDefine.WgMakeMaterialRadix;
			break;
		default:
			break;
		}
		
		// 表示値の更新
		DispInvestVal();
	}

	/*
	 * ラインの状態表示を制御
	 */
	public bool PrepareLine()
	{
		// Builds each production line's status and effect widgets from its state and returns
		// whether any line is running, normal or limited; it returns false early only when both
		// canvas and panel are missing.
		Transform transCanvas = TransCanvas;
		bool isBuilding = false;
		if (transCanvas == null && wgMakePanel == null) {
			return isBuilding;
		}

		// Set once a closed line has been handled, so that only the lowest-numbered closed line
		// shows its add-line button.
		bool isPreCreated = false;

		for (int i=0; i<4; ++i) {
			// Every countdown is cleared first, and only running lines with a positive remain get
			// seconds back below; the target slots are named line1 to line4, one above the array
			// index.
			runningTimeLeft[i] = -1;

			// 作成前にラインの配置場所を取得しておく
			Transform target = wgMakePanel.transform.Find("lineGroup/line" + (i+1));

			// 初期化の時はインスタンスを作る必要がある
			switch (investigationView.wgMakeLineInfoData.lines[i].state) {
			case IVDefine.IV_CALL_WG_MAKE_STATUS_CLOSED:	// 閉鎖中
				wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusClosedPrefab);
				wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
				wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
				wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
				wgMakeLineEffectObj[i] = Instantiate(wgMakeEffClosedPrefab);
				wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
				wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
				wgMakeLineEffectObj[i].transform.localScale = Vector3.one;

				//------------------
				// ライン追加ボタン
				WGMakeAddLineBtn tmpAddLineBtn = CommonDef.FindComponent<WGMakeAddLineBtn> (wgMakeLineEffectObj [i].transform, "wgMakeAddLineBtn");
				// The add-line button records which production line it would open.
				tmpAddLineBtn.lineNum = i;

				// 最も若い番号の閉鎖中ラインにだけ配置して他はdisable
				if (isPreCreated) {
					tmpAddLineBtn.gameObject.SetActive(false);
				}
				isPreCreated = true;
				break;

			case IVDefine.IV_CALL_WG_MAKE_STATUS_STANDBY:	// 編成可能(表示を存在させるだけでイベント発生はさせない
				wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusStandbyPrefab);
				wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
				wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
				wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
				wgMakeLineStatusObj[i].transform.Find("wgMakeStartBtn").
						GetComponent<WGMakeStartBtn>().lineNum = i;

				//------------------
				// ★ガード★
				// みんな500guiだったりする！！
				//------------------
				if (!CheckMaterialMinimum()) {
					// Without a ticket or with too little of any material for the current mode,
					// the start button is disabled through both flags.
					wgMakeLineStatusObj[i].transform.Find("wgMakeStartBtn").GetComponent<WGMakeStartBtn>().IsEnable = false;
					wgMakeLineStatusObj[i].transform.Find("wgMakeStartBtn").GetComponent<WGMakeStartBtn>().enabled = false;
				}

				//------------------
				wgMakeLineEffectObj[i] = Instantiate(wgMakeEffStandbyPrefab);
				wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
				wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
				wgMakeLineEffectObj[i].transform.localScale = Vector3.one;

				//------------------
				// 表示調整
				ChangeStartBtn(i);
				break;

			// Normal and limited running lines share the same widgets; only the status text
			// differs, chosen below by state value 5.
			case IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING:		// 製造中
			case IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING_LIMITED:		// 製造中
				wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusRunningPrefab);
				wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
				wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
				wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
				wgMakeLineStatusObj[i].transform.Find("wgMakeFastBtn").
						GetComponent<WGMakeFastBtn>().lineNum = i;

				wgMakeLineEffectObj[i] = Instantiate(wgMakeEffRunningPrefab);
				wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
				wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
				wgMakeLineEffectObj[i].transform.localScale = Vector3.one;

				//------------------
				// 残り時間情報追加(製造状態により制御が異なる)
				wgMakeLineEffTimeLeftObj[i] = Instantiate(wgMakeEffTimeLeftPrefab);
				// The countdown label sits at a fixed world offset from the effect area, 1.42
				// right and 0.36 down; creating it is what makes Update count this line down.
				wgMakeLineEffTimeLeftObj[i].transform.SetParent(target.Find("effectArea"));
				wgMakeLineEffTimeLeftObj[i].transform.position = new Vector3(target.Find("effectArea").position.x + 1.42f,
				                                                             target.Find("effectArea").position.y - 0.36f,
				                                                             target.Find("effectArea").position.z);
				wgMakeLineEffTimeLeftObj[i].transform.localScale = Vector3.one;

				// State 5 gets the limited running text and any other running state the normal
				// one.
				if (investigationView.wgMakeLineInfoData.lines[i].state == 5) {
					wgMakeLineStatusObj[i].transform.Find("status").GetComponent<Text>().text = "限定製造中";
				} else {
					wgMakeLineStatusObj[i].transform.Find("status").GetComponent<Text>().text = "製造中";
				}

				// 途中経過からの情報復帰
				if (investigationView.wgMakeLineInfoData.lines[i].remain > 0) {
					// The seconds Update saved in the line data are restored so the countdown
					// resumes from there; otherwise the slot stays -1.
					runningTimeLeft[i] = investigationView.wgMakeLineInfoData.lines[i].remain;
					DispTime(i, runningTimeLeft[i]);
				}

				// Starts the running effect on its repeating animation state.
				wgMakeLineEffectObj[i].GetComponent<Animator>().Play("Panel02Seizouchuu_repeat");
				isBuilding = true;
				break;

			case IVDefine.IV_CALL_WG_MAKE_STATUS_COMPLETE:		// 製造完了
				wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusCompletePrefab);
				wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
				wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
				wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
				wgMakeLineStatusObj[i].transform.Find("wgMakeCompleteBtn").
						GetComponent<WGMakeCompBtn>().lineNum = i;

				wgMakeLineEffectObj[i] = Instantiate(wgMakeEffCompletePrefab);
				wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
				wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
				wgMakeLineEffectObj[i].transform.localScale = Vector3.one;

				//------------------
				// キャラ数MAXの時の処理
				if (CheckCharaUpperLimit()) {
					// When the character count is at its cap the collect button is disabled, and
					// CheckCharaUpperLimit also shows the caution effect once.
					wgMakeLineStatusObj[i].transform.Find("wgMakeCompleteBtn").
						GetComponent<WGMakeCompBtn>().IsEnable = false;
					wgMakeLineStatusObj[i].transform.Find("wgMakeCompleteBtn").
						GetComponent<WGMakeCompBtn>().enabled = false;
				}
				break;

			default:
				break;
			}

			// Each production line with an effect object gets its own background sprite, line01_BG
			// to line04_BG by index.
			if (wgMakeLineEffectObj[i] != null) {
				switch (i) {
				case 0:
					wgMakeLineEffectObj[i].transform.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line01_BG");
					break;

				case 1:
					wgMakeLineEffectObj[i].transform.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line02_BG");
					break;

				case 2:
					wgMakeLineEffectObj[i].transform.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line03_BG");
					break;

				case 3:
					wgMakeLineEffectObj[i].transform.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line04_BG");
					break;
				default:
					break;
				}
			}
		}

		return isBuilding;
	}

	// 対象ラインの状態を明示的に変更
	public void SetLineStatus(int lineNum, int status) {
		// Only the shared data changes; the widgets follow when ChangeLine is called, as Update
		// does right after this.
		investigationView.wgMakeLineInfoData.lines[lineNum].state = status;
	}

	/*
	 * 獲得ポイントの更新処理呼びだしラッパ
	 */
	public void PointGet(int getPoint, int totalPoint)
	{
		// Passes the gained and total points on to the panel, which must already exist.
		wgMakePanel.PointUp(getPoint, totalPoint);
	}

	/*
	 * ラインの状態表示を更新(生成済みを削除して状態で作り直し）
	 */
	public void ChangeLine(int lineNum) {
		ChangeLine(lineNum, false);
	}

	/// <summary>
	/// Rebuilds the widgets of lineNum from its current state, then rechecks buttons and
	/// backgrounds of all four lines; the other lines keep their objects and only their add-line
	/// visibility is worked out again.
	/// </summary>
	public void ChangeLine(int lineNum, bool isModeChange)
	{
		Transform transCanvas = TransCanvas;
		if (transCanvas == null && wgMakePanel == null) {
			return;
		}

		// Counts closed lines other than lineNum, so the first of them shows its add-line button;
		// a closed lineNum gets no new widgets because the switch below has no closed case.
		bool isPreCreated = false;
		for (int i=0; i<4; ++i) {
			// 作成前にラインの配置場所を取得しておく
			Transform target = wgMakePanel.transform.Find("lineGroup/line" + (i+1));
			if (lineNum == i) {
				// The old status and effect objects are destroyed, while any countdown label of
				// the line is not touched here.
				if (wgMakeLineStatusObj[i] != null) {
					Destroy(wgMakeLineStatusObj[i]);
				}
				if (wgMakeLineEffectObj[i] != null) {
					Destroy(wgMakeLineEffectObj[i]);
				}

				switch (investigationView.wgMakeLineInfoData.lines[i].state) {
				case IVDefine.IV_CALL_WG_MAKE_STATUS_STANDBY:	// 編成可能(表示を存在させるだけでイベント発生はさせない
					wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusStandbyPrefab);
					wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
					wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
					wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
					wgMakeLineStatusObj[i].transform.Find("wgMakeStartBtn").
							GetComponent<WGMakeStartBtn>().lineNum = i;
					
					//------------------
					// ★ガード★
					// みんな500guiだったりする！！
					//------------------
					ChangeStartBtn(i);
					
					//------------------
					wgMakeLineEffectObj[i] = Instantiate(wgMakeEffStandbyPrefab);
					wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
					wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
					wgMakeLineEffectObj[i].transform.localScale = Vector3.one;
					break;
					
				case IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING:		// 製造中
				case IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING_LIMITED:		// 製造中
					wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusRunningPrefab);
					wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
					wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
					wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
					wgMakeLineStatusObj[i].transform.Find("wgMakeFastBtn").
							GetComponent<WGMakeFastBtn>().lineNum = i;
					
					wgMakeLineEffectObj[i] = Instantiate(wgMakeEffRunningPrefab);
					wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
					wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
					wgMakeLineEffectObj[i].transform.localScale = Vector3.one;

					//------------------
					// 残り時間情報追加(製造状態により制御が異なる)
					wgMakeLineEffTimeLeftObj[i] = Instantiate(wgMakeEffTimeLeftPrefab);
					wgMakeLineEffTimeLeftObj[i].transform.SetParent(target.Find("effectArea"));
					wgMakeLineEffTimeLeftObj[i].transform.position = new Vector3(target.Find("effectArea").position.x + 1.42f,
					                                                             target.Find("effectArea").position.y - 0.36f,
					                                                             target.Find("effectArea").position.z);
					wgMakeLineEffTimeLeftObj[i].transform.localScale = Vector3.one;

					// 途中経過からの情報復帰
					runningTimeLeft[i] = investigationView.wgMakeOutputData.time;
					// The countdown here starts from wgMakeOutputData.time, not from the line's
					// saved remain as in PrepareLine.
					DispTime(i, runningTimeLeft[i]);
					
					if (investigationView.wgMakeLineInfoData.lines[i].state == 5) {
						wgMakeLineStatusObj[i].transform.Find("status").GetComponent<Text>().text = "限定製造中";
					} else {
						wgMakeLineStatusObj[i].transform.Find("status").GetComponent<Text>().text = "製造中";
					}
					break;
					
				case IVDefine.IV_CALL_WG_MAKE_STATUS_COMPLETE:		// 製造完了
					wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusCompletePrefab);
					// Unlike PrepareLine, the character-cap check for a complete line runs in
					// CheckStartBtnState below rather than here.
					Transform obj = wgMakeLineStatusObj[i].transform;
					obj.SetParent(target.Find("statusArea"));
					obj.position = target.Find("statusArea").position;
					obj.localScale = Vector3.one;
					obj.Find("wgMakeCompleteBtn").
							GetComponent<WGMakeCompBtn>().lineNum = i;
					
					wgMakeLineEffectObj[i] = Instantiate(wgMakeEffCompletePrefab);
					Transform objEffect = wgMakeLineEffectObj[i].transform;
					objEffect.SetParent(target.Find("effectArea"));
					objEffect.position = target.Find("effectArea").position;
					objEffect.localScale = Vector3.one;
					break;
					
				case IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING_FAST: // 製造中(高速制作)
					// A fast-running line uses the complete status widgets with their collect
					// button.
					wgMakeLineStatusObj[i] = Instantiate(wgMakeStatusCompletePrefab);
					wgMakeLineStatusObj[i].transform.SetParent(target.Find("statusArea"));
					wgMakeLineStatusObj[i].transform.position = target.Find("statusArea").position;
					wgMakeLineStatusObj[i].transform.localScale = Vector3.one;
					wgMakeLineStatusObj[i].transform.Find("wgMakeCompleteBtn").
							GetComponent<WGMakeCompBtn>().lineNum = i;
					
					// コンプリートと区別つかない問題へ対処
					if (runningTimeLeft[i] > 0) {
						// While the countdown still has seconds left the fast-running effect is
						// shown, otherwise the plain complete effect.
						wgMakeLineEffectObj[i] = Instantiate(wgMakeEffRunningFastPrefab);
					} else {
						wgMakeLineEffectObj[i] = Instantiate(wgMakeEffCompletePrefab);
					}
					wgMakeLineEffectObj[i].transform.SetParent(target.Find("effectArea"));
					wgMakeLineEffectObj[i].transform.position = target.Find("effectArea").position;
					wgMakeLineEffectObj[i].transform.localScale = Vector3.one;
					
					// 表示順調整
					if (wgMakeLineEffTimeLeftObj[i] != null) {
						// The existing countdown label is moved to the end of the effect area's
						// children so it draws above the new effect, which was added after it.
						wgMakeLineEffTimeLeftObj[i].transform.SetAsLastSibling();
					}
					break;
					
				default:
					break;
				}
			} else {
				// For closed lines other than lineNum, only the first shows its add-line button;
				// their effect objects must still exist from an earlier build.
				if (investigationView.wgMakeLineInfoData.lines[i].state == IVDefine.IV_CALL_WG_MAKE_STATUS_CLOSED) {
					if (isPreCreated) {
						wgMakeLineEffectObj[i].transform.Find("wgMakeAddLineBtn").gameObject.SetActive(false);
					} else {
						wgMakeLineEffectObj[i].transform.Find("wgMakeAddLineBtn").gameObject.SetActive(true);
					}
					isPreCreated = true;
				}
			}
			
			// Runs for every production line, not only lineNum, so start and collect buttons
			// follow the current materials and character count; each line's status object must
			// exist.
			CheckStartBtnState(i);

			// 背景反映
			if (wgMakeLineEffectObj[i] != null) {
				Transform transLine = wgMakeLineEffectObj[i].transform;
				switch (i) {
				case 0:
					transLine.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line01_BG");
					break;
					
				case 1:
					transLine.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line02_BG");
					break;

				case 2:
					transLine.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line03_BG");
					break;

				case 3:
					transLine.Find("line_bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/line04_BG");
					break;

				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Enables or disables a standby line's start button from CheckMaterialMinimum, and disables
	/// the collect button of a complete or fast-running line when the character count is at its
	/// cap; the collect button is only ever disabled here.
	/// </summary>
	private void CheckStartBtnState(int lineNum)
	{
		Transform target = wgMakeLineStatusObj[lineNum].transform;
		//------------------
		// ★ガード★
		// みんな500guiだったりする！！
		//------------------
		if (investigationView.wgMakeLineInfoData.lines[lineNum].state == IVDefine.IV_CALL_WG_MAKE_STATUS_STANDBY) {
			if (!CheckMaterialMinimum()) {
				target.Find("wgMakeStartBtn").GetComponent<WGMakeStartBtn>().IsEnable = false;
				target.Find("wgMakeStartBtn").GetComponent<WGMakeStartBtn>().enabled = false;
			} else {
				target.Find("wgMakeStartBtn").GetComponent<WGMakeStartBtn>().IsEnable = true;
				target.Find("wgMakeStartBtn").GetComponent<WGMakeStartBtn>().enabled = true;
			}
		}

		//------------------
		// キャラ数MAXの時の処理
		if (investigationView.wgMakeLineInfoData.lines[lineNum].state == IVDefine.IV_CALL_WG_MAKE_STATUS_COMPLETE
			|| investigationView.wgMakeLineInfoData.lines[lineNum].state == IVDefine.IV_CALL_WG_MAKE_STATUS_RUNNING_FAST) {
			if (CheckCharaUpperLimit()) {
				target.Find("wgMakeCompleteBtn").
					GetComponent<WGMakeCompBtn>().IsEnable = false;
					target.Find("wgMakeCompleteBtn").
					GetComponent<WGMakeCompBtn>().enabled = false;
			}
		}
	}

	public void CheckStartBtnStateAll()
	{
		for (int i = 0; i < 4; ++i)
		{
			CheckStartBtnState(i);
		}
	}

	/*
	 * マテリアルパネルの削除
	 */
	public void DeleteMaterialPanel()
	{
		// Destroying the panel also removes the line widgets parented under its lineGroup; the
		// array slots then compare equal to null under Unity's check once destruction is done.
		if (wgMakePanel != null) {	// マテリアルパネルが置いてある時のみ
			//------------------
			// マテリアルパネルの削除
			Destroy(wgMakePanel.gameObject);
		}
	}

	/*
	 * ライン状態の削除
	 * 　※マテリアルパネルの削除時のみ
	 */
	public void DeleteLineAll()
	{
		// Destroys every production line's status, effect and countdown objects but leaves
		// runningTimeLeft as it is; once destroyed, the countdown slots compare as null and Update
		// stops ticking them.
		for (int i=0; i<4; ++i) {
			if (wgMakeLineStatusObj[i] != null) {
				Destroy(wgMakeLineStatusObj[i]);
			}
			if (wgMakeLineEffectObj[i] != null) {
				Destroy(wgMakeLineEffectObj[i]);
			}
			if (wgMakeLineEffTimeLeftObj[i] != null) {
				Destroy(wgMakeLineEffTimeLeftObj[i]);
			}
		}
	}

	/*
	 * 残り時間の再表示
	 */
	public void DispTime(int lineNum, float _time)
	{
		// Does nothing for a line without a countdown label; the float seconds are truncated to
		// whole seconds before formatting, so 59.9 shows as 00:00:59.
		if (wgMakeLineEffTimeLeftObj[lineNum] != null) {
			wgMakeLineEffTimeLeftObj[lineNum].transform.Find("time").GetComponent<Text>().text = 
				ConvertTimeSpanToString((int)_time);
		}
	}

	/*
	 * 作成開始可能かどうかチェック
	 */
	public bool CheckMaterialMinimum()
	{
		// Normal mode needs at least one makeitem ticket and 100 of each material; the three
		// special modes need a makesp ticket and the selected gacha's need_mat of each, so
		// need_mat 300 with 250 steel fails even with tickets. Any other mode value uses the
		// normal thresholds and makeitem.
		int makeItem = investigationView.wgMakeLineInfoData.items.makeitem;
		int needFuel = 100;
		int needAmm = 100;
		int needSteel = 100;
		switch (wgMakeMode) {
		case (int)IVResDefine.WgMakeMode.Normal:
			break;
		case (int)IVResDefine.WgMakeMode.Special1:			// Special
		case (int)IVResDefine.WgMakeMode.Special2:			// Special
		case (int)IVResDefine.WgMakeMode.Special3:			// Special
			makeItem = investigationView.wgMakeLineInfoData.items.makesp;
			needFuel = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].need_mat;
			needAmm = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].need_mat;
			needSteel = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].need_mat;
			break;
		default:
			break;
		}

		//------------------
		// 製造チケットの存在と製造素材の値をチェック
		if (makeItem > 0
			&& investigationView.investBaseInfoData.mat.fuel >= needFuel
			&& investigationView.investBaseInfoData.mat.amm >= needAmm
			&& investigationView.investBaseInfoData.mat.steel >= needSteel) {
			return true;
		}
		return false;
	}

	/*
	 * キャラ数のMAXチェック
	 */
	public bool CheckCharaUpperLimit()
	{
		// Returns true when c_num has reached c_max; as a side effect it places the caution effect
		// under Canvas_Caution, dividing the prefab's local x and y by 100 and setting z to 0.
		if (investigationView.investBaseInfoData.c_num >= investigationView.investBaseInfoData.c_max) {
			GameObject canvasCaution = GameObject.Find("Canvas_Caution");
			// While the effect exists no second one is made; if Canvas_Caution is missing nothing
			// is shown, but true is still returned.
			if (canvasCaution != null && notWGReceiveExplainEffObj == null) {
				notWGReceiveExplainEffObj = Instantiate(notWGReceiveExplainEffPrefab);
				notWGReceiveExplainEffObj.transform.SetParent(canvasCaution.transform);
				notWGReceiveExplainEffObj.transform.localScale = Vector3.one;
				notWGReceiveExplainEffObj.transform.localPosition = new Vector3(notWGReceiveExplainEffObj.transform.localPosition.x / 100f,
				                                                                notWGReceiveExplainEffObj.transform.localPosition.y / 100f,
				                                                                0);
			}
			return true;
		}
		return false;
	}

	public void DeleteExplainEffObj()
	{
		// After Destroy the field compares as null under Unity's check, so a later
		// CheckCharaUpperLimit can spawn a new effect.
		if (notWGReceiveExplainEffObj != null) {
			Destroy(notWGReceiveExplainEffObj);
		}
	}

	//------------------------------
	// 製造券の消費
	//------------------------------
	public void ConsumeMakeItem()
	{
		// 表示変更
		RenewDisp();
	}

	//------------------------------
	// 素材の消費
	//------------------------------
	public void ConsumeMaterial()
	{
		// マテリアルが反映された後なら以下のようにすると更新が反映するハズ・・・
		InputInvestVal(0);
		// Each call checks one slider against the new stock and refreshes the labels, fuel just
		// above, ammunition here and steel next; CheckSliderHandleEnabled then locks any material
		// below the minimum.
		InputInvestVal(1);
		InputInvestVal(2);

		// 必要素材の最小割合になっていない場合はスライダーを編集できないように
		CheckSliderHandleEnabled();
	}

	/*
	 * 残り時間の取得
	 */
	public float GetTimeLeft(int lineNum)
	{
		// Seconds left, or -1 when the line has no countdown.
		return runningTimeLeft[lineNum];
	}

	/*
	 * 任意の秒から、hh:mm:ssのstringに変換
	 */
	public string ConvertTimeSpanToString(int ts)
	{
		// Splits whole seconds into hours, minutes and seconds and pads each part below 10 with a
		// zero, so 3725 gives 1, 2 and 5 and reads 01:02:05; hours have no cap, so 360000 reads
		// 100:00:00.
		int _hour = (int)(ts/(60*60));
		int _minute = (int)((ts - (_hour*(60*60)))/60);
		int _sec = ts -(_hour*(60*60) + _minute*60);
		
		string hourStr = _hour.ToString();
		string minuteStr = _minute.ToString();
		string secStr = _sec.ToString();
		
		if (_hour <= 9) {
			hourStr = "0" + hourStr;
		}
		if (_minute <= 9) {
			minuteStr = "0" + minuteStr;
		}
		if (_sec <= 9) {
			secStr = "0" + secStr;
		}

		return hourStr + ":" + minuteStr + ":" + secStr;
	}

	/*
	 * マテリアル投入量を返答
	 */
	public WGMakeInput GetInputMaterial()
	{
		// 入力値を返す
		WGMakeInput result = new WGMakeInput();
		// The result holds copies of the three int amounts, so later slider moves do not change
		// it.
		result.fuel = inputFuel;
		result.amm = inputAmmunition;
		result.steel = inputSteel;
		
		return result;
	}

	public void ActionSelBtn(int selBtn, int lineNum)
	{
		// Posts the pressed button code to InvestigationView; the list button leaves wgMakeSelLine
		// as it was, every other code records lineNum.
		investigationView.ivstat = selBtn;

		if (selBtn != (int)IVResDefine.WgMakeBtnStatus.List) {
			investigationView.wgMakeSelLine = lineNum;
		}
	}

	/*
	 * モード切り替えボタン押下時の処理
	 */
	public void ActionModeSelBtn(int selBtn)
	{
		// Order matters: ChangeMakeMode sets wgMakeMode and gachaIdx before the start buttons are
		// restyled and rechecked with them, and the mode tab lock is applied after all
		// ClickableObj locks are cleared, so the current mode's tab ends up locked.
		investigationView.ivstat = selBtn;

		ChangeMakeMode(selBtn);
		for(int i = 0; i < 4; i++)
		{
			ChangeStartBtn(i);
			CheckStartBtnState(i);
		}

		// 即押し防止でクリア
		SetIsLockClickableObj(false);

		ChangeModeBtnLock((int)wgMakeMode);
	}

	/*
	 * SPキャラの表示切り替えボタン押下時の処理
	 */
	public void SPCharaChangeBtn(bool isPrev)
	{
		// Moves the rotation one step, then unlocks every active ClickableObj in the scene.
		SPCharaChange(isPrev);

		// 即押し防止でクリア
		SetIsLockClickableObj(false);
	}

	/*
	 * マテリアル投下
	 * 各マテリアルのとっくんごとの投下値を指定
	 * 
	 * type : 0=>fuel; 1=>ammunition; 2=>steel
	 */
	public void InputInvestMaterial(int type, int val)
	{
		// Adds val to one input without limiting it to stock or maximum and without refreshing
		// labels; type 0 is fuel, 1 ammunition, 2 steel, and any other value is ignored.
		switch (type) {
		case 0: // fuel
			inputFuel += val;
			break;

		case 1: // ammunition
			inputAmmunition += val;
			break;

		case 2: // steel
			inputSteel += val;
			break;

		default:
			break;
		}
	}

	/*
	 * 倉庫表示へのアニメーション再生
	 */
	public void DoBackViewAnimation()
	{
		// Plays the slide-out clip on the panel's Animation component; the panel itself stays in
		// place.
		if (wgMakePanel != null) {
			wgMakePanel.transform.GetComponent<Animation>().Play("WGMakePanel@SlideOut");
		}
	}

	/*
	 * Panel切り替え時にClickableObjのロック状態の指定
	 * インスタンス化されたものは無理なので、生きているものだけでやる
	 * まーあんまり美しくないかも
	 */
	private void SetIsLockClickableObj(bool isLock)
	{
		// FindObjectsOfType returns only active loaded objects, so inactive ClickableObj objects
		// keep their lock state.
		Quarotor.Common.GUI.ClickableObj[] objs =
			GameObject.FindObjectsOfType<Quarotor.Common.GUI.ClickableObj>();

		foreach(var obj in objs)
		{
			obj.SetLock(isLock);
		}
	}

	public void ChangeMakeMode()
	{
		// Applies the current mode again by turning wgMakeMode into its button code for
		// ChangeMakeMode(int), which also restarts the rotation and sets gachaIdx again; an
		// unknown mode does nothing.
		DebugEx.Log("ChangeMakeMode(): " + wgMakeMode);
		switch((IVResDefine.WgMakeMode)wgMakeMode)
		{
		case IVResDefine.WgMakeMode.Normal:			// 通常設計図
			ChangeMakeMode((int)(IVResDefine.WgMakeBtnStatus.ModeNormal));
			break;
		case IVResDefine.WgMakeMode.Special1:		// Special1
			ChangeMakeMode((int)(IVResDefine.WgMakeBtnStatus.ModeSpecialSel1));
			break;
		case IVResDefine.WgMakeMode.Special2:		// Special2
			ChangeMakeMode((int)(IVResDefine.WgMakeBtnStatus.ModeSpecialSel2));
			break;
		case IVResDefine.WgMakeMode.Special3:		// Special3
			ChangeMakeMode((int)(IVResDefine.WgMakeBtnStatus.ModeSpecialSel3));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Sets wgMakeMode and gachaIdx from the button code, swaps the base and limited panels,
	/// refreshes ticket count, icon, sliders and limited info, then restyles the tabs; an unknown
	/// code selects normal mode.
	/// </summary>
	public void ChangeMakeMode(int selBtn)
	{
		bool isLimited = false;
		// Every mode change restarts the featured character at index 0 with a full wait.
		spCharaIndex = 0;
		waitTime = SP_DISP_WAIT_TIME;

		DebugEx.Log("ChangeMakeMode(): " + selBtn.ToString());
		switch (selBtn) {
		case (int)IVResDefine.WgMakeBtnStatus.ModeNormal:		// 通常設計図
			wgMakeMode = (int)IVResDefine.WgMakeMode.Normal;
			isLimited = false;
			break;
		case (int)IVResDefine.WgMakeBtnStatus.ModeSpecialSel1:	// Special1
			gachaIdx = 0;
			wgMakeMode = (int)IVResDefine.WgMakeMode.Special1;
			isLimited = true;
			break;
		case (int)IVResDefine.WgMakeBtnStatus.ModeSpecialSel2:	// Special2
			gachaIdx = 1;
			wgMakeMode = (int)IVResDefine.WgMakeMode.Special2;
			isLimited = true;
			break;
		case (int)IVResDefine.WgMakeBtnStatus.ModeSpecialSel3:	// Special3
			gachaIdx = 2;
			wgMakeMode = (int)IVResDefine.WgMakeMode.Special3;
			isLimited = true;
			break;
		default:
			wgMakeMode = (int)IVResDefine.WgMakeMode.Normal;
			isLimited = false;
			break;
		}

		//------------------
		// パネルの切り替え
		wgMakePanel.ChangeDisp(isLimited);
		// The base panel and the limited panel are switched oppositely, so exactly one of them is
		// active afterwards.
		Transform transWGMakePanel = TransCanvas;
		transWGMakePanel.Find("wgMakePanel(Clone)/panel/basePanel").gameObject.SetActive(!isLimited);
		transWGMakePanel.Find("wgMakePanel(Clone)/panel/LimitedPanel").gameObject.SetActive(isLimited);

		bool isClickableSpCharaSwitchBtn = false;
		// The previous and next buttons appear only in a limited mode whose gacha has two or more
		// characters.
		if (isLimited && investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].recommend.Length > 1)
		{
			isClickableSpCharaSwitchBtn = true;
		}
		transWGMakePanel.Find("wgMakePanel(Clone)/wgSpCharaPrevBtn").gameObject.SetActive(isClickableSpCharaSwitchBtn);
		transWGMakePanel.Find("wgMakePanel(Clone)/wgSpCharaNextBtn").gameObject.SetActive(isClickableSpCharaSwitchBtn);

		//------------------
		// 必要アイテムの更新
		RenewDisp();

		//------------------
		// 素材アイコンの変更
		ChangeMaterialIcon();

		//------------------
		// 素材スライダーのリセット
		CheckSliderHandleEnabled();

		//------------------
		// SPパネルの情報をSetする
		if (isLimited) {
			// Index 0 matches spCharaIndex, which was reset at the start of this method.
			SetLimitedPanelInfo(0);
			SetSPPageText();
		}

		var btnNormal = transWGMakePanel.Find("wgMakePanel(Clone)/wgModeNormalBtn").GetComponent<WGModeNormalBtn>();
		// Special tabs come back in hierarchy order, the order CreateMakeWgTabs appended them, so
		// tab i lines up with gacha[i].
		var btnSpecialList = transWGMakePanel.Find("wgMakePanel(Clone)").GetComponentsInChildren<WGModeSpecialBtn>();

		// 限定制作が開催中ではなかったらSpecial系ボタンは非活性で確定
		if (investigationView.wgMakeLineInfoData.limited.is_open == 0) {
			// When no limited event is open, every tab is disabled, the normal one included, and
			// each special tab gets its inactive image and grey text, with gacha data taken by tab
			// position.
			btnNormal.enabled = false;
			btnNormal.OverlaySprite.gameObject.SetActive(false);
			int i = 0;
			foreach (var btnSp in btnSpecialList) {
				btnSp.enabled = false;
				int kind = investigationView.wgMakeLineInfoData.limited.gacha[i].kind;
				btnSpecialList[i].ButtonImage.sprite = IVResDefine.GetWgMakeTabKindImage(kind, i, false);
				btnSpecialList[i].OverlaySprite.sprite = IVResDefine.GetWgMakeTabKindImage(kind, i, false);
				btnSp.OverlaySprite.gameObject.SetActive(false);
				btnSp.Label.color = new Color32(103,103,103,255);
				++i;
			}
		}
		// 現在選択されている制作タブに応じてボタンの色を変更(通常が黄色,限定が白)
		else if (IVResDefine.IsWgMakeModeLimited(wgMakeMode)) {
			// In a limited mode the normal tab shows the inactive tag and every special tab its
			// inactive image, after which the selected tab is redrawn with its active image.
			btnNormal.ButtonImage.sprite = Resources.Load<Sprite>("Images/Common/UI/tag_noactive");
			btnNormal.OverlaySprite.sprite = Resources.Load<Sprite>("Images/Common/UI/tag_noactive");
			for (int i = 0; i < btnSpecialList.Length; ++i)
			{
				int kind = investigationView.wgMakeLineInfoData.limited.gacha[i].kind;
				var specialSp = IVResDefine.GetWgMakeTabKindImage(kind, i, false);
				btnSpecialList[i].ButtonImage.sprite = specialSp;
				btnSpecialList[i].OverlaySprite.sprite = specialSp;
			}
			int activeKind = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].kind;
			var spActive = IVResDefine.GetWgMakeTabKindImage(activeKind, GachaIdx, true);
			btnSpecialList[GachaIdx].ButtonImage.sprite = spActive;
			btnSpecialList[GachaIdx].OverlaySprite.sprite = spActive;
		}
		else {
			// In normal mode the normal tab shows the active tag and every special tab its
			// inactive image.
			btnNormal.ButtonImage.sprite = Resources.Load<Sprite>("Images/Common/UI/tag_active");
			btnNormal.OverlaySprite.sprite = Resources.Load<Sprite>("Images/Common/UI/tag_active");
			for (int i = 0; i < btnSpecialList.Length; ++i)
			{
				int kind = investigationView.wgMakeLineInfoData.limited.gacha[i].kind;
				var specialSp = IVResDefine.GetWgMakeTabKindImage(kind, i, false);
				btnSpecialList[i].ButtonImage.sprite = specialSp;
				btnSpecialList[i].OverlaySprite.sprite = specialSp;
			}
		}
	}

	/*
	 * 現在のモードの選択中ボタンだけロックする
	 */
	public void ChangeModeBtnLock()
	{
		ChangeModeBtnLock((int)wgMakeMode);
	}

	/*
	 * 任意のモードの選択中ボタンだけロックする
	 * 1:通常、20:特別1、21:特別2、22:特別3
	 */
	public void ChangeModeBtnLock(int mode)
	{
		// All special tabs are unlocked first, then only the tab for mode 20, 21 or 22 is locked,
		// and the normal tab is locked only for mode 1; any other value leaves every tab unlocked.
		WGModeNormalBtn targetBtnNormal = TransCanvas.FindChild("wgMakePanel(Clone)").GetComponentInChildren<WGModeNormalBtn>();
		WGModeSpecialBtn[] targets = TransCanvas.FindChild("wgMakePanel(Clone)").GetComponentsInChildren<WGModeSpecialBtn>();
		foreach(var target in targets){
			target.SetLock(false);
		}

		switch (mode) {
		case 20:
			targets[0].SetLock(true);
			break;
		case 21:
			targets[1].SetLock(true);
			break;
		case 22:
			targets[2].SetLock(true);
			break;
		default:
			break;
		}

		targetBtnNormal.SetLock((mode == 1) ? true : false);
	}

	/*
	 * リミテッドモード表示に渡された情報を書き込む
	 */
	private void SetLimitedPanelInfo(int charaIndex)
	{
		// Fills the limited panel for one character of the selected gacha: the banner by GachaIdx,
		// the SD image and character banner by GachaFromPrevTabIdxSum plus charaIndex, then
		// nickname, end time and price from the gacha data.
		Transform transLimitedPanel = TransCanvas.Find("wgMakePanel(Clone)/panel/LimitedPanel").transform;

		// バナー
		transLimitedPanel.Find("BannerPanel/imgLimitedBanner").GetComponent<Image>().sprite
			= investigationView._WGMakeSPCharaResManager.GetGachaBannerSprite(GachaIdx);

		// キャラのSDと枠
		transLimitedPanel.Find("CharaPanel/CharaSDPanel/imgCharaSD").GetComponent<Image>().sprite
			= investigationView._WGMakeSPCharaResManager.GetCharaSDSprite(GachaFromPrevTabIdxSum + charaIndex);
		transLimitedPanel.Find("CharaPanel/imgCharaBanner").GetComponent<Image>().sprite
			= investigationView._WGMakeSPCharaResManager.GetCharaBannerSprite(GachaFromPrevTabIdxSum + charaIndex);

		// キャラの名前
		transLimitedPanel.Find("CharaPanel/NamePanel/txtCharaName").GetComponent<Text>().text
			= investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].recommend[charaIndex].nickname;

		// 制作期間
		string strNowDate = investigationView.wgMakeLineInfoData.limited.now;
		string strOpenTerm = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].end;
		// SetCountDownInfo leaves the period label as it was when the gacha has no end string.
		SetCountDownInfo(strNowDate, strOpenTerm, transLimitedPanel);

		// 価格
		transLimitedPanel.Find("BannerPanel/txtMaterialValue").GetComponent<Text>().text
			= investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].need_mat.ToString();
	}

	/**
	 * @brief パックに示された期間と現在日時の差分表示文章を表示する
	 *
	 * @param[in] strNowDate 現在日時
	 * @param[in] strEndDate 指定日時
	 * @param[in] limitedPanel 編成ウインドウにおけるリミテッド表示時のパネル
	 *
	 */
	private void SetCountDownInfo(string strNowDate, string strEndDate, Transform limitedPanel)
	{
		if (string.IsNullOrEmpty(strEndDate) || limitedPanel == null) {
			// そもそも取得してくる項目が無かったら何もしない
			return;
		}

		// Both strings go through DateTime.Parse; a positive time left shows the end as month/day
		// hour:minute in white, while zero or less shows the ended text in red.
		var nowDate = DateTime.Parse(strNowDate);
		var endDate = DateTime.Parse(strEndDate);
		var remainDate = endDate - nowDate;
		var text = limitedPanel.transform.Find("BannerPanel/txtPeriod").GetComponent<Text>();

		if (remainDate.TotalSeconds > 0) {
			text.text = endDate.ToString("M/d H:mm") + "まで";
			text.color = Color.white;
		} else {
			text.text = "期間終了";
			text.color = Color.red;
		}
	}

	/*
	 * リミテッドモード表示に渡された素材アイコン
	 */
	private void ChangeMaterialIcon()
	{
		// Limited modes show the special ticket icon and every other mode the normal one, matching
		// the count RenewDisp writes beside it.
		Transform transIcon = TransCanvas.Find("wgMakePanel(Clone)/panel/makeItemPanel/itemIcon").transform;

		if (IVResDefine.IsWgMakeModeLimited(wgMakeMode)) {
			transIcon.GetComponent<Image>().sprite
				= Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/seizou_item_sp");
		} else {
			transIcon.GetComponent<Image>().sprite
				= Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/seizou_item");
		}
	}

	/*
	 * スターとボタンの表示切替(イベント向けの情報を追加)
	 */
	public void ChangeStartBtn(int lineNum)
	{
		// Only standby lines have a start button to restyle; other states are left untouched.
		if (investigationView.wgMakeLineInfoData.lines[lineNum].state == IVDefine.IV_CALL_WG_MAKE_STATUS_STANDBY)
		{
			Transform target = wgMakeLineStatusObj[lineNum].transform;

			// 通常/限定によってボタンの表示大きさ、テキスト、色等を替える
			if (IVResDefine.IsWgMakeModeLimited(wgMakeMode)) {
				// Limited modes widen the button to 187 and use red with white text; normal mode
				// uses 152, blue and dark text.
				target.Find("wgMakeStartBtn").GetComponent<RectTransform>().sizeDelta = new Vector2(187, 60);
				target.Find("wgMakeStartBtn/imgOverlay").GetComponent<RectTransform>().sizeDelta = new Vector2(187, 60);
				int kind = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].kind;
				// A gacha kind other than Limited or Reprint keeps whatever text the button had,
				// while size and colour still change.
				switch ((IVResDefine.GachaType)kind)
				{
				case IVResDefine.GachaType.Limited:
					target.Find("wgMakeStartBtn/Text").GetComponent<Text>().text = "限定製造開始";
					break;

				case IVResDefine.GachaType.Reprint:
					target.Find("wgMakeStartBtn/Text").GetComponent<Text>().text = "復刻製造開始";
					break;

				default:
					break;
				}
				target.Find("wgMakeStartBtn/Text").GetComponent<Text>().color = new Color32(255,255,255,255);
				target.Find("wgMakeStartBtn").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/button_small_red");
				target.Find("wgMakeStartBtn/imgOverlay").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/button_small_red");
			} else {
				target.Find("wgMakeStartBtn").GetComponent<RectTransform>().sizeDelta = new Vector2(152, 60);
				target.Find("wgMakeStartBtn/imgOverlay").GetComponent<RectTransform>().sizeDelta = new Vector2(152, 60);
				target.Find("wgMakeStartBtn/Text").GetComponent<Text>().text = "製造開始";
				target.Find("wgMakeStartBtn/Text").GetComponent<Text>().color = new Color32(53,53,53,255);
				target.Find("wgMakeStartBtn").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/button_small_blue");
				target.Find("wgMakeStartBtn/imgOverlay").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/WeaponGirlMake/button_small_blue");
			}
		}
	}

	private void SPCharaChange(bool isPrev)
	{
		// Steps the featured character with wraparound: with 3 characters, next from index 2 goes
		// to 0 and previous from 0 goes to 2. The page text and panel are redrawn and the timer
		// restarts, so a manual press also delays the next automatic change.
		int maxCharaIndex = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].recommend.Length - 1;
		if (isPrev) {
			if (spCharaIndex <= 0) {
				spCharaIndex = maxCharaIndex;
			} else {
				--spCharaIndex;
			}
		} else {
			if (spCharaIndex >= maxCharaIndex) {
				spCharaIndex = 0;
			} else {
				++spCharaIndex;
			}
		}

		// 表示書き換え
		SetSPPageText();
		// 表示書き換え2
		SetLimitedPanelInfo(spCharaIndex);
		// タイマー更新
		waitTime = SP_DISP_WAIT_TIME;
	}

	/*
	 * リミテッドモードのSPキャラページ数表記を更新
	 */
	private void SetSPPageText()
	{
		// Shows a one-based page, so the second of three characters reads 2/3.
		int maxCharaIndex = investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].recommend.Length - 1;
		string pager = (spCharaIndex + 1).ToString() + "/" + (maxCharaIndex + 1).ToString();
		Transform transLimitedPanel = TransCanvas.Find("wgMakePanel(Clone)/panel/LimitedPanel");

		transLimitedPanel.Find("CharaPanel/txtPage").GetComponent<Text>().text = pager;
	}

	public void AddMaterial(int selBtn)
	{
		// Only posts the button code to InvestigationView; nothing is shown here.
		investigationView.ivstat = selBtn;
	}

	/* ================================
	 * セクション ポップアップ作成系
	 * ================================ */
	/*
	 * 高速製造確認ポップアップ作成
	 */
	public GameObject CreatePopupMakeFastConf()
	{
		GameObject obj = Instantiate(popupMakeFastConfPrefab);

		// UA
		UAEventSender.SendViewCallEvent("IVPopupWGMakeFast");

		// With at least one fast item the text shows the count before and after use, e.g. 3 → 2;
		// with none the yes button is disabled through both flags.
		if (investigationView.wgMakeLineInfoData.items.rapidmake > 0) {
			obj.transform.Find("popupPanel/descPanel/msgDesc").GetComponent<Text>().text
				= "所持数 : " + investigationView.wgMakeLineInfoData.items.rapidmake.ToString() + " → " + (investigationView.wgMakeLineInfoData.items.rapidmake - 1).ToString();
		} else {
			obj.transform.Find("popupPanel/descPanel/msgDesc").GetComponent<Text>().text
				= "高速製造アイテムを持っていません";
			obj.transform.Find("popupPanel/popupYesBtn").GetComponent<IVPopupYesBtn>().IsEnable = false;
			obj.transform.Find("popupPanel/popupYesBtn").GetComponent<IVPopupYesBtn>().enabled = false;
		}

		return obj;
	}

	/*
	 * ラインを追加するか確認するポップアップ作成
	 */
	public GameObject CreatePopupAddLineConf()
	{
		GameObject obj = Instantiate(popupAddLineConfPrefab);

		// UA
		UAEventSender.SendViewCallEvent("IVPopupWGMakeAddLine");

		return obj;
	}

	/*
	 * 設計図ライン拡張完了時ポップアップ作成
	 */
	public GameObject CreatePopupAddLineDone()
	{
		GameObject obj = Instantiate(popupAddLineDonePrefab);

		// 「追加」のスコップのアニメ変更
		obj.transform.Find("popupPanel/ShovelAnim/images/Shovel").GetComponent<Animator>().Play("shovel01");

		return obj;
	}

	/*
	 * 設計図作成ラインリストポップアップ作成
	 */
	public GameObject CreatePopupMakeList()
	{
		GameObject obj;
		obj = Instantiate(popupMakeListPrefab);

		// スクロールリストをウィンドウ側で操作したいのでスクリプト指定
		obj.name = "PopupWGMakeList";
		// The plan list is filled from wgMakeCharaListData held by InvestigationView before the
		// popup is returned.
		obj.GetComponent<WGMakePopupPlanList>().PreparePlanData(investigationView.wgMakeCharaListData);

		// UA
		UAEventSender.SendViewCallEvent("IVPopupWGMakeList");

		return obj;
	}

	/*
	 * 設計図作成追加素材選択ポップアップ作成
	 */
	public GameObject CreatePopupAddMaterialConf()
	{
		GameObject obj = Instantiate(popupAddMaterialConfPrefab);

		GameObject transGoodsTable = obj.transform.Find("popupPanel/GoodsTableIV").gameObject;
		if (transGoodsTable != null) {
			// Rows form columns of three, 124 units apart starting at y 124, with a second column
			// 390 units to the right.
			float basePos = 124.0f;
			float oriSpace = -124.0f;

			float oriOffset = -376.0f;
			float offsetSpace = 390.0f;

			
			//------------------
			// 課金アイテムの情報で表示内容を構成 
			// (商品内容、価格、説明)
			for (int i=0; i<investigationView.wgMakeLineInfoData.purchase_makesp.Length; ++i) {
				// Special-ticket products fill Row2 onward, product 0 in Row2, product 1 in Row3
				// and so on.
				string rowStr = "Row" + (i + 2).ToString();
				transGoodsTable.transform.Find(rowStr + "/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_makesp[i].dtl_kind);
				transGoodsTable.transform.Find(rowStr + "/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[i].name;
				transGoodsTable.transform.Find(rowStr + "/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[i].info;
                transGoodsTable.transform.Find(rowStr + "/TxtPrice").GetComponent<Text>().text =
					addPriceSuffix(investigationView.wgMakeLineInfoData.purchase_makesp[i].price);

				transGoodsTable.transform.Find(rowStr + "/icon").GetComponent<Image>().sprite = 
					investigationView._WGMakeSPCharaResManager.GetMakeSPSprite(i);
				
				//------------------
				// mixi専用の対応
				//------------------
				if(IsMixi()){
					transGoodsTable.transform.Find(rowStr + "/imgMixiPointIcon").gameObject.SetActive(true);
				}
				// Products 0, 1 and 2 land at x -376 with y 124, 0 and -124; after the third the y
				// resets and x moves to 14, so product 3 sits at the top of the second column.
				transGoodsTable.transform.Find(rowStr).transform.localPosition = new Vector3(oriOffset, basePos, 0);
				basePos += oriSpace;
				if (i == 2) {
					basePos = 124.0f;
					oriOffset += offsetSpace;
				}
			}

			//------------------
			// 課金アイテムの情報で表示内容を構成 
			// (商品内容、価格、説明)
			if (investigationView.wgMakeLineInfoData.purchase_make.Length > 0) {
				// Row1 holds the first normal-ticket product and takes the next free spot after
				// the special rows, so with four special products it lands at x 14, y 0, and with
				// three at x 14, y 124.
				transGoodsTable.transform.Find("Row1/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_make[0].dtl_kind);
				transGoodsTable.transform.Find("Row1/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_make[0].name;
				transGoodsTable.transform.Find("Row1/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_make[0].info;
                transGoodsTable.transform.Find("Row1/TxtPrice").GetComponent<Text>().text =
					addPriceSuffix(investigationView.wgMakeLineInfoData.purchase_make[0].price);
				transGoodsTable.transform.Find("Row1/icon").GetComponent<Image>().sprite
					= investigationView._WGMakeSPCharaResManager.makeFastItemSprite;
				transGoodsTable.transform.Find("Row1").transform.localPosition = new Vector3(oriOffset, basePos, 0);
				basePos += oriSpace;
				
				//------------------
				// mixi専用の対応
				//------------------
				if(IsMixi()){
					transGoodsTable.transform.Find("Row1/imgMixiPointIcon").gameObject.SetActive(true);
				}
			}
			
			
			//------------------
			// 実際に要素が存在しない課金アイテムの行を非表示にする
			// (4行目から上に向かって検査し、行表示している分の要素がなかったらアイテム数+1行目を非表示
			for (int i=4; i>=1; --i) {
				// Hides rows without a product: with two special products Row4 and Row5 are hidden
				// while Row2 and Row3 stay, and Row1 is never hidden by this loop.
				string rowStr = "Row" + (i + 1).ToString();
				if (investigationView.wgMakeLineInfoData.purchase_makesp.Length < i) {
					transGoodsTable.transform.Find(rowStr).gameObject.SetActive(false);
				}
			}
		}
		return obj;
	}

	private bool IsMixi()
	{
		bool result = false;
		switch (WWWDef.gSelectedMarketType) {
		case WWWDef.MarketType.Mixi:
			result = true;
			break;
		default:
			break;
		}
		return result;
	}

	/*
	 * 設計図作成追加素材選択ポップアップ購入完了画面作成
	 */
	public GameObject CreatePopupAddMaterialDone()
	{
		GameObject obj = Instantiate(popupAddMaterialDonePrefab);

		// geso関連の再接続の関係で、ここでは購入情報を格納したリストでは上手くいかない場合があるようで・・・
		Transform transGoodsTable = obj.transform.Find("popup/GoodsTable");
		if (transGoodsTable != null) {
			// Fills Row1 from buyItemId: BuyAdd shows the first normal product and BuySP1 to
			// BuySP4 show special products 0 to 3, each with its own fixed detail icon; BuyNone,
			// BuyDefault and any other id leave the row as in the prefab.
			switch (investigationView.buyItemId) {
			case (int)IVResDefine.WgMakeBuyItemId.BuyNone:
				break;
				
			case (int)IVResDefine.WgMakeBuyItemId.BuyDefault:
				break;
				
			case (int)IVResDefine.WgMakeBuyItemId.BuyAdd:
				transGoodsTable.transform.Find("Row1/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_make[0].dtl_kind);
				transGoodsTable.transform.Find("Row1/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_make[0].name;
				transGoodsTable.transform.Find("Row1/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_make[0].info;
				transGoodsTable.transform.Find("Row1/icon").GetComponent<Image>().sprite = SHPUtil.GetDetailIconSprite(18);
				break;
				
			case (int)IVResDefine.WgMakeBuyItemId.BuySP1:
				transGoodsTable.transform.Find("Row1/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_makesp[0].dtl_kind);
				transGoodsTable.transform.Find("Row1/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[0].name;
				transGoodsTable.transform.Find("Row1/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[0].info;
				transGoodsTable.transform.Find("Row1/icon").GetComponent<Image>().sprite = SHPUtil.GetDetailIconSprite(15);
				break;
				
			case (int)IVResDefine.WgMakeBuyItemId.BuySP2:
				transGoodsTable.transform.Find("Row1/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_makesp[1].dtl_kind);
				transGoodsTable.transform.Find("Row1/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[1].name;
				transGoodsTable.transform.Find("Row1/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[1].info;
				transGoodsTable.transform.Find("Row1/icon").GetComponent<Image>().sprite = SHPUtil.GetDetailIconSprite(16);
				break;
				
			case (int)IVResDefine.WgMakeBuyItemId.BuySP3:
				transGoodsTable.transform.Find("Row1/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_makesp[2].dtl_kind);
				transGoodsTable.transform.Find("Row1/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[2].name;
				transGoodsTable.transform.Find("Row1/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[2].info;
				transGoodsTable.transform.Find("Row1/icon").GetComponent<Image>().sprite = SHPUtil.GetDetailIconSprite(19);
				break;
				
			case (int)IVResDefine.WgMakeBuyItemId.BuySP4:
				transGoodsTable.transform.Find("Row1/TxtKind").GetComponent<Text>().text =
					SHPUtil.GetNewKindName(investigationView.wgMakeLineInfoData.purchase_makesp[3].dtl_kind);
				transGoodsTable.transform.Find("Row1/TxtName").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[3].name;
				transGoodsTable.transform.Find("Row1/TxtInfo").GetComponent<Text>().text =
					investigationView.wgMakeLineInfoData.purchase_makesp[3].info;
				transGoodsTable.transform.Find("Row1/icon").GetComponent<Image>().sprite = SHPUtil.GetDetailIconSprite(20);
				break;
				
			}
		}

		return obj;
	}

	/*
	 * マーケットの種類から、個数の後につける単位をつける処理
	 */
	public string addPriceSuffix(int price)
	{
		// Adds the market's unit text to the price; MarketType.Mixi instead groups digits under
		// the current culture and adds pt after two leading spaces, so 1200 becomes "  1,200pt" in
		// an English culture, and None or an unlisted market returns the bare number.
		string result = price.ToString();

		switch (WWWDef.gSelectedMarketType) {
		case WWWDef.MarketType.None:
			break;
		case WWWDef.MarketType.Yabage:
			result += SHPUtil.TxtUnitYm;
			break;
		case WWWDef.MarketType.Rakuten:
			result += SHPUtil.TxtUnitRktn;
			break;
		case WWWDef.MarketType.Nijiyome:
			result += SHPUtil.TxtUnitNiji;
			break;
		case WWWDef.MarketType.Mixi:
			result = "  " + price.ToString("N0");
			result += "pt";
			break;

		case WWWDef.MarketType.Gesoten:
			result += SHPUtil.TxtUnitGstn;
			break;

		case WWWDef.MarketType.GameCity:
			result += SHPUtil.TxtUnitGcity;
			break;

		case WWWDef.MarketType.Hangame:
			result += SHPUtil.TxtUnitHang;
			break;
		}
		return result;
	}

	/*
	 * キャラ詳細ポップアップの作成
	 */
	public GameObject CreatePopupCharaDetail()
	{
		GameObject obj = Instantiate(popupCharaDetailPrefab);
		// Shows the character currently featured in the rotation, taken from the selected gacha.
		obj.transform.GetComponent<UnitDetailPopup>().Init(
			investigationView.wgMakeLineInfoData.limited.gacha[GachaIdx].recommend[spCharaIndex], false, true);

		return obj;
	}

	/*
	 * 開閉時等の挙動
	 */
	public override void Open()
	{
		// 必要なことがあればやっとく
		base.Open();
	}

	public override void Close()
	{
		// 必要なことがあればやっとく
		base.Close();

		// Destroying the panel also takes the line widgets under it; the caution effect sits under
		// Canvas_Caution, so it is removed separately.
		DeleteMaterialPanel();
		DeleteExplainEffObj();	// チップヘルプが残るのでここで明示的に！！
	}
}
