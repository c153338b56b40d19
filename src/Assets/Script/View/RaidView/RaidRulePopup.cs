/*
 * How-to-play popup that pages through rule images loaded from an asset bundle. Start locks clicks
 * and shows the loading panel, waits for the bundle, then shows the current page and unlocks.
 * Pages change through the per-page radio buttons or the previous and next buttons. Each change
 * goes through PageUpdate, which swaps the image and disables the arrow at either end. Closing
 * hides the popup and reports action 0, and destroying it unloads the loaded textures.
 */
using Quarotor.Common.GUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    /// <summary>
    /// マグマ軍遊撃徒の遊び方画面
    /// </summary>
    public class RaidRulePopup : BasePopup
    {
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        [Header("Buttons")]
        private UGUIMenuButton btnClose;

        /// <summary>
        /// ページ切り替えラジオボタンコントローラー
        /// </summary>
        [SerializeField]
        private RadioButtonConrtoller radioCtrl;

        /// <summary>
        /// 前ページへボタン
        /// </summary>
        [SerializeField]
        private UGUIMenuButton btnPrev;
        /// <summary>
        /// 次ページへボタン
        /// </summary>
        [SerializeField]
        private UGUIMenuButton btnNext;

        /// <summary>
        /// ルール用ボタンリスト
        /// </summary>
        [SerializeField]
        private List<RadioButtonObj> btnList = new List<RadioButtonObj>();

        /// <summary>
        /// 説明画像を表示しているコンポネント
        /// </summary>
        [SerializeField]
        [Header("Rule Image")]
        private Image imgRule;

        /// <summary>
        /// 読み込んだ説明画像
        /// </summary>
        private Sprite[] ruleSpriteList;

        /// <summary>
        /// 選択中のページ
        /// </summary>
        private int pageIndex = 0;

        /// <summary>
        /// 最大ページ数
        /// </summary>
        private int pageMaxIndex = 0;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            // FindLockClick runs before the coroutine, because the coroutine calls LockClick on
            // its first step.
            FindLockClick();
            StartCoroutine(WaitForShowRule());
        }

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        protected override void GetComponentInsts()
        {
            // The buttons are wired during the base class's component lookup rather than in Start.
            base.GetComponentInsts();
            InitBtns();
        }

        /// <summary>
        /// 表示の更新処理
        /// </summary>
        private void PageUpdate()
        {
            imgRule.enabled = true;
            // pageIndex must fall within ruleSpriteList; the page count is taken from btnList, so
            // the bundle must hold at least as many sprites as there are page buttons.
            imgRule.sprite = ruleSpriteList[pageIndex];

            // With 3 buttons, pageMaxIndex is 2: page 0 disables Prev, page 2 disables Next, and
            // page 1 enables both.
            if (pageIndex <= 0)
            {
                btnPrev.IsEnable = false;
                btnPrev.IsUsed = true;
            }
            else
            {
                btnPrev.IsEnable = true;
                btnPrev.IsUsed = false;
            }

            if (pageIndex >= pageMaxIndex)
            {
                btnNext.IsEnable = false;
                btnNext.IsUsed = true;
            }
            else
            {
                btnNext.IsEnable = true;
                btnNext.IsUsed = false;
            }
        }

        /// <summary>
        /// 破棄時
        /// </summary>
        private void OnDestroy()
        {
            // Each loaded sprite's texture is unloaded explicitly; null entries are skipped.
            if (ruleSpriteList.Length > 0)
            {
                foreach (var tex in ruleSpriteList)
                {
                    if (tex != null)
                    {
                        Resources.UnloadAsset(tex.texture);
                    }
                }
                ruleSpriteList = null;
            }
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void InitBtns()
        {
            // ルール記述ボタン
            pageMaxIndex = btnList.Count - 1;
            // pageMaxIndex is the index of the last button, so 4 buttons give 3; every page button
            // shares OnClickPager.
            for (int i = 0; i < btnList.Count; i++)
            {
                btnList[i].onClick = OnClickPager;
            }

            // 次ページ/前ページボタン
            btnNext.onClick = OnClickNext;
            btnPrev.onClick = OnClickPrev;
            // This highlights the radio button for the current page, which is 0 at start, so the
            // selection matches the first image.
            radioCtrl.SetForceSelect(btnList[pageIndex]);

            // 閉じるボタン
            btnClose.onClick = OnClickClose;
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
        /// ページ移動ボタン押下
        /// </summary>
        private void OnClickPager(Quarotor.Common.GUI.ClickableObj sender)
        {
            RadioButtonObj radioBtn = sender as RadioButtonObj;
            // The page comes from the button's TagNo, not its list position, while Prev and Next
            // index btnList directly, so each button's TagNo must equal its index in btnList.
            pageIndex = radioBtn.TagNo;
            PageUpdate();
        }
        /// <summary>
        /// 前ページボタン押下
        /// </summary>
        private void OnClickPrev(Quarotor.Common.GUI.ClickableObj sender)
        {
            // There is no bounds check here; it relies on PageUpdate having disabled Prev on page
            // 0.
            pageIndex--;
            radioCtrl.SetForceSelect(btnList[pageIndex]);
            PageUpdate();
        }

        /// <summary>
        /// 次ページボタン押下
        /// </summary>
        private void OnClickNext(Quarotor.Common.GUI.ClickableObj sender)
        {
            // Likewise, this relies on Next being disabled once pageIndex reaches pageMaxIndex.
            pageIndex++;
            radioCtrl.SetForceSelect(btnList[pageIndex]);
            PageUpdate();
        }

        #region Coroutine

        private IEnumerator WaitForShowRule()
        {
            LockClick();
            // The loading panel is shown with zero duration and hidden the same way once the page
            // is ready.
            loadPanel.ShowUp(0f);
            yield return WaitForLoadRuleImg();

            imgRule.enabled = true;
            PageUpdate();
            ShowPopup();

            loadPanel.Hide(0f);
            UnlockClick();
        }


        /// <summary>
        /// ルール説明画像のロード
        /// </summary>
        private IEnumerator WaitForLoadRuleImg()
        {
            //------読み込むアセットバンドルパスの取得------
            List<string> bundles = new List<string>();
            string bundlePath = "/Images/raid/tutorial";
            bundles.Add(bundlePath);

            //------ロード開始------
            bundleManager.LoadAssetBundles(bundles.ToArray(), true);
            // 読み込み終わるまで待つ
            do
            {
                // This polls once per frame; the loop ends only when the loader reports Success.
                yield return null;
            }
            while (bundleManager.UpdateLoadState() != Quarotor.Common.Resource.ABDef.LoadState.Success);
            // The sprites are taken for this bundle path before the loader list is released, and
            // kept in ruleSpriteList for OnDestroy to unload.
            ruleSpriteList = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>();
            bundleManager.ReleaseLoaderList();
        }

        #endregion

        /// <summary>
        /// ポップアップを消した後、呼ばれる
        /// </summary>
        protected override void FinishHideAnimProcess()
        {
            base.FinishHideAnimProcess();
            // Action 0 is reported only after the base hide processing has finished.
            PopUpActCallBack(0);
        }
    }
}
