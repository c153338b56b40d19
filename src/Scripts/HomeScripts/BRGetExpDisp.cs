/*
 * Runs the experience stage of the battle result. It builds a commander panel and six unit-slot
 * panels, then each frame animates HP gauges, damage icons and experience bars until every effect
 * reports finished. Start finds the BattleResultView and arms a delay timer. After that, Init
 * picks normal or raid data, ShapeCharaUnitInfo seeds the per-slot arrays, and CreateCharaStatObj
 * builds the panels. All of this must happen before the timer ends, because the effect methods
 * look up children of those panels. Slots are matched to members by idx minus one, and Close
 * destroys everything created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network.CombatResult;

public class BRGetExpDisp : BRBaseView {
	/********************************************
	 *
	 * @note	ゲームオブジェクト共通情報
	 *
	 */
	public GameObject winExpWindowPrefab;				// 勝利経験値画面
	public GameObject MVPCharaPrefab;					// キャラ表示オブジェクト
	public GameObject commanderStatPrefab;				// 指揮官情報
	public GameObject charaStatPrefab;					// キャラ情報
	public GameObject damageStateEffPrefab;				// ダメージ状態エフェクト
	public GameObject levelUpEffPrefab;					// レベルアップエフェクト
	
	/********************************************
	 *
	 * @note	共通情報
	 *
	 */
	protected GameObject env = null;					// 取得時、空回避用
	private BattleResultView main = null;				// 初期化時設定
	private BattleResultView Main {						// アクセサ
		get {
			if(main == null) {
				env = GameObject.Find("MainCamera");
				if(env != null) {
					main = env.GetComponent<BattleResultView>();	// 初期化開始
				}
			}
			return main;
		}
	}
	
	/********************************************
	 * 変数
	 *
	 * @note	勝利経験値
	 */
	private GameObject winExpWindowObj = null;
	
	private List<Member> memberData;			//メンバー情報
	private Player playerData;					//プレイヤー情報
	
	
	/********************************************
	 * 変数
	 *
	 * @note	キャラ情報
	 */
	public static float[,] CHARA_UNIT_PANEL_POS = new float[6, 2] { 
		{-5.0f, 0.0f}, {-2.5f, 0.0f}, {0.0f, 0.0f}, {-5.0f, -2.2f}, {-2.5f, -2.2f}, {0.0f, -2.2f}
	};


	/********************************************
	 * 変数
	 *
	 * @note	キャラ情報
	 */
	private GameObject MVPCharaObj = null;				// MVPキャラ表示
	private GameObject commanderStatObj = null;			// 指揮官表示オブジェクト
	/// <summary>
	/// HP is treated as a percentage: the shutter animation starts each occupied slot at 100 and
	/// lowers it toward hp_p.
	/// </summary>
	public static float HP_EFF_MAX = 100;				// HP最大値100
	/// <summary>
	/// The HP gauge maps 0-100 onto a fill of 0.34 to 0.92 rather than 0 to 1. For example, HP 50
	/// gives 0.5 × 0.58 + 0.34 = 0.63.
	/// </summary>
	public static float HP_GAUGE_RATIO_MAX = 0.92f;		// HPのゲージの割合の最大
	public static float HP_GAUGE_RATIO_MIN = 0.34f;		// HPのゲージの割合の最小
	
	/// <summary>
	/// Per-slot state indexed 0 to 5 and filled by ShapeCharaUnitInfo. Empty slots keep default
	/// values except for the HP and shutter flags, which are set to true.
	/// </summary>
	private float[] hpVal = new float[6];				// hpval
	private float[] hpEffVal = new float[6];			// hp effval
	private bool[] isFinHPEff = new bool[6];			// FLAG hp eff
	private bool[] isFinShutterEff = new bool[6];		// FLAG shutter eff
	private float[] expFirstVal = new float[6];			// exp first val
	private float[] expVal = new float[6];				// exp val
	private float[] expUpVal = new float[6];			// exp up val
	private bool[] isFinEXPEff = new bool[6];			// FLAG isFinEXPEff
	// 指揮官
	private float cmdExpVal;							// 指揮官 exp
	private float cmdExpUpVal;							// 指揮官 exp up
	private bool cmdIsFinEXPEff;						// 指揮官 isFinEXPEff
	
	private GameObject[] charaStatObj = new GameObject[6];
	private GameObject[] damageStateEffObj = new GameObject[6];
	private GameObject[] levelUpEffObj = new GameObject[6];
	private GameObject cmdLevelUpEffObj = null;
	
	/// <summary>
	/// Win experience from the normal result data. ShapeCharaUnitInfo sets it; the win window shows
	/// it and each unit's total adds it.
	/// </summary>
	private int winExpValue;
	
	/********************************************
	 * 変数
	 *
	 * @note	共通情報
	 */
	public TimeTrigger waitTimer;			// Timer処理
	/// <summary>
	/// isEffPlay turns on once waitTimer ends. isEffFinish is set by checkEffectFinish, and once it
	/// is true Update stops running the effects.
	/// </summary>
	public bool isEffPlay = false;
	public bool isEffFinish = false;
	
	/// <summary>
	/// waitTimer, which Update polls each frame, is created only when MainCamera is found.
	/// </summary>
	private void Start() {
		env = GameObject.Find("MainCamera");
		if(env != null) {
			main = env.GetComponent<BattleResultView>();	// 初期化開始
			waitTimer = new TimeTrigger();
			waitTimer.Set(BRGetExpDisp.TIME_BEGIN_EFF);
		}
	}
	/// <summary>
	/// Being static, this is initialised before Start runs, even though it is declared after it.
	/// </summary>
	public static float TIME_BEGIN_EFF = 0.5f;					// 経験値エフェクト開始時間
	
	/// <summary>
	/// Uses main, which Start assigns. It defaults to the normal result's player and members and
	/// replaces both with the raid result's when combatMode is raid.
	/// </summary>
	public void Init(){
		playerData = main.resultData.player;
		memberData = main.resultData.member;
		if(main.combatMode == CombatDef.CombatMode.raid)
		{
			playerData = main.raidResultData.player;
			memberData = main.raidResultData.member;
		}
	}
	
	/********************************************
	 *
	 * @note	動作
	 *
	 */
	private void Update() {
		// The effects begin on the frame the timer ends and keep running, since isEffPlay is not
		// cleared here.
		if(waitTimer.IsEnd()) {
			isEffPlay = true;
		}
		
		// エフェクト再生
		if(isEffPlay && !isEffFinish && memberData != null && playerData != null) {
			// HPゲージ衰弱バー
			HPGaugeEffect();
			// 経験値ユニット
			ExpGaugeEffect();
			// 経験値指揮官
			CommanderExpGaugeEffect();
			
			// エフェクト終了確認
			isEffFinish = checkEffectFinish();
		}
	}
	
	/********************************************
	 * @note	エフェクト終了判定
	 * @brief	エフェクトが全て終了したかどうかを判定します
	 * @return	true: 終了	false: 未終了 
	 */
	public bool checkEffectFinish(){
		// Returns false at the first slot whose HP, shutter or experience flag is still false, and
		// then also requires the commander flag. Empty slots pass because ShapeCharaUnitInfo and
		// ExpGaugeEffect set their flags to true.
		for(int j=0;j<6;j++) {
			if(isFinHPEff[j] == false) {
				return false;
			}
			if(isFinShutterEff[j] == false) {
				return false;
			}
			if(isFinEXPEff[j] == false) {
				return false;
			}
		}
		
		if(cmdIsFinEXPEff == false) {
			return false;
		}
		
		// 全てのエフェクトにおいて終了している
		return true;
		
	}
	
	/********************************************
	 * @note	ユニットとキャラクター情報の整理
	 * @brief	２つの配列データを一つに整合性を合わせて纏める
	 *
	 * 出力情報
	 * 		hpVal:	ＨＰ表示初期値
	 * 		hpEffVal	ＨＰ表示変化値
	 * 		expFirstVal	経験値表示初期値
	 * 		expVal		経験値増加前の値
	 * 		expUpVal	経験値増加値
	 *
	 * 			※状態エフェクトのフラグ
	 * 		isFinHPEff:	hp_eff終了した？(true:終了)
	 * 		isFinShutterEff:	シャッターエフェクト終了した？(true:終了)
	 */
	public void ShapeCharaUnitInfo(){
		// win_exp is read from resultData even in raid mode, where the members come from
		// raidResultData.
		winExpValue = main.resultData.win_exp;			// 勝利時の経験値：異動なし
		cmdExpVal = playerData.start_p;
		// The commander bar runs from start_p to start_p + gain_p. For example, start 80 with gain
		// 50 runs to 130 and crosses one level boundary at 100.
		cmdExpUpVal = playerData.start_p + playerData.gain_p;
		int memberDataIdx = -1;
		// Slot i takes the member whose idx is i + 1, so idx 1 fills slot 0. The search does not
		// stop at a match, so if two members share an idx, the later one in the list wins.
		for(int i = 0 ; i < BRDefine.MAX_OF_UNIT_CHARA ; i++){
			memberDataIdx = -1;
			// idxの添え字のキャラがresultDataにいるか検索
			for(int k=0; k < memberData.Count; k++){
				if(i == memberData[k].idx - 1){	// 添え字の値になるように調整
					memberDataIdx = k;
				}
			}
			if(memberDataIdx >= 0) {		// 添え字のキャラが存在している
				// 経験値情報の代入
				hpVal[i] = memberData[memberDataIdx].hp_p;
				hpEffVal[i] = HP_EFF_MAX;
				isFinHPEff[i] = false;
				isFinShutterEff[i] = false;
				expFirstVal[i] = memberData[memberDataIdx].start_p;
				expVal[i] = memberData[memberDataIdx].start_p;
				expUpVal[i] = memberData[memberDataIdx].start_p + memberData[memberDataIdx].gain_p;
			}
			else {							// 添え字のキャラいない
				// Marks empty slots finished for HP and shutter so checkEffectFinish does not wait
				// on them. Their experience flag is set in ExpGaugeEffect.
				isFinHPEff[i] = true;
				isFinShutterEff[i] = true;
			}
		}
	}
	
	#region CreateDestroyMethod
	// 勝利経験値ウィンドウ生成
	public void CreateWinExpWindow(){
		winExpWindowObj = (GameObject)Instantiate(winExpWindowPrefab);	// 経験値表示ウィンドウ生成
		winExpWindowObj.transform.SetParent(transform);					// 経験値表示ウィンドウ設定
		
		// Only direct children are scanned. The value is appended to winExpStr's existing text, so
		// ShapeCharaUnitInfo must run first or 0 is shown.
		for(int i=0; i < winExpWindowObj.transform.childCount ; i++ ) {
			Transform childTransform = winExpWindowObj.transform.GetChild(i);
			if(childTransform.name.Equals("winExpStr")) {
				childTransform.GetComponent<TextMesh>().text += winExpValue.ToString();
			}
		}
	}
	
	// 勝利経験値表示削除
	public void DeleteWinExpWindow(){
		if(winExpWindowObj != null){
			Destroy(winExpWindowObj);
		}
	}
	
	/* キャラに関する経験値画面表示 */
	
	// 指揮官の表示
	public void CreateCharaStatObj(string playerName) {
		GameObject commonCanvasObj = GameObject.Find("Canvas");
		
		// 指揮官 生成
		commanderStatObj = (GameObject)Instantiate(commanderStatPrefab);
		commanderStatObj.transform.SetParent(commonCanvasObj.transform);
		commanderStatObj.transform.localScale = new Vector3( 1,  1, 1);
		// After reparenting to the canvas, the prefab's local x and y are divided by 100 and z is
		// set to 0.
		commanderStatObj.transform.localPosition = new Vector3(
			commanderStatObj.transform.localPosition.x / 100f, 
			commanderStatObj.transform.localPosition.y / 100f, 
			0.0f);

		// 指揮官表示テキスト・パラメータ処理
		commanderStatObj.transform.FindChild("charaName").GetComponent<Text>().text = playerName;
		// += appends the level to the prefix text already in the label.
		commanderStatObj.transform.FindChild("unitCharaLv").GetComponent<Text>().text += playerData.lv.ToString();
		// The bar shows progress within the current level as start_p modulo 100. For example, 230
		// gives a fill of 0.3.
		commanderStatObj.transform.FindChild("expBar").FindChild("expBarImg").GetComponent<Image>().fillAmount = (playerData.start_p %100) / 100f;

		// 各キャラの表示
		int memberDataIdx = -1;
		for(int i = 0 ; i < BRDefine.MAX_OF_UNIT_CHARA ; i++){
			memberDataIdx = -1;

			// キャラ表示オブジェクト生成
			charaStatObj[i] = (GameObject)Instantiate(charaStatPrefab);		// キャラ表示生成
			charaStatObj[i].transform.SetParent(commonCanvasObj.transform);					// キャラ表示設定
			charaStatObj[i].transform.localScale = new Vector3(1, 1, 1);	// キャラ表示設定
			// World x and y come from CHARA_UNIT_PANEL_POS; z keeps the prefab's value.
			charaStatObj[i].transform.position = new Vector3(CHARA_UNIT_PANEL_POS[i,0], CHARA_UNIT_PANEL_POS[i,1], charaStatObj[i].transform.position.z);

			// idxの添え字のキャラがresultDataにいるか検索
			for(int k=0; k < memberData.Count; k++){
				if(i == memberData[k].idx-1){	// 添え字の値になるように調整
					memberDataIdx = k;
				}
			}
			if(memberDataIdx >= 0){		// 添え字のキャラが存在している
				// キャラ表示テキスト・パラメータ処理
				charaStatObj[i].transform.FindChild("unitCharaBanner").FindChild("charaName").GetComponent<Text>().text = memberData[memberDataIdx].nickName;			// ニックネーム
				charaStatObj[i].transform.FindChild("unitCharaBanner").FindChild("charaIcon").GetComponent<Image>().sprite = BRUnitResManager.Instance.GetBannerSprite(memberData[memberDataIdx]);	// キャラ画像
				charaStatObj[i].transform.FindChild("unitCharaLv").GetComponent<Text>().text += memberData[memberDataIdx].start_lv.ToString();					// レベル

				// Crushed units get no experience texts or bar fill, so their panel keeps the
				// prefab defaults. Captured and Lashed units still get them.
				if(memberData[memberDataIdx].state != UnitDef.UnitState.Crushed) {
					charaStatObj[i].transform.FindChild("indivisualExp").FindChild("expVal").GetComponent<Text>().text = "+" + memberData[memberDataIdx].exp.ToString();	// キャラ経験値
					// 合計だから指揮官の経験値から普通のキャラに追加されたものをASSIGN
					charaStatObj[i].transform.FindChild("totalExp").FindChild("expVal").GetComponent<Text>().text = (memberData[memberDataIdx].exp + winExpValue).ToString();	// 累計経験値
					charaStatObj[i].transform.FindChild("expBar").FindChild("expBarImg").GetComponent<Image>().fillAmount = (memberData[memberDataIdx].start_p % 100) / 100f;	// 経験量ゲージ
				}
			}
			else {
				// HPGaugeEffect and ExpGaugeEffect later read this child's active state to skip
				// the slot.
				charaStatObj[i].transform.FindChild("noEntry").gameObject.SetActive(true);					// 空白状態
			}
		}
	}
	
	// HPゲージ演出
	public void HPGaugeEffect(){
		// Runs every frame while effects play, in two phases per occupied slot. First comes the HP
		// phase (isFinHPEff false). Then, for destroyed units only, the break overlay fills
		// (isFinShutterEff false).
		int memberDataIdx = -1;
		for(int i = 0 ; i < BRDefine.MAX_OF_UNIT_CHARA ; i++){
			if(charaStatObj[i].transform.FindChild("noEntry").gameObject.activeSelf){
				continue;
			}
			
			memberDataIdx = -1;		// 存在しなかった場合
			// idxの添え字のキャラがresultDataにいるか検索
			for(int k=0; k < memberData.Count; k++){
				if(i == memberData[k].idx-1){	// 添え字の値になるように調整
					memberDataIdx = k;
				}
			}
			// 指定したidのキャラがResultDataに存在しているとき
			if(memberDataIdx >= 0){
				if(!isFinHPEff[i]) {
					// Crushed, Captured and Lashed count as destroyed. The gauge empties at once,
					// a damage icon is placed and the HP phase ends in one frame, leaving the
					// shutter phase to fill charaBreakEff.
					if( memberData[memberDataIdx].state == UnitDef.UnitState.Crushed|| 
					    memberData[memberDataIdx].state == UnitDef.UnitState.Captured||
					    memberData[memberDataIdx].state == UnitDef.UnitState.Lashed) {
						// 崩壊を示す
						isFinHPEff[i] = true;
						charaStatObj[i].transform.FindChild("unitCharaBanner").FindChild("HPGauge").GetComponent<Image>().fillAmount = 0;
						// エフェクト初期化
						damageStateEffObj[i] = (GameObject)Instantiate(damageStateEffPrefab);
						damageStateEffObj[i].transform.SetParent(charaStatObj[i].transform);
						damageStateEffObj[i].transform.localScale = new Vector3(1, 1, 1);
						damageStateEffObj[i].transform.position = charaStatObj[i].transform.position;
						Transform iconEffTransform = damageStateEffObj[i].transform.GetChild(0);
						// 崩壊かそれ以外かを判定し、正しいエフェクトをImageへ代入 
						if(memberData[memberDataIdx].state == UnitDef.UnitState.Crushed) {
							// Crushed uses DAMAGE_ICON_INFO[3]; Captured and Lashed use entry 4.
							iconEffTransform.GetComponent<Image>().sprite = Resources.Load<Sprite>(BRResDefine.DAMAGE_ICON_IMG_PATH + BRResDefine.DAMAGE_ICON_INFO[3]);	// ダメージ絵なし
						}
						else {
							iconEffTransform.GetComponent<Image>().sprite = Resources.Load<Sprite>(BRResDefine.DAMAGE_ICON_IMG_PATH + BRResDefine.DAMAGE_ICON_INFO[4]);	// ダメージ絵あり
						}
					}
					else {
						// シャッター
						isFinShutterEff[i] = true;
						if(hpEffVal[i] > hpVal[i]){
							// シャッターを降ろす
							hpEffVal[i] -= 0.5f * Time.deltaTime * 60f;
							if(hpEffVal[i] < 0){
								hpEffVal[i] = 0;	
							}
							charaStatObj[i].transform.FindChild("unitCharaBanner").FindChild("HPGauge").GetComponent<Image>().fillAmount = 
								( ( hpEffVal[i] / 100f) * (HP_GAUGE_RATIO_MAX - HP_GAUGE_RATIO_MIN) ) + HP_GAUGE_RATIO_MIN;
						}
						else{					
							isFinHPEff[i] = true;
							// Icons are added only for states from SlightDamaged through
							// BadlyDamaged, which relies on the enum's numeric order.
							// DAMAGE_ICON_INFO entries 0, 1 and 2 map to those three states.
							if(memberData[memberDataIdx].state >= UnitDef.UnitState.SlightDamaged && memberData[memberDataIdx].state <= UnitDef.UnitState.BadlyDamaged){
								// ダメージを表示
								damageStateEffObj[i] = (GameObject)Instantiate(damageStateEffPrefab);
								damageStateEffObj[i].transform.SetParent(charaStatObj[i].transform);
								damageStateEffObj[i].transform.localScale = new Vector3(1, 1, 1);
								damageStateEffObj[i].transform.position = charaStatObj[i].transform.position;
								Transform iconEffTransform = damageStateEffObj[i].transform.GetChild(0);
								// ややしょ・ちゅうしょ・たいしょのエフェクトを判定し、のせる
								switch(memberData[memberDataIdx].state){
								case UnitDef.UnitState.SlightDamaged:		// やや傷状態
									iconEffTransform.GetComponent<Image>().sprite = Resources.Load<Sprite>(BRResDefine.DAMAGE_ICON_IMG_PATH + BRResDefine.DAMAGE_ICON_INFO[0]);
									break;
								case UnitDef.UnitState.HalfDamaged:			// 中程度
									iconEffTransform.GetComponent<Image>().sprite = Resources.Load<Sprite>(BRResDefine.DAMAGE_ICON_IMG_PATH + BRResDefine.DAMAGE_ICON_INFO[1]);
									break;
								case UnitDef.UnitState.BadlyDamaged:		// 大破
									iconEffTransform.GetComponent<Image>().sprite = Resources.Load<Sprite>(BRResDefine.DAMAGE_ICON_IMG_PATH + BRResDefine.DAMAGE_ICON_INFO[2]);
									break;
								}
							}
						}
					}
				}
				else if(!isFinShutterEff[i]) {
					// 崩壊
					if(memberData[memberDataIdx].state == UnitDef.UnitState.Crushed|| 
					   memberData[memberDataIdx].state == UnitDef.UnitState.Captured||
					   memberData[memberDataIdx].state == UnitDef.UnitState.Lashed) {
						// Fills 0.04 per 1/60 s, reaching 1 after about 25 frames at 60 fps, then
						// is clamped to exactly 1.
						charaStatObj[i].transform.FindChild("charaBreakEff").GetComponent<Image>().fillAmount += 0.01f * 4f * Time.deltaTime * 60f;
						if(charaStatObj[i].transform.FindChild("charaBreakEff").GetComponent<Image>().fillAmount >= 1) {
							isFinShutterEff[i] = true;
							charaStatObj[i].transform.FindChild("charaBreakEff").GetComponent<Image>().fillAmount = 1;
						}
					}
				}
			}
		}
	}
	
	// キャラ指揮官の経験値ゲージ演算処理
	public void CommanderExpGaugeEffect() {
		// The flag starts true on each call and is cleared only while the bar is still rising. It
		// therefore reads true once cmdExpVal reaches cmdExpUpVal.
		cmdIsFinEXPEff = true;
		// 経験値が最大になっている場合(終了)
		if(playerData.start_p == 100) {
			commanderStatObj.transform.FindChild("expBar").FindChild("expBarImg").GetComponent<Image>().fillAmount = 1f;
			commanderStatObj.transform.FindChild("unitCharaLv").GetComponent<Text>().text = "Lv " + playerData.lv.ToString();
			return;
		}
		
		// 処理前値を保管する
		float cmdBeforeExpVal = cmdExpVal;
		
		// 導入されているエフェクトが終了しているかのフラグ判定
		// 経験値エフェクトが終了してないとき
		if(cmdExpVal < cmdExpUpVal) {
			cmdIsFinEXPEff = false;
			// Rises 60 points per second and is clamped to the target, so the last frame lands
			// exactly on it.
			cmdExpVal += 1 * Time.deltaTime * 60f;
			// exp_valがexp_up_valを越したらexp_up_valにする(表示を多くならないようにするため)
			if(cmdExpVal > cmdExpUpVal) {
				cmdExpVal = cmdExpUpVal;
			}
			// LvUp判定 100で割った値が変わったらレベルアップ
			// 数字は整数になるので(99 / 100)は0となる...
			if((int)cmdBeforeExpVal / 100 != (int)cmdExpVal / 100) {
				// 一つのみ情報を残す
				if(cmdLevelUpEffObj != null) {
					Destroy(cmdLevelUpEffObj);
				}
				cmdLevelUpEffObj = (GameObject)Instantiate(levelUpEffPrefab);
				cmdLevelUpEffObj.transform.SetParent(commanderStatObj.transform);
				cmdLevelUpEffObj.transform.localScale = new Vector3(1, 1, 1);
				cmdLevelUpEffObj.transform.position = commanderStatObj.transform.position;
				
				// The level is advanced on playerData itself, and the label below reads it back.
				playerData.lv++;
				main.PlaySE(1);
			}
			// Fill wraps each hundred points, so 130 shows 0.3 on the new level.
			commanderStatObj.transform.FindChild("expBar").FindChild("expBarImg").GetComponent<Image>().fillAmount = (cmdExpVal % 100) / 100f;
			commanderStatObj.transform.FindChild("unitCharaLv").GetComponent<Text>().text = "Lv " + playerData.lv.ToString();
		}
	}
	
	// 経験値ゲージ演算処理
	public void ExpGaugeEffect(){
		// Each slot's experience flag is set true first and cleared only while its bar is rising.
		// Empty, capped and Crushed slots therefore count as finished.
		int memberDataIdx = -1;
		for(int i = 0 ; i < BRDefine.MAX_OF_UNIT_CHARA ; i++){
			// フラグを反転しておく
			isFinEXPEff[i] = true;
			if(charaStatObj[i].transform.FindChild("noEntry").gameObject.activeSelf){
				continue;
			}
			
			// 参照
			memberDataIdx = -1;		// 存在しなかった場合
			// idxの添え字のキャラがresultDataにいるか検索
			for(int k=0; k < memberData.Count; k++){
				if(i == memberData[k].idx-1){	// 添え字の値になるように調整
					memberDataIdx = k;
				}
			}
			// 開始値が100の時は何もしない
			if(expFirstVal[i] == 100) {
				charaStatObj[i].transform.FindChild("expBar").FindChild("expBarImg").GetComponent<Image>().fillAmount = 1;
				charaStatObj[i].transform.FindChild("unitCharaLv").GetComponent<Text>().text = "Lv " + memberData[memberDataIdx].start_lv.ToString();
			}
			else if(memberData[memberDataIdx].state != UnitDef.UnitState.Crushed){
				// 処理前値を保管する
				float beforeExpVal = expVal[i];
				
				// 導入されているエフェクトが終了しているかのフラグ判定
				// 経験値エフェクトが終了してないとき
				if(expVal[i] < expUpVal[i]){
					isFinEXPEff[i] = false;
					expVal[i] += 1 * Time.deltaTime * 60f;
					// exp_valがexp_up_valを越したらexp_up_valにする(表示を多くならないようにするため)
					if(expVal[i] > expUpVal[i]){
						expVal[i] = expUpVal[i];
					}
					// LvUp判定 100で割った値が変わったらレベルアップ
					// 数字は整数になるので(99 / 100)は0となる...
					if((int)beforeExpVal / 100 != (int)expVal[i] / 100){
						// 一つのみ情報を残す
						if(levelUpEffObj[i] != null){
							Destroy(levelUpEffObj[i]);
						}
						levelUpEffObj[i] = (GameObject)Instantiate(levelUpEffPrefab);
						levelUpEffObj[i].transform.SetParent(charaStatObj[i].transform);
						levelUpEffObj[i].transform.localScale = new Vector3(1, 1, 1);
						levelUpEffObj[i].transform.position = charaStatObj[i].transform.position;
						
						// 表示のみのため、リストの値にも足しこむ必要がある
						memberData[memberDataIdx].start_lv++;

						main.PlaySE(1);
					}
					// Same wrap as the commander bar: 250 shows a fill of 0.5.
					charaStatObj[i].transform.FindChild("expBar").FindChild("expBarImg").GetComponent<Image>().fillAmount = (expVal[i] % 100) / 100f;
					charaStatObj[i].transform.FindChild("unitCharaLv").GetComponent<Text>().text = "Lv " + memberData[memberDataIdx].start_lv.ToString();
				}
			}
		}
	}
	
	// 指揮官の表示オブジェクトの削除
	public void DeleteCommanderParamObj() {
		// オブジェクト削除
		if(commanderStatObj != null) {
			Destroy(commanderStatObj);
		}
	}

	// キャラ表示オブジェクトの削除
	public void DeleteCharaParamObj() {
		// オブジェクト削除
		for(int i = 0 ; i < BRDefine.MAX_OF_UNIT_CHARA ; i++){
			if(charaStatObj[i] != null){
				Destroy(charaStatObj[i]);
			}
		}
	}
	
	/// <summary>
	/// On a loss, the MVP icon renderer is disabled while the character sprite is still shown.
	/// </summary>
	public void CreateMVPChara(bool isWin) {
		MVPCharaObj = Instantiate(MVPCharaPrefab) as GameObject;
		MVPCharaObj.transform.SetParent(this.transform);

		// MVPキャラの表示
		MVPCharaObj.transform.FindChild("chara").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetMVPCharaSprite();

		if(!isWin)
		{
			MVPCharaObj.transform.FindChild("chara").FindChild("mvpIcon").GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	public void DeleteMVPChara()
	{
		if( MVPCharaObj != null)
		{
			Destroy(MVPCharaObj);
		}
	}
	#endregion

	#region Override Method
	public override void Open(){
		base.Open();	
	}
	
	/// <summary>
	/// Each delete checks for null, so Close works even if some objects were never created. The
	/// damage and level-up effects are children of the panels and are destroyed with them.
	/// </summary>
	public override void Close(){
		base.Close();
		DeleteCommanderParamObj();		// 指揮官の削除
		DeleteCharaParamObj();			// キャラユニットの削除
		DeleteWinExpWindow();				// 勝利経験値の削除
		DeleteMVPChara();
	}
	#endregion
}
