/*
 * Fills a scrollable popup with one large reward panel per reward, then grows the scroll content
 * to fit them. It then plays the popup's Show animation and the class-up jingle. The
 * BattleResultView on the main camera and this object's Animator are looked up on first use and
 * cached.
 */
using Quarotor.Common.Network.CombatResult;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 昇格リワード
/// </summary>
public class BRGetRewardItem : BaseWindow {
    // ページネーション
    [SerializeField]
    private ScrollRect scrRwd;

    private BattleResultView refBtlResultView;
    private Animator refAnimator;

    private BattleResultView btlResultView {
        get {
            if (refBtlResultView == null) {
                refBtlResultView = Camera.main.GetComponent<BattleResultView>();
            }

            return refBtlResultView;
        }
    }

    private Animator animator {
        get {
            if (refAnimator == null) {
                refAnimator = GetComponent<Animator>();
            }

            return refAnimator;
        }
    }

    private readonly int HashIDShow = Animator.StringToHash("Show");

    /// <summary>
    /// 報酬の表示設定
    /// </summary>
    public void SetRewards(List<RewardItem> rwdList) {
        var pos = Vector3.zero;

        // 上限を拡げていく
        float height = 100f;

        // 割り当てられた報酬を配置
        foreach (var rwd in rwdList) {
            var prefab = Instantiate(Resources.Load<RewardItemPnl>("Prefabs/BattleResult/RewardItemLarge"));

            prefab.SetTransform(pos, scrRwd.content);
            prefab.SetReward(rwd, btlResultView.GetIconSprite(rwd));

            // Each panel sits 100 units below the previous one, and the content grows by the same
            // amount; e.g. three rewards are placed at y 0, -100 and -200, and the height ends at
            // 400.
            pos.y -= 100;
            height += 100;
        }

        // 高さを調整
        var sizeDelta = scrRwd.content.sizeDelta;
        sizeDelta.y = height;
        scrRwd.content.sizeDelta = sizeDelta;

        // A value of 1.0 scrolls the list to its top so the first reward is visible.
        scrRwd.verticalNormalizedPosition = 1.0f;

        ShowPopup();

        // クラスアップのSE再生
        soundManager.PlayJingle(GenAudioRes.JingleClip.ClassUp);
    }

    private void ShowPopup() {
        animator.Play(HashIDShow);
    }
}
