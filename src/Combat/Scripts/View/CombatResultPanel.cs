/*
 * Shows the combat close reason on a win or lose panel and reports when the panel's animation has
 * played once through. StartUp sets the reason label and marks the panel as started. IsFinish
 * stays false until then, and afterwards compares layer 0's normalizedTime against 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 戦闘終了時の勝利・敗北パネル
/// 終了の理由を表示してアニメーションを再生する
/// </summary>
public class CombatResultPanel : MonoBehaviour
{
    private Animator animator;
    /// <summary>
    /// The Animator is fetched on first use and cached.
    /// </summary>
    private Animator Anim
    {
        get
        {
            if (animator == null)
                animator = GetComponent<Animator>();
            return animator;
        }
    }

    private Text lblReason;
    private Text LabelReason
    {
        get
        {
            if (lblReason == null)
                lblReason = transform.FindChild("lblReason").GetComponent<Text>();
            return lblReason;
        }
    }

    private bool isStarted;

    //アニメーションが終わったか
    public bool IsFinish
    {
        get
        {
            if (!isStarted)
                return false;
            // normalizedTime counts completed loops, so 0.5 is halfway through the first play and
            // 1 is its end.
            return Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
        }
    }

    //表示開始
    public void StartUp(bool isWin, CombatDef.CombatCloseReason closeReason)
    {
        //勝利・敗北はプレハブが別(WinPanel/LosePanel)で、生成されるとアニメーションが始まる
        LabelReason.text = GetReasonText(closeReason);
        isStarted = true;
    }

    //戦闘終了の理由の表示文字列
    private static string GetReasonText(CombatDef.CombatCloseReason closeReason)
    {
        // Any reason not listed produces an empty label.
        switch (closeReason)
        {
        case CombatDef.CombatCloseReason.HeadquartersFall:
            return "司令部の撃破";
        case CombatDef.CombatCloseReason.UnitsDestruction:
            return "部隊の殲滅";
        case CombatDef.CombatCloseReason.LeaderDefeated:
            return "指揮官の気絶";
        case CombatDef.CombatCloseReason.Judgment:
            return "判定";
        case CombatDef.CombatCloseReason.Evacuation:
            return "脱出";
        case CombatDef.CombatCloseReason.LeaderCrashed:
            return "指揮官の乗車ユニットの撃破";
        case CombatDef.CombatCloseReason.LeaderLashing:
            return "指揮官の鞭打ち";
        case CombatDef.CombatCloseReason.LeaderEvacuated:
            return "指揮官の脱出";
        case CombatDef.CombatCloseReason.RaidBossFall:
            return "レイドボスの撃破";
        default:
            return string.Empty;
        }
    }
}
