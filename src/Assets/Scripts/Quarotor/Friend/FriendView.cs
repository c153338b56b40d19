/*
 * Drives the friend screen: Start plays the menu BGM, shows the menu and player info, creates the
 * friend window under the main canvas, then polls each frame until the scene loader closes. Server
 * calls go through WaitForRequest. The caller first fills one of the three shared request objects,
 * then starts the coroutine with a category. RequestConnect picks the API and payload for that
 * category, and the coroutine waits for the network manager to finish. On success, SuccessProcess
 * loads banner sprites for the returned characters into the dictBundles cache before the callback
 * gets the raw JSON. Sprites are then looked up by image key, and their textures are unloaded when
 * the view is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.Utility;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Friend
{
    public class FriendView : BaseView
    {
        public enum ListMode
        {
            Friend,
            Unapproved,
            Apply
        }

        public enum SearchMode
        {
            Name,
            Random
        }


        [SerializeField]
        Transform transCanvas;

        [SerializeField]
        Transform transPopupCanvas;

        /// <summary>
        /// Read-only access to the serialized popup canvas transform.
        /// </summary>
        public Transform TransPopuupCanvas
        {
            get
            {
                return transPopupCanvas;
            }
        }

        /// <summary>
        /// Null until Start instantiates the prefab, which is why ConectionErrorProcess checks it
        /// before use.
        /// </summary>
        public FriendWindow friendWindow;

        /// <summary>
        /// Thumbnail cache keyed by a character's img value. An entry whose sprite is still null is
        /// a load that has not finished or has failed. RemoveUnloadedThumbnails drops such entries
        /// so the next load requests them again.
        /// </summary>
        Dictionary<string, FriendCharaTumbnail> dictBundles = new Dictionary<string, FriendCharaTumbnail>();

        #region Request Class
        /// <summary>
        /// Response shape for the list and search requests; SuccessProcess reads only the user list
        /// from it.
        /// </summary>
        public class ResFriendBase
        {
            public List<UserInfo> user { get; set; }
            public int friend_max { get; set; }
            public int friend_now { get; set; }
            public int request_num { get; set; }
        }
        /// <summary>
        /// The img value is both the cache key and part of the banner asset path.
        /// </summary>
        public class UserInfo
        {
            public string img { get; set; }
            public int lv { get; set; }
            public string name { get; set; }
            public string title { get; set; }
            public string unit_name { get; set; }
            public string last_login { get; set; }
            public int pid { get; set; }
            public int pf { get; set; }
        }

        /// <summary>
        /// 自分の友人リスト、未承認リスト、申請中リストの要求
        /// </summary>
        public class ReqUserList
        {
            public int mode { get; set; }
        }

        /// <summary>
        /// ユーザーの検索
        /// </summary>
        public class ReqUserSearch
        {
            public int mode { get; set; }
            public string kwd { get; set; }
        }

        /// <summary>
        /// ユーザーの予選隊情報取得
        /// </summary>
        public class ReqUserParam
        {
            public int other_pid { get; set; }
            public int other_pf { get; set; }
        }

        /// <summary>
        /// Response for FriendDetail; its unit's member list supplies the thumbnails to load.
        /// </summary>
        public class ResUserDetail
        {
            public PVPUnitInfo unit { get; set; }
        }
        #endregion
        #region Function
        void Start()
        {
            soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
            // メニューリストを表示
            mainFunction.DispMenuList();
            // プレイヤー基本情報表示
            mainFunction.DispPlayerInfo();

            // Loads the prefab from Resources and clones it, then places the clone under
            // transCanvas.
            friendWindow = Instantiate(Resources.Load<FriendWindow>("Prefabs/FriendView/FriendWindow"));
            friendWindow.SetTransform(transCanvas);

            // Runs alongside the rest of the scene and ends once the scene loader has been closed.
            StartCoroutine(WaitCaptureClose());
        }

        /// <summary>
        /// The do-while yields one frame before the first check, so the loader is never tested in
        /// the frame Start runs.
        /// </summary>
        private IEnumerator WaitCaptureClose()
        {
            do
            {
                yield return null;
            }
            while (!UpdatePrepareSceane());
        }

        /// <summary>
        /// Returns true only when the loader is active and CloseLoader reports true; any other case
        /// returns false, so polling goes on.
        /// </summary>
        private bool UpdatePrepareSceane()
        {
            if (sceneLoader.IsLoaderActive())
            {
                if (sceneLoader.CloseLoader())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unloads the texture behind every cached sprite and clears the cache. Entries with a null
        /// sprite have nothing to unload.
        /// </summary>
        void OnDestroy()
        {
            if (dictBundles.Count > 0)
            {
                foreach (var item in dictBundles.Values)
                {
                    if (item.sprite != null)
                    {
                        Resources.UnloadAsset(item.sprite.texture);
                        item.sprite = null;
                    }
                }
                dictBundles.Clear();
            }
        }
        #endregion

        #region Request Function
        /// <summary>
        /// Shows the load circle and locks the menu first. In this method only the error path hides
        /// the circle and unlocks the menu again.
        /// </summary>
        public IEnumerator WaitForRequest(FriendDef.ReqCategory reqCategory, CallbackEndConnect callback = null)
        {
            ShowLoadCircle();
            mainFunction.LockMenuBtn(true);
            bool isSuccess = false;
            // リクエスト送信
            isSuccess = RequestConnect(reqCategory);

            if (!isSuccess)
            {
                yield break;
            }

            // 通信取得待ち
            while (netManager.WWWState != WWWDef.WWWState.Finish)
            {
                yield return null;
            }

            // 通信結果チェック
            var connectResult = netManager.Result;
            if (connectResult == WWWDef.Result.Success)
            {
                // 取得取得処理
                yield return SuccessProcess(reqCategory);
            }
            else
            {
                ConectionErrorProcess();
                yield break;
            }

            if (callback != null)
            {
                // The callback receives the same JSON string that SuccessProcess deserialized.
                callback(netManager.GetReponsJSON());
            }
        }

        /// <summary>
        /// Maps a category to an API and a payload. The three list categories share one API and
        /// reqUserList. The two searches share reqUserSearch. The four per-user actions all send
        /// reqUserParam to different APIs. Any other category returns false, and WaitForRequest
        /// stops without waiting.
        /// </summary>
        bool RequestConnect(FriendDef.ReqCategory category)
        {
            switch (category)
            {
                case FriendDef.ReqCategory.FriendList:
                case FriendDef.ReqCategory.UnapprovedList:
                case FriendDef.ReqCategory.ApplyingList:
                    return netManager.PostRequest<ReqUserList>(WWWDef.APIType.FriendList, reqUserList);
                case FriendDef.ReqCategory.UserSearch:
                case FriendDef.ReqCategory.RandomSearch:
                    return netManager.PostRequest<ReqUserSearch>(WWWDef.APIType.FriendSearch, reqUserSearch);
                case FriendDef.ReqCategory.FriendDetail:
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendDetail, reqUserParam);
                case FriendDef.ReqCategory.FriendApplying:
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendRequest, reqUserParam);
                case FriendDef.ReqCategory.FrindApproval:
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendApprove, reqUserParam);
                case FriendDef.ReqCategory.FriendDelete:
                    return netManager.PostRequest<ReqUserParam>(WWWDef.APIType.FriendDelete, reqUserParam);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the list, search and detail categories parse a response and load thumbnails. For
        /// example, FriendDelete falls to the default case and yields nothing.
        /// </summary>
        IEnumerator SuccessProcess(FriendDef.ReqCategory category)
        {
            switch (category)
            {
                case FriendDef.ReqCategory.FriendList:
                case FriendDef.ReqCategory.UnapprovedList:
                case FriendDef.ReqCategory.ApplyingList:
                    yield return WaitForLoadCharaThumbnail(JsonUtil.Deserialize<ResFriendBase>(netManager.GetReponsJSON()).user);
                    break;
                case FriendDef.ReqCategory.UserSearch:
                case FriendDef.ReqCategory.RandomSearch:
                    yield return WaitForLoadCharaThumbnail(JsonUtil.Deserialize<ResFriendBase>(netManager.GetReponsJSON()).user);
                    break;
                case FriendDef.ReqCategory.FriendDetail:
                    yield return WaitForLoadCharaThumbnail(JsonUtil.Deserialize<ResUserDetail>(netManager.GetReponsJSON()).unit.member);
                    break;
                default:
                    yield break;
            }
        }

        void ConectionErrorProcess()
        {
            HideLoadCircle();
            mainFunction.LockMenuBtn(false);
            if (friendWindow != null)
            {
                friendWindow.ErrorProcess();
            }
        }

        /// <summary>
        /// Loads banners for the given users and skips any already cached. Example: the cache holds
        /// "a" with a sprite and "b" with a null sprite, and the list has "a", "b" and "c". Entry
        /// "b" is dropped first, then "b" and "c" are added and requested, and "a" is skipped. A
        /// repeated img in the list is added once, because ContainsKey sees the first entry. An
        /// empty list goes straight to ReleaseLoaderList.
        /// </summary>
        public IEnumerator WaitForLoadCharaThumbnail(List<UserInfo> userList)
        {
            List<string> bundles = new List<string>();
            if (userList.Count > 0)
            {
                RemoveUnloadedThumbnails();
                // 未読み込みのキャラのみロードする
                foreach (var member in userList)
                {
                    if (!dictBundles.ContainsKey(member.img))
                    {
                        FriendCharaTumbnail bundle = new FriendCharaTumbnail();
                        bundle.key = string.Copy(member.img);
                        bundle.assetPath = "/Images/Character/Banner158x78/" + member.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
                        dictBundles[bundle.key] = bundle;
                        bundles.Add(bundle.assetPath);
                    }
                }

                var loadState = ABDef.LoadState.Connecting;
                // The array may be empty when every character is already cached.
                bundleManager.LoadAssetBundles(bundles.ToArray(), true);

                do
                {
                    yield return null;
                    loadState = bundleManager.UpdateLoadState();
                }
                while (loadState == ABDef.LoadState.Connecting);

                // On failure, the new entries keep a null sprite, so the next call removes and
                // retries them.
                if (loadState == ABDef.LoadState.Success)
                {
                    foreach (var bundle in dictBundles.Values)
                    {
                        if (bundle.sprite == null)
                        {
                            // Takes the first Sprite found in the bundle at the entry's asset
                            // path; only entries without a sprite are filled.
                            bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                        }
                    }
                }
            }

            // Runs after the sprites have been read out of LoaderList, since they come from its
            // loaders.
            bundleManager.ReleaseLoaderList();
        }

        /// <summary>
        /// Same loading logic as the UserInfo overload, fed by a detail response's unit members.
        /// </summary>
        public IEnumerator WaitForLoadCharaThumbnail(List<UnitMember> memberList)
        {
            List<string> bundles = new List<string>();
            if (memberList.Count > 0)
            {
                RemoveUnloadedThumbnails();
                // 未読み込みのキャラのみロードする
                foreach (var member in memberList)
                {
                    if (!dictBundles.ContainsKey(member.img))
                    {
                        FriendCharaTumbnail bundle = new FriendCharaTumbnail();
                        bundle.key = string.Copy(member.img);
                        bundle.assetPath = "/Images/Character/Banner158x78/" + member.img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
                        dictBundles[bundle.key] = bundle;
                        bundles.Add(bundle.assetPath);
                    }
                }

                var loadState = ABDef.LoadState.Connecting;
                bundleManager.LoadAssetBundles(bundles.ToArray(), true);

                do
                {
                    yield return null;
                    loadState = bundleManager.UpdateLoadState();
                }
                while (loadState == ABDef.LoadState.Connecting);

                if (loadState == ABDef.LoadState.Success)
                {
                    foreach (var bundle in dictBundles.Values)
                    {
                        if (bundle.sprite == null)
                        {
                            bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                        }
                    }
                }
            }

            bundleManager.ReleaseLoaderList();
        }

        /// <summary>
        /// Returns null for an unknown key and for an entry whose load has not succeeded.
        /// </summary>
        public Sprite GetThumbnailSprite(string thumbnaiImg)
        {
            if (dictBundles.ContainsKey(thumbnaiImg))
            {
                return dictBundles[thumbnaiImg].sprite;
            }
            return null;
        }

        /// <summary>
        /// Keys are collected first because removing from a Dictionary while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        private void RemoveUnloadedThumbnails()
        {
            // 読み込みが完了していないキャラは再読み込みの対象にする
            List<string> unloadedKeys = new List<string>();
            foreach (var item in dictBundles)
            {
                if (item.Value.sprite == null)
                {
                    unloadedKeys.Add(item.Key);
                }
            }
            foreach (var key in unloadedKeys)
            {
                dictBundles.Remove(key);
            }
        }

        public void ShowLoadCircle()
        {
            loadPanel.ShowUp(0);
        }

        public void HideLoadCircle()
        {
            loadPanel.Hide(0);
        }
        #endregion
        #region Data Structure
        /// <summary>
        /// Single shared payloads. Callers set their fields before starting WaitForRequest, and
        /// RequestConnect posts whatever they hold at send time. Overlapping requests see the same
        /// instances.
        /// </summary>
        public ReqUserList reqUserList = new ReqUserList();
        public ReqUserSearch reqUserSearch = new ReqUserSearch();
        public ReqUserParam reqUserParam = new ReqUserParam();

        /// <summary>
        /// Cache entry: key is the img value, assetPath is the bundle path built from it, and
        /// sprite stays null until a load succeeds.
        /// </summary>
        private class FriendCharaTumbnail
        {
            public string key;
            public string assetPath;
            public Sprite sprite;
        }
        #endregion
        #region Callback
        /// <summary>
        /// Receives the raw response JSON once a request has succeeded and its thumbnails are
        /// loaded.
        /// </summary>
        public delegate void CallbackEndConnect(string str);
        #endregion
    }
}
