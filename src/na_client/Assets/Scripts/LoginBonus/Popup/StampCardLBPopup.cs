/*
 * Shows a stamp-card login bonus as a card. Its front stamps days 1 to now_cnt, animates the
 * newest stamp and lights arrows for the current run. Its back shows the card number, counters and
 * up to four rewards. Show loads the sound clips and stores the data before the base Show, so
 * GetComponentInsts can build the card from it. Timed steps run through Invoke by method name, so
 * renaming those methods breaks them silently. Pressing Next starts a two-stage flip in Update
 * that swaps the front for the back at 90 degrees. Close hides the popup and reports the close
 * through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

/// <summary>
/// スタンプカードログインボーナスポップアップクラス
/// </summary>
public class StampCardLBPopup : BasePopup
{
	//--------------------------------------
	//クラス：定数
	//--------------------------------------

	/// <summary>
	/// スタンプ欄のコマ数
	/// </summary>
	private const int STAMP_FRAME_NUM = 28;

	/// <summary>
	/// 支給対象までの残日数の最大値
	/// </summary>
	const int REMAIN_MAX_NUM = 7;

	/// <summary>
	/// 表示アイテム最大数
	/// </summary>
	private const int DISP_ITEM_MAX = 4;

	/// <summary>
	/// 報酬タイプ
	/// </summary>
	private const int REWARD_TYPE_B = 1;
	/// <summary>
	/// The switch in GetComponentInsts maps 1 to the fuel icon, 2 to steel and 3 to ammunition.
	/// </summary>
	private const int REWARD_TYPE_S = 2;
	private const int REWARD_TYPE_G = 3;

	/// <summary>
	/// 伝票＆コンプリート演出の開始位置
	/// </summary>
	private const int CARD_ANGLE_0 = 0;

	/// <summary>
	/// 伝票＆コンプリート演出の90度完了位置
	/// </summary>
	private const int CARD_MOVE_TO_90 = 1;

	/// <summary>
	/// 伝票＆コンプリート演出の180度完了位置
	/// </summary>
	private const int CARD_MOVE_TO_180 = 2;

	/// <summary>
	/// 伝票＆コンプリート演出の完了位置
	/// </summary>
	private const int CARD_ANGLE_180 = 3;

	//--------------------------------------
	//クラス：変数
	//--------------------------------------

	//スタンプカードログインボーナス情報
	private LoginStampCardInfo refSCLBInfo;

	//伝票番号
	private Text sheetsNum;

	//スタンプ合計
	private Text totalNum;

	//スタンプ連続数
	private Text continueNum;

	//ボタン
	private UGUIMenuButton btnNext;
	private UGUIMenuButton btnClose;

	//伝票（スタンプ欄展開画像）
	private Transform stampSheet;

	//伝票演出
	private float card_angle_val;
	/// <summary>
	/// Flip phase, moving CARD_ANGLE_0 → CARD_MOVE_TO_90 → CARD_MOVE_TO_180 → CARD_ANGLE_180.
	/// Update rotates the card only in the two moving phases, with card_angle_val holding the
	/// current Y angle.
	/// </summary>
	private int card_angle_type;

	//スタンプビックリパーティクル
	public GameObject stampEffPrefab;
	/// <summary>
	/// stampEffPrefab is assigned in the Inspector, and stampEffObj holds the latest instance
	/// DoStampParticle created from it.
	/// </summary>
	private GameObject stampEffObj;

	//SE
	private List<AudioClip> seList = new List<AudioClip>();

	/// <summary>
	/// Method Show()
	/// </summary>
	public void Show(LoginStampCardInfo stampCardLBInfo, PopupActCallBack callBack)
	{
		//SE読み込み
		for( int i = 0; i < HMDefine.LBSeNames.Length; i ++)
		{
			// Clips are added in the order of HMDefine.LBSeNames, because PlaySE uses an enum
			// value as the index into seList, so the two orders must match.
			seList.Add(Resources.Load<AudioClip>(HMDefine.LBSeNames[i]));
		}

		refSCLBInfo = stampCardLBInfo;

		Show(callBack);
	}

	/// <summary>
	/// Method GetComponentInsts()
	/// </summary>
	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		
		//UI取得
		Transform baseTrans = this.transform.FindChild("imgPanelBack");
		btnNext = baseTrans.FindChild("btnNext").GetComponent<UGUIMenuButton>();
		btnClose = baseTrans.FindChild("btnClose").GetComponent<UGUIMenuButton>();

		//伝票番号の更新
		sheetsNum = baseTrans.FindChild("sheetsNum").GetComponent<Text>();
		// card is the card number shown on the front sheet.
		sheetsNum.text = refSCLBInfo.card.ToString();
		
		//パーツ取得
		Transform rewardPanel = baseTrans.FindChild("stampSheet").FindChild("sheet_back").FindChild("RewardPanel");
		
		//スタンプ数の更新
		totalNum = baseTrans.FindChild("stampSheet").FindChild("sheet_back").FindChild("stampNum").GetComponent<Text>(); 
		totalNum.transform.GetComponent<Text>().enabled = true;
		totalNum.text = refSCLBInfo.now_cnt.ToString();
		// At 28 or more stamps (a full card) the success mark is shown; SwitchDispNextBtn checks
		// the same condition to schedule the big stamp.
		if(refSCLBInfo.now_cnt >= STAMP_FRAME_NUM)
		{
			baseTrans.FindChild("stampSheet").FindChild("sheet_back").FindChild("fullStampSuccess").gameObject.SetActive(true);
		}
		
		//スタンプ連続回数の更新
		continueNum = baseTrans.FindChild("stampSheet").FindChild("sheet_back").FindChild("remainNum").GetComponent<Text>(); 
		continueNum.transform.GetComponent<Text>().enabled = true;
		continueNum.text = refSCLBInfo.run_cnt.ToString();
		// A run of 7 or more days turns on the run success mark.
		if(refSCLBInfo.run_cnt >= REMAIN_MAX_NUM)
		{
			baseTrans.FindChild("stampSheet").FindChild("sheet_back").FindChild("remainSuccess").gameObject.SetActive(true);
		}

		//アイテム情報更新
		int dispItemMax = refSCLBInfo.items.Count;
		if(dispItemMax > DISP_ITEM_MAX)
		{
			dispItemMax = DISP_ITEM_MAX;
		}
		
		//-------------------------
		//カードの初期角度位置設定
		//-------------------------
		
		//カードの初期化
		stampSheet = baseTrans.FindChild("stampSheet").FindChild("sheet");
		card_angle_type = CARD_ANGLE_0;
		
		//-------------------------
		//スタンプコマの表示操作
		//-------------------------

		//重複してスタンプ欄に表示しないようコマ番号を計算する
		int stampNum = refSCLBInfo.now_cnt - (refSCLBInfo.run_cnt - 1);
		// This gives the first day index that lights an arrow. For example, now_cnt 10 and run_cnt
		// 3 give 8, so days 9 and 10 light arrows. If run_cnt is larger than now_cnt + 1, the
		// result would be negative and is clamped to 0, so every stamped day lights an arrow.
		if(stampNum < 0){stampNum = 0;}

		// Day cells are named 1-based, so index i maps to day_(i+1) and the loop covers day_1 to
		// day_now_cnt.
		for(int i=0; i<refSCLBInfo.now_cnt; i++)
		{

			//入力アニメーションの適用
			if( i == refSCLBInfo.now_cnt-1 )
			{
				// Only the newest stamp, on day now_cnt, gets its stamp and frame animators
				// enabled; earlier days just show a still stamp.
				stampSheet.FindChild("day_" + (i+1).ToString()).FindChild("stamp").GetComponent<Image>().enabled = true;
				Transform stampImg = stampSheet.FindChild("day_" + (i+1).ToString()).FindChild("stamp");
				// Each stamp gets a random tilt between -30 and 30 degrees about Z, so the stamps
				// do not line up exactly.
				stampImg.localEulerAngles = new Vector3(stampImg.rotation.x, stampImg.rotation.y, Random.Range(-30f, 30f));
				stampSheet.FindChild("day_" + (i+1).ToString()).FindChild("stamp").GetComponent<Animator>().enabled = true;
				stampSheet.FindChild("day_" + (i+1).ToString()).FindChild("frame").GetComponent<Animator>().enabled = true;
				// Moving the cell to last sibling draws the animating stamp above its neighbours.
				stampSheet.FindChild("day_" + (i+1).ToString()).SetAsLastSibling();

				//押印
				Invoke("DoStampParticle", 1.1f);
				// The particle and the stamp sound are both scheduled 1.1 s after setup, so they
				// fire together.
				Invoke ("PlaySE_Stamp", 1.1f);
			}
			//既にある押印の表示
			else
			{
				stampSheet.FindChild("day_" + (i+1).ToString()).FindChild("stamp").GetComponent<Image>().enabled = true;
				Transform stampImg = stampSheet.FindChild("day_" + (i+1).ToString()).FindChild("stamp");
				stampImg.localEulerAngles = new Vector3(stampImg.rotation.x, stampImg.rotation.y, Random.Range(-30f, 30f));
			}

			// Days from index stampNum upward belong to the current run, and their arrow is set to
			// opaque white.
			if( stampNum <= i)
			{
				Transform arrow = stampSheet.FindChild("day_" + (i + 1).ToString()).FindChild("arrow");
				arrow.gameObject.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
		
		//------------------------
		//アイテム報酬の表示操作
		//------------------------

		for(int i=0; i<dispItemMax; i++ )
		{
			// Slots fill from rewardItem_1. Type 1 gets the fuel icon, 3 ammunition, 2 steel, and
			// anything else the generic item icon.
			int tmp_kind = refSCLBInfo.items[i].kind;
			
			switch(tmp_kind)
			{
			//燃料
			case REWARD_TYPE_B:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_FUEL);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refSCLBInfo.items[i].name;
				break;
			//弾薬
			case REWARD_TYPE_G:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_AMMUNITION);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refSCLBInfo.items[i].name;
				break;
			//鋼材
			case REWARD_TYPE_S:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_STEEL);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refSCLBInfo.items[i].name;
				break;
			//指定アイテム
			default:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_ITEM);
				//※連続ログインボーナス報酬※
				if(refSCLBInfo.items[i].kind == 5 && refSCLBInfo.items[i].detail == 70002)
				{
					// An item of kind 5 with detail 70002 gets the marker line plus its name
					// appended with += to whatever lblDesc already holds. Other generic items
					// replace the text.
					Text ITEM_CONTINUE_REWARD = rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>();
					ITEM_CONTINUE_REWARD.text += "※連続ログインボーナス報酬※\n" + refSCLBInfo.items[i].name;
				}
				else
				{
					rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refSCLBInfo.items[i].name;
				}
				break;
			}
		}
		
		//--------------------
		//報酬テキストの表示
		//--------------------
		
		if(dispItemMax > 0)
		{
			// With at least one reward the info label is shown; with none, itemNoneText is shown
			// instead.
			rewardPanel.FindChild("lblInfo").GetComponent<Text>().enabled = true;
		}
		else
		{
			rewardPanel.FindChild("itemNoneText").GetComponent<Text>().enabled = true;
		}

		//スタンプフル達成情報更新
		baseTrans.FindChild("stampSheet").FindChild("sheet_back").FindChild("fullStampBonusInfo").GetComponent<Text>().text = "(" + STAMP_FRAME_NUM + "ポイント貯まると[" + refSCLBInfo.cmp + "]をプレゼント！)";

		// Scheduling runs last, after all stamps are laid out, so the Next button appears on a
		// timer after opening.
		SwitchDispNextBtn();
	}

	/// <summary>
	/// Method Update()
	/// </summary>
	void Update()
	{
		//------------------------
		//カードの閉じる演出
		//------------------------
		if( card_angle_type == CARD_MOVE_TO_90 || card_angle_type == CARD_MOVE_TO_180 )
		{
			//カードの角度変更
			Transform trans = this.transform.FindChild ("imgPanelBack").FindChild ("stampSheet");
			// The flip runs before the lock check, so it keeps going while input is locked. It
			// advances 6 degrees per frame, so each 90-degree half takes 15 frames and its real
			// duration depends on frame rate.
			card_angle_val += 6;
			if(card_angle_type == CARD_MOVE_TO_180)
			{
				if(card_angle_val >= 180)
				{
					card_angle_val = 180;
					card_angle_type = CARD_ANGLE_180;
				}
				// The angle is clamped at 180 and the phase ends, so later frames no longer rotate
				// the card.
				trans.localEulerAngles = new Vector3(trans.rotation.x, card_angle_val, trans.rotation.z);
			}
			if(card_angle_type == CARD_MOVE_TO_90)
			{
				if(card_angle_val >= 90)
				{
					//表面の伝票情報を非表示にする
					this.transform.FindChild ("imgPanelBack").FindChild ("stampSheet").FindChild ("sheet").gameObject.SetActive(false);
					//裏面の伝票情報を表示する
					this.transform.FindChild ("imgPanelBack").FindChild ("stampSheet").FindChild ("sheet_back").gameObject.SetActive(true);
					// At the edge-on 90-degree point the front sheet is swapped for the back, then
					// the angle is clamped and the second half begins from exactly 90.
					card_angle_val = 90;
					card_angle_type = CARD_MOVE_TO_180;
				}
				trans.localEulerAngles = new Vector3(trans.rotation.x, card_angle_val, trans.rotation.z);
			}
		}
		//---------------------------

		//画面ロック中の場合は無視
		if(isLockScreen == true)
		{
			return;
		}
		
		//ボタンの入力チェック
		if(btnNext.ClickAction() == true)
		{
			//無効化
			btnNext.enabled = false;
			// Both the component and IsEnable are turned off so a second press cannot restart the
			// flip.
			btnNext.IsEnable = false;

			//カードを閉じる
			card_angle_type = CARD_MOVE_TO_90;

			//遅らせてボタンを切り替える
			Invoke("ChangeBtn", 0.75f);
		}
		if(btnClose.ClickAction() == true)
		{
			// The lock is set before Hide, so the early return ignores further input during the
			// hide animation.
			IsLockScreen = true;
			Hide();
		}
	}

	/// <summary>
	/// ボタンを切り替える
	/// </summary>
	void ChangeBtn()
	{
		// This runs 0.75 s after Next is pressed and replaces Next with Close, so the popup can
		// only close from the back side.
		btnNext.gameObject.SetActive (false);
		btnClose.gameObject.SetActive(true);
	}

	/// <summary>
	/// ボタンの活性化処理切り替え
	/// </summary>
	private void SwitchDispNextBtn()
	{
		//スタンプをフル達成時の演出切り替え
		if( refSCLBInfo.now_cnt >= STAMP_FRAME_NUM)
		{
			//フル達成時の演出が終わるタイミングでボタンを活性化する
			Invoke ("DoAnimePushBigStamp", 1.5f);
			// On a full card the big stamp plays at 1.5 s and Next appears at 3.0 s; otherwise
			// Next appears at 1.5 s.
			Invoke ("EnableNextBtn", 3.0f);
		}
		else
		{
			//演出が始まるタイミングでボタンを活性化する
			Invoke ("EnableNextBtn", 1.5f);
		}
	}

	/// <summary>
	/// 大型スタンプを押すアニメーションをさせる
	/// </summary>
	private void DoAnimePushBigStamp()
	{
		//大型スタンプ画像を表示し、アニメーションを再生する
		stampSheet.FindChild("bigStamp").FindChild("stamp").GetComponent<Image>().enabled = true;
		// Enabling the image and animator together shows the big stamp and plays its animation.
		// Moving it to last sibling keeps it above every day cell.
		stampSheet.FindChild("bigStamp").FindChild("stamp").GetComponent<Animator>().enabled = true;
		
		//大型スタンプを最前面へ移動
		stampSheet.FindChild("bigStamp").SetAsLastSibling();
		
		//SE再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.ArmDevelopFinish);
	}

	/// <summary>
	/// ボタンを活性化する
	/// </summary>
	void EnableNextBtn()
	{
		btnNext.gameObject.SetActive (true);
	}

	/// <summary>
	/// 隠すアニメーション終了時に行う処理
	/// </summary>
	public override void FinishHideAnimation()
	{
		// The callback fires only after the hide animation has finished.
		PopUpActCallBack(RESULT_ACT_EV.POPUP_CLOSE_BTN_TOUCH);
	}

	//---------------------------
	//パーティクル再生演出用
	//---------------------------

	/// <summary>
	/// スタンプビックリ演出呼び出し
	/// </summary>
	public void DoStampParticle()
	{
		// The count is clamped to STAMP_FRAME_NUM so the particle attaches to an existing cell;
		// for example, now_cnt 30 places it on day_28.
		int stampCnt = refSCLBInfo.now_cnt;
		//例外　達成表示用のを考慮
		if(stampCnt > STAMP_FRAME_NUM)
		{
			stampCnt = STAMP_FRAME_NUM;
		}
		//生成
		stampEffObj = (GameObject)Instantiate(stampEffPrefab);
		//配置
		stampEffObj.transform.SetParent(stampSheet.FindChild("day_" + stampCnt.ToString()));
		//スケール初期化
		stampEffObj.transform.localScale = Vector3.one;
		//ローカルポジション調整
		stampEffObj.transform.localPosition = new Vector3(8.0f,-10.0f,0.0f);
		// The instance is parented to that day cell with unit scale and a small fixed offset, then
		// activated.
		stampEffObj.SetActive(true);
	}

	//---------------------------
	//SE用
	//---------------------------
	
	public void PlaySE(int type)
	{
		//指定したSEを再生
		soundManager.PlaySE(seList[type]);
	}
	
	/// <summary>
	/// Called by name through Invoke from GetComponentInsts. The enum value is cast to an index
	/// into seList, which is why that list's order must follow HMDefine.LBSeNames.
	/// </summary>
	public void PlaySE_Stamp()
	{
		//スタンプのSE
		PlaySE ((int)HMDefine.Se_LoginBonus_Typedef.STAMP);
	}
}
