/*
 * Runs a loading screen between scenes as a state machine that moves through In, Load, Stay, Out
 * and Finish. An Init method picks the target scene and sets the caption, colours and optional
 * tips. Animation events and Update then drive the phases. The intro animation's event swaps to
 * BlankScene, Update waits one second and then loads the target asynchronously, and an outside
 * ToLoadEnd call moves the view to Stay. Once minWaitTime has passed, the exit animation plays and
 * its event sets LoadStepFinished. The object is kept across scene loads so it can cover both
 * scene swaps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

public class LoadingView : MonoBehaviour {

	/// <summary>
	/// Order of the loading phases. AnimationEventCallBack acts on In and Out, Update acts on Load
	/// and Stay, and Finish is the end state.
	/// </summary>
	public enum LoadState
	{
		In = 0,
		Load,
		Stay,
		Out,
		Finish
	}
	
	//--------------------------------------
	//
	//	定数定義
	//

	// ロード終了を示すアニメーションフラグ名称
	private const string LoadEndFlagName = "LoadEnd";

	// ロードを開始するまでに止まる時間
	private const float loadStartTime = 1.0f;
	
	//
	//	定数定義
	//--------------------------------------

	//--------------------------------------
	//
	//	単体フィールド
	//
	//--------------------------------------

	// Canvasトランスフォーム (単体キャッシュ)
	private Canvas rootCanvas = null;

	// BasePanelトランスフォーム (単体キャッシュ)
	private Transform basePanel = null;

	/// LoadCaptionのラベルコンポーネント (単体キャッシュ)
	private Text refLabelLoadCaption = null;

	/// <summary>
	/// Images recoloured together with the caption when a combat caption is chosen.
	/// </summary>
	[SerializeField]
	private Image textPart1 = null;
	[SerializeField]
	private Image textPart2 = null;
	/// <summary>
	/// Target scene. Both Init methods overwrite it, so the inspector value is used only when
	/// neither of them runs.
	/// </summary>
	[SerializeField]
	private string nextLevelname = string.Empty;
	/// <summary>
	/// Minimum seconds before Stay can move to Out, counted from the moment BlankScene was loaded.
	/// </summary>
	[SerializeField]
	private float minWaitTime = 3.0f;

	// ロードの状態
	private LoadState loadState;

	// ロードの状態を保持した時間
	private float stayStartTime;
	
	// シーン側の呼出しが完了した時のフラグ
	private bool isLoadedScene;

	// ロードシーンのステップが完了した時のフラグ
	private bool isLoadStepFinished;

	// シーンのロード状態
	private AsyncOperation asyncOperator;

	// ロード画面のアニメーター
	private Animator viewAnimator = null;

	// アニメーションイベントを受けるハンドラ
	private LoadingViewAnimEventHandler eventHandler;

	/// <summary>
	/// Name of the scene that opened the loading view. IsCallFromManeuver and CallFromCombatType
	/// read it after that scene has been left.
	/// </summary>
	private string prevCalledScene = string.Empty;

	/// <summary>
	/// Set by the Init methods so that Awake and Start skip setup an Init call has already done.
	/// </summary>
	private bool isInitialized = false;
	
	//
	//	単体フィールド
	//--------------------------------------

	//--------------------------------------
	//
	//	単体プロパティ
	//
	//--------------------------------------

	/// RootCanvas ルートキャンバス (単体キャッシュ)
	private Canvas RootCanvas {
		// Found once by the child name "Canvas". Later calls return the cached component.
		get {
			if (rootCanvas == null) {
				rootCanvas = transform.FindChild("Canvas").GetComponent<Canvas>();
			}

			return rootCanvas;
		}
	}

	/// BasePanel ベースのパネル (単体キャッシュ)
	private Transform BasePanel {
		get {
			if (basePanel == null) {
				basePanel = RootCanvas.transform.FindChild("basePanel");
			}

			return basePanel;
		}
	}

	/// LabelLoadCaptionのラベルコンポーネント (単体キャッシュ)
	public Text LabelLoadCaption {
		get {
			if (refLabelLoadCaption == null) {
				// The lookup walks Canvas, then basePanel, then BarTop, then label, and is cached
				// after the first call.
				refLabelLoadCaption = BasePanel.transform.FindChild("BarTop").FindChild("label").GetComponent<Text>();
			}
		
			return refLabelLoadCaption;
		}
	}

	// ロードのシーンステップが終了したかどうか
	public bool LoadStepFinished {
		get { return this.isLoadStepFinished; }
	}

	//
	//	単体プロパティ
	//--------------------------------------


	//
	//	初期化
	//--------------------------------------

	/// Awake 初期化
	private void Awake() {
		if(isInitialized) { return; }

		// Connects the animator's event handler on basePanel to AnimationEventCallBack, so
		// animation events drive the state machine. DontDestroyOnLoad keeps the view alive through
		// BlankScene and the target scene.
		viewAnimator = BasePanel.GetComponent<Animator> ();
		eventHandler = viewAnimator.GetComponent<LoadingViewAnimEventHandler>();
		// アニメーションフレームのイベント呼出しコールバックイベント設定
		eventHandler.SetCallBackCombatStateChange(AnimationEventCallBack);

		DontDestroyOnLoad(gameObject);
	}

	/// Start 開始処理
	private void Start() {
		// Skipped once an Init method has run, so the state it just set is not reset again.
		if(isInitialized) { return; }
		
		// ロードの状態を初期化
		loadState = LoadState.In;
		
		// シーン側の呼出しが完了した時のフラグ
		isLoadedScene = false;
		
		// ロードシーンのステップが完了した時のフラグ
		isLoadStepFinished = false;
	}

	/// <summary>
	/// Prepares a trip from the currently active scene to sceneName. It repeats Awake's wiring and
	/// sets isInitialized so that Start leaves the state alone.
	/// </summary>
	public void InitWithSceneName(string sceneName) {
		isInitialized = true;
		viewAnimator = BasePanel.GetComponent<Animator> ();
		eventHandler = viewAnimator.GetComponent<LoadingViewAnimEventHandler>();
		// アニメーションフレームのイベント呼出しコールバックイベント設定
		eventHandler.SetCallBackCombatStateChange(AnimationEventCallBack);

		prevCalledScene = SceneManager.GetActiveScene().name;
		nextLevelname = sceneName;

		// 呼出し元により文言などを変更する
		switch(nextLevelname) {
		case "CombatView": {

				// BGMの切り替え
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM();

				// ラベルの表示
				switch(prevCalledScene) {
				case "RaidView":{
						// マルチ（共闘）
						LabelLoadCaption.text = "共闘準備中";
						LabelLoadCaption.color = Color.cyan;
						this.textPart1.color = Color.cyan;
						this.textPart2.color = Color.cyan;
					}
					break;
				case "PVPView": {
						// 戦競
						LabelLoadCaption.text = "戦競準備中";
						LabelLoadCaption.color = Color.red;
						this.textPart1.color = Color.red;
						this.textPart2.color = Color.red;
					}
					break;
				case "ManeuverView": {
						// 演習
						LabelLoadCaption.text = "演習準備中";
						// The same custom green is applied to the caption and to both text images.
						Color labelColor = new Color(0.0f, 0.89f, 0.56f);
						LabelLoadCaption.color = labelColor;
						this.textPart1.color = labelColor;
						this.textPart2.color = labelColor;
					}
					break;
				}

				// Tipsの表示
				SortieStart sortieStart = SingletonMonoBehaviour<AppData>.Instance.sortieStartData;
				// Tips are shown only if the sortie data has a word with both an image name and a
				// line, and that sprite loads from Images/LoadingView/Tips. Otherwise isTipsDisp
				// stays false and Update skips the tips exit animation.
				if (sortieStart != null && sortieStart.word != null) {
					if (!string.IsNullOrEmpty(sortieStart.word.img) && !string.IsNullOrEmpty(sortieStart.word.speak)) {
						imgTipsChara.sprite = Resources.Load<Sprite>("Images/LoadingView/Tips/" + sortieStart.word.img);
						if (imgTipsChara.sprite != null) {
							isTipsDisp = true;
							txtTips.text = GetReplaceNewLine(sortieStart.word.speak);
							SetDirectionLayout(sortieStart.word.img);
						}
					}
				}
			}
			break;
		default:
			break;
		}

		// ロードの状態を初期化
		loadState = LoadState.In;
		
		// シーン側の呼出しが完了した時のフラグ
		isLoadedScene = false;
		
		// ロードシーンのステップが完了した時のフラグ
		isLoadStepFinished = false;

		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Works like InitWithSceneName, except the previous scene is fixed to RaidView instead of read
	/// from the active scene. A CombatView target therefore always gets the co-op caption in cyan,
	/// and CallFromCombatType returns raid.
	/// </summary>
	public void InitForRaid(string sceneName) {

		isInitialized = true;

		viewAnimator = BasePanel.GetComponent<Animator> ();
		eventHandler = viewAnimator.GetComponent<LoadingViewAnimEventHandler>();
		// アニメーションフレームのイベント呼出しコールバックイベント設定
		eventHandler.SetCallBackCombatStateChange(AnimationEventCallBack);

		prevCalledScene = "RaidView";
		nextLevelname = sceneName;
		
		// 呼出し元により文言などを変更する
		switch(nextLevelname) {
		case "CombatView":{
				// BGMの切り替え
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM();
		
				// ラベルの表示
				switch(prevCalledScene) {
				case "RaidView":{
						// マルチ（共闘）
						LabelLoadCaption.text = "共闘準備中";
						LabelLoadCaption.color = Color.cyan;
						this.textPart1.color = Color.cyan;
						this.textPart2.color = Color.cyan;
					}
					break;
				case "PVPView": {
						// 戦競
						LabelLoadCaption.text = "戦競準備中";
						LabelLoadCaption.color = Color.red;
						this.textPart1.color = Color.red;
						this.textPart2.color = Color.red;
					}
					break;
				case "ManeuverView": {
						// 演習
						LabelLoadCaption.text = "演習準備中";
						Color labelColor = new Color(0.0f, 0.89f, 0.56f);
						LabelLoadCaption.color = labelColor;
						this.textPart1.color = labelColor;
						this.textPart2.color = labelColor;
					}
					break;
				}

				// Tipsの表示
				SortieStart sortieStart = SingletonMonoBehaviour<AppData>.Instance.sortieStartData;
				if (sortieStart != null && sortieStart.word != null) {
					if (!string.IsNullOrEmpty(sortieStart.word.img) && !string.IsNullOrEmpty(sortieStart.word.speak)) {
						imgTipsChara.sprite = Resources.Load<Sprite>("Images/LoadingView/Tips/" + sortieStart.word.img);
						if (imgTipsChara.sprite != null) {
							isTipsDisp = true;
							txtTips.text = GetReplaceNewLine(sortieStart.word.speak);
							SetDirectionLayout(sortieStart.word.img);
						}
					}
				}
			}
			break;
		default:
			break;
		}
		
		// ロードの状態を初期化
		loadState = LoadState.In;
		
		// シーン側の呼出しが完了した時のフラグ
		isLoadedScene = false;
		
		// ロードシーンのステップが完了した時のフラグ
		isLoadStepFinished = false;
		
		DontDestroyOnLoad(gameObject);
	}

	// ロード画面の中でロードを開始させる
	IEnumerator StartLoad() {
		// Starts loading the target scene in the background. Update polls asyncOperator until its
		// progress reaches 0.9.
		asyncOperator = SceneManager.LoadSceneAsync(this.nextLevelname);

		yield return asyncOperator;
	}

	/// Update 更新
	void Update() {
		// The target load begins only after loadStartTime (1 s) has passed since BlankScene was
		// entered. For example, if BlankScene was entered at t=10.0, the coroutine starts on the
		// first frame where Time.time is at least 11.0.
		if (loadState == LoadState.Load) {
			// ロードシーンにいる時間 
			float time = UnityEngine.Time.time - stayStartTime;

			// asyncOperator stays null until StartLoad runs, and that null is the only sign that
			// the load has not started yet.
			if (asyncOperator == null) {
				//
				// 無駄なシーンからの遷移を無くす処理
				//
				if(time >= loadStartTime) {
					StartCoroutine(StartLoad());
				} 
				return;
			} else {
				// A progress of 0.9 is treated as ready. isLoadedScene makes the SceneLoader
				// hand-off and the activation happen only once, even though Update keeps running
				// in Load.
				if(asyncOperator.progress >= 0.9f && !isLoadedScene) {
					isLoadedScene = true;		
					
					// 次のシーン名を設定
					SingletonMonoBehaviour<SceneLoader>.Instance.NextSceneName = this.nextLevelname;

					asyncOperator.allowSceneActivation = true;
				}
			}
		}
		// Stay is entered only through ToLoadEnd, and the wait reuses stayStartTime from the
		// switch to Load. With minWaitTime 3 and BlankScene entered at t=10, Out begins on the
		// first frame after t=13, even if ToLoadEnd was called earlier.
		if (loadState == LoadState.Stay) {
			// ロードシーンにいる時間 
			float time = UnityEngine.Time.time - stayStartTime;

			if(time > this.minWaitTime) {
				// This flag starts the exit animation, whose event then reaches
				// AnimationEventCallBack while the state is Out.
				viewAnimator.SetBool(LoadEndFlagName, true);
				// 終了しますよアニメーションフラグを設定したのでステートを更新していって貰う。
				
				if (isTipsDisp) {
					// Tipsの非表示アニメーションを再生
					animTips.Play("Tips_Out");
				}
				
				UnityEngine.Resources.UnloadUnusedAssets();
				
				loadState = LoadState.Out;
			}
		}
	}
	
	//--------------------------------------
	//
	//	メソッド
	//
	//--------------------------------------

	/// Unit、ロードシーンのアニメーションフレームからのイベント呼出しコールバック
	public void AnimationEventCallBack() {
		// Called through the animator's event handler. In loads BlankScene synchronously and
		// starts the Load timer, and Out marks the step finished and moves to Finish. Events that
		// arrive in Load, Stay or Finish change nothing.
		switch (loadState) {
		case LoadState.In:
			SceneManager.LoadScene("BlankScene");

			stayStartTime = UnityEngine.Time.time;
			
			loadState = LoadState.Load;
			break;
		case LoadState.Stay:
			break;
		case LoadState.Out:
			isLoadStepFinished = true;

			loadState = LoadState.Finish;

			break;
		case LoadState.Finish:

			break;
		}
	}
	
	/// ロードシーンの終了条件の設定
	public void ToLoadEnd() {
		// Called from outside once the new scene may be revealed. Update then waits out
		// minWaitTime before starting the exit.
		loadState = LoadState.Stay;
	}

	#region 呼出し元を判定する処理
	
	// 呼び出し元が演習か
	public bool IsCallFromManeuver() {
		return this.prevCalledScene == "ManeuverView";
	}
	
	// 呼び出し元から戦闘タイプを返す
	public CombatDef.CombatMode CallFromCombatType() {
		// Maps the previous scene name to a combat mode. Any name not listed, including an empty
		// one, returns normal.
		string callSceneName = prevCalledScene;
		
		switch (callSceneName) {
		case "ManeuverView":
			return CombatDef.CombatMode.maneuver;
		case "PVPView":
			return CombatDef.CombatMode.pvp;
		case "RaidView":
			return CombatDef.CombatMode.raid;
		default:
			return CombatDef.CombatMode.normal;
		}
	}
	
	#endregion

	#region Tips関連

	// Tipsのキャラ画像
	[SerializeField] private Image imgTipsChara;

	// Tipsのセリフ
	[SerializeField] private Text txtTips;

	// Tips領域のアニメーター
	[SerializeField] private Animator animTips;

	// Tips領域のGameObjct
	[SerializeField] private GameObject tipsRootObj;

	// Tipsを表示ししたかどうか
	private bool isTipsDisp = false;

	/// <summary>
	/// Enterを置換する
	/// </summary>
	private string GetReplaceNewLine(string text)
	{
		// Turns both "<BR>" and "<br>" markers into line breaks, so "A<br>B" becomes "A" and "B"
		// on separate lines.
		string retStr = text.Replace("<BR>", "\n");
		retStr = retStr.Replace("<br>", "\n");
		
		return retStr;
	}
	
	// 左右反転が必要なキャラかどうか
	private void SetDirectionLayout(string name) {
		// For the two listed image names, the tips block is moved to (0, -200, 0) and mirrored
		// horizontally. The text gets its own -1 x scale so that, combined with its parent's flip,
		// it reads normally. Other names keep the prefab layout.
		if(string.IsNullOrEmpty(name)) { return; }

		switch(name) {
		case "74shiki":
		case "ichigaya_02":
			Transform tipsRoot = txtTips.transform.parent;
			tipsRoot.localPosition = new Vector3(0, -200, 0);
			tipsRoot.localScale = new Vector3(-1f, 1f, 1f);
			imgTipsChara.transform.localScale = new Vector3(-1f, 1f, 1f);
			txtTips.transform.localScale = new Vector3(-1f, 1f, 1f);
			break;
		default:
		break;
		}
	}

	#endregion
}
