using UnityEngine;
using System.Collections;
using System.Threading;
using System.IO;

namespace Quarotor.Common.Resource
{
    public class AssetWWW : System.IDisposable, IEnumerator
    {
        /// <summary>
        /// Keeps a name-to-CRC dictionary as the parallel lists assetNames and crcs, which the
        /// serialization callbacks rebuild in each direction.
        /// </summary>
        [System.Serializable]
        public class AbCrcList : ISerializationCallbackReceiver
        {
            public System.Collections.Generic.List<string> assetNames;
            public System.Collections.Generic.List<uint> crcs;

            System.Collections.Generic.Dictionary<string, uint> crcDict;

            public AbCrcList()
            {
                assetNames = new System.Collections.Generic.List<string>();
                crcs = new System.Collections.Generic.List<uint>();
            }

            public void OnBeforeSerialize()
            {
                // With no dictionary set, the existing lists are serialized unchanged.
                if (crcDict != null)
                {
                    assetNames = new System.Collections.Generic.List<string>(crcDict.Keys);
                    crcs = new System.Collections.Generic.List<uint>(crcDict.Values);
                }
            }

            public void OnAfterDeserialize()
            {
                // Pairs entries only up to the shorter list, so 5 names and 4 CRCs give 4 entries;
                // a repeated name makes Add throw.
                int count = System.Math.Min(assetNames.Count, crcs.Count);
                crcDict = new System.Collections.Generic.Dictionary<string, uint>(count);
                for (int i = 0; i < count; ++i)
                {
                    crcDict.Add(assetNames[i], crcs[i]);
                }
            }

            public AbCrcList SetDictionary(System.Collections.Generic.Dictionary<string, uint> dict)
            {
                // Stores the caller's dictionary by reference and returns this so the call can be
                // chained.
                this.crcDict = dict;
                return this;
            }

            public uint GetCRC(string key)
            {
                // A key that is not present throws KeyNotFoundException.
                return crcDict[key];
            }
        }
        /// <summary>
        /// Writes one byte buffer to one file on a background thread; isDone becomes true once the
        /// write ends, whether or not it succeeded.
        /// </summary>
        class SaveThread
        {
            private string savePath;
            private byte[] saveBuff;
            private volatile Thread thread;

            private bool isDoneSave;
            private bool isSaveLock;

            public SaveThread(string path, byte[] buff)
            {
                savePath = path;
                saveBuff = buff;
                isDoneSave = false;
            }

            public bool isDone { get { return isDoneSave; } }

            public void Start()
            {
                thread = new Thread(Save);
                thread.Start();
            }
            private void Save()
            {
                // Makes a second Save on the same instance return at once while the first is still
                // writing.
                if (isSaveLock) { return; }
                isSaveLock = true;
                try
                {
                    if (!string.IsNullOrEmpty(savePath) && saveBuff != null && saveBuff.Length > 0)
                    {
                        // FileMode.Create truncates any existing file, so a shorter buffer leaves
                        // no stale tail bytes.
                        using (var fs = new FileStream(savePath, FileMode.Create))
                        {
                            fs.Write(saveBuff, 0, saveBuff.Length);
                        }
                    }
                }
                catch
                {
                    // A failed write removes the partial file, so the next lookup downloads again
                    // instead of reading truncated bytes.
                    if (!string.IsNullOrEmpty(savePath) && File.Exists(savePath))
                    {
                        File.Delete(savePath);
                    }
                }
                finally
                {
                    // Runs on failure as well, so the owning AssetWWW's isDone does not wait
                    // forever on a failed save.
                    isSaveLock = false;
                    isDoneSave = true;
                }
            }

            public void Abort()
            {
                if (thread != null)
                {
                    thread.Abort();
                }
                thread = null;
            }
        }

        public const string CacheDirName = "cache";

        private const int CRCByteLength = 4;

        private WWW www;    //downloadのみ
        /// <summary>
        /// Used only as the extension of the cache file name written by SaveCache.
        /// </summary>
        private uint valueCRC;
        private IEnumerator coroutineAssetLoad;
        private AssetBundle loadedAssetBundle;

        /// <summary>
        /// Holds the bundle bytes, taken from the cache file or copied from the finished download;
        /// it stays null while a download is still running.
        /// </summary>
        private byte[] binaly;

        private SaveThread saveThread;

        public AssetWWW(string url, uint crc = 0, byte[] cachedata = null)
        {
            valueCRC = crc;

            // Copies the cached data so the caller's array is not shared, and no download is
            // started in this case.
            if (cachedata != null)
            {
                binaly = new byte[cachedata.Length];
                cachedata.CopyTo(binaly, 0);
            }
            else
            {
                // Without cached data the download starts immediately, and binaly stays null until
                // SaveCache fills it.
                www = new WWW(url);
            }
        }

        //AssetBundleのバイナリ.unity3dかどうかのチェック用
        private static readonly byte[] AssetBundleHead = { 0x55, 0x6e, 0x69, 0x74, 0x79, 0x46,  0x53 };//2017.4.13f1からヘッダーに"UnityWeb"ではなく"UnityFS"期待が正しい

        /// <summary>
        /// 非同期でアセットバンドルのロードを開始する
        /// </summary>
        /// <param name="mono"></param>
        /// <returns></returns>
        public Coroutine StartLoadAsset(MonoBehaviour mono)
        {
            // The enumerator is kept so TryLoadAssetBundle can tell that an asynchronous load is
            // still in progress.
            coroutineAssetLoad = CheckAndLoadAssetBundle();
            return mono.StartCoroutine(coroutineAssetLoad);
        }

        //======================================================
        // ロードチェック
        //======================================================

        private bool CanAssetLoadBundle()
        {
            // Too few bytes or a null buffer can never hold the expected header.
            if (binaly == null || binaly.Length < AssetBundleHead.Length)
            {
                return false;
            }

            int index = AssetBundleHead.Length;
            // Compares the header from its last byte back to the first; a single mismatch rejects
            // the data.
            while (index-- > 0)
            {
                if (AssetBundleHead[index] != binaly[index])
                {
                    return false;
                }
            }

            return true;
        }
        private IEnumerator CheckAndLoadAssetBundle()
        {

            if (!CanAssetLoadBundle())
            {
                yield break;
            }

            // Any earlier bundle is unloaded with false, which keeps the objects already loaded
            // from it, before it is built again.
            if (loadedAssetBundle != null)
            {
                loadedAssetBundle.Unload(false);
                loadedAssetBundle = null;
            }

            AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(binaly);
            // Polls the request once per frame until Unity finishes building the bundle.
            while (!request.isDone)
            {
                yield return null;
            }

            loadedAssetBundle = request.assetBundle;
            // Clearing this marks the asynchronous load as finished for TryLoadAssetBundle.
            coroutineAssetLoad = null;
        }
        private AssetBundle TryLoadAssetBundle()
        {
            if (loadedAssetBundle != null)
            {
                return loadedAssetBundle;
            }

            // While the asynchronous load runs, this returns null, because loadedAssetBundle is
            // not set yet.
            if (coroutineAssetLoad != null)
            {
                //かならずMonoBehaviour.StartCoroutine(StartLoadAsset())してコルーチンでロードすること
                return loadedAssetBundle;
            }

            if (!CanAssetLoadBundle())
            {
                return null;
            }

            // Falls back to a synchronous load; the result is returned without being stored in
            // loadedAssetBundle.
            return AssetBundle.LoadFromMemory(binaly);
        }

        /// <summary>
        /// ダウンロードが終わってサイズが0だった場合はキャッシュ保存にも失敗
        /// </summary>
        public AssetBundle assetBundle { get { return TryLoadAssetBundle(); } }

        /// <summary>
        /// 進捗度 ダウンロード完了でtrue
        /// </summary>
        public bool isDone
        {
            get
            {
                // Once a save thread exists, completion follows the file write instead of the
                // download.
                if (saveThread != null)
                {
                    //キャッシュ保存中
                    return saveThread.isDone;
                }

                // Cached bytes mean the data was ready as soon as the object was constructed.
                if (binaly != null)
                {
                    //キャッシュから取得できた
                    return true;
                }

                if (www != null)
                {
                    // The first poll that sees a finished download without an error calls
                    // SaveCache, which sets binaly and creates saveThread, so this branch runs at
                    // most once.
                    if (www.isDone && ((binaly == null && string.IsNullOrEmpty(www.error))))
                    {
                        SaveCache();
                    }
                    return www.isDone;
                }
                return false;
            }
        }
        public string error
        {
            get
            {
                // When the data came from the cache there is no WWW, so error and url are null and
                // progress is 0.
                if (www != null)
                {
                    return www.error;
                }
                return null;
            }
        }

        public string url
        {
            get
            {
                if (www != null)
                {
                    return www.url;
                }
                return null;
            }
        }

        public float progress
        {
            get
            {
                if (www != null)
                {
                    return www.progress;
                }

                return 0f;
            }
        }
        public byte[] bytes { get { return binaly; } }

        //======================================================
        // 解放
        //======================================================
        public void Dispose()
        {
            // Releases the bytes, then the bundle, then any running save thread, and finally the
            // download.
            binaly = null;

            if (loadedAssetBundle != null)
            {
                loadedAssetBundle.Unload(false);
            }
            loadedAssetBundle = null;

            if (saveThread != null)
            {
                saveThread.Abort();
            }
            saveThread = null;

            if (www != null)
            {
                www.Dispose();
            }
            www = null;
        }



        /// <see cref="IEnumerator.Current"/>
        public object Current
        {
            get
            {
                // While downloading, the inner WWW is handed to the coroutine runner; when serving
                // from the cache this is null.
                if (www != null)
                {
                    return www;
                }

                return null;
            }
        }

        /// <see cref="IEnumerator.MoveNext"/>
        public bool MoveNext()
        {
            // The runner keeps stepping while isDone is false, and each step polls isDone, which
            // in turn can start the cache save.
            return !this.isDone;
        }

        /// <see cref="IEnumerator.Reset"/>
        public void Reset()
        {
        }




        //======================================================
        //キャッシュ制御
        //======================================================

        private static string CRCFileExtension(uint crc)
        {
            //バイナリ保存中にファイルが消えないように仮に拡張子を付ける
            return string.Format(".{0}", crc);
        }



        private void SaveCache()
        {

            // Saves only a download that has finished without an error.
            if (www == null || !www.isDone || !string.IsNullOrEmpty(www.error))
            {
                return;
            }

            // For example, a URL ending in /chara01?x=1 with CRC 123 gives <cache
            // dir>/chara01.123.
            string savePath = GetCacheDirPath(true) + UrlToCacheName(www.url) + CRCFileExtension(valueCRC);
            byte[] buff = www.bytes;

            // Keeps a private copy for loading, while the save thread writes the original buffer.
            binaly = new byte[buff.Length];
            buff.CopyTo(binaly, 0);


            saveThread = new SaveThread(savePath, buff);
            saveThread.Start();
        }

        public static string GetCacheDirPath(bool isMakeDir = true)
        {
            // Builds <temporaryCachePath>/cache/ with exactly one slash before the folder name.
            string dirpath = Application.temporaryCachePath;

            // temporaryCachePath の末尾に '/' がついていないバージョンがある。
            if (!dirpath.EndsWith("/"))
            {
                dirpath += "/";
            }

            dirpath += string.Format("{0}/", CacheDirName);

            // 保存用ディレクトリの作成
            if (isMakeDir)
            {
                // Creating the folder only when asked lets CleanCache find the path without
                // recreating it.
                if (!Directory.Exists(dirpath))
                {
                    Directory.CreateDirectory(dirpath);
                }
            }

            return dirpath;
        }

        //サーバーURLからキャッシュ上のファイル名に
        public static string UrlToCacheName(string url)
        {
            string result = string.Empty;
            
            // Keeps the text after the last slash; a URL with no slash yields an empty name.
            var spos = url.LastIndexOf("/");
            if (spos >= 0)
            {
                result = url.Substring(spos + 1);
            }

             // Strips any query string, so the same file is found however the query differs.
             spos = result.LastIndexOf("?");
            if (spos >= 0)
            {
                result = result.Substring(0, spos);
            }

            return result;
        }    





        public static AssetWWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {

            // The version argument takes no part in the lookup; only the name and the CRC select
            // the file.
            string cachepath = GetCacheDirPath(true) + UrlToCacheName(url);

            string fileext = CRCFileExtension(crc);

            string dir = Path.GetDirectoryName(cachepath);
            string headsearch = Path.GetFileName(cachepath);
            //crcがゼロの場合は拡張子不明だが、拡張子ごと取ってしまう
            if (crc == 0)
            {
                string[] findpath = Directory.GetFiles(dir, headsearch + ".*");
                if (findpath != null && findpath.Length == 1)
                {
                    fileext = Path.GetExtension(findpath[0]);
                }
            }




            byte[] cachedata = null;
            //キャッシュからバイナリを読み込んで
            //同じCRCのキャッシュから外し、保存が失敗して
            string loadpath = string.Format("{0}{1}", cachepath, fileext);
            // Any cache file that exists is read in full, even when it is empty.
            if (File.Exists(loadpath))
            {
                using (var fs = new FileStream(loadpath, FileMode.Open))
                {
                    int size = (int)fs.Length;
                    if (size > 0)
                    {
                        cachedata = new byte[size];
                        int pos = 0;
                        // Read can return fewer bytes than asked for, so the loop keeps reading
                        // until the whole file has been read.
                        while (size > 0)
                        {
                            int read = fs.Read(cachedata, pos, size);
                            pos += read;
                            size -= read;
                        }
                    }
                }
            }

            //キャッシュフォルダのゴミを掃除
            string[] findfiles = Directory.GetFiles(dir, headsearch + ".*");
            // Deletes every file with the same base name but a different CRC extension, so only
            // the matching version stays on disk.
            foreach (string item in findfiles)
            {
                if (!item.EndsWith(fileext))
                {
                    File.Delete(item);
                }
            }

            //キャッシュのバイナリまたはサーバーからの読み込み
            return new AssetWWW(url, crc, cachedata);
        }



        public static void CleanCache()
        {
            // Passes false so that cleaning never creates the folder it is about to delete.
            string dirpath = GetCacheDirPath(false);

            if (Directory.Exists(dirpath))
            {

                try
                {
                    Directory.Delete(dirpath, true);
                    // If the folder survives the recursive delete, its files are removed and the
                    // delete is tried once more; all exceptions are ignored.
                    if (Directory.Exists(dirpath))
                    {
                        //ディレクトリ消せないならファイルを一旦削除した方がいいかも
                        string[] result = Directory.GetFiles(dirpath);
                        if (result != null && result.Length > 0)
                        {
                            foreach (string item in result)
                            {
                                File.Delete(item);
                            }
                        }

                        Directory.Delete(dirpath, true);
                    }

                }
                catch { }
            }
        }



        public static bool IsAssetExistInCache(string url, int version, uint crc)
        {

            // Resolves the file name the same way as LoadFromCacheOrDownload, but only tests
            // whether it exists, with no read and no cleanup.
            string cachepath = GetCacheDirPath(true) + UrlToCacheName(url);

            string fileext = CRCFileExtension(crc);

            string dir = Path.GetDirectoryName(cachepath);
            string headsearch = Path.GetFileName(cachepath);
            //crcがゼロの場合は拡張子不明だが、拡張子ごと取ってしまう
            if (crc == 0)
            {
                string[] findpath = Directory.GetFiles(dir, headsearch + ".*");
                if (findpath != null && findpath.Length == 1)
                {
                    fileext = Path.GetExtension(findpath[0]);
                }
            }


            //キャッシュからバイナリを読み込んで
            //同じCRCのキャッシュから外し、保存が失敗して
            string loadpath = string.Format("{0}{1}", cachepath, fileext);
            if (File.Exists(loadpath))
            {
                return true;
            }

            return false;
        }
    }
}
