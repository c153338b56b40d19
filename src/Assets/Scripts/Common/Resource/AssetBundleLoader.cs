/*
 * Loads one asset bundle per component in a coroutine, either through the cache with a CRC check
 * or by direct download with the CRC added to the URL. LoadStart starts that coroutine itself,
 * while GetRoutin only builds it for the caller to run. Both set manager, which the load
 * coroutines read, so one of them must come first. State goes from Connecting to Success or Error,
 * and CloseLoader puts it back to Ready; isActiveRoutin blocks a second load while one runs, and
 * isStopFlag carries a cancel from StopRoutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Quarotor.Foundation;


namespace Quarotor.Common.Resource
{
    /// <summary>
    /// AssetBundleLoader
    /// </summary>
    public class AssetBundleLoader : MonoBehaviour
    {
        //ロード状態
        private bool isActiveRoutin = false;
        /// <summary>
        /// Last progress read from currentWWW; it keeps that value after the request is cleared, so
        /// it does not drop back to zero.
        /// </summary>
        private float progress = 0f;
        /// <summary>
        /// Set by StopRoutine and cleared either by the load coroutine after its request returns or
        /// by the next LoadStart.
        /// </summary>
        private bool isStopFlag = false;

        private ABDef.LoadState state;
        private ABDef.ErrorType error;
        private CacheWWW currentWWW = null;
        private AssetBundlesManager manager;
        private AssetBundle bundle = null;
        private IEnumerator currentRoutin = null;



        /// <summary>
        /// The request is disposed only when a coroutine is still running, because a finished load
        /// has already disposed and cleared it.
        /// </summary>
        void OnDestroy()
        {
            // 中断前に止めておく
            if (currentRoutin != null)
            {
                StopCoroutine(currentRoutin);
                if (currentWWW != null)
                {
                    currentWWW.Dispose();
                }
            }
            // Called with no argument, which unloads the bundle but keeps assets already taken
            // from it.
            CloseLoader();
        }

        public ABDef.LoadState State { get { return state; } }
        public AssetBundle Bundle { get { return bundle; } }
        public ABDef.ErrorType Error { get { return error; } }
        /// <summary>
        /// Reading this property also refreshes the cached progress field while a request is in
        /// flight.
        /// </summary>
        public float Progress
        {
            get
            {
                if (currentWWW != null)
                {
                    progress = currentWWW.progress;
                }
                return progress;
            }
        }

        public void LoadStart(string bundleName, bool isUseCache)
        {
            DebugEx.Log(("AssetBundleLoader.LoadStart: BundleName =" + bundleName + ". isUseCache = " + isUseCache.ToString()).Color(UnityEngine.Color.cyan));

            //キャッシュを使用しない場合は、直接ダウンロードさせる
            manager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
            progress = 0f;

            if (CommonDef.IsWebApp(true))
            {
                isUseCache = false;
            }

            state = ABDef.LoadState.Connecting;
            // StopRoutine stops the coroutine before it can reset isActiveRoutin, so without this
            // reset the new coroutine would exit at once on its busy check.
            if (isStopFlag)
            {
                isActiveRoutin = false;
                isStopFlag = false;
            }
            currentRoutin = (isUseCache) ? LoadCacheOrDownload(bundleName) : LoadWithNoCache(bundleName);
            StartCoroutine(currentRoutin);
        }

        /// <summary>
        /// Same setup as LoadStart, but nothing is started and the stop flags are left alone; the
        /// caller must run the returned enumerator.
        /// </summary>
        public IEnumerator GetRoutin(string bundleName, bool isUseCache)
        {
            //キャッシュを使用しない場合は、直接ダウンロードさせる
            manager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
            progress = 0f;

            if (CommonDef.IsWebApp(true))
            {
                isUseCache = false;
            }

            state = ABDef.LoadState.Connecting;
            currentRoutin = (isUseCache) ? LoadCacheOrDownload(bundleName) : LoadWithNoCache(bundleName);
            return currentRoutin;
        }
        public IEnumerator LoadCacheOrDownload(string bundleName)
        {
            // A second call while a load runs ends at once and changes nothing.
            if (isActiveRoutin) {
                yield break;
            }
            isActiveRoutin = true;

            // Waits until the manager has its CRC list, so the CRC lookup below sees the full
            // table.
            while (!manager.IsLoadedCRCList)
            {
                yield return null;
            }
            bundleName = bundleName.ToLower();
            uint crc = 0;
            if (manager.CRCDict != null) {
                // The CRC key drops the first character of the lowered name, e.g. "/ui/title"
                // looks up "ui/title". A missing key leaves crc at 0.
                string crcKey = bundleName.Remove(0,1);

                if (!manager.CRCDict.ContainsKey(crcKey)) {
                    DebugEx.Log(("AssetBundleLoader.LoadCacheOrDownload: BundleName =" + bundleName + ". CRCKey Not Found.CRC Key = " + crcKey).Color(Color.yellow));
                } else {
                    crc = manager.CRCDict[crcKey];
                }
            }
            currentWWW = CacheWWW.LoadFromCacheOrDownload(
                ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + bundleName
                , 1, crc);
            yield return currentWWW;

            // A stop that arrives during the request skips the result and leaves state as it was.
            if (isStopFlag)
            {
                currentRoutin = null;
                isActiveRoutin = false;
                isStopFlag = false;
                yield break;
            }

            if (currentWWW.error != null)
            {
                DebugEx.LogError(currentWWW.error);
                DebugEx.LogError(currentWWW.url);
                error = ABDef.ErrorType.Critical;
                state = ABDef.LoadState.Error;
            }
            else
            {
                bundle = currentWWW.assetBundle;
                state = ABDef.LoadState.Success;
            }

            // The request is disposed on both success and error; the bundle reference taken above
            // stays in the field.
            currentWWW.Dispose();
            currentWWW = null;

            currentRoutin = null;
            isActiveRoutin = false;
        }
        public IEnumerator LoadWithNoCache(string bundleName)
        {
            if (isActiveRoutin) {
                yield break;
            }
            isActiveRoutin = true;

            while (!manager.IsLoadedCRCList)
            {
                yield return null;
            }
            bundleName = bundleName.ToLower();
            string loadUrl = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + bundleName;

            uint crc = 0;
            if (manager.CRCDict != null) {
                string crcKey = bundleName.Remove(0, 1);
                if (!manager.CRCDict.ContainsKey(crcKey)) {
                    DebugEx.Log(("AssetBundleLoader.LoadCacheOrDownload: BundleName =" + bundleName + ". CRCKey Not Found.CRC Key = " + crcKey).Color(Color.yellow));
                } else {
                    crc = manager.CRCDict[crcKey];
                }
            }

            // With a CRC of 42, the URL ends in "?crc=42"; a missing key gives "?crc=0".
            loadUrl = loadUrl + "?crc=" + crc.ToString();

            currentWWW = new CacheWWW(loadUrl,0, null);
            yield return currentWWW;

            if (isStopFlag)
            {
                currentRoutin = null;
                isActiveRoutin = false;
                isStopFlag = false;
                yield break;
            }

            if (currentWWW.error != null)
            {
                DebugEx.LogError("LoadWithNoCache:" + loadUrl);
                DebugEx.LogError("LoadWithNoCache:" + currentWWW.error);

                error = ABDef.ErrorType.Critical;
                state = ABDef.LoadState.Error;
            }
            else
            {
                bundle = currentWWW.assetBundle;
                state = ABDef.LoadState.Success;
            }

            currentWWW.Dispose();
            currentWWW = null;

            currentRoutin = null;
            isActiveRoutin = false;
        }



        /// <summary>
        /// Unity cannot stop a coroutine that was started from another component, so a routine
        /// taken from GetRoutin and run elsewhere keeps going. isStopFlag still makes that routine
        /// drop its result.
        /// </summary>
        public void StopRoutine()
        {
            isStopFlag = true;
            if (currentRoutin != null)
            {
                StopCoroutine(currentRoutin);
            }
            // A full unload also destroys the assets that were loaded from the bundle.
            CloseLoader(true);
        }


        /// <summary>
        /// Needs a loaded bundle, so it should be called only when State is Success.
        /// </summary>
        public T GetAsset<T>(string assetName) where T : UnityEngine.Object
        {
            return bundle.LoadAsset<T>(assetName);
        }
        public T[] GetBundleAssets<T>() where T : UnityEngine.Object
        {
            return bundle.LoadAllAssets<T>();
        }

        public void CloseLoader(bool isFullUnload = false)
        {
            if (bundle != null)
            {
                bundle.Unload(isFullUnload);
            }
            // The bundle field is not set to null here, so Bundle still returns the unloaded
            // object.
            state = ABDef.LoadState.Ready;
        }
    }
}
