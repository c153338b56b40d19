/*
 * Preloads banner sprites for every opponent unit member shown on the maneuver screen.
 * StartPreloadAssetBundles collects members without duplicate chid values and requests one banner
 * bundle per member. IsPreloadFinished is polled until the bundle manager reports success, then
 * pairs each member with the first sprite of its bundle and releases the loaders. GetBannerSprite
 * then looks banners up by chid.
 */
using Quarotor.Common.Resource;
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;

public class MNVResManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static MNVResManager Instance = null;

	private AssetBundlesManager bundleManager;
	// メインシーンバインド用オブジェクト
	private ManeuverView _ManeuverView;

	private List<UnitBanner> unitBanner = new List<UnitBanner>();		
	private List<OpponentUnitMember> memberList = new List<OpponentUnitMember>();
	private List<string> assetNamesList = new List<string>();		// リソース一覧
	private List<string> bundlePathList = new List<string>();		// バンドルパス一覧

	private void Awake() {
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		this._ManeuverView = this.GetComponent<ManeuverView>();
		Instance = this;
	}

	/// <summary>
	/// EnsnetJsonから必要な画像をダウンロードする処理
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		assetNamesList = new List<string>();
		bundlePathList = new List<string>();
		unitBanner = new List<UnitBanner>();

		string assetName = string.Empty;
		string path = string.Empty;
				
		foreach(var oppoItem in _ManeuverView.opponentListData.opponents) {
			foreach(var item in oppoItem.member) {
				OpponentUnitMember mem = item;
				// Members are deduplicated by chid across all opponents, so a character appearing
				// in two opponents' units gets one banner request.
				List<OpponentUnitMember> findMemList = memberList.FindAll(delegate(OpponentUnitMember target){return target.chid == mem.chid;});
				if(findMemList.Count <= 0) {
					memberList.Add(mem);
				}
			}
		}

		int count = memberList.Count;
		for (int i = 0; i < count; i++) {
			if(memberList[i] != null) {
				assetName = memberList[i].img;
				// The banner asset name is the member's img plus the 158x78 banner tag and the
				// suffix for the None unit state, so every opponent banner uses its base state.
				assetName = assetName + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
				path = "/Images/Character/Banner158x78/" + assetName;
				assetNamesList.Add(assetName);
				bundlePathList.Add(path);
			}
		}
		// Paths are sent in memberList order, which IsPreloadFinished relies on when it indexes
		// bundlePathList.
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// プリロードが完了したか
	/// </summary>
	/// <returns><c>true</c>, if preload finished was ised, <c>false</c> otherwise.</returns>
	public bool IsPreloadFinished() {
		// Polls the bundle manager's state. Until it reports Success this returns false and
		// nothing is built, so callers keep calling it each frame.
		ABDef.LoadState state = bundleManager.UpdateLoadState();

		if(state == ABDef.LoadState.Success) {

			int count = memberList.Count;
			int count_bundle = 0;

			Sprite sprite = null;
			
			for (int i = 0; i < count; i++) {
				UnitBanner item = new UnitBanner();
				item.chid = memberList[i].chid;
				List<Sprite> spriteList = new List<Sprite>();
				// count_bundle moves in step with i, so member i takes the first sprite of the
				// i-th requested bundle.
				sprite = bundleManager.LoaderList[bundlePathList[count_bundle]].GetBundleAssets<Sprite>()[0];
				spriteList.Add(sprite);
				count_bundle++;
				item.unitBannerSprite = sprite;
				unitBanner.Add (item);
			}

			// The loaders are released right after the sprites are taken, so this success branch
			// can read them only once.
			bundleManager.ReleaseLoaderList();

			return true;
		}
		return false;
	}

	public Sprite GetBannerSprite(OpponentUnitMember unitMember){
		// Returns the first banner with a matching chid, or null if none has been built yet.
		List<UnitBanner> list = unitBanner.FindAll (delegate(UnitBanner obj){return obj.chid == unitMember.chid;});
		Sprite sprite = null;
		if(list.Count>0) {
			sprite = list[0].unitBannerSprite;
		}
		return sprite;
	}

	private class UnitBanner {
		public int chid;
		public Sprite unitBannerSprite;
	}
}
