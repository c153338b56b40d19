/*
 * Shows the raid reward popup. SetResData stores the boss and reward data, then starts
 * WaitForConect. That coroutine blocks clicks behind the load panel while WaitForLoadItem loads
 * one icon bundle per new reward key into dictItemIcons. It then fills the boss labels, the
 * contribution, the reward rows and the material counts, shows the popup and plays the win jingle.
 * The close button blocks clicks and hides the popup, and when the hide animation ends the popup
 * callback receives 0.
 */
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Resource;

namespace Quarotor.Raid
{
    /// <summary>
    /// 報酬獲得画面のスクリプト
    /// </summary>
    public class RaidRewardPopup : BasePopup
    {
        /// <summary>
        /// 報酬ボスのアイコン画像
        /// </summary>
        [SerializeField]
        [Header("RaidBoss")]
        private Image imgBoss;

        /// <summary>
        /// ボスレベルのラベル
        /// </summary>
        [SerializeField]
        private Text lblBossLv;

        /// <summary>
        /// ボス名のラベル
        /// </summary>
        [SerializeField]
        private Text lblBossName;

        /// <summary>
        /// エンカウント名
        /// </summary>
        [SerializeField]
        private Text lblEncName;

        /// <summary>
        /// 貢献度ラベル
        /// </summary>
        [SerializeField]
        [Header("Player")]
        private Text lblContribution;

        /// <summary>
        /// 燃料獲得数コンポネント
        /// </summary>
        [SerializeField]
        [Header("Rewards")]
        private RewardItemPnl RwdFuel;

        /// <summary>
        /// 弾薬獲得数コンポネント
        /// </summary>
        [SerializeField]
        private RewardItemPnl RwdAmm;

        /// <summary>
        /// 鋼材獲得数コンポネント
        /// </summary>
        [SerializeField]
        private RewardItemPnl RwdStl;

        /// <summary>
        /// スクロールコンポネント
        /// </summary>
        [SerializeField]
        private ScrollRect scrRwd;

        /// <summary>
        /// 報酬をいれるTransform
        /// </summary>
        [SerializeField]
        private Transform transRewards;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        [Header("Buttones")]
        private UGUIMenuButton btnClose;

        /// <summary>
        /// レイドボスの情報
        /// </summary>
        private RaidMainWindow.InPopRaidBoss bossData;

        /// <summary>
        /// 報酬の情報
        /// </summary>
        private ResRaidReward rewardData;

        /// <summary>
        /// 報酬用のアイコン画像管理クラス
        /// </summary>
        private class RaidItemIconBundle
        {
            /// <summary>
            /// key holds the reward's GetKey value and assetPath the bundle path from CommonRes.
            /// sprite stays null until that bundle has loaded successfully.
            /// </summary>
            public string key;
            public string assetPath;
            public Sprite sprite;
        }

        /// <summary>
        /// 報酬用のアイコン画像管理
        /// </summary>
        private Dictionary<string, RaidItemIconBundle> dictItemIcons = new Dictionary<string, RaidItemIconBundle>();

        /// <summary>
        /// 初期化フラグ
        /// </summary>
        private bool isPrepare;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            Prepare();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Prepare()
        {
            // The flag lets both Start and SetResData call this, while the button handler and the
            // click lock setup still run only once.
            if (!isPrepare)
            {
                FindLockClick();
                InitBtns();
                isPrepare = true;
            }
        }
        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void InitBtns()
        {
            //------閉じるボタン------
            if (btnClose != null)
                btnClose.onClick = this.OnClickClose;
        }

        /// <summary>
        /// 閉じるボタン押下時
        /// </summary>
        private void OnClickClose(Quarotor.Common.GUI.ClickableObj sender)
        {
            LockClick();
            Hide();
        }

        /// <summary>
        /// ポップアップを消した後、呼ばれる
        /// </summary>
        protected override void FinishHideAnimProcess()
        {
            PopUpActCallBack(0);
        }

        #region Private Method

        /// <summary>
        /// 情報をセットして表示
        /// </summary>
        /// <param name="bossInfo">ボスの情報</param>
        /// <param name="resData">討伐報酬データ</param>
        public void SetResData(RaidMainWindow.InPopRaidBoss bossInfo, ResRaidReward resData, Sprite bossSprite = null)
        {
            // Prepare runs here too, because this method can be called before Unity has run Start.
            Prepare();
            bossData = bossInfo;
            rewardData = resData;
            imgBoss.sprite = bossSprite;
            // The labels and rows are filled only at the end of the coroutine, because SetRewards
            // reads sprites that WaitForLoadItem stores in dictItemIcons.
            StartCoroutine(WaitForConect());
        }

        /// <summary>
        /// マテリアル情報の表示
        /// </summary>
        /// <param name="lMat">燃料、弾薬、鋼材の獲得報酬</param>
        private void SetMaterial(MagumaMaterial lMat)
        {
            RwdFuel.SetNum(lMat.fuel);
            RwdAmm.SetNum(lMat.amm);
            RwdStl.SetNum(lMat.steel);
        }

        /// <summary>
        /// 他のアイテムの設定
        /// </summary>
        /// <param name="rwdList">報酬のリスト</param>
        private void SetRewards(List<RewardItem> rwdList)
        {
            // Each row sits 85 units below the previous one, starting at the base position. The
            // content height starts at 85 and grows by 85 per row, so three rewards give 340.
            Vector3 pos = RaidDef.raidRwdBasePos;
            float height = 85f;
            foreach (var item in rwdList ?? new List<RewardItem>())
            {
                RewardItemPnl itemPnl = Instantiate(Resources.Load<RewardItemPnl>("Prefabs/RaidView/RewardItem"));
                itemPnl.SetTransform(pos, transRewards);
                // The indexer relies on WaitForLoadItem having added every reward key. The sprite
                // is still null if the bundle load did not succeed.
                itemPnl.SetReward(item, dictItemIcons[item.GetKey()].sprite);
                pos.y -= 85;
                height += 85;
            }
            Vector2 sizeDelta = scrRwd.content.sizeDelta;
            sizeDelta.y = height;
            scrRwd.content.sizeDelta = sizeDelta;
            // A value of 1 puts the scroll view at the top of the list.
            scrRwd.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// ボス情報の表示
        /// </summary>
        /// <param name="bossName">ボスの名前</param>
        private void SetBossName(string bossName)
        {
            lblBossName.text = bossName;
        }
        /// <summary>
        /// ボスのレベルを表示
        /// </summary>
        /// <param name="lv">ボスのレベル</param>
        private void SetLv(int lv)
        {
            lblBossLv.text = "Lv." + lv.ToString();
        }
        /// <summary>
        /// 発見者情報を表示
        /// </summary>
        /// <param name="name">発見者の名前</param>
        private void SetName(string name, int encType = 0)
        {
            lblEncName.text = "発見者：" + name;
            // For encType 1 a tag is appended to the label. Every other value leaves only the
            // finder's name.
            switch (encType)
            {
                case 0:
                    // 通常マグマ軍エンカウント時
                    break;
                case 1:
                    // 特殊マグマ軍エンカウント時(戦友破壊時にてきるすたーる.)
                    lblEncName.text += "[戦友]";
                    break;
            }
        }
        /// <summary>
        /// プレイヤーの貢献度の設定
        /// </summary>
        /// <param name="bossHP">ボスの最大体力</param>
        /// <param name="dmg">プレイヤーの与ダメージ</param>
        private void SetContribution(int bossHP, int dmg = 0)
        {
            // まずは0%以下にはさせない(ズレ時の修正)
            if (dmg <= 0)
            {
                // This branch returns before the division, so bossHP is never read here. It also
                // uses a shorter label prefix than the normal path.
                lblContribution.text = "貢献度：0%";
                return;
            }

            // For example, 1234 damage against 5000 HP gives 24.68, which is floored to 24%. If
            // bossHP is 0, float division yields infinity, which the cap below turns into 100%.
            float contribution = ((float)dmg / bossHP) * 100f;
            contribution = Mathf.Floor(contribution);

            if (contribution >= 100f)
            {
                contribution = 100f;
            }
            lblContribution.text = "司令官の貢献度：" + contribution + "%";
        }

        #endregion

        #region Coroutine

        /// <summary>
        /// マグマ軍討伐結果がリクエストから帰ってくるのを待機して結果をもらう
        /// </summary>
        private IEnumerator WaitForConect()
        {
            // 画面は見えていない状態でクリック不可&ロード画面表示
            LockClick();
            loadPanel.ShowUp(0f);

            // 通信から帰ってくるのを待機
            yield return WaitForLoadItem(rewardData.rwd);

            // クリック再開&ロード画面消去
            UnlockClick();
            loadPanel.Hide(0f);

            // 戦果画面にボス情報を設定する
            SetBossName(bossData.bossname);
            SetLv(bossData.lv);
            SetName(bossData.name, bossData.enc);
            SetContribution(bossData.hpmax, bossData.dmg);
            SetRewards(rewardData.rwd);

            // 素材情報を設定する
            SetMaterial(rewardData.mg_mat);

            // 戦果モードに画面を遷移
            ShowPopup();

            // 全部の設定ができた時点でSEを再生
            soundManager.PlayJingle(GenAudioRes.JingleClip.RaidWin);
        }

        private IEnumerator WaitForLoadItem(List<RewardItem> rewards)
        {
            // With no rewards there is nothing to load, so the coroutine ends at once and
            // WaitForConect continues.
            if (rewards == null || rewards.Count <= 0)
            {
                yield break;
            }

            //----まずは報酬のアイコンのアセットバンドルをロードする----
            List<string> bundles = new List<string>();

            foreach (var item in rewards)
            {
                string key = item.GetKey();
                // Keys already present, from an earlier call or a duplicate reward in this list,
                // are skipped. Each key therefore requests its bundle only once.
                if (!dictItemIcons.ContainsKey(key))
                {
                    RaidItemIconBundle bundle = new RaidItemIconBundle();
                    bundle.key = key;
                    bundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.id);
                    dictItemIcons[key] = bundle;
                    bundles.Add(bundle.assetPath);
                }
            }

            Quarotor.Common.Resource.ABDef.LoadState result = Quarotor.Common.Resource.ABDef.LoadState.Connecting;
            // アセットバンドルロードリクエスト
            bundleManager.LoadAssetBundles(bundles.ToArray(), true);
            // The loop polls once per frame until the manager's state leaves Connecting.
            do
            {
                yield return null;
                result = bundleManager.UpdateLoadState();
            }
            while (result == Quarotor.Common.Resource.ABDef.LoadState.Connecting);

            // On any result other than Success, no sprites are filled in and the reward rows get
            // null icons.
            if (result == Quarotor.Common.Resource.ABDef.LoadState.Success)
            {
                foreach (var bundle in dictItemIcons.Values)
                {
                    if (bundle.sprite == null)
                    {
                        // The first Sprite in each bundle is taken. Only entries still lacking a
                        // sprite are filled, so icons from earlier loads are kept.
                        bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                    }
                }
            }

            // The loader list is released whatever the load result was.
            bundleManager.ReleaseLoaderList();
        }


        #endregion
    }
}
