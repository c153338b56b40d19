/*
 * Close button for the order popup. A press locks other clickables and plays the parent's out
 * animation, and ActionDone removes the lock. About 0.9 seconds later, Update sets the main
 * OrderListView's olstat to 10 and releases its icon resources. In the tutorial it hides the arrow
 * and, at the reward-order step, shows tutorial panel 4 and advances the step.
 */
using UnityEngine;

using Quarotor.Common.GUI;

/// <summary>
/// OLポップアップ画面を閉じるボタン
/// </summary>
public class OLPopupCloseBtn : UGUIMenuButton {

    // アニメーション終了を待機する時間(秒)
    private const float AnimEndWaitTime = 0.9f;

    // メンバ変数
    private bool isPlayAnim;     // アニメーション再生中かどうか
    private float time;     // 経過時間
    protected GameObject env;   // シーン内のGameObject
    private OrderListView main; // Main

    // プロパティ
    // Main
    private OrderListView Main 
    {
        get 
        {
            // Searches the scene for an object named MainCamera only until an OrderListView has
            // been found; the property returns null if no such object exists.
            if (this.main == null)
            {
                this.env = GameObject.Find("MainCamera");
                if (this.env != null)
                {
                    this.main = this.env.GetComponent<OrderListView>();
                }
            }
            return this.main; 
        }
    }

    protected override void Start()
    {
        base.Start();
    }
    
    protected override void OnClickUp()
    {
        // Locks other clickables only when this button can act, so a press on a disabled or used
        // button leaves the lock untouched.
        if (IsEnable && !IsUsed)
        {
            SetIsLockClickableObj(true);
        }

        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        // アニメーション再生
        this.transform.parent.GetComponent<OLPopupAnimCtrl>().SetPopupOut();
        this.isPlayAnim = true;

        // チュートリアル用矢印を非表示
        if (this.Main.tutorialFlag)
        {
            this.Main.tutorialArrowObj.SetActive(false);
        }

        SetIsLockClickableObj(false);
    }

    protected override void Update()
    {
        base.Update();

        if (this.isPlayAnim)
        {
            // 経過時間をカウント
            this.time += Time.deltaTime;

            // アニメーションが終了したら遷移状態を切り替え
            if (time > AnimEndWaitTime)
            {
                Main.olstat = 10;
                //概要を見た時メモリ開放
                Main.ResourceManager.ReleaseIcon();
                //概要を見るチュートリアル
                if (Main.olTutorialStep == OLDefine.OLTutorialStep.rewardOrder)
                {
                    Main.tutorialPanel.Show(4);
                    Main.olTutorialStep = OLDefine.OLTutorialStep.recieved;
                }
            }
        }
    }

}
