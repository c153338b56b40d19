using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.ViewElement;

/// <summary>
/// エリア情報サマリー.
/// </summary>
public class PostAreaInfo{

	/// <summary>
	/// 町NOを取得.
	/// </summary>
	/// <value>The chara I.</value>
	public int charaID {get;set;}

	/// <summary>
	/// 都道府県名を取得・設定.
	/// </summary>
	/// <value>The name of the prefecture.</value>
	public string prefectureName {get;set;}

	/// <summary>
	/// ポスターIDを取得.
	/// </summary>
	/// <value>The resource I.</value>
	public string resourceID {get;set;}

	/// <summary>
	/// キャラ名.
	/// </summary>
	/// <value>The name of the character.</value>
	public string characterName {get;set;}

	/// <summary>
	/// スピーク情報.
	/// </summary>
	/// <value>The character speak.</value>
	public string characterSpeak {get;set;}

}

/// <summary>
/// ポスター情報パネル.
/// </summary>
public class PostAreaInfoPanel : BasePopup {

	/// <summary>
	/// ポスター情報.
	/// </summary>
	private PostAreaInfo areaInfo;

	/// <summary>
	/// ポスター投稿ボタン.
	/// </summary>
	private UGUIMenuButton btnDecide;

	/// <summary>
	/// 名前表示パネル.
	/// </summary>
	private AutoMessage namePanel;

	/// <summary>
	/// 文章表示パネル.
	/// </summary>
	private AutoMessage descPanel;

	/// <summary>
	/// 表示ステップ.
	/// </summary>
	private ViewStep viewStep;
	private enum ViewStep{
		None = 0,
		ShowName,
		InterLudeNameToSpeek,
		ShowSpeek,
		FadeMenu,
		WaitInput
	}

	/// <summary>
	/// アクション.
	/// </summary>
	private Action act;
	public enum Action{
		No,
		Yes
	}

	/// <summary>
	/// Wait用カウンタ.
	/// </summary>
	private float waitTimeCount;

	/// <summary>
	/// メニューフェイドカウンタ.
	/// </summary>
	private float showUIFadeTimeCount;

	/// <summary>
	/// 文字送りの間.
	/// </summary>
	[SerializeField] private float	interludeNameToSpeek = 0.1f;

	/// <summary>
	/// UIフェイド時間.
	/// </summary>
	[SerializeField] private float	showUIFadeTime = 0.3f;
	
	/// <summary>
	/// アクティブ化.
	/// </summary>
	/// <param name="callBack">Call back.</param>
	/// <param name="info">Info.</param>
	public void Show( PopupActCallBack callBack, PostAreaInfo info ){
		// The base Show runs before areaInfo is assigned. That works because areaInfo is read only
		// later, in FinishShowAnimation and after the name-to-speech delay. A null info throws at
		// those points.
		Show (callBack);
		areaInfo = info;
	}
	
	public override void Show( PopupActCallBack callBack ){
		isLockScreen = true;
		this.gameObject.SetActive (true);
		GetComponentInsts ();
		PopUpActCallBack = callBack;
	}
	
	public override void FinishShowAnimation(){
		base.FinishShowAnimation ();
		
		viewStep = ViewStep.ShowName;
		namePanel.ShowMessage (areaInfo.characterName);
	}
	
	/// <summary>
	/// 取得関数.
	/// </summary>
	protected override void GetComponentInsts () {
		base.GetComponentInsts ();
		Transform imgPanelBackTrans = transform.FindChild ("imgPanelBack");
		btnDecide = imgPanelBackTrans.FindChild ( "btnDecide").GetComponent<UGUIMenuButton>();
		namePanel = imgPanelBackTrans.FindChild ( "namePanel").GetComponent<AutoMessage>();
		descPanel = imgPanelBackTrans.FindChild ( "descPanel").GetComponent<AutoMessage>();
		
		// The decide button starts fully transparent and only becomes visible during the FadeMenu
		// step.
		SetUIAlpha (0.0f);
	}
	
	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update () {
		// Show sets isLockScreen to true, so the step sequence stays idle until the lock is
		// cleared.
		if (isLockScreen) {
			return;
		}
		
		switch (viewStep) {
		case ViewStep.None:
			return;
		case ViewStep.ShowName:
			namePanel.UpdateMessage();
			if( namePanel.ShowStep == AutoMessage.MessageStep.EndOfLine ){
				waitTimeCount = interludeNameToSpeek;
				viewStep = ViewStep.InterLudeNameToSpeek;
			}
			break;
		case ViewStep.InterLudeNameToSpeek:
			if( waitTimeCount >= 0.0f ){
				waitTimeCount -= Time.deltaTime;
				// The speech starts on the first frame the countdown reaches zero.
				if( waitTimeCount <= 0.0f ){
					waitTimeCount = 0.0f;
					descPanel.ShowMessage (areaInfo.characterSpeak);
					viewStep = ViewStep.ShowSpeek;
				}
				return;
			}else{
				return;
			}
		case ViewStep.ShowSpeek:
			descPanel.UpdateMessage();
			if( descPanel.ShowStep == AutoMessage.MessageStep.EndOfLine ){
				showUIFadeTimeCount = 0.0f;
				viewStep = ViewStep.FadeMenu;
			}
			break;
		case ViewStep.FadeMenu:
			showUIFadeTimeCount += Time.deltaTime;
			if( showUIFadeTimeCount > showUIFadeTime ){
				showUIFadeTimeCount = showUIFadeTime;
				viewStep = ViewStep.WaitInput;
			}
			// The alpha rises linearly with the elapsed time. With showUIFadeTime at 0.3, after
			// 0.15 s the alpha is 0.5, and on the last frame the count is clamped so the alpha
			// ends at exactly 1.
			SetUIAlpha( showUIFadeTimeCount / showUIFadeTime );
			break;
		case ViewStep.WaitInput:
			if (btnDecide.ClickAction ()) {
				act = Action.Yes;
				viewAnimator.Play ("HidePanel");
				soundManager.StopVoice ();
				return;
			}
			break;
		}
		
	}
	
	/// <summary>
	/// ビュー非アクティブ化.
	/// </summary>
	public override void Hide(){
		act = Action.No;
		viewAnimator.Play ("HidePanel");
		soundManager.StopVoice ();
	}
	
	/// <summary>
	/// 非アクティブモーション終了. オーバーライドして処理を書く
	/// </summary>
	public override void FinishHideAnimation(){
		if (PopUpActCallBack != null) {
			// The callback receives the Action as an int: 0 for No, set by Hide, and 1 for Yes,
			// set by the button.
			PopUpActCallBack((int)act);
		}
		// The panel destroys itself after reporting, so each instance is shown only once.
		Destroy (this.gameObject);
	}
	
	/// <summary>
	/// UIのaplhaを設定.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	private void SetUIAlpha(float alpha){
		btnDecide.ButtonImage.SetAlpha (alpha);
		btnDecide.Label.SetAlpha (alpha);
	}
}
