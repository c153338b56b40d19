/*
 * Preloads the tutorial operator image from an asset bundle: StartPreloadAssetBundles requests one
 * bundle, IsPreloadFinished is polled until it returns true, and GetOperatorSprite then returns
 * the sprite, which is null until then. Awake publishes the component through the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

public class TutorialResManager : MonoBehaviour
{
  private AssetBundlesManager bundleManager;
  private Sprite operatorSprite;

  private List<string> bundlePathList = new List<string>();

  public static TutorialResManager Instance = null;

  void Awake()
  {
    bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
    Instance = this;
  }

  public void StartPreloadAssetBundles()
  {
    bundlePathList = new List<string>();
    string operatorPath = string.Empty;
    operatorPath = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
    bundlePathList.Add(operatorPath);

    bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
  }

  public bool IsPreloadFinished()
  {
    ABDef.LoadState loadState = bundleManager.UpdateLoadState();
    if (loadState == ABDef.LoadState.Success)
    {
      // Takes the first Sprite from the only requested path before the loaders are released.
      operatorSprite = bundleManager.LoaderList[bundlePathList[0]].GetBundleAssets<Sprite>()[0];

      bundleManager.ReleaseLoaderList();
      return true;
    }
    return false;
  }

  public Sprite GetOperatorSprite()
  {
    return operatorSprite;
  }
}
