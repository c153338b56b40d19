/*
 * Runs a screen where the player picks one of three prefectures, each tied to a character. Update
 * drives a step machine. Once the scene loader has closed, an area button starts loading that
 * character's stand image and voice bundles. When loading succeeds, the screen shows the sprites,
 * plays the voice, opens an info panel and shows the prev/next buttons. Prev/next shift
 * selectedIndex and play a hide animation. Its animation event, FinishHideAnimation, wraps the
 * index and requests the neighbour's bundles. Confirming the panel posts a character-creation
 * request: success saves the choice, sends a tutorial event and loads OpeningView, and failure
 * reopens the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using System;

public static class PostSelDef
{
	// jsonのパス
	public const string InfoDataFilePath = "Texts/post_introduction_jp";

	/// <summary>
	/// 県名
	/// </summary>
	public static readonly string[] prefectureName = { "富山", "石川", "福井" };

	/// <summary>
	/// The integer values 0, 1 and 2 double as indices into prefectureName, and each value's
	/// ToString() is the key for postInfo lookups and the name-sprite suffix, so both orders must
	/// stay aligned.
	/// </summary>
	public enum characterKeys
	{
		Toyama,		// 富山
		Ishikawa,	// 石川
		Fukui		// 福井
	}

	/// <summary>
	/// Animationのキー名
	/// </summary>
	public static string AnimKeyNameHideToLeft = "hideToLeft";
	public static string AnimKeyNameHideToRight = "hideToRight";
	public static string AnimKeyNameShowFromLeft = "showFromLeft";
	public static string AnimKeyNameShowFromRight = "showFromRight";

	/// <summary>
	/// [名前テロップ]画像パス
	/// </summary>
	public static string NameSpritePathBase = "Images/PostSelectionView/op_name_";
}

/// <summary>
/// 勤務地選択画面クラス
/// </summary>
public class SelectPostView : BaseView
{
	/// <summary>
	/// [担当エリア選択ビューのState]列挙
	/// </summary>
	private enum ViewStep
	{
		FadeIn = 0,
		SelectArea,
		CharaShowWait,				// キャラ表示待ち
		InfoPanelShow,				// 配属エリアインフォ表示中
		/// <summary>
		/// Update does nothing in this step; only FinishHideAnimation, fired from the animation,
		/// moves on to ShowAgainWait.
		/// </summary>
		HideAnimWait,		// キャラ非表示アニメーション待ち
		ShowAgainWait,				// 再ロード後(次/前のキャラアニメーション待ち
		WaitCharaMake,				// キャラ作成リクエスト完了待ち
		Finish,
	};

	/// <summary>
	/// Played only for the first character shown; later switches use the directional names in
	/// PostSelDef.
	/// </summary>
	private const string AnimKeyShowCharacter = "ShowCharacter";
	private const string AnimKeyHidecharacter = "hideCharacter";

	// step管理
	private ViewStep viewStep;

	/// <summary>
	/// Name of the selected characterKeys value, kept in step with selectedIndex; for example,
	/// Ishikawa gives key "Ishikawa" and index 1.
	/// </summary>
	private string selectedKey = string.Empty;

	/// <summary>
	/// 出現するポップアップInstance
	/// </summary>
	private PostAreaInfoPanel postAreaInfoPanel;

	private Transform uiRoot;
	private Transform areaInfoRoot;

	private SpriteRenderer imgNameSprite;

	// UI
	private UGUIMenuButton btnToyama;
	private UGUIMenuButton btnIshikawa;
	private UGUIMenuButton btnFukui;

	// prev/next
	private UGUIMenuButton btnPrev;
	private UGUIMenuButton btnNext;

	/// <summary>
	/// [戻る]押されたらtrue/[次へ]押されたらfalse
	/// </summary>
	private bool hideToLeft;

	// パーサ
	private PostAreaInfoPearser postInfo;

	// 現在選択中Index
	private int selectedIndex;

	// UI表示アニメーター
	private Animator viewAnimator;

	private SpriteRenderer imgCharacter;
	private SpriteRenderer imgCharacterLarge;
	private AudioClip voiceClip;

	// ラベル
	private Text lblInfo;

	// Assetload用パスリスト
	private List<string> bundlePathList = new List<string>();

	/// <summary>
	/// Looks children up by fixed hierarchy paths, so a renamed or missing child leaves FindChild
	/// returning null and the next call throws.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		uiRoot = transform.FindChild("mainCanvas").FindChild("basePanel");
		areaInfoRoot = uiRoot.transform.FindChild("areaInfoRoot");
		btnToyama = uiRoot.FindChild("btnToyama").GetComponent<UGUIMenuButton>();
		btnIshikawa = uiRoot.FindChild("btnIshikawa").GetComponent<UGUIMenuButton>();
		btnFukui = uiRoot.FindChild("btnFukui").GetComponent<UGUIMenuButton>();
		btnPrev = uiRoot.FindChild("btnPrev").GetComponent<UGUIMenuButton>();
		btnNext = uiRoot.FindChild("btnNext").GetComponent<UGUIMenuButton>();

		// 次/前ボタンは最後表示
		btnPrev.gameObject.SetActive(false);
		btnNext.gameObject.SetActive(false);

		// 勤務地情報parser
		postInfo = GetComponent<PostAreaInfoPearser>();

		imgNameSprite = transform.FindChild("BG/imgNameSprite").GetComponent<SpriteRenderer>();
		imgCharacter = transform.FindChild("imgCharacter").GetComponent<SpriteRenderer>();
		imgCharacterLarge = transform.FindChild("imgCharacterLarge").GetComponent<SpriteRenderer>();
		viewAnimator = GetComponent<Animator>();

		// ラベル
		lblInfo = uiRoot.FindChild("lblInfo").GetComponent<Text>();
	}

	// Use this for initialization
	private void Start()
	{
		viewStep = ViewStep.FadeIn;
	}

	// Update is called once per frame
	private void Update()
	{
		switch (viewStep)
		{
			case ViewStep.FadeIn:

				// While a loader is active the step waits until CloseLoader reports true; with no
				// loader it advances at once.
				if (sceneLoader.IsLoaderActive())
				{
					if (sceneLoader.CloseLoader())
					{
						viewStep = ViewStep.SelectArea;
					}
				}
				else
				{
					viewStep = ViewStep.SelectArea;
				}

				break;
			case ViewStep.SelectArea:

				// Buttons are polled in this order, and the first click found wins; the break
				// leaves the switch so later buttons are not checked this frame.
				if (btnToyama.ClickAction())
				{
					// 富山
					selectedKey = PostSelDef.characterKeys.Toyama.ToString();
					selectedIndex = (int)PostSelDef.characterKeys.Toyama;
					RequestLoadAsset();
					viewStep = ViewStep.CharaShowWait;
					loadPanel.ShowUp(0.1f);
					Destroy(lblInfo.gameObject);

					break;
				}

				if (btnIshikawa.ClickAction())
				{
					// 石川
					selectedKey = PostSelDef.characterKeys.Ishikawa.ToString();
					selectedIndex = (int)PostSelDef.characterKeys.Ishikawa;
					RequestLoadAsset();
					viewStep = ViewStep.CharaShowWait;
					loadPanel.ShowUp(0.1f);
					Destroy(lblInfo.gameObject);

					break;
				}

				if (btnFukui.ClickAction())
				{
					// 福井
					selectedKey = PostSelDef.characterKeys.Fukui.ToString();
					selectedIndex = (int)PostSelDef.characterKeys.Fukui;
					RequestLoadAsset();
					viewStep = ViewStep.CharaShowWait;
					loadPanel.ShowUp(0.1f);
					Destroy(lblInfo.gameObject);

					break;
				}
				break;
			case ViewStep.CharaShowWait:
				// キャラのAssetロード待ち
				if (bundleManager.UpdateLoadState() == ABDef.LoadState.Success)
				{
					//YieldReturn中にボタンクリック猶予を持たせるためここで非表示
					loadPanel.Hide(0.1f);

					// Asset生成
					GetAssetFromLoadedBundle();

					// 名前スプライトセット
					imgNameSprite.sprite = Resources.Load<Sprite>(PostSelDef.NameSpritePathBase + selectedKey);

					// ボイス再生
					soundManager.PlayVoice(voiceClip);

					// キャラ登場アニメーション開始
					viewAnimator.Play(AnimKeyShowCharacter);

					// Each call instantiates a fresh panel, and the postAreaInfoPanel field always
					// refers to the latest one.
					ShowInfoPanel(selectedKey);

					btnNext.gameObject.SetActive(true);
					btnPrev.gameObject.SetActive(true);

					// 現在エリア/次/前エリアのState更新
					SetCurrentAndNeighbor();

					viewStep = ViewStep.InfoPanelShow;
				}

				break;
			case ViewStep.InfoPanelShow:
				{
					if (btnNext.ClickAction())
					{
						// 次部署へ
						++selectedIndex;
						hideToLeft = false;
						viewAnimator.Play(PostSelDef.AnimKeyNameHideToRight);
						postAreaInfoPanel.Hide();
						viewStep = ViewStep.HideAnimWait;
						loadPanel.ShowUp(0.1f);
						break;
					}

					if (btnPrev.ClickAction())
					{
						// 前部署へ
						--selectedIndex;
						hideToLeft = true;
						postAreaInfoPanel.Hide();
						viewAnimator.Play(PostSelDef.AnimKeyNameHideToLeft);
						viewStep = ViewStep.HideAnimWait;
						loadPanel.ShowUp(0.1f);
						break;
					}
				}

				break;
			case ViewStep.HideAnimWait:
				break;
			case ViewStep.ShowAgainWait:
				// 再ロードされたデータのロード待ち
				if (bundleManager.UpdateLoadState() == ABDef.LoadState.Success)
				{
					//YieldReturn中にボタンクリック猶予を持たせるためここで非表示
					loadPanel.Hide(0.1f);

					// Asset生成
					GetAssetFromLoadedBundle();

					// 名前スプライトセット
					imgNameSprite.sprite = Resources.Load<Sprite>(PostSelDef.NameSpritePathBase + selectedKey);

					// ボイス再生
					soundManager.PlayVoice(voiceClip);

					//前へボタン押されていたら
					if (hideToLeft)
					{
						viewAnimator.Play(PostSelDef.AnimKeyNameShowFromRight);
					}
					else
					{
						viewAnimator.Play(PostSelDef.AnimKeyNameShowFromLeft);

					}

					ShowInfoPanel(selectedKey);

					btnNext.gameObject.SetActive(true);
					btnPrev.gameObject.SetActive(true);

					// 現在エリア/次/前エリアのState更新
					SetCurrentAndNeighbor();

					viewStep = ViewStep.InfoPanelShow;
				}

				break;
			case ViewStep.WaitCharaMake:
				// キャラ作成リクエスト完了を待つ

				// リクエスト完了時
				if (netManager.WWWState == WWWDef.WWWState.Finish)
				{
					// Only a successful response records the choice; the save flag is set and
					// saved before the scene change is queued.
					if (netManager.Result == WWWDef.Result.Success)
					{
						// 必ずここ通して'post'選択を記録。
						appData.savedata.isPostSelected = true;
						appData.Save();

						// 初期配属地の配布状況に合わせてチュートリアル通過イベント送信
						UAEventSender.TutorialKey _tutoKey = UAEventSender.TutorialKey.Tuto034;
						switch ((PostSelDef.characterKeys)selectedIndex)
						{
							case PostSelDef.characterKeys.Toyama:
								_tutoKey = UAEventSender.TutorialKey.Tuto030;
								break;
							case PostSelDef.characterKeys.Ishikawa:
								_tutoKey = UAEventSender.TutorialKey.Tuto031;
								break;
							case PostSelDef.characterKeys.Fukui:
								_tutoKey = UAEventSender.TutorialKey.Tuto032;
								break;
						}
						UAEventSender.SendTutorialEvent(_tutoKey);

						viewStep = ViewStep.Finish;
					}
					else
					{
						// 失敗したら選択キャラで情報パネル再表示
						ShowInfoPanel(selectedKey);
						viewStep = ViewStep.InfoPanelShow;
					}
				}

				break;
			case ViewStep.Finish:
				sceneLoader.LoadNextScene(
					"OpeningView",
					SceneLoader.SwitchType.Close,
					0.2f);
				break;
		}
	}

	/// <summary>
	/// アセットロードのためのリクエスト部
	/// </summary>
	private void RequestLoadAsset()
	{
		// The stand image path goes in first (index 0) and the voice path second (index 1);
		// GetAssetFromLoadedBundle reads them back by these positions.
		bundlePathList.Add(UnitDef.GetStandImagePath(UnitDef.UnitState.None, postInfo.GetAreaInfo(selectedKey).resourceID));

		// The voice bundle path is resourceID plus the usual-voice suffix, converted by
		// ConvertAssetBaseName with variant 0, then prefixed with that resource's voice root.
		string _tmpPath = postInfo.GetAreaInfo(selectedKey).resourceID + VoiceDef.VoiceClass._usualy_voice;
		_tmpPath = VoiceDef.ConvertAssetBaseName(_tmpPath, 0);

		string _voicePath = VoiceDef.GetVoiceRootPath(postInfo.GetAreaInfo(selectedKey).resourceID) + _tmpPath;

		bundlePathList.Add(_voicePath);

		// AssetBundleロード
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// Assetロード部
	/// ロード完了が確認された後に呼ぶ
	/// </summary>
	private void GetAssetFromLoadedBundle()
	{
		int i = 0;

		// n番目のスプライトを生成、セット
		imgCharacter.sprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];

		// 大きい方のスプライトは使いまわし
		imgCharacterLarge.sprite = imgCharacter.sprite;

		i = i + 1;

		// Fetches the join voice, variant 0, by clip name from the voice bundle at
		// bundlePathList[1].
		string _clipName = VoiceDef.GetVoiceClipName(postInfo.GetAreaInfo(selectedKey).resourceID, VoiceDef.VoiceType._join, 0);
		voiceClip = bundleManager.LoaderList[bundlePathList[i]].GetAsset<AudioClip>(_clipName);

		// ロードをクリアしてメモリ解放
		bundleManager.ReleaseLoaderList();
		bundlePathList.Clear();
	}

	/// <summary>
	/// InfoPanelを表示
	/// </summary>
	private void ShowInfoPanel(string key)
	{
		// Loads the panel prefab from Resources and parents it under areaInfoRoot at unit scale
		// and the local origin, so it lines up regardless of prefab transform.
		postAreaInfoPanel = Instantiate(Resources.Load<PostAreaInfoPanel>("Prefabs/TitleView/areaInfoPanel"));
		postAreaInfoPanel.transform.SetParent(areaInfoRoot);
		postAreaInfoPanel.transform.localScale = Vector3.one;
		postAreaInfoPanel.transform.localPosition = Vector3.zero;
		// InfoPanelCloased is passed as the callback the panel invokes with its result code.
		postAreaInfoPanel.Show(InfoPanelCloased, postInfo.GetAreaInfo(key));
	}

	/// <summary>
	/// 配属地情報パネルを川下げた時に呼ばれるメソッド
	/// </summary>
	public void InfoPanelCloased(int act)
	{
		// Code 1 confirms and sends the creation request; 2 or any other value leaves the step at
		// InfoPanelShow.
		switch (act)
		{
			case 1:
				MakeFirstCharacterData();
				break;
			case 2:
				// キャンセル
				break;
		}
	}

	/// <summary>
	/// キャラクター作成リクエストを送る
	/// </summary>
	private void MakeFirstCharacterData()
	{
		var _json = new FirstCharacterSelect();
		// The character id comes from the area info of the current selectedKey.
		_json.cid = postInfo.GetAreaInfo(selectedKey).charaID;
		netManager.PostRequest<FirstCharacterSelect>(WWWDef.APIType.MakeCharaSelect, _json);
		// Update then polls netManager in WaitCharaMake until the request finishes.
		viewStep = ViewStep.WaitCharaMake;
	}

	/// <summary>
	/// ボタンViewをBGViewに移動
	/// キャラ表示完了コールバック
	/// </summary>
	public void CharacterShowFinish()
	{
		// UIをBGViewに(正しい順位で)配置
		var _BGRoot = transform.FindChild("BGCanvas/basePanel");
		// SetParent appends each button as the last sibling, so this call order fixes their draw
		// order under BGCanvas/basePanel.
		btnToyama.transform.SetParent(_BGRoot);
		btnIshikawa.transform.SetParent(_BGRoot);
		btnFukui.transform.SetParent(_BGRoot);
	}

	// **Animationから呼ばれる
	/// <summary>
	/// キャラ非表示完了コールバック
	/// </summary>
	public void CharacterHideFinish()
	{
		// メモリ解放
		Resources.UnloadAsset(imgCharacter.sprite.texture);
		// Returns to SelectArea so the three area buttons are polled again.
		viewStep = ViewStep.SelectArea;
	}

	/// <summary>
	/// [戻る][次へ]ボタン用 
	/// 現在選択インデックスの次と前の勤務地名をセットする
	/// ボタンのアクティブ状態もセットする
	/// </summary>
	private void SetCurrentAndNeighbor()
	{
		// 絶対に +- の一桁で収まるように！！！
		int _next = selectedIndex + 1;
		// With three keys, index 2 wraps so next becomes 0.
		if (_next >= System.Enum.GetNames(typeof(PostSelDef.characterKeys)).Length)
		{
			_next = 0;
		}

		int _prev = selectedIndex - 1;
		if (_prev < 0)
		{
			// Index 0 wraps so prev becomes 2.
			_prev = System.Enum.GetNames(typeof(PostSelDef.characterKeys)).Length - 1;
		}

		// 両隣の勤務地名を参照してセット
		btnNext.Label.text = PostSelDef.prefectureName[_next];
		btnPrev.Label.text = PostSelDef.prefectureName[_prev];

		// Only the current area's button is left enabled.
		switch ((PostSelDef.characterKeys)selectedIndex)
		{
			case PostSelDef.characterKeys.Toyama:
				btnToyama.IsEnable = true;
				btnIshikawa.IsEnable = false;
				btnFukui.IsEnable = false;
				break;
			case PostSelDef.characterKeys.Ishikawa:
				btnToyama.IsEnable = false;
				btnIshikawa.IsEnable = true;
				btnFukui.IsEnable = false;
				break;
			case PostSelDef.characterKeys.Fukui:
				btnToyama.IsEnable = false;
				btnIshikawa.IsEnable = false;
				btnFukui.IsEnable = true;
				break;
		}
	}

	/// <summary>
	/// Animationのイベントから呼び出し
	/// 選択アニメーション終了時処理
	/// </summary>
	public void FinishHideAnimation()
	{
		Resources.UnloadAsset(imgCharacter.sprite.texture);
		Resources.UnloadAsset(imgCharacterLarge.sprite.texture);

		// 先にインデックスを修正しないと不正な参照になってしまう。
		// 先にすればボタンのラベルだけ直せばOK
		if (selectedIndex < 0)
		{
			selectedIndex = System.Enum.GetNames(typeof(PostSelDef.characterKeys)).Length - 1;
		}
		if (selectedIndex >= System.Enum.GetNames(typeof(PostSelDef.characterKeys)).Length)
		{
			selectedIndex = 0;
		}

		selectedKey = ((PostSelDef.characterKeys)selectedIndex).ToString();

		// RequestLoadAsset reads selectedKey, so the key is updated first.
		RequestLoadAsset();
		viewStep = ViewStep.ShowAgainWait;
	}
}
