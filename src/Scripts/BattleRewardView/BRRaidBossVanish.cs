/*
 * Shows the raid boss retreating. SetData sets the boss sprite, and PlayPerformance then plays the
 * retreat animation and failure jingle and starts a 25-second timer. Both the return button and
 * that timer report No to the BattleResultView on the main camera, so the screen moves on even
 * without a click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Quarotor.Common.GUI;

public class BRRaidBossVanish : BaseWindow{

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
	/// <summary>
	/// The state named Show is the one played as the retreat effect.
	/// </summary>
	readonly int HashIDVanish = Animator.StringToHash("Show");

	//Inspector表示
	[SerializeField]//ボスイメージ
	Image imgBoss;
	//各種ボタン
	[SerializeField]
	UGUIMenuButton btnReturn;

	protected override void Start () {
		base.Start();
		InitBtns();
	}

	//各種ボタン初期化(スタートでつくられたあとに必要)
	void InitBtns(){
		if( btnReturn != null){
			btnReturn.onClick = this.OnClickReturn;
		}
	}

	//中継地点
	void OnClickReturn(ClickableObj sender){
		btlResultView.SelectNextAct ( BRDefine.SelectesAction.No );
	}

	//外部からウィンドウにデータ入力
	//外部からはこのメソッドを利用する
	public void SetData(Sprite spriteBoss){
		imgBoss.sprite = spriteBoss;
	}

	//演出再生
	public void PlayPerformance(){

		animator.Play (HashIDVanish);	//撤退演出再生
		PlayJingle();					//SEと、撤退ジングルの再生

		// The coroutine belongs to this component, so it stops if this GameObject is deactivated
		// or destroyed before the wait ends.
		StartCoroutine(WaitForClick());	//時間以内にクリックがされないとき自動進行
	}

	//SEとジングルの再生
	void PlayJingle(){
		//ジングル再生(SEはジングルに入っているので再生しない)
		soundManager.PlayJingle(GenAudioRes.JingleClip.ExpeditionFailed);
	}

	//待機コルーチン(受け取った時間が過ぎるとnextへ飛ばされる)
	IEnumerator WaitForClick(){
		// Waits a fixed 25 seconds of scaled game time, then reports the same No choice as the
		// return button.
		yield return new WaitForSeconds(25);
		btlResultView.SelectNextAct ( BRDefine.SelectesAction.No );
	}
}
