/*
 * Slide-in modal that shows the player's raid record: highest level, normal and rare encounter
 * counts, the player's and comrades' join counts, crushed enemy count, and the first boss's name,
 * image and date range, plus a scrolling message. Start only wires the close button, which calls
 * ClosePopup. The caller fills everything through SetResData, passing the record, the boss list
 * and a lookup from image key to sprite.
 */
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    /// <summary>
    /// マグマ軍記録モーダル.
    /// </summary>
    public class RaidRecordModal : PVPSlideInModalBase
    {
        /// <summary>
        /// プレイヤー名ラベル
        /// </summary>
        [SerializeField]
        private Text lblUserName;

        /// <summary>
        /// 最高レベルラベル
        /// </summary>
        [Header("Encount")]
        [SerializeField]
        private Text lblMaxLv;

        /// <summary>
        /// ノーマルエンカウント回数ラベル
        /// </summary>
        [SerializeField]
        private Text lblNormalEnc;

        /// <summary>
        /// レアエンカウント回数ラベル
        /// </summary>
        [SerializeField]
        private Text lblRareEnc;

        /// <summary>
        /// レアエンカウントタイトルラベル
        /// </summary>
        [SerializeField]
        private Text lblRareEncTitle;

        /// <summary>
        /// プレイヤーの参加回数ラベル
        /// </summary>
        [Header("Challenge")]
        [SerializeField]
        private Text lblUserJoin;

        /// <summary>
        /// 戦友の参加回数ラベル
        /// </summary>
        [SerializeField]
        private Text lblLeliefJoin;

        /// <summary>
        /// マグマ軍殲滅数ラベル
        /// </summary>
        [SerializeField]
        [Header("Crush")]
        private Text lblCrushNum;

        /// <summary>
        /// ボス名
        /// </summary>
        [SerializeField]
        [Header("Boss Info")]
        private Text lblBossName;

        /// <summary>
        /// ボス画像
        /// </summary>
        [SerializeField]
        private Image imgBoss;

        /// <summary>
        /// 開始日ラベル
        /// </summary>
        [SerializeField]
        private Text lblStartDate;

        /// <summary>
        /// 終了日ラベル
        /// </summary>
        [SerializeField]
        private Text lblEndDate;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [Header("Button")]
        [SerializeField]
        private UGUIMenuButton btnClose;

        /// <summary>
        /// 移動するテキストスクリプト
        /// </summary>
        [SerializeField]
        [Space(20)]
        private MoveText moveTxt;

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Start()
        {
            base.Start();
            InitBtns();
        }

        /// <summary>
        /// 消去.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void InitBtns()
        {
            // Assigning onClick replaces any handler the button already had, rather than adding to
            // it.
            btnClose.onClick = this.OnClickClose;
        }

        /// <summary>
        /// 閉じるボタン押下時.
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        private void OnClickClose(ClickableObj sender)
        {
            ClosePopup();
        }

        /// <summary>
        /// 通信結果からの情報設定
        /// </summary>
        public void SetResData(RaidMainWindow.RaidRecord recordData, List<RaidMainWindow.RaidBossRecord> bossDataList, Dictionary<string, RaidMainWindow.RaidCharaSD> dict)
        {
            // The player name comes from the shared app data, not from the record argument.
            lblUserName.text = appData.playerPersonalData.name;
            // Only the first entry of bossDataList is read, so the list must be non-empty and its
            // img key must exist in dict, or the indexing here throws.
            imgBoss.sprite = dict[bossDataList[0].img].sprite;
            SetMaxLv(recordData.maxlv);
            // Each setter below writes one label from one record field; only the rare encounter
            // setter can leave its label unchanged.
            SetEncNormal(recordData.encount);
            SetRareEnc(recordData.encrare);
            SetUserJoin(recordData.battle);
            SetReliefJoin(recordData.relief);
            SetCrushNum(recordData.finish);
            SetBossName(bossDataList[0].name);
            SetStateDate(bossDataList[0].sdt);
            SetEndDate(bossDataList[0].edt);
            SetMoveMsg();
        }

        /// <summary>
        /// 最高レベルの設定
        /// </summary>
        private void SetMaxLv(int lv)
        {
            // A level of 35, for example, shows as Lv.35.
            lblMaxLv.text = "Lv." + lv;
        }
        /// <summary>
        /// ノーマルエンカウント回数の設定
        /// </summary>
        private void SetEncNormal(int encNum)
        {
            // Counts get the 回 suffix, so 4 encounters show as 4回.
            lblNormalEnc.text = encNum + "回";
        }
        /// <summary>
        /// レアエンカウント回数の設定
        /// </summary>
        private void SetRareEnc(int encNum)
        {
            // The rare labels are only ever enabled here, never disabled, so with zero rare
            // encounters they keep whatever enabled state the prefab gave them.
            if (encNum > 0)
            {
                lblRareEncTitle.enabled = true;
                lblRareEnc.enabled = true;
                lblRareEnc.text = encNum + "回";
            }
        }
        /// <summary>
        /// プレイヤーの参加回数の設定
        /// </summary>
        private void SetUserJoin(int joinNum)
        {
            lblUserJoin.text = joinNum + "回";
        }
        /// <summary>
        /// 戦友の参加回数の設定
        /// </summary>
        private void SetReliefJoin(int joinNum)
        {
            lblLeliefJoin.text = joinNum + "回";
        }
        /// <summary>
        /// エネミー殲滅数の設定
        /// </summary>
        private void SetCrushNum(int crushNum)
        {
            // The crush count uses the 体 counter, so 12 shows as 12体.
            lblCrushNum.text = crushNum + "体";
        }
        /// <summary>
        /// 流す文字列の設定
        /// </summary>
        private void SetMoveMsg()
        {
            // A fixed message is passed to MoveText, which also starts it scrolling.
            moveTxt.SetStringAndStartMove("マグマ軍遊撃要塞を観測しました。");
        }
        /// <summary>
        /// ボス名の設定
        /// </summary>
        private void SetBossName(string name)
        {
            lblBossName.text = name;
        }
        /// <summary>
        /// 開始日の設定
        /// </summary>
        private void SetStateDate(string sDate)
        {
            // Both dates are shown exactly as received, with no parsing or formatting.
            lblStartDate.text = sDate;
        }
        /// <summary>
        /// 終了日の設定
        /// </summary>
        private void SetEndDate(string eDate)
        {
            lblEndDate.text = eDate;
        }
    }
}
