/*
 * Raid-boss countdown display that either shows the remaining turns or switches to a final-turn
 * notice. Both calls activate the object and record that it is showing. The child objects are
 * found by path on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レイド戦でレイドボスの範囲攻撃までの残りターンを表示するUI
/// </summary>
public class RaidBossAttackInfo : MonoBehaviour
{
    private Text lblCountDown;
    private Text LabelCountDown
    {
        get
        {
            if (lblCountDown == null)
                lblCountDown = transform.FindChild("CountDown/lblCountDown").GetComponent<Text>();
            return lblCountDown;
        }
    }

    private GameObject countDownRoot;
    private GameObject CountDownRoot
    {
        get
        {
            if (countDownRoot == null)
                countDownRoot = transform.FindChild("CountDown").gameObject;
            return countDownRoot;
        }
    }

    private GameObject finalTurnInfo;
    private GameObject FinalTurnInfo
    {
        get
        {
            if (finalTurnInfo == null)
                finalTurnInfo = transform.FindChild("FinalTurnInfo").gameObject;
            return finalTurnInfo;
        }
    }

    //カウントダウンを表示しているか
    private bool isActive;
    /// <summary>
    /// Set to true by either method and never reset within this class.
    /// </summary>
    public bool IsActive
    {
        get { return isActive; }
    }

    //範囲攻撃までの残りターンを表示する
    public void UpdateCountDown(int remainTurn)
    {
        isActive = true;
        gameObject.SetActive(true);
        CountDownRoot.SetActive(true);
        // The number is shown exactly as given, with no clamping.
        LabelCountDown.text = remainTurn.ToString();
    }

    //最終ターンの表示に切り替える
    public void SetFinalTurnInfo()
    {
        isActive = true;
        gameObject.SetActive(true);
        CountDownRoot.SetActive(false);
        FinalTurnInfo.SetActive(true);
    }
}
