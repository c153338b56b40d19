/*
 * Shows a help banner image taken from an asset bundle and tells the parent PlayerAbilityPopup
 * when it closes. Init caches components and the bundle manager, shows the loading panel, and
 * starts a coroutine. The coroutine loads the bundle, waits for success, sets the sprite at index
 * 5 as the banner, hides the panel and releases the loaders. Update handles the close button, and
 * the end of the exit animation calls BattalionDissolveAnimationEnd to notify the parent.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using System.Collections.Generic;
using Quarotor.Common.Network;
using DataDef;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// 各スキルの説明ポップアップ
/// 項目名、[?]アイコン、バナー画像が必要
/// </summary>
public class AbilityHelpBannerPopup : BasePopup
{
	private PlayerAbilityPopup parentPopup;
    private const string LocalImagePath = "Images/UnitOrganizationView/PvP/SkillTree/banner";
		
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnClose;

	/// <summary>
	/// 説明文イメージ
	/// </summary>
	[SerializeField]
	private Image imgBanner;

	private PlayerAbilityPopup ParentPopup
	{
		get
		{
			if (parentPopup == null)
			{
				parentPopup = this.transform.parent.GetComponentInChildren<PlayerAbilityPopup>();
			}
			return parentPopup;
		}
	}

	/// <summary>
	/// バナーイメージ群
	/// </summary>
	private Sprite[] sprPools;
	/// <summary>
	/// 初期化直後
	/// </summary>
	private bool isLoadPhase;

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		if (isLoadPhase)
		{
			return;
		}

        //閉じるボタン
		if (btnClose.ClickAction())
		{
			// The loading panel is hidden here too, so closing before the banner has loaded also
			// removes it.
			isLockScreen = true;
			loadPanel.Hide();
			this.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
			return;
		}
	}

	public void Init()
	{
		GetComponentInsts();
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		
		DebugEx.Log("ABバナー");
		StartCoroutine(LoadRuleImg());
		loadPanel.ShowUp();
	}

	/// <summary>
	/// ルール説明の画像を読み込む
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadRuleImg()
	{
		//AssetBundleからルール説明の画像を持ってくる
		yield return WaitForLoadRuleImg();
	}

	/// <summary>
	/// 拡大消去アニメーションが終了したタイミングで実行
	/// </summary>
	public void BattalionDissolveAnimationEnd()
	{
		ParentPopup.NotifyHelpPopupClose();
	}

	/// <summary>
	/// AssetBundleからルール説明の画像を持ってくる
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitForLoadRuleImg()
	{
		// Waits one frame before starting the bundle load.
		yield return null;

		List<string> bundles = new List<string>();
		string bundlePath = "/Images/pvp/tutorial";
		bundles.Add(bundlePath);
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);

		//ロード終了まで待つ
		do
		{
			// The state is checked after each waited frame, and the loop exits only once it reads
			// Success.
			yield return null;
		}
		while (bundleManager.UpdateLoadState() != ABDef.LoadState.Success);

		//読み込み完了したら、プールに確保しておく
		sprPools = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>();

		//バナー画像を設定
		imgBanner.sprite = sprPools[5];
		imgBanner.enabled = true;

		loadPanel.Hide();

		// The sprites are read into sprPools before the loader list is released.
		bundleManager.ReleaseLoaderList();
	}
}
