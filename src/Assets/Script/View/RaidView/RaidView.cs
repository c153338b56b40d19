/*
 * Scene view for the raid screen. Start sets the BGM and the shared menu and player displays,
 * hides resources, instantiates the main raid window from Resources under the canvas, and polls
 * each frame until the scene loader closes. The main window calls back into this view to start
 * combat, switch to the investigation or friend scenes, return home on a connection error, or
 * toggle the loading circle. Starting combat converts the battle response into sortie data on the
 * shared app data before loading the combat scene.
 */
using Quarotor.Common.Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quarotor.Raid
{
    /// <summary>
    /// レイドのビュークラス
    /// </summary>
    public class RaidView : BaseView
    {
        /// <summary>
        /// ウィンドウを貼り付けるCanvas
        /// </summary>
        [SerializeField]
        private Transform transCanvas;
        /// <summary>
        /// ウィンドウを貼り付けるCanvas
        /// </summary>
        public Transform TransCanvas
        {
            get { return transCanvas; }
        }
        /// <summary>
        /// ポップアップ用Canvasのトランスフォーム
        /// </summary>
        [SerializeField]
        private Transform transPopupCanvas;
        /// <summary>
        /// ポップアップ用Canvasのトランスフォーム
        /// </summary>
        public Transform TransPopupCanvas
        {
            get { return transPopupCanvas; }
        }

        /// <summary>
        /// レイドのメインウィンドウ
        /// </summary>
        private RaidMainWindow raidMainWindow;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            // BGM設定
            soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
            // メニューボタンリストを表示します。
            mainFunction.DispMenuList();
            // プレイヤー情報を表示します。
            mainFunction.DispPlayerInfo();
            // 資源は表示しない
            mainFunction.HideMaterialInfo();

            mainFunction.LockMenuBtn(false);
            // MainWindowを貼り付け
            raidMainWindow = Instantiate(Resources.Load<RaidMainWindow>("Prefabs/RaidView/RaidMainWindow"));
            // The window is attached to transCanvas and is kept, because SelectedRaidPnl on it
            // supplies the boss id when sortie data is built.
            raidMainWindow.SetTransform(transCanvas);

            StartCoroutine(WaitCaptureClose());
        }

        private IEnumerator WaitCaptureClose()
        {
            do
            {
                // This checks once per frame and ends only when UpdatePrepareSceane returns true.
                yield return null;
            }
            while (!UpdatePrepareSceane());
        }

        private bool UpdatePrepareSceane()
        {
            // This returns true only when the loader is active and CloseLoader reports it closed;
            // otherwise polling continues.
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
        /// マグマ軍との戦闘開始シーンへ飛ぶ
        /// </summary>
        public void LoadSceneCombat(RaidMainWindow.ResRaidBtl resBtlData)
        {
            // The sortie data is stored on appData before the loading view starts the CombatView
            // scene.
            SetSortieStartData(resBtlData);
            LoadingView loadingView = Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
            loadingView.InitWithSceneName("CombatView");
        }

        /// <summary>
        /// 限定装備画面へ遷移
        /// </summary>
        public void LoadLimitedEquip()
        {
            // The start function is set before the scene change, so the investigation scene opens
            // with SPEquipMake.
            sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SPEquipMake;
            mainFunction.BtnChange(MainFunction.MenuId.MenuInvestigation);
            sceneLoader.LoadNextScene("InvestigationView", SceneLoader.SwitchType.FadeInOut, 0.1F);
        }

        /// <summary>
        /// フレンド画面へ遷移
        /// </summary>
        public void LoadFriendView()
        {
            mainFunction.BtnChange(MainFunction.MenuId.MenuNone);
            sceneLoader.LoadNextScene("FriendView", SceneLoader.SwitchType.FadeInOut, 0.1F);
        }

        /// <summary>
        /// 戦闘開始通信からの値を室内データに変換して格納
        /// </summary>
        /// <param name="resBtl">戦闘開始時の通信で受け取った値</param>
        private void SetSortieStartData(RaidMainWindow.ResRaidBtl resBtl)
        {
            SortieStart sortieStart = ConvertRaidDatToSortie(resBtl);
            // The boss id comes from the currently selected raid panel, while rbdid comes from the
            // battle response.
            sortieStart.token_rbid = raidMainWindow.SelectedRaidPnl.RaidBossInfo.id;
            sortieStart.token_rbdid = resBtl.rbdid;
            appData.sortieStartData = sortieStart;
        }

        /// <summary>
        /// レイド出撃-戦闘開始情報をSortieStartに変換する
        /// </summary>
        private SortieStart ConvertRaidDatToSortie(RaidMainWindow.ResRaidBtl resBtl)
        {
            SortieStart sortie = new SortieStart();
            Enemy_Unit enemyUnit = new Enemy_Unit();
            // The units are filled field by field from the response; only these fields of
            // SortieStart, Enemy_Unit and SallyUnit are set here.
            enemyUnit.leader = resBtl.enemy_info.leader;
            enemyUnit.enemy = resBtl.enemy_info.enemy;
            enemyUnit.boss = resBtl.enemy_info.boss;
            sortie.enemy_unit = enemyUnit;

            SallyUnit sallyUnit = new SallyUnit();
            sallyUnit.selectUnitName = resBtl.player.unit.name;
            sallyUnit.hq_life = resBtl.player.hq_life;
            sallyUnit.hq_def = resBtl.player.hq_def;
            sallyUnit.member = resBtl.player.unit.member;
            sortie.sallyUnit = sallyUnit;

            return sortie;
        }

        /// <summary>
        /// 通信接続エラー時の処理
        /// </summary>
        public void ConectionErrorProcess()
        {
            // Any connection error returns to HomeView, using the same fade settings as the other
            // transitions.
            sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FadeInOut, 0.1F);
        }

        /// <summary>
        /// ロードサークルの可視状態
        /// </summary>
        public void ShowLoadCircle()
        {
            // The loading circle is shown and hidden with zero duration.
            loadPanel.ShowUp(0f);
        }
        public void HideLoadCircle()
        {
            loadPanel.Hide(0f);
        }
    }
}
