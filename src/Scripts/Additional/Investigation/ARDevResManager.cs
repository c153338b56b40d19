/*
 * Preloads weapon plan sprites from asset bundles for the development tree rows whose state is 1,
 * then caches each sprite under its arms id. The expected order is StartPreloadAssetBundles once,
 * then polling IsPreloadFinished until it returns true, and only then GetWeaponPlanSprite lookups.
 * ReleaseImage unloads the cached textures afterwards. Awake publishes the component through the
 * static Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class ARDevResManager : MonoBehaviour {
    private class ArmsList {
        public int aid;
        public Sprite armsSprite;
    }
    
    private AssetBundlesManager bundleManager;
    private InvestigationView _InvestigationView;
    private List<ArmsList> armsList = new List<ArmsList>();

    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();
    
	public static ARDevResManager Instance = null;
	
    private void Awake() {
        bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        _InvestigationView = GetComponent<InvestigationView>();
        Instance = this;
    }
	
    public void StartPreloadAssetBundles() {
        assetNamesList = new List<string>();
        bundlePathList = new List<string>();
        armsList = new List<ArmsList>();
        string assetPath = string.Empty;
        string bundlePath = string.Empty;
        // Only rows with state 1 contribute, one bundle path per arm, so the position of each path
        // in bundlePathList is what IsPreloadFinished later matches.
        for (int i = 0, max = _InvestigationView.arDevTreeData.lists.Length; i < max; i++) {
            if (_InvestigationView.arDevTreeData.lists[i].state == 1) {
                for (int j = 0; j < _InvestigationView.arDevTreeData.lists[i].arms.Length; j++) {
                    assetPath = "/Images/WeaponPlan/" + _InvestigationView.arDevTreeData.lists[i].arms[j].img;
                    bundlePath = assetPath;
                    assetNamesList.Add(assetPath);
                    bundlePathList.Add(bundlePath);
                }
            }
        }
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    public bool IsPreloadFinished() {
        ABDef.LoadState state = bundleManager.UpdateLoadState();
        if (state == ABDef.LoadState.Success) {
            int rows = _InvestigationView.arDevTreeData.lists.Length;
            int k = 0;
            // This walks the rows and arms in the same order StartPreloadAssetBundles used, so
            // counter k lines up with bundlePathList. The tree data must not change between the
            // two calls. Each bundle yields only its first Sprite.
            for (int i = 0; i < rows; i++) {
                if (_InvestigationView.arDevTreeData.lists[i].state == 1) {
                    for (int j = 0; j < _InvestigationView.arDevTreeData.lists[i].arms.Length; j++) {
                        ArmsList tItem = new ArmsList();
                        tItem.aid = _InvestigationView.arDevTreeData.lists[i].arms[j].id;
                        tItem.armsSprite = bundleManager.LoaderList[bundlePathList[k]].GetBundleAssets<Sprite>()[0];
                        k++;
                        // StartPreloadAssetBundles resets armsList, but this method does not, so
                        // each successful call appends another full set.
                        armsList.Add(tItem);
                    }
                }
            }
            // Loaders are released only after every sprite has been taken from them.
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    public void ReleaseImage() {
        ReleaseImage(armsList);
    }

    private void ReleaseImage(List<ArmsList> imgList) {
        foreach (ArmsList tItem in imgList) {
            if (tItem.armsSprite != null) {
                Resources.UnloadAsset(tItem.armsSprite.texture);
            }
        }
    }

    public Sprite GetWeaponPlanSprite(int armID) {
        Sprite tSprite = null;
        List<ArmsList> tFind = armsList.FindAll((ArmsList aL) => {
            return aL.aid == armID;
        });
        // With no matching id, tFind is empty and indexing it throws ArgumentOutOfRangeException.
        // With duplicate ids, the first match is used.
        tSprite = tFind[0].armsSprite;
        return tSprite;
    }
}
