/*
 * Shows the raid boss appearance window, with the boss image, a fixed message, the appear
 * animation and an alert sound. The player's choice to fight or decline goes to the
 * BattleResultView on the main camera. Start wires the buttons. SetData fills the window and
 * starts the effect, and it needs the animator and soundManager from BaseWindow to be ready.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class BRRaidApper : BaseWindow{

	//各種参照生成
	BattleResultView refBtlResultView;
	/// <summary>
	/// Found lazily from the main camera on first use and then cached; if the camera lacks that
	/// component it stays null and every lookup tries again.
	/// </summary>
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
	readonly int HashIDAppear = Animator.StringToHash("Appear");

	//Inspector表示
	[SerializeField]//ボスイメージ
	Image imgBoss;
	[SerializeField]//襲来メッセージ
	Text lblMessage;
	[SerializeField]//襲来SE
	AudioClip seAlart;

	//各種ボタン
	[SerializeField, Header("Buttones")]
	UGUIMenuButton btnBtl;
	[SerializeField]
	UGUIMenuButton btnReturn;

	protected override void Start () {
		base.Start();
		InitBtns();
	}

	//各種ボタン初期化(スタートでつくられたあとに必要)
	void InitBtns(){
		if( btnBtl != null){
			// Assigning replaces any earlier handler rather than adding to it.
			btnBtl.onClick = this.OnClickBtl;
		}
		if( btnReturn != null){
			btnReturn.onClick = this.OnClickClose;
		}
	}

	//戦うボタンクリック
	void OnClickBtl(ClickableObj sender){
		// Only reports Yes; BattleResultView decides what screen follows.
		btlResultView.SelectNextAct ( BRDefine.SelectesAction.Yes );

	}

	//戦わないボタンクリック
	void OnClickClose(ClickableObj sender){
		btlResultView.SelectNextAct ( BRDefine.SelectesAction.No );
	}

	//外部からウィンドウにデータ入力
	//外部からはこのメソッドを利用する
	public void SetData(string bossName, Sprite bossSprite = null){
		string msg = "マグマ軍の遊撃要塞が出現しました。";

		SetBossImg( bossSprite );	//画像セット
		SetMsg(msg);				//文章セット

		//再生
		animator.Play (HashIDAppear);
		soundManager.PlaySE(seAlart);
	}

	//ボスイメージ登録
	void SetBossImg( Sprite bossSprite ){
		// Enabled here so the image shows even if the prefab starts with it disabled.
		imgBoss.enabled = true;
		imgBoss.sprite = bossSprite;
	}

	//メッセージ登録
	void SetMsg( string str  ){
		lblMessage.text = str;
	}

}
