/*
 * Fills the raid result window from a CombatResult.RaidInfo. It sets the title, its colours and
 * the character image, then the boss name, level and sprite, the discoverer, and this and total
 * damage as percentages. On a win it shows material counts and builds one reward panel per dropped
 * item in a scroll view, then plays Win. On a loss it hides the reward area, shows a retreat
 * message and plays Lose. The close button and a 25-second timer both call OnClickCloseRaidRwd on
 * BattleResultView.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class BRRaidReward : BaseWindow{

	//各種参照生成
	BattleResultView refBtlResultView;
	BattleResultView btlResultView{
		get{
			if(refBtlResultView == null){
				refBtlResultView = Camera.main.GetComponent<BattleResultView>();
			}
			return refBtlResultView;
		}
	}

	Animator refAnimator;
	Animator animator{
		get{
			if(refAnimator == null){
				refAnimator = GetComponent<Animator>();
			}
			return refAnimator;
		}
	}
	readonly int HashIDWin = Animator.StringToHash("Win");
	readonly int HashIDLose = Animator.StringToHash("Lose");

	//Inspector表示
	//共通部分
	[SerializeField]//提督のイメージ
	Image imgChara;

	[SerializeField]//「作　戦」
	Text lblTitle1;
	[SerializeField]//「失敗」
	Text lblTitle2;
	[SerializeField]//「成」
	Text lblTitle3;
	[SerializeField]//「功」
	Text lblTitle4;

	//レイドボス部分
	[SerializeField,Header("RaidBoss")]
	Image imgBoss;
	[SerializeField]
	Text lblBossLv;
	[SerializeField]
	Text lblBossName;
	[SerializeField]//撃破ゴール時のみ
	Text lblEncName;

	//プレイヤー与ダメ総ダメ部分
	[SerializeField,Header("Player")]
	Text lblDmg;
	[SerializeField]
	Text lblTotalDmg;

	//報酬部分
	[SerializeField,Header("Rewards")]
	GameObject goRwd;

	//素材表示関係	
	[SerializeField]
	RewardItemPnl RwdFuel;
	[SerializeField]
	RewardItemPnl RwdAmm;
	[SerializeField]
	RewardItemPnl RwdStl;

	//ドロップアイテム表示関係
	[SerializeField]
	ScrollRect scrRwd;
	[SerializeField]//複数のアイテム一旦親charaOhのtransform回す
	Transform transRewards;

	//敗北関係
	[SerializeField,Header("Lose")]
	Text lblFailedMsg;//撤退メッセージ

	//最後に閉じるボタン
	[SerializeField,Space(20)]
	UGUIMenuButton btnClose;

	//Inspector表示
	//色
	[SerializeField]
	Color colorSuccess = Color.white;
	[SerializeField]
	Color colorFailed = Color.white;

	//戦闘データウィンドウ立ち上げ
	//準レイドデータのセットをする
	public void SetData(Quarotor.Common.Network.CombatResult.RaidInfo raidData, bool isWin){

		//レイドウィンドウ用各種ボタンの処理登録
		if( btnClose != null){
			// Wired here rather than in Start because SetData is the entry point; a repeat call
			// just replaces the handler.
			btnClose.onClick = this.OnClickClose;
		}

		//ヘッダー
		SetTitle(isWin);
		//コレはボス名
		SetBossName(raidData.boss_info.name);
		SetLv (raidData.boss_info.lv);
		// The boss sprite comes from BattleResultView's resource manager, not from raidData.
		imgBoss.sprite = btlResultView._BRUnitResManager.GetBossSDSprite();

		SetEncName (raidData.discoverer, raidData.relation);//発見者（被発見者）
		SetChara(isWin);

		//ダメージ関係
		SetDamage(raidData.dmg);
		SetTotalDmg(raidData.dmg_total);

		// Started before the win/lose branch, so the auto-close timer runs in both outcomes.
		StartCoroutine(WaitForClick());	//時間以内にクリックがされないとき自動進行

		//成功なら
		if(isWin){

			//保持資源数表示
			//変化前の状態だけを表示
			SetMaterial(raidData.rwd.mg_mat);
			//報酬表示
			SetRewards(raidData.rwd.rwd);

			//勝利演出
			animator.Play (HashIDWin);

		//撤退なら
		}else{

			//報酬エリアを非表示
			goRwd.SetActive(false);

			//撤退メッセージ表示
			lblFailedMsg.enabled = true;
			lblFailedMsg.text = "手ごわい相手でしたね…！\n態勢を整えてから再び挑みましょう！";

			//敗北演出
			animator.Play (HashIDLose);

		}
	}

	//「作戦失敗」表示
	void SetTitle(bool isWin){
		//成功
		if(isWin){
			lblTitle3.text = "成";//成功
			lblTitle4.text = "功";//成功
			lblTitle1.color = colorSuccess;
			lblTitle2.color = colorSuccess;
			lblTitle3.color = colorSuccess;
			lblTitle4.color = colorSuccess;
		//失敗
		}else{
			lblTitle3.text = "失";//失敗
			lblTitle4.text = "敗";//失敗
			lblTitle1.color = colorFailed;
			lblTitle2.color = colorFailed;
			lblTitle3.color = colorFailed;
			lblTitle4.color = colorFailed;
		}
	}

	//素材
	void SetMaterial( MagumaMaterial lMat ){
		RwdFuel.SetNum(lMat.fuel);
		RwdAmm.SetNum(lMat.amm);
		RwdStl.SetNum(lMat.steel);
	}

	void SetRewards(List<RewardItem> rwdList){

		// The first panel sits at BRRwdBasePos and each next one 85 units lower.
		Vector3 rewardsPos = BRDefine.BRRwdBasePos;//初期化

		// Content height starts at 85 and grows 85 per item: with 3 items the panels sit at base
		// y, y-85 and y-170 and the height becomes 340; an empty list leaves 85.
		float commetNum = 85f;

		foreach(RewardItem item in rwdList){

			// Loads the prefab from Resources on each pass and parents the copy under
			// transRewards.
			RewardItemPnl tPnl = Instantiate(Resources.Load<RewardItemPnl>("Prefabs/RaidView/RewardItem"));
			tPnl.SetTransform(rewardsPos, transRewards);
			//画像をセットしてるっぽいメソッド
			tPnl.SetReward(item, btlResultView._BRUnitResManager.GetIconSprite(item.id));
			rewardsPos.y -= 85f;

			commetNum += 85f;
		}

		//スクロール部を再設定
		Vector2 contentSize = scrRwd.content.sizeDelta;
		contentSize.y = commetNum;
		scrRwd.content.sizeDelta = contentSize;
		// A value of 1 scrolls the list back to its top so the first reward is visible.
		scrRwd.verticalNormalizedPosition = 1f;
	}
		
	//ボス名表示
	void SetBossName(string bossName){
		lblBossName.text = bossName;

	}

	void SetLv(int lv){
		// For example lv 12 gives "Lv.12".
		lblBossLv.text = "Lv." + lv;
	}

	//発見者表示
	void SetEncName(string name, int encType = 0){
		lblEncName.text = "発見者：" + name;
		// Only relation 1 appends a tag; any other value leaves just the prefix and the name.
		switch ( encType ) {
		case 1:
			lblEncName.text += "[戦友]";
			break;
		}
	}

	//ダメージ量表示
	void SetDamage(int dmg){

		// Clamped to 0..100 for display, so 130 shows as 100 and -5 as 0.
		if(dmg <= 0){
			dmg = 0;
		}
		if(dmg >= 100){
			dmg = 100;
		}

		lblDmg.text = String.Format("今回与えたダメージ：{0}%", dmg);
	}
	void SetTotalDmg(int totalDmg){

		if(totalDmg <= 0){
			totalDmg = 0;
		}
		if(totalDmg >= 100){
			totalDmg = 100;
		}

		lblTotalDmg.text = String.Format("与えたダメージ合計：{0}%", totalDmg);
	}

	//提督の画像セット
	void SetChara(bool isWin){
		imgChara.enabled = true;
		if(isWin){
			// Win and loss load different sprites by path; a missing file gives a null sprite.
			imgChara.sprite = Resources.Load<Sprite>("Images/LoadingView/Tips/ichigaya_02");
		}else{
			imgChara.sprite =  Resources.Load<Sprite>("Images/LoadingView/Tips/ichigaya_03");
		}
	}


	/// <summary>
	/// Public so other code can start the jingle; the jingle already holds the SE.
	/// </summary>
	public void PlayVictoryJingle(){
		//ジングル再生(SEはジングルに入っているので再生しない)
		soundManager.PlayJingle(GenAudioRes.JingleClip.RaidWin);
	}
	public void PlayLoseJingle(){
		//ジングル再生(SEはジングルに入っているので再生しない)
		soundManager.PlayJingle(GenAudioRes.JingleClip.RaidLose);
	}

	//ウィンドウを閉じるボタン
	void OnClickClose(ClickableObj sender){
		btlResultView.OnClickCloseRaidRwd();
	}

	//待機コルーチン(受け取った時間が過ぎるとnextへ飛ばされる)
	IEnumerator WaitForClick(){
		yield return new WaitForSeconds(25);
		btlResultView.OnClickCloseRaidRwd();
	}

}
