/*
 * Runs the portal menu of the investigation screen: it places the button-group prefab on the
 * Canvas and shows the InvestigationView's tech level as a number sprite and up to five stars. It
 * enables the level-up button only when the level cap and player level allow it, and builds the
 * level-up confirmation and completion popups from the view's data. Button scripts report a choice
 * through ActionSelBtn, which only writes a code into the view's ivstat. CreatePortalBtnGroup must
 * run before the methods that read portalBtnGroupObj, and Close destroys that group.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using UnityEngine.Events;

public class InvestigationPortal : IVBaseView {
	/// <summary>
	/// Selection codes that ActionSelBtn writes into Main.ivstat; 0 stands for no selection.
	/// </summary>
	public const int IV_PORTAL_BTN_NONE = 0;
	public const int IV_PORTAL_BTN_WG_MAKE = 1;
	public const int IV_PORTAL_BTN_AR_MAKE = 2;
	public const int IV_PORTAL_BTN_AR_DEV = 3;
	public const int IV_PORTAL_BTN_AR_DIS = 4;
	public const int IV_PORTAL_BTN_LV_UP = 5;

	//技研ポータルメニューボタン
	public GameObject portalBtnGroupPrefab;
	//技研ランダム白光
	public GameObject randomLvStarEffectObj;
	//技研LvUP確認ポップアップ
	public GameObject popupLevelUpConfPrefab;
	//技研LvUP完了ポップアップ
	public GameObject popupLevelUpDonePrefab;
	//技研ポータルメニューボタングループ
	private GameObject portalBtnGroupObj;
	//技研View
	private InvestigationView main;
	/// <summary>
	/// Looks up InvestigationView on the main camera's GameObject on first use and caches it in
	/// main, so later reads skip the lookup.
	/// </summary>
	private InvestigationView Main { get {return main?? (main = Camera.main.gameObject.GetComponent<InvestigationView>()); } }

	// Update is called once per frame
	void Update () {
		//研究LV演出処理
		if(portalBtnGroupObj != null) {
			// The star sparkle runs only once the view's _ivstep has reached 14.
			if(Main._ivstep >= 14) {
				// Integer Random.Range excludes its upper bound, so this passes with a 1 in 100
				// chance per frame, for example about once every 1.7 seconds at 60 frames per
				// second.
				if(Random.Range(0, 100) == 0) {
					// The upper bound 6 is excluded, so index is 1 to 5, matching the child
					// objects star1 to star5.
					int index = Random.Range(1, 6);
					GameObject tmpRandomLvStarEffect = GameObject.Find("randomLvStarEff" + index);
					GameObject tmpStarObj = portalBtnGroupObj.transform.Find("panelCircle/level_star/star/star" + index).gameObject;
					// The effect is named by index at spawn, so finding that name means a sparkle
					// is still alive on this star and no second one is made.
					if(tmpRandomLvStarEffect == null) {
						// Only stars lit by SetTechLvInfo get a sparkle; unlit stars have their
						// Image disabled.
						if(tmpStarObj.transform.GetComponent<Image>().enabled) {
							tmpRandomLvStarEffect = (GameObject)Instantiate(randomLvStarEffectObj);
							tmpRandomLvStarEffect.transform.SetParent(tmpStarObj.transform);
							// Offsets the effect by -0.1 in x and +0.12 in y in world units from
							// the star's position.
							tmpRandomLvStarEffect.transform.position 
									= new Vector3(-0.1f + tmpStarObj.transform.position.x, 0.12f + tmpStarObj.transform.position.y, tmpStarObj.transform.position.z);
							tmpRandomLvStarEffect.name = "randomLvStarEff" + index;
							// After 5 seconds the effect is destroyed, its name disappears from
							// the scene, and the star can sparkle again.
							Destroy(tmpRandomLvStarEffect, 5);
						}
					}
				}
			}
		}
	}

	//----------------------------
	//技研ボタングループを生成
	//----------------------------
	public void CreatePortalBtnGroup() {
		//キャンバスがない場合は実行しない
		GameObject canvasObj = GameObject.Find("Canvas");
		// Without a Canvas nothing is built, and portalBtnGroupObj keeps its previous value.
		if(canvasObj != null) {
			//技研ボタングループを生成
			portalBtnGroupObj = (GameObject)Instantiate(portalBtnGroupPrefab);
			// SetParent keeps the world transform by default, so scale and z are reset on the
			// following lines to fit the Canvas.
			portalBtnGroupObj.transform.SetParent(canvasObj.transform);
	        //拡張
	        portalBtnGroupObj.transform.localScale = Vector3.one;
			//位置調整
			portalBtnGroupObj.transform.localPosition = new Vector3(portalBtnGroupObj.transform.localPosition.x, portalBtnGroupObj.transform.localPosition.y, 0);
		}
	}

	//----------------------------
	//技研メニュー回転
	//----------------------------
	public void PortalPanelCircleMove() {
		if(portalBtnGroupObj != null) {
			Animator animator = portalBtnGroupObj.transform.GetComponent<Animator>();
			animator.Play("IVPortalPanelCircle@Round");
		}
	}

	//-------------------------
	//技研ボタングループを削除
	//-------------------------
	public void DeletePortalBtnGroup() {
		for(int i = 0; i < 5; i++) {
			//技研ボタングループを削除
			if(portalBtnGroupObj != null) {
				// Destroy also removes the child buttons and any sparkle effects parented under
				// the stars.
				Destroy(portalBtnGroupObj);
			}
		}
	}

	//----------------------------
	//技研Lv情報設定
	//----------------------------
	public void SetTechLvInfo(bool isFirst) {
		if(portalBtnGroupObj != null) {
			// Levels above 5 are shown as 5, since only five stars and number sprites 0 to 5
			// exist.
			int techLv = Main.techLevel;
			//Lvは5までとする
			if(techLv > 5) techLv = 5;
			//UIの画像設定
			for(int i = 0; i <= 5; i++) {
				// For example, with techLv 3 the number sprite giken_level_no3 is shown, stars 1
				// to 3 are enabled and stars 4 and 5 are disabled.
				if(techLv == i) {
					//Lv表示のアイコン
					Sprite tmpSprite = Resources.Load<Sprite>("Images/InvestigationView/Portal/giken_level_no" + i);
					portalBtnGroupObj.transform.Find("panelCircle/level_num/level_num_img").GetComponent<Image>().sprite = tmpSprite;
					portalBtnGroupObj.transform.Find("panelCircle/level_num/level_num_img").GetComponent<Image>().enabled = true;
				}
				//星なし、ランダム以外
				if(i > 0) {
					if(techLv >= i) {
						//星表示
						portalBtnGroupObj.transform.Find("panelCircle/level_star/star/star" + i).GetComponent<Image>().enabled = true;
						//星の光
						if(isFirst) {
							// The LvStarEff glow objects are switched only when isFirst is true;
							// later calls leave them as they were.
							portalBtnGroupObj.transform.Find("panelCircle/level_star/star/star" + i + "/LvStarEff").gameObject.SetActive(true);
						}
					}
					else {
						//星表示なし
						portalBtnGroupObj.transform.Find("panelCircle/level_star/star/star" + i).GetComponent<Image>().enabled = false;
						//星の光
						if(isFirst) {
							portalBtnGroupObj.transform.Find("panelCircle/level_star/star/star" + i + "/LvStarEff").gameObject.SetActive(false);
						}
					}
				}
			}

			//次Lvに必要なプレイヤーLV
			if(techLv < 5) {
				// Shows the player level required for the next tech level.
				portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/next_level_num").GetComponent<Text>().text = "プレイヤーLV " + Main.investBaseInfoData.lvup_plv;
			}
			else {
				// At level 5 both the label and the number are hidden, since no next level exists.
				portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/next_level_str").GetComponent<Text>().enabled = false;
				portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/next_level_num").GetComponent<Text>().enabled = false;
			}

			//Lvが最大の場合はボタンを利用不可にする
			//次Lvのプレイヤーレベルに満たない場合はボタンを利用不可にする
			bool isLvUpButtonActive = true;
			if(techLv == 5) {
				isLvUpButtonActive = false;
			}
			// For example, with lvup_plv 30 and playerLevel 25 the button stays off; at
			// playerLevel 30 it turns on.
			if(techLv < 5 && Main.investBaseInfoData.lvup_plv > Main.playerLevel) {
				isLvUpButtonActive = false;
			}

			SetPortalLevelUpBtnEnabled(isLvUpButtonActive);
		}
	}

	/// <summary>
	/// Reads portalBtnGroupObj without a null check, so the group must already exist.
	/// </summary>
	public void SetPortalLevelUpBtnEnabled(bool isEnable) {
		if(isEnable) {
			// Enabling sets the button's IsEnable flag and its component's enabled state together
			// and swaps in the on sprite; disabling does the reverse with the off sprite.
			portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/portalLevelUpBtn").GetComponent<PortalLevelUpBtn>().IsEnable = true;
			
			//ボタンの画像
			Sprite tmpSp = Resources.Load<Sprite>("Images/InvestigationView/Portal/giken_btn_levelup_on");
			portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/portalLevelUpBtn").GetComponent<Image>().sprite = tmpSp;
			portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/portalLevelUpBtn").GetComponent<PortalLevelUpBtn>().enabled = true;
		}
		else {
			portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/portalLevelUpBtn").GetComponent<PortalLevelUpBtn>().IsEnable = false;

			//ボタンの画像
			Sprite tmpSp = Resources.Load<Sprite>("Images/InvestigationView/Portal/giken_btn_levelup_off");
			portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/portalLevelUpBtn").GetComponent<Image>().sprite = tmpSp;
			portalBtnGroupObj.transform.Find("panelCircle/portalLevelUpPanel/portalLevelUpBtn").GetComponent<PortalLevelUpBtn>().enabled = false;
		}
	}

	//----------------------
	//技研ポータルボタン選択
	//----------------------
	public void ActionSelBtn(int selBtn) {
		// Only stores the code; the InvestigationView acts on ivstat.
		Main.ivstat = selBtn;
	}

	//--------------------
	//技研LvUP確認ポップ生成
	//--------------------
	public GameObject CreatePopupLevelUpConf() {
		//技研LvポップアップLvUP確認ポップを作成
		GameObject obj = (GameObject)Instantiate(popupLevelUpConfPrefab);
		//IVPopupLvUpConfポップ表示Playログ
		UAEventSender.SendViewCallEvent("IVPopupLvUpConf");
		//LvUpの画像設定
		int techLv = Main.techLevel + 1;
		//Lvは5までとする
		if(techLv > 5) techLv = 5;
		// Here techLv is the level after the upgrade, so the loop starts at 1. For example, at
		// current level 4 it shows number 5 and all five stars.
		for(int i = 1; i <= 5; i++) {
			if(techLv == i) {
				//Lv表示のアイコン
				Sprite tmpSprite = Resources.Load<Sprite>("Images/InvestigationView/Portal/giken_level_no" + i);
				obj.transform.Find("popupPanel/circleBase/lvUpCircle/level_num/level_num_img").GetComponent<Image>().sprite = tmpSprite;
			}
			if(techLv >= i) {
				//星表示
				obj.transform.Find("popupPanel/circleBase/lvUpCircle/level_star/star/star" + i).GetComponent<Image>().enabled = true;
			}
		}
		//各必要資材
		obj.transform.Find("popupPanel/materialPanel/fuel/need_num").GetComponent<Text>().text       = Main.investBaseInfoData.lvup_fel.ToString();
		// Each required amount comes from investBaseInfoData and is compared with the held
		// materials below.
		obj.transform.Find("popupPanel/materialPanel/ammunition/need_num").GetComponent<Text>().text = Main.investBaseInfoData.lvup_amn.ToString();
		obj.transform.Find("popupPanel/materialPanel/steel/need_num").GetComponent<Text>().text      = Main.investBaseInfoData.lvup_stl.ToString();

		//資材が足りない場合はOKボタンを無効にする
		if(Main.investBaseInfoData.mat.fuel < Main.investBaseInfoData.lvup_fel || 
		   Main.investBaseInfoData.mat.amm < Main.investBaseInfoData.lvup_amn || 
		   Main.investBaseInfoData.mat.steel < Main.investBaseInfoData.lvup_stl) {
			// Any one material below its requirement disables the yes button; amounts equal to the
			// requirement are enough.
			obj.transform.Find("popupPanel/popupYesBtn").GetComponent<IVPopupYesBtn>().IsEnable = false;
			obj.transform.Find("popupPanel/popupYesBtn").GetComponent<IVPopupYesBtn>().enabled = false;
		}

		return obj;
	}

	//--------------------
	//技研LvUP完了ポップ生成
	//--------------------
	public GameObject CreatePopupLevelUpDone() {
		//技研Lvポップアップを作成
		GameObject obj = (GameObject)Instantiate(popupLevelUpDonePrefab);
		//IVPopupLvUpDoneポップ表示Playログ
		UAEventSender.SendViewCallEvent("IVPopupLvUpDone");
		//LvUpの画像設定
		int techLv = Main.techLevel;
		//Lvは5までとする
		if(techLv > 5) techLv = 5;
		// Shows the current level, enabling the number image explicitly, unlike the confirmation
		// popup.
		for(int i = 0; i <= 5; i++) {
			if(techLv == i) {
				//Lv表示のアイコン
				Sprite tmpSprite = Resources.Load<Sprite>("Images/InvestigationView/Portal/giken_level_no" + i);
				obj.transform.Find("popupPanel/circleBase/lvUpCircle/level_num/level_num_img").GetComponent<Image>().sprite = tmpSprite;
				obj.transform.Find("popupPanel/circleBase/lvUpCircle/level_num/level_num_img").GetComponent<Image>().enabled = true;
			}
			//星なし、ランダム以外
			if(i > 0 && techLv >= i) {
				//星表示
				obj.transform.Find("popupPanel/circleBase/lvUpCircle/level_star/star/star" + i).GetComponent<Image>().enabled = true;
			}
		}
		return obj;
	}

	//----------------
	//技研Lvポップ変更
	//----------------
	public void ChangePopupLevelUpDone(GameObject popupLevelUpDoneObj) {
		//LvUpの画像設定
		int techLv = Main.techLevel;
		//Lvは5までとする
		if(techLv > 5) techLv = 5;
		// Refreshes an existing completion popup with Main.techLevel, then plays both ray
		// animations and only afterwards reveals the OK button.
		for(int i = 0; i <= 5; i++) {
			if(techLv == i) {
				//Lv表示のアイコン
				Sprite tmpSprite = Resources.Load<Sprite>("Images/InvestigationView/Portal/giken_level_no" + i);
				popupLevelUpDoneObj.transform.Find("popupPanel/circleBase/lvUpCircle/level_num/level_num_img").GetComponent<Image>().sprite = tmpSprite;
			}
			//星なし、ランダム以外
			if(i > 0 && techLv >= i) {
				//星表示
				popupLevelUpDoneObj.transform.Find("popupPanel/circleBase/lvUpCircle/level_star/star/star" + i).GetComponent<Image>().enabled = true;
			}
		}
		//ポイント演出
		Animation rayAnim = popupLevelUpDoneObj.transform.Find("popupPanel/circleBase/circleEff").GetComponent<Animation>();
		rayAnim.Play("InvestLvCircleRay@Round");
		//ポイント演出奥
		Animation rayAnimBack = popupLevelUpDoneObj.transform.Find("popupPanel/circleBase/circleBackEff").GetComponent<Animation>();
		rayAnimBack.Play("InvestLvCircleRaySmall@Round");
		//OKボタン可視化
		popupLevelUpDoneObj.transform.Find("popupPanel/popupOKBtn").gameObject.SetActive(true);
	}
	
	//----------
	//限定吹き出し
	//----------
	public void ShowLimitedBaloon() {
		// Each nonzero is_open flag shows its own balloon and plays its Animator's "Action" state,
		// independently of the other flag.
		if(Main.investBaseInfoData.limited.is_open != 0) {
			portalBtnGroupObj.transform.Find("portalWGMakePanel/baloon").gameObject.SetActive(true);
			Animator anim = portalBtnGroupObj.transform.Find("portalWGMakePanel/baloon").GetComponent<Animator>();
			anim.Play("Action");
		}
		if(Main.investBaseInfoData.arms_make_limited.is_open != 0) {
			portalBtnGroupObj.transform.Find("portalARMakePanel/baloon").gameObject.SetActive(true);
			Animator anim = portalBtnGroupObj.transform.Find("portalARMakePanel/baloon").GetComponent<Animator>();
			anim.Play("Action");
		}
	}

	//----------
	//閉じる
	//----------
	public override void Close() {
		// The base class closes first; then the button group is destroyed.
		base.Close();
		
		DeletePortalBtnGroup();
	}
}
