using LitJson;
using Quarotor.Foundation;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace Quarotor.Common.Resource
{
    /// <summary>
    /// アセットバンドルの制御クラス
    /// ########## 仕様 #################
    /// シングルトン
    /// 常駐させておくこと！
    /// 出力ディレクトリ <プロジェクト名>/AssetBundles/
    /// バンドル名（キー）小文字！
    /// </summary>
    public class AssetBundlesManager : SingletonMonoBehaviour<AssetBundlesManager>
    {
        [SerializeField] private AssetBundleLoader loaderBase;

        public enum CacheLoadState {
            None,
            LoadRequest,
            DugOutLoading,
            Loading,
            Finish,
            Error
        }

        private const int MaxOfRoutinNum     = 10;

        //ステート短く書き過ぎた…わかりにくかったらごめんなさい殴
        private Dictionary<string, AssetBundleLoader> loaderList = new Dictionary<string, AssetBundleLoader>();
        private List<string> keyList = new List<string>();

        public Dictionary<string, AssetBundleLoader> LoaderList
        {
            get { return loaderList; }
        }

        private ABDef.LoadState state;

        public ABDef.LoadState State
        {
            get { return state; }
        }

        private float progress;

        private GeneralInfoPopup genInfoPop;        //汎用インフォポップ（エラー用）

        private AssetBundleManifest manifest;
        private bool isLoadedCRCList = false;
        private Dictionary<string,uint> crcDict;

        public bool IsLoadedCRCList
        {
            get { return isLoadedCRCList;  }
        }

        public Dictionary<string, uint> CRCDict
        {
            get { return crcDict; }
        }

        private CacheLoadState  chacheLoadState    = CacheLoadState.None;
        private string[] assetList;
        private int          loadedCount = 0;
        private int          loadIndex   = 0;
        private int          reserveCount = 0;

        void Awake()
        {
            if (this != Instance)
            {
                Destroy(this);
                return;
            }

            ServicePointManager.DefaultConnectionLimit = 100;
            ServicePointManager.ServerCertificateValidationCallback
               = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);
        }

        private bool RemoteCertificateValidationCallback(System.Object sender,
                          X509Certificate certificate,
                          X509Chain chain,
                          SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }


        private void Start()
        {
            progress = 0;
            this.state = ABDef.LoadState.Ready;

            //途中シーンから開始した場合
            if (SceneManager.GetActiveScene().name != "TitleView")
            {
                StartCoroutine(LoadCRCList(true));
            }
        }

        public AssetBundleLoader GetLoader() {
            var loader = Instantiate(loaderBase);
            loader.transform.SetParent(this.transform);
            return loader;

        }

        public void LoadAssetBundle(string bundlePath, bool isUseCache = true) {

            // Webアプリ時はキャッシュを無効にする
            if (CommonDef.IsWebApp(true))
            {
                isUseCache = false;
            }

            if (CommonDef.IsSmartPhoneApp())
            {
                Application.targetFrameRate = 60;
            }

            var loader = Instantiate(loaderBase);
            loader.transform.SetParent(this.transform);

            loader.LoadStart(bundlePath, isUseCache);

            loaderList.Add(bundlePath, loader);
            keyList.Add(bundlePath);
            progress = 0;
        }

        public void LoadAssetBundles(string[] bundlePaths, bool isUseCache = true)
        {
            if (state == ABDef.LoadState.Connecting) return;

            // 強制＜開発＞ItemViewリストから来ない限りは初回が必ずキャッシュ読込否になる
            if (CommonDef.IsWebApp(true))
            {
                isUseCache = false;
            }

            if (CommonDef.IsSmartPhoneApp())
            {
                Application.targetFrameRate = 60;
            }

            this.state = ABDef.LoadState.Connecting;
            ReleaseLoaderList();
            for(var i=0; i<bundlePaths.Length; i++) {

                // 重複を防ぐ
                if (keyList.Contains(bundlePaths[i])) continue;

                var loader = Instantiate(loaderBase);
                loader.transform.SetParent(this.transform);

                loaderList.Add(bundlePaths[i], loader);
                keyList.Add(bundlePaths[i]);

                loader.LoadStart(bundlePaths[i], isUseCache);
            }
        }

        public ABDef.LoadState UpdateLoadState()
        {
            bool isSuccess = true;
            progress = 0;

            for(var i=0; i<loaderList.Count; i++)
            {
                if(isSuccess && loaderList[keyList[i]].State == ABDef.LoadState.Connecting)
                {
                    isSuccess = false;
                }
                progress += loaderList[keyList[i]].Progress;
                if (loaderList[keyList[i]].State == ABDef.LoadState.Error)
                {
                    StopAllCoroutines();
                    ReleaseLoaderList();
                    ShowErrorMessage();
                    return ABDef.LoadState.Error;
                }
            }

            return isSuccess ? ABDef.LoadState.Success : ABDef.LoadState.Connecting;
        }

        public float GetProgress()
        {
            if (loaderList.Count == 0) return 1f;
            var ret = progress / (float)loaderList.Count;
            return ret;
        }

        public void ReleaseLoader(string key) {
            Destroy(loaderList[key].gameObject);
            loaderList.Remove(key);
            keyList.Remove(key);
        }

        public void ReleaseLoaderList() {
            for (var i = 0; i < loaderList.Count; i++) {
                Destroy(loaderList[keyList[i]].gameObject);
            }

            loaderList.Clear();
            keyList.Clear();

            if (CommonDef.IsSmartPhoneApp())
            {
                Application.targetFrameRate = 30;
            }

            this.state = ABDef.LoadState.Ready;
        }

        /// <summary>
        /// バンドルがキャッシュにあるかどうか。CRCチェックもかかる。
        /// </summary>
        /// <param name="bundlePath">バンドルのパス、Resources.Loadの要領で</param>
        /// <returns>true = キャッシュにある<br />
        ///          false  = キャッシュにない
        /// </returns>
        public bool CheckCacheHit(string bundlePath) {

            string cashPath = bundlePath;

            //バンドルパスの先頭が/なら、取り除く
            if (cashPath.StartsWith("/")) {
                cashPath = cashPath.Remove(0, 1);
            }

            if (cashPath == ABDef.CRCDataAssetName) {
                return true;
            }

            return CacheWWW.IsAssetExistInCache(bundlePath, ABDef.BundleVersion, CRCDict[cashPath]);
        }

        //============================================================
        //キャッシュ削除
        //============================================================

        //ゲーム内の全キャッシュを削除
        public void ClearAllCache()
        {
            CacheWWW.CleanCache();
        }

        //指定バンドルの全バージョンのキャッシュを削除
        public void DeleteBundleFromCache(string bundleName) {
            StartCoroutine(DeleteBundleCacheRoutin(bundleName));
        }

        public IEnumerator DeleteBundleCacheRoutin(string bundleName) {
            //保存されていない場合は早期リターン
            if (!CheckCacheHit(bundleName)) {
                yield break;
            }

             uint dummyCRCVersion = 1;
             bool isCacheHit = true;

            //CRCを変えながらキャッシュを削除していく
            while (isCacheHit) {

                string loadPath = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + bundleName;

                var www = WWW.LoadFromCacheOrDownload(loadPath, ABDef.BundleVersion, dummyCRCVersion);
                yield return www;

                if (www.error != null)
                {
                    DebugEx.Log("Error:" + www.error);
                }
                else
                {
                    DebugEx.Log("Loaded");

                    //ダミーCRCのバンドルがWebにアップロードされていた場合
                    //このチェックをしないと、ダミーCRCのバンドルがキャッシュされてしまう
                    if (www.assetBundle != null)
                    {
                        DebugEx.Log("CRC == dummyCRC");
                        www.assetBundle.Unload(true);
                    }
                }

                isCacheHit = CheckCacheHit(bundleName);

                //まだ残っていれば、CRCを変えて再度ダウンロード
                if (isCacheHit) {
                    dummyCRCVersion++;
                }

                www.Dispose();
            }

            DebugEx.Log("Delete Finished.");

        }

        // キャッシュ読込関係

        // 多重起動防止
        static Dictionary<string, int> ps = new Dictionary<string, int>();
        static Dictionary<string, int> pu = new Dictionary<string, int>();

        // キャッシュ読み込みの進捗率を見る
        public float GetCacheLoadProgress()
        {
            if (assetList == null) return 0f;
            return (float)loadedCount / (float)assetList.Length;
        }

        // アセットバンドルのキャッシュをダウンロード
        public void RequestLoadBundlesForCache(string[] _assetList) {

            if (CommonDef.IsSmartPhoneApp())
            {
                Application.targetFrameRate = 60;
            }

            chacheLoadState = CacheLoadState.LoadRequest;
            loadedCount = 0;
            loadIndex = 0;
            reserveCount = 0;
            assetList = _assetList;
        }

        public CacheLoadState UpdateLoadBundleForCache()
        {
            switch(chacheLoadState)
            {
                case CacheLoadState.None:
                    break;

                case CacheLoadState.LoadRequest:
                    if (loadIndex >= assetList.Length)
                    {
                        chacheLoadState = CacheLoadState.Loading;
                        break;
                    }
                    if(reserveCount <= MaxOfRoutinNum)
                    {
                        reserveCount++;
                        StartCoroutine(LoadBundlesForCache(assetList[loadIndex]));
                        loadIndex++;
                        if (loadIndex >= assetList.Length)
                        {
                            chacheLoadState = CacheLoadState.Loading;
                        }
                    }
                    else{ chacheLoadState = CacheLoadState.DugOutLoading; }
                    break;

                case CacheLoadState.DugOutLoading:
                    if (reserveCount < MaxOfRoutinNum) { chacheLoadState = CacheLoadState.LoadRequest; }
                    break;

                case CacheLoadState.Loading:
                    if(loadedCount == assetList.Length)
                    {
                        chacheLoadState = CacheLoadState.Finish;

                        if (CommonDef.IsSmartPhoneApp())
                        {
                            Application.targetFrameRate = 30;
                        }
                    }
                    break;

                case CacheLoadState.Finish:break;

                case CacheLoadState.Error:              break;
            }

            return chacheLoadState;

        }

        // マニフェストからアセットバンドルの名称一覧を取得
        public IEnumerator GetBundleManifest(System.Action<string[]> CallBack) {
            //マニフェストの取得
            string path = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles();//ここが、フォルダだけを指定しないと行けなかったり、ファイルまで
                                                                                                                //指定しないと行けなかったりで変わるみたいです。
            var www = new WWW(path + "/" + ABDef.GetPlatformFolderForAssetBundles());
            yield return www;

            if (www.error != null)
            {
                DebugEx.LogError(www.url);
                DebugEx.LogError(www.error);
                ShowErrorMessage();
            }
            else
            {
                var manifestBundle = www.assetBundle;
                manifest = manifestBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
                assetList = manifest.GetAllAssetBundles();
                manifestBundle.Unload(false);

                CallBack(assetList);
            }
            www.Dispose();
        }

        // 指定されたアセットバンドルがcrc_list中に存在するかチェック
        public bool IsAssetExist(string bundlePath)
        {
            bundlePath = bundlePath.ToLower();
            return CRCDict.ContainsKey(bundlePath);
        }

        private IEnumerator LoadBundlesForCache(string bundlePath) {

            uint crc = 0;
            if (CRCDict != null)
            {
                string crcKey = bundlePath;
                if (crcKey.StartsWith("/"))
                {
                    crcKey = crcKey.Remove(0, 1);
                }
                if (!CRCDict.ContainsKey(crcKey))
                {
                    DebugEx.Log(AnyExtensions.Color("CRCNotContain Key is " + crcKey, Color.magenta));
                    loadedCount++;
                    reserveCount--;
                    yield break;
                }
                crc = CRCDict[crcKey];
            }
            string path = ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + "/" + bundlePath;
            using (CacheWWW www = CacheWWW.LoadFromCacheOrDownload(path, ABDef.BundleVersion, crc))
            {
                yield return www;

                if (www.error != null)
                {
                    DebugEx.Log(www.url);
                    DebugEx.Log(www.error);
                }
            }
            loadedCount++;

            reserveCount--;
        }

        public IEnumerator LoadCRCList(bool throwError)
        {
            string param = "?crc=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            using (var www = new WWW(ABDef.GetRelativePath() + ABDef.GetPlatformFolderForAssetBundles() + "/" + ABDef.CRCDataAssetName + param))
            {
                yield return www;

                if (www.error != null)
                {
                    DebugEx.Log(www.url);
                    DebugEx.Log(www.error);
                    if (!throwError)
                    {
                        ShowErrorMessage();
                    }
                    else
                    {
                        isLoadedCRCList = true;
                    }
                }
                else
                {
#if UNITY_EDITOR
                    if(www.assetBundle == null)
                    {
                        Debug.Log("まだデータ登録をしていないため、CRCデータが取得できません");
                        isLoadedCRCList = true;
                        yield break;
                    }
#endif

                    var crcTsv = www.assetBundle.LoadAllAssets<TextAsset>()[0];

                    //Unity2017.4.13f1だと、文字列を取ったときに
                    //解析不能な不正データが含まれているので除去する必要がある
                    string jsonStr = string.Copy(crcTsv.text).Trim();

                    crcDict = JsonUtil.Deserialize<Dictionary<string, uint>>(jsonStr);
                    www.assetBundle.Unload(false);

                    DebugEx.Log("CRC List Loaded. List Count -> " + crcDict.Count);

                    isLoadedCRCList = true;
                }
            }
        }

        public void GenInfoPopupClosed(int act)
        {
            Destroy(genInfoPop.gameObject);

            switch (SceneManager.GetActiveScene().name)
            {
                case "TitleView":
                case "OpeningView":
                case "HomeView":
                case "PostSelectionView":
                    SceneLoader.Instance.LoadNextScene("TitleView", SceneLoader.SwitchType.AsyncNoWait, 0f);
                    break;
                default:
                    SceneLoader.Instance.LoadNextScene("HomeView", SceneLoader.SwitchType.MoveCurScene | SceneLoader.SwitchType.AsyncNoWait, 0.1f);
                    break;
            }

            var loading = FindObjectOfType<LoadingView>();
            if(loading != null)
            {
                Destroy(loading.gameObject);
                loading = null;
            }

            //■ 2018/9/21：ボイスバンドル再読込対策
            //アセットバンドル読込みに失敗した時にアセットバンドルをアンロードしないままアプリを終了するので
            //次回起動時にアセットバンドル読込みに失敗する
            //とりあえず「エラー→Title→強制終了の場合、ボイス再生は不可」で対処
            ReleaseLoaderList();
        }

        private void ShowErrorMessage()
        {
            genInfoPop = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));

            genInfoPop.transform.SetParent(GlobalBox.Instance.GlobalCanvas);
            genInfoPop.transform.localPosition = Vector3.zero;
            genInfoPop.transform.localScale = Vector3.one;
            genInfoPop.Show(GenInfoPopupClosed);

            string title = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorTitle);
            string errMsg = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorMessage);

            switch (SceneManager.GetActiveScene().name)
            {
                case "TitleView":
                case "OpeningView":
                case "HomeView":
                case "PostSelectionView":
                    errMsg = errMsg + AppData.GetStr(CommonRes.GenInfoText.BackToTitle);
                    break;
                default:
                    errMsg = errMsg + AppData.GetStr(CommonRes.GenInfoText.BackToHome);
                    break;
            }

            genInfoPop.SetTitleAndMessage(title, errMsg);
        }
    }
}
