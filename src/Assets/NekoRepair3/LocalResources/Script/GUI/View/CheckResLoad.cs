/*
 * Lets a tester type a unit name, loads that unit's stand, library stand, two banner sizes, combat
 * banner, card, thumbnail card and SD sprites from asset bundles, and shows them side by side. The
 * load button runs WaitForLoad, which shows the load panel, runs WaitForResouceLoad to build the
 * bundle path list and poll the bundle manager, then displays the first set. The next and previous
 * buttons step a damage-state index through four entries and a card-rank index through three, both
 * wrapping, and UpdateShowRes reads the shared sprite lists at those indexes. Held textures are
 * unloaded before each new load and when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;


/// <summary>
/// ユニットリソースの読み込み確認用クラス
/// </summary>
public class CheckResLoad : BaseWindow
{
	/// <summary>
	/// Number of unit states loaded for each stand and banner kind; it matches the four labels in
	/// stateName and keeps stateCount within 0..3.
	/// </summary>
	const int BannerStateDiffCount = 4;
	/// <summary>
	/// Number of card ranks loaded for normal and thumbnail cards; it keeps cardGradeCount within
	/// 0..2.
	/// </summary>
	const int CardRankDiffCount = 3;
	#region SerializeField members
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgStand = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgStandLibraly = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgBanner158 = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgBanner188 = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgCard = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgCardThumbnail = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgCombatBanner = null;
	/// <summary>
	/// スプライト格納用UIオブジェクト
	/// </summary>
	[SerializeField]
	Image imgSD = null;
	[SerializeField]
	InputField inputText = null;
	[SerializeField]
	Text lblState = null;
	[SerializeField]
	UGUIMenuButton btnLoad = null;
	[SerializeField]
	UGUIMenuButton btnNext = null;
	[SerializeField]
	UGUIMenuButton btnPreview = null;
	#endregion


	#region private members
	/// <summary>
	/// ロード状態に針対応したスプライトを格納する配列
	/// </summary>
	List<Sprite> listStandSprite = new List<Sprite>();
	List<Sprite> listStandLibrarySprite = new List<Sprite>();
	/// <summary>
	/// ロード状態に針対応したスプライトを格納する配列
	/// </summary>
	List<Sprite> listBanner158Sprite = new List<Sprite>();
	/// <summary>
	/// ロード状態に針対応したスプライトを格納する配列
	/// </summary>
	List<Sprite> listBanner188Sprite = new List<Sprite>();
	/// <summary>
	/// ロード状態に針対応したスプライトを格納する配列
	/// </summary>
	List<Sprite> listCombatSprite = new List<Sprite>();
	/// <summary>
	/// ロード状態に針対応したスプライトを格納する配列
	/// </summary>
	List<Sprite> listCard = new List<Sprite>();
	/// <summary>
	/// ロード状態に針対応したスプライトを格納する配列
	/// </summary>
	List<Sprite> listThumbnailCard = new List<Sprite>();
	/// <summary>
	/// SDスプライト
	/// </summary>
	Sprite sdSprite = null;
	/// <summary>
	/// Labels shown in lblState, indexed by stateCount, so the array length must stay equal to
	/// BannerStateDiffCount.
	/// </summary>
	string[] stateName = new string[4]{ "通常", "小破", "中破", "大破" };
	int stateCount = 0;

	int cardGradeCount = 0;

	/// <summary>
	/// Set only after a load that filled listStandSprite; the paging buttons do nothing while it is
	/// false, which keeps UpdateShowRes from indexing empty lists.
	/// </summary>
	bool isLoad = false;
	#endregion

	#region public method


	#endregion

	#region protected method
	protected override void Start()
	{
		base.Start();
		// Handlers are assigned here, replacing whatever onClick each button held before.
		btnLoad.onClick = OnClickLoad;
		btnPreview.onClick = OnClickPreview;
		btnNext.onClick = OnClickNext;
	}

	void OnDestroy()
	{
		RelaaseSprite();
	}

	/// <summary>
	/// Unloads the texture of each held sprite and empties every list, so the next load fills the
	/// lists from position 0 and their positions line up with stateCount and cardGradeCount.
	/// </summary>
	void RelaaseSprite()
	{
		foreach(var sp in listBanner158Sprite)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listBanner158Sprite.Clear();

		foreach(var sp in listStandSprite)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listStandSprite.Clear();

		foreach(var sp in listStandLibrarySprite)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listStandLibrarySprite.Clear();

		foreach(var sp in listBanner188Sprite)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listBanner188Sprite.Clear();

		foreach(var sp in listCombatSprite)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listCombatSprite.Clear();

		foreach(var sp in listCard)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listCard.Clear();

		foreach(var sp in listThumbnailCard)
		{
			if(sp != null)
				Resources.UnloadAsset(sp.texture);
		}
		listThumbnailCard.Clear();

		if(sdSprite != null)
		{
			Resources.UnloadAsset(sdSprite.texture);
			sdSprite = null;
		}
	}

	/// <summary>
	/// ロードボタン押下時
	/// </summary>
	/// <param name="sender"></param>
	void OnClickLoad(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		StartCoroutine(WaitForLoad());
	}
	/// <summary>
	/// 前へボタン押下時
	/// </summary>
	/// <param name="sender"></param>
	void OnClickPreview(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		if(!isLoad)
			return;

		// Both indexes move together; pressing previous from 0 gives stateCount 3 and
		// cardGradeCount 2.
		stateCount -= 1;
		if(stateCount < 0)
			stateCount = BannerStateDiffCount - 1;
		
		cardGradeCount -= 1;
		if(cardGradeCount < 0)
			cardGradeCount = CardRankDiffCount - 1;
		UpdateShowRes();
	}
	/// <summary>
	/// 次へボタン押下時
	/// </summary>
	/// <param name="sender"></param>
	void OnClickNext(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		if(!isLoad)
			return;

		// Example: three presses from 0 give stateCount 3 but cardGradeCount 0, since the card
		// index wraps after 2.
		stateCount += 1;
		if(stateCount >= BannerStateDiffCount)
			stateCount = 0;
		
		cardGradeCount += 1;
		if(cardGradeCount >= CardRankDiffCount)
			cardGradeCount = 0;
		UpdateShowRes();
	}

	/// <summary>
	/// Expects full lists: four entries in each state list and three in each card list, or the
	/// indexing throws.
	/// </summary>
	void UpdateShowRes()
	{
		imgStand.sprite = listStandSprite[stateCount];
		imgStandLibraly.sprite = listStandLibrarySprite[stateCount];
		imgBanner158.sprite = listBanner158Sprite[stateCount];
		imgBanner188.sprite = listBanner188Sprite[stateCount];
		imgCombatBanner.sprite = listCombatSprite[stateCount];
		imgCard.sprite = listCard[cardGradeCount];
		imgCardThumbnail.sprite = listThumbnailCard[cardGradeCount];
		imgSD.sprite = sdSprite;
		lblState.text = stateName[stateCount];

	}

	IEnumerator WaitForLoad()
	{
		loadPanel.ShowUp(0);

		yield return WaitForResouceLoad();

		loadPanel.Hide(0);
		// A failed load leaves listStandSprite empty, so isLoad turns false and the sprites
		// already on screen are left in place.
		isLoad = listStandSprite.Count > 0;
		if(!isLoad)
			yield break;
		cardGradeCount = 0;
		stateCount = 0;
		UpdateShowRes();
	}

	IEnumerator WaitForResouceLoad()
	{
		// Clearing first means a failed load leaves nothing for the paging buttons to show.
		RelaaseSprite();

		// The order paths are added here fixes the read order below: five groups of four states,
		// two groups of three ranks, then one SD path, 27 entries in all, walked by index in the
		// same order.
		List<string> bundles = new List<string>();
		int index = 0;

		string assetName = string.Empty;
		for(int i = 0;i < BannerStateDiffCount;i++)
		{
			assetName = UnitDef.GetStandImagePath((UnitDef.UnitState)i,inputText.text);
			bundles.Add(assetName);
		}
		for(int i = 0;i < BannerStateDiffCount;i++)
		{
			assetName = UnitDef.GetStandLibraryImagePath((UnitDef.UnitState)i,inputText.text);
			bundles.Add(assetName);
		}
		for(int i = 0;i < BannerStateDiffCount;i++)
		{
			assetName = UnitDef.Get158BannerIconPath((UnitDef.UnitState)i,inputText.text);
			bundles.Add(assetName);
		}
		for(int i = 0;i < BannerStateDiffCount;i++)
		{
			assetName = UnitDef.Get188BannerIconPath((UnitDef.UnitState)i,inputText.text);
			bundles.Add(assetName);
		}
		for(int i = 0;i < BannerStateDiffCount;i++)
		{
			assetName = UnitDef.GetBannerIconImagePath((UnitDef.UnitState)i,inputText.text);
			bundles.Add(assetName);
		}
		for(int i = 0;i < CardRankDiffCount;i++)
		{
			assetName = UnitDef.GetNormalCardPath((UnitDef.UnitRank)i,inputText.text);
			bundles.Add(assetName);
		}
		for(int i = 0;i < CardRankDiffCount;i++)
		{
			assetName = UnitDef.GetThumbnailCardPath((UnitDef.UnitRank)i,inputText.text);
			bundles.Add(assetName);
		}
		assetName = UnitDef.GetSDImagePath(inputText.text);
		bundles.Add(assetName);

		// Only a starting value; the loop assigns state before testing it.
		var state = Quarotor.Common.Resource.ABDef.LoadState.Connecting;
		bundleManager.LoadAssetBundles(bundles.ToArray(), true);

		// Polls once per frame until the manager leaves Connecting; any end state other than
		// Success skips filling the lists.
		do
		{
			yield return null;
			state = bundleManager.UpdateLoadState();
		}
		while(state == Quarotor.Common.Resource.ABDef.LoadState.Connecting);

		if(state == Quarotor.Common.Resource.ABDef.LoadState.Success)
		{
			Sprite sp = null;
			for(int i = 0;i < BannerStateDiffCount;i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listStandSprite.Add(sp);
				index++;
			}
			for(int i = 0;i < BannerStateDiffCount;i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listStandLibrarySprite.Add(sp);
				index++;
			}
			for(int i = 0;i < BannerStateDiffCount;i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listBanner158Sprite.Add(sp);
				index++;
			}
			for(int i = 0;i < BannerStateDiffCount;i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listBanner188Sprite.Add(sp);
				index++;
			}
			for(int i = 0;i < BannerStateDiffCount;i++)
			{
				// Combat banners are picked by name, built from the typed unit name, "_Combat" and
				// the state suffix, rather than taking the first sprite of the bundle.
				string spName = inputText.text + "_Combat" + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)i);
				sp = bundleManager.LoaderList[bundles[index]].GetAsset<Sprite>(spName);
				listCombatSprite.Add(sp);
				index++;
			}
			for(int i = 0;i < CardRankDiffCount;i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listCard.Add(sp);
				index++;
			}
			for(int i = 0;i < CardRankDiffCount;i++)
			{
				sp = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
				listThumbnailCard.Add(sp);
				index++;
			}
			sdSprite = bundleManager.LoaderList[bundles[index]].GetBundleAssets<Sprite>()[0];
			index++;
		}

		// Runs after both success and failure, once the sprites have been taken out of the
		// loaders.
		bundleManager.ReleaseLoaderList();
	}

	#endregion
}
