using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine;

/// <summary>
/// 画像取得(一覧用,詳細用,スタンド用)
/// </summary>
public class CDResourceManager: MonoBehaviour
{
	/// <summary>
	/// 閲覧制御
	/// </summary>
	private AssetBundlesManager bundleManager;

	/// <summary>
	/// 閲覧画面
	/// </summary>
	CharaDictionaryView charaView;

	int index;

	/// <summary>
	/// 壁紙細分化一覧作成
	/// </summary>
	private List<UnitThumbnailImage> unitThumbnailImage = new List<UnitThumbnailImage>();

	CDResourceManager.UnitDetailImage unitDetailImage = new CDResourceManager.UnitDetailImage();

	CDResourceManager.UnitStandImage unitStandImage = new CDResourceManager.UnitStandImage();

	List<string> assetNamesList = new List<string>();
	List<string> bundlePathList = new List<string>();

	public static CDResourceManager Instance = null;

	/// <summary>
	/// The unit thumbnail image.
	/// </summary>
	private class UnitThumbnailImage
	{
		/// <summary>
		/// ロック表示のキャラ表示用ID
		/// </summary>
		public int id;
		/// <summary>
		/// 壁紙画像のResourcesストレージから取得した、壁紙を保持する。
		/// </summary>
		public Sprite unitThumbnailSprites;
	}

	private class UnitDetailImage
	{
		/// <summary>
		/// ノーマルスプライトリスト
		/// </summary>
		public Sprite unitNormalCardSprites;
		/// <summary>
		/// SDスプライト
		/// </summary>
		public Sprite sdCharaSprite;
		/// <summary>
		/// ボイス
		/// </summary>
		public AudioClip unitVoice;
	}

	private class UnitStandImage
	{
		/// <summary>
		/// スタンドスプライトリスト
		/// </summary>
		public List<Sprite> unitStandSprites = new List<Sprite>();
	}

	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		charaView = this.GetComponent<CharaDictionaryView>();
		Instance = this;
	}

	/// <summary>
	/// Loads the bundles thumbnail.
	/// </summary>
	public void LoadBundlesThumbnail(List<Chara> charaList)
	{
		string assetName = string.Empty;
		string bundlePath = string.Empty;

		assetNamesList = new List<string>();

		bundlePathList = new List<string>();

		ReleaseThumbnail(unitThumbnailImage);
		unitThumbnailImage = new List<UnitThumbnailImage>();

		for (int i = 0; i < charaList.Count; i++)
		{
			if (charaList[i].state < 0)
			{
				continue;
			}

			// アセット名を決定
			assetName = charaList[i].img;
			assetName = assetName + "_CardT" + UnitDef.GetUnitRankSuffix((UnitDef.UnitRank)charaList[i].rank_comp);

			// データパスを決定
			bundlePath = "/Images/Character/Card/Thumbnail/" + assetName;

			// 情報を格納
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}

		// 読み込み開始
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);

	}

	/// <summary>
	/// Determines whether this instance is thumbnail load finished.
	/// </summary>
	/// <returns><c>true</c> if this instance is thumbnail load finished; otherwise, <c>false</c>.</returns>
	public bool IsThumbnailLoadFinished(List<Chara> charaList)
	{

		ABDef.LoadState res = bundleManager.UpdateLoadState();


		if (res == ABDef.LoadState.Success)
		{
			Sprite sprite = null;
			index = 0;

			for (int i = 0; i < charaList.Count; i++)
			{
				if (charaList[i].state < 0)
				{
					continue;
				}

				CDResourceManager.UnitThumbnailImage utm = new CDResourceManager.UnitThumbnailImage();


				utm.id = charaList[i].id;

				sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
				index++;
 
				utm.unitThumbnailSprites = sprite;

				unitThumbnailImage.Add(utm);
				

			}
			// 取得したデータは解放
			bundleManager.ReleaseLoaderList();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Loads the bundles detail.
	/// </summary>
	public void LoadBundlesDetail(Detail unitDetail)
	{
		string assetName = string.Empty;
		string bundlePath = string.Empty;

		assetNamesList = new List<string>();

		bundlePathList = new List<string>();

		// アセット名を決定
		assetName = unitDetail.img;
		assetName = assetName + "_Card" + UnitDef.GetUnitRankSuffix((UnitDef.UnitRank)unitDetail.rank_comp);

		// データパスを決定
		bundlePath = "/Images/Character/Card/Normal/" + assetName;

		// 情報を格納
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);

		// アセット名を決定
		assetName = unitDetail.img;
		assetName += "_sd";

		// データパスを決定
		bundlePath = "/Images/Character/SD/" + assetName;

		// 情報を格納
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);

		// アセット名を決定
		assetName = VoiceDef.GetVoiceAssetBaseName(unitDetail.voice);
		assetName += VoiceDef.VoiceType._introduction;
		assetName = VoiceDef.ConvertAssetBaseName(assetName, 0);


		// データパスを決定
		bundlePath = VoiceDef.GetVoiceRootPath(unitDetail.voice) + assetName;

		// 情報を格納
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);


		// 読み込み開始
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);

	}

	/// <summary>
	/// Determines whether this instance is detail load finished.
	/// </summary>
	/// <returns><c>true</c> if this instance is detail load finished; otherwise, <c>false</c>.</returns>
	public bool IsDetailLoadFinished(Detail unitDetail)
	{

		ABDef.LoadState res = bundleManager.UpdateLoadState();


		if (res == ABDef.LoadState.Success)
		{
			Sprite sprite = null;
			index = 0;

			//詳細の壁紙を取得
			ReleaseDetail(unitDetailImage);

			sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
			index++;

			unitDetailImage.unitNormalCardSprites = sprite;

			//SDキャラの画像取得
			unitDetailImage.sdCharaSprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
			index++;

			unitDetailImage.unitVoice = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<UnityEngine.AudioClip>()[0];
			index++;
			// 取得したデータは解放
			bundleManager.ReleaseLoaderList();

			return true;
		}

		return false;
	}


	/// <summary>
	/// Loads the bundles Stand.
	/// </summary>
	public void LoadBundleStand(Detail unitDetail)
	{
		string assetName = string.Empty;
		string bundlePath = string.Empty;

		assetNamesList = new List<string>();
		bundlePathList = new List<string>();

		for (int i = 0; i <= unitDetail.state; i++)
		{
			int stateNum = i;

			// アセット名を決定
			assetName = unitDetail.img;
			assetName = assetName + "_StandM" + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)stateNum);

			// データパスを決定
			bundlePath = "/Images/Character/StandLibrary/" + assetName;

			// 情報を格納
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}

		// 読み込み開始
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);

	}

	/// <summary>
	/// Determines whether this instance is Stand load finished.
	/// </summary>
	/// <returns><c>true</c> if this instance is Stand load finished; otherwise, <c>false</c>.</returns>
	public bool IsStandLoadFinished(Detail unitDetail)
	{

		ABDef.LoadState res = bundleManager.UpdateLoadState();

		if (res == ABDef.LoadState.Success)
		{
			Sprite sprite = null;
			index = 0;

			//詳細の壁紙を取得
			ReleaseStand();

			List<Sprite> standSprites = new List<Sprite>();
			for (int i = 0; i <= unitDetail.state; i++)
			{
				sprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
				standSprites.Add(sprite);
				index++;
			}

			unitStandImage.unitStandSprites = standSprites;

			// 取得したデータは解放
			bundleManager.ReleaseLoaderList();


			return true;
		}
		return false;
	}


	/// <summary>
	/// 指定したキャラIDと一致するサムネ画像を取得.
	/// </summary>
	/// <returns>指定したキャラIDと一致するサムネ画像</returns>
	public UnityEngine.Sprite GetThumbnailSprite(int unitID)
	{
		List<UnitThumbnailImage> list = unitThumbnailImage.FindAll(
		    delegate(UnitThumbnailImage unit)
			{
				return unit.id == unitID;
			}
		);

		return list[0].unitThumbnailSprites;
	}

	/// <summary>
	/// ノーマルの画像を取得.
	/// </summary>
	/// <returns>ノーマルの画像.</returns>
	public UnityEngine.Sprite GetNormalSprite()
	{
		return unitDetailImage.unitNormalCardSprites;
	}

	/// <summary>
	/// SDの画像を取得.
	/// </summary>
	/// <returns>SDの画像.</returns>
	public UnityEngine.Sprite GetSDSprite()
	{
		return unitDetailImage.sdCharaSprite;
	}

	/// <summary>
	/// キャラボイスを取得.
	/// </summary>
	/// <returns>キャラボイス.</returns>
	public UnityEngine.AudioClip GetUnitVoice()
	{
		return unitDetailImage.unitVoice;
	}

	/// <summary>
	/// スタンド画像を取得.
	/// </summary>
	/// <returns>スタンド画像.</returns>
	public List<Sprite> GetStandSprites()
	{
		return unitStandImage.unitStandSprites;
	}

	/// <summary>
	/// Releases the thumbnails.
	/// </summary>
	/// <param name="utiList">Uti list.</param>
	private void ReleaseThumbnail(List<UnitThumbnailImage> utiList)
	{
		if (utiList != null)
		{
			foreach (var uti in utiList)
			{
				if (uti.unitThumbnailSprites != null)
				{
					Resources.UnloadAsset(uti.unitThumbnailSprites.texture);
				}
			}
		}
	}


	/// <summary>
	/// Releases the detail.
	/// </summary>
	public void ReleaseDetail()
	{
		ReleaseDetail(unitDetailImage);
	}

	/// <summary>
	/// Releases the detail.
	/// </summary>
	/// <param name="udi">Udi.</param>
	private void ReleaseDetail(UnitDetailImage udi)
	{
		if (udi.sdCharaSprite != null)
		{
			Resources.UnloadAsset(udi.sdCharaSprite.texture);
		}

		if (udi.unitNormalCardSprites != null)
		{
			Resources.UnloadAsset(udi.unitNormalCardSprites.texture);
		}

		if (udi.unitVoice != null)
		{
			Resources.UnloadAsset(udi.unitVoice);
		}
	}

	/// <summary>
	/// Releases the Stand.
	/// </summary>
	public void ReleaseStand()
	{
		ReleaseStand(unitStandImage);

		unitStandImage = new UnitStandImage();
	}

	private void ReleaseStand(UnitStandImage usi)
	{
		if (usi.unitStandSprites.Count > 0)
		{
			for (int i = 0; i < usi.unitStandSprites.Count; i++)
			{
				Resources.UnloadAsset(usi.unitStandSprites[i].texture);
			}
		}
	}

}
