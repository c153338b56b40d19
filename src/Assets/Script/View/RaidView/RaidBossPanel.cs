/*
 * Shows one raid boss entry as a UI panel and turns its state into visuals and button behaviour.
 * The owner places it with SetTransform, which also stores the RaidMainWindow that every click
 * handler calls back into. It then fills the panel with SetInfo, which writes the labels and
 * gauge, starts a one-second countdown coroutine only for a living boss, and applies relationship
 * and alive/defeated styling last. One shared button switches between a battle handler and a
 * reward handler depending on the boss state. The callback registered with SetEndTimeProcess fires
 * when the countdown reaches zero and also when the reward button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    /// <summary>
    /// 共闘ボスパネル
    /// </summary>
    public class RaidBossPanel : UGUIPanel
    {
        /// <summary>
        /// 基底画像
        /// </summary>
        [SerializeField]
        private Image imgBasePnl;

        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField]
        [Header("Button")]
        private UGUIMenuButton btnBtlAndRwd;
        /// <summary>
        /// Enabled only in the defeated branch, together with the switch to the reward button.
        /// </summary>
        [SerializeField]
        private Animator animatorBtn;
        /// <summary>
        /// Its click handler is wired once in Start, while its visibility and enabled state are
        /// reapplied on every SetInfo.
        /// </summary>
        [SerializeField]
        private UGUIMenuButton btnRelief;

        /// <summary>
        /// ユーザー情報
        /// </summary>
        [SerializeField]
        [Header("UserInfo")]
        private Text lblEnclName;
        [SerializeField]
        private Text lblContribution;
        /// <summary>
        /// Shown only when the relationship is Own.
        /// </summary>
        [SerializeField]
        private Image imgEnc;
        /// <summary>
        /// Shown only when the player has joined and the entry count is above zero.
        /// </summary>
        [SerializeField]
        private Image imgJoin;
        /// <summary>
        /// Shown only when the boss is defeated.
        /// </summary>
        [SerializeField]
        private Image imgCrush;

        /// <summary>
        /// ボス情報
        /// </summary>
        [Header("BossInfo")]
        [SerializeField]
        private Image imgBoss;
        [SerializeField]
        private Text lblBossName;
        [SerializeField]
        private Text lblLv;
        /// <summary>
        /// Filled image whose fillAmount is the current HP ratio.
        /// </summary>
        [SerializeField]
        private Image imgHPGauge;
        /// <summary>
        /// Shows the countdown while the boss is alive, or the defeated text once it is beaten.
        /// </summary>
        [SerializeField]
        private Text lblTime;

        /// <summary>
        /// 演出素材
        /// </summary>
        [Header("Complete")]
        [SerializeField]
        private Image imgWin;
        /// <summary>
        /// Enabled together with imgWin, and only in the defeated branch.
        /// </summary>
        [SerializeField]
        private Image imgOverlay;

        /// <summary>
        /// The panel passes itself, so one handler can serve many panels.
        /// </summary>
        public delegate void CallbackEndTime(RaidBossPanel sender);
        CallbackEndTime delegateEndTime;

        /// <summary>
        /// Guards against a second countdown coroutine; without it, two coroutines would each
        /// subtract one every second.
        /// </summary>
        bool isStartTimer;

        /// <summary>
        /// Seconds left on the countdown, decremented once per second by TimeStart.
        /// </summary>
        int remainingTime;
        public int RemainingTime { get { return this.remainingTime; } }
        RaidMainWindow.InPopRaidBoss raidBossInfo;
        public RaidMainWindow.InPopRaidBoss RaidBossInfo
        {
            get { return this.raidBossInfo; }
            set { this.raidBossInfo = value; }
        }

        /// <summary>
        /// Set by SetTransform and used by all three click handlers, so SetTransform must be given
        /// a window before any button is pressed.
        /// </summary>
        RaidMainWindow raidMainWindow;

        // Use this for initialization
        void Start()
        {
            InitBtns();
        }

        /// <summary>
        /// 座標とかの初期化処理
        /// </summary>
        /// <param name="setPos"></param>
        /// <param name="parent"></param>
        public void SetTransform(Vector3 setPos, Transform parent = null, RaidMainWindow raidMainView = null)
        {
            this.raidMainWindow = raidMainView;
            this.transform.SetParent(parent);
            // SetParent keeps the world transform, so scale is reset to one afterwards to undo the
            // parent's scaling before the position is applied in parent space.
            this.transform.localScale = Vector3.one;
            this.transform.localPosition = setPos;
        }

        /// <summary>
        /// 情報のセット
        /// </summary>
        /// <param name="raidInfo"></param>
        public void SetInfo(RaidMainWindow.InPopRaidBoss raidInfo, Sprite bossImg = null)
        {
            this.raidBossInfo = raidInfo;
            SetBossImg(bossImg);
            SetName(raidInfo.name, raidInfo.enc);
            SetLv(raidInfo.lv);
            SetBossName(raidInfo.bossname);
            // Only a living boss starts the countdown; a defeated one gets its time label text
            // from SetBtnEnable instead.
            if (raidInfo.stat == (int)RaidDef.BossState.Alive)
            {
                SetTIme(raidInfo.limit);
            }
            SetHPGauge(raidInfo.hpnow, raidInfo.hpmax);
            SetContribution(raidInfo.hpmax, raidInfo.dmg);
            SetState(raidInfo);
        }

        /// <summary>
        /// 各種状態の設定を行う
        /// </summary>
        /// <param name="raidInfo"></param>
        private void SetState(RaidMainWindow.InPopRaidBoss raidInfo)
        {
            SetEncState(raidInfo.enc);
            SetJoinState(raidInfo.join, raidInfo.entry);
            SetBtnEnable(raidInfo.stat, raidInfo.entry, raidInfo.open, raidInfo.enc);
        }

        /// <summary>
        /// Encの状態でパネルの色を変える
        /// </summary>
        /// <param name="encState"></param>
        private void SetEncState(int encState)
        {
            // Only Own shows the marker; Friend and Others hide it, and any other value leaves it
            // as it was.
            switch ((RaidDef.Relationship)encState)
            {
                case RaidDef.Relationship.Own:
                    imgEnc.enabled = true;
                    break;
                case RaidDef.Relationship.Friend:
                case RaidDef.Relationship.Others:
                    imgEnc.enabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// join状態で画像のフラグを変更する
        /// </summary>
        /// <param name="joinState"></param>
        private void SetJoinState(bool joinState, int entryNum)
        {
            // Both the join flag and a positive entry count are needed; for example, join true
            // with entryNum 0 hides the image.
            if (joinState && entryNum > 0)
            {
                imgJoin.enabled = true;
            }
            else
            {
                imgJoin.enabled = false;
            }
        }

        /// <summary>
        /// 生存状態によってボタンの挙動を変更する
        /// </summary>
        /// <param name="bossState"></param>
        private void SetBtnEnable(int bossState, int entryNum, int openState, int encState)
        {
            // Alive sets up the battle button and relationship styling, Crush sets up the reward
            // button and defeat visuals, and any other state value changes nothing.
            switch ((RaidDef.BossState)bossState)
            {
                case RaidDef.BossState.Alive:
                    imgCrush.enabled = false;
                    SetBtlBtn();

                    // Only your own boss shows the relief button and gets white discoverer text;
                    // Friend gets the friend panel colour, and Others keeps the current base
                    // colour.
                    switch (encState)
                    {
                        case (int)RaidDef.Relationship.Own:
                            ChangeBaseColor(RaidDef.PnlColors.Own);
                            lblEnclName.color = Color.white;
                            btnRelief.gameObject.SetActive(true);
                            break;
                        case (int)RaidDef.Relationship.Friend:
                            btnRelief.gameObject.SetActive(false);
                            ChangeBaseColor(RaidDef.PnlColors.Frind);
                            break;
                        case (int)RaidDef.Relationship.Others:
                            btnRelief.gameObject.SetActive(false);
                            break;
                        default:
                            break;
                    }

                    // The relief button can be visible yet disabled: this happens when the entry
                    // count is zero or the open state is 2.
                    if (entryNum == 0 || openState == 2)
                    {
                        btnRelief.IsEnable = false;
                    }
                    else
                    {
                        btnRelief.IsEnable = true;
                    }
                    break;
                case RaidDef.BossState.Crush:
                    switch (encState)
                    {
                        case (int)RaidDef.Relationship.Own:
                            ChangeBaseColor(RaidDef.PnlColors.Own);
                            lblEnclName.color = Color.white;
                            break;
                        case (int)RaidDef.Relationship.Friend:
                            ChangeBaseColor(RaidDef.PnlColors.Frind);
                            break;
                        default:
                            break;
                    }
                    imgCrush.enabled = true;
                    imgWin.enabled = true;
                    imgOverlay.enabled = true;
                    SetRwdBtn();
                    animatorBtn.enabled = true;
                    // Replaces the countdown text; SetInfo starts no timer for a defeated boss.
                    lblTime.text = "討伐完了 ";
                    btnRelief.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 戦闘ボタンにする
        /// </summary>
        private void SetBtlBtn()
        {
            // Assigning rather than adding the handler means the shared button only ever runs the
            // handler for the latest state.
            btnBtlAndRwd.onClick = OnClickCombat;
            btnBtlAndRwd.Label.text = "戦闘";
        }

        /// <summary>
        /// 報酬ボタンにする
        /// </summary>
        private void SetRwdBtn()
        {
            btnBtlAndRwd.onClick = OnClickReward;
            btnBtlAndRwd.Label.text = "報酬";
        }

        /// <summary>
        /// 残り時間を設定する関数
        /// </summary>
        /// <param name="time"></param>
        public void SetTIme(int time)
        {
            // A positive time resets the count; if a coroutine is already running, it simply
            // continues from the new value. Zero or less only refreshes the label.
            if (time > 0)
            {
                this.remainingTime = time;
                DisplayTime(this.remainingTime);
                if (!isStartTimer)
                {
                    isStartTimer = true;
                    StartCoroutine(TimeStart());
                }
            }
            else
            {
                DisplayTime(0);
            }
        }

        /// <summary>
        /// 終了判定を行う関数を設定する関数
        /// </summary>
        /// <param name="etProcess"></param>
        public void SetEndTimeProcess(CallbackEndTime etProcess)
        {
            this.delegateEndTime = etProcess;
        }

        /// <summary>
        /// タイマースタートの関数
        /// </summary>
        /// <returns></returns>
        IEnumerator TimeStart()
        {
            // Example: starting at 3, the label shows 2, 1 and 0 at one-second steps. The flag is
            // then cleared so a later SetTIme can start a new countdown, and the end callback
            // runs.
            while (RemainingTime > 0)
            {
                yield return new WaitForSeconds(1.0f);
                remainingTime--;
                DisplayTime(this.RemainingTime);
            }
            isStartTimer = false;

            // The callback is optional; with none set, the countdown just stops.
            if (delegateEndTime != null)
            {
                delegateEndTime(this);
            }
        }

        /// <summary>
        /// タイマーの表示を行う関数
        /// </summary>
        /// <param name="time"></param>
        private void DisplayTime(int time)
        {
            // Formats the stored RemainingTime with ConvertUtil.SecondsToHours.
            this.lblTime.text = ConvertUtil.SecondsToHours(RemainingTime);
        }

        /// <summary>
        /// 名前の設定をする
        /// </summary>
        /// <param name="name"></param>
        private void SetName(string name, int encState)
        {
            // Friend appends the comrade tag, so a name A becomes 発見者：A[戦友]; other relationships
            // keep the plain text.
            lblEnclName.text = "発見者：" + name;
            switch (encState)
            {
                case (int)RaidDef.Relationship.Own:
                    break;
                case (int)RaidDef.Relationship.Friend:
                    lblEnclName.text += "[戦友]";
                    break;
                case (int)RaidDef.Relationship.Others:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// レベルの表示を行う
        /// </summary>
        /// <param name="lv"></param>
        private void SetLv(int lv)
        {
            lblLv.text = "Lv." + lv;
        }

        /// <summary>
        /// ボス名の表示を行う
        /// </summary>
        /// <param name="bossName"></param>
        private void SetBossName(string bossName)
        {
            lblBossName.text = bossName;
        }

        /// <summary>
        /// HPGaugeを増減させる
        /// </summary>
        /// <param name="hp"></param>
        /// <param name="hpMax"></param>
        private void SetHPGauge(int hp, int hpMax)
        {
            // Example: 300 of 1200 HP gives a fill of 0.25.
            float gaugePer = (float)hp / (float)hpMax;
            imgHPGauge.fillAmount = gaugePer;
        }

        /// <summary>
        /// ボス画像のセットを行う
        /// </summary>
        /// <param name="sprite"></param>
        private void SetBossImg(Sprite sprite)
        {
            imgBoss.sprite = sprite;
        }

        /// <summary>
        /// 貢献度を設定する
        /// 初期化の場合は"0%"で表示
        /// </summary>
        /// <param name="bossHP"></param>
        /// <param name="dmg"></param>
        private void SetContribution(int bossHP, int dmg = 0)
        {
            // Zero or negative damage shows 0% without dividing.
            if (dmg <= 0)
            {
                lblContribution.text = "貢献度：0%";
            }
            else
            {
                // Example: 1999 damage on a 2000 HP boss gives 99.95, which is floored to 99%;
                // damage above the boss HP is capped at 100%.
                float result = (float)dmg / (float)bossHP * 100;
                result = Mathf.Floor(result);
                if (result >= 100)
                {
                    result = 100;
                }

                lblContribution.text = "貢献度：" + result + "%";
            }
        }

        /// <summary>
        /// ベースパネルの色を変える
        /// </summary>
        private void ChangeBaseColor(RaidDef.PnlColors pnlColor)
        {
            // The enum value is used as an index into RaidDef.ColorPnl, so each PnlColors value
            // needs a matching entry.
            imgBasePnl.color = RaidDef.ColorPnl[(int)pnlColor];
        }

        /// <summary>
        /// Disables the relief button. Only a later SetInfo for a living boss, with entries and an
        /// open state other than 2, enables it again.
        /// </summary>
        public void DoneRelief()
        {
            btnRelief.IsEnable = false;
        }

        /// <summary>
        /// ボタン類の初期化を行う
        /// </summary>
        void InitBtns()
        {
            // The null check lets the panel work without a relief button assigned; the
            // battle/reward button is wired per state instead.
            if (btnRelief != null)
            {
                btnRelief.onClick = OnClickRelief;
            }
        }

        /// <summary>
        /// 戦闘ボタンが押された時の処理
        /// </summary>
        /// <param name="sender"></param>
        void OnClickCombat(ClickableObj sender)
        {
            // The sender is the pressed button; Prepare is called on it before the window is told
            // which panel was chosen.
            var obj = sender as UGUIMenuButton;
            obj.Prepare();
            // The selected panel is stored before the popup opens, so the window knows which boss
            // the popup refers to.
            raidMainWindow.SelectedRaidPnl = this;
            raidMainWindow.ShowBtlConfPopup();
        }

        /// <summary>
        /// 報酬ボタンが押された時の処理
        /// </summary>
        /// <param name="sender"></param>
        void OnClickReward(ClickableObj sender)
        {
            raidMainWindow.SelectedRaidPnl = this;
            raidMainWindow.ShowRewardPopup();

            // Pressing the reward button also fires the end-of-time callback, the same one the
            // countdown uses.
            if (delegateEndTime != null)
            {
                delegateEndTime(this);
            }
        }

        /// <summary>
        /// 救援ボタンが押された時の処理
        /// </summary>
        /// <param name="sender"></param>
        void OnClickRelief(ClickableObj sender)
        {
            var obj = sender as UGUIMenuButton;
            obj.Prepare();
            raidMainWindow.SelectedRaidPnl = this;
            raidMainWindow.ShowReliefPopup();
        }
    }
}
