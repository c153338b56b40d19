/*
 * Fills an Image gauge with a repairing unit's HP, estimated from the time left. SetHP stores the
 * start HP, heal rate and max HP, and SetTime can then be called as the time left changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 修理中のSDキャラのHPバー
/// 残り時間からHPの回復を表示する
/// </summary>
public class RLRepairHPGuege : MonoBehaviour
{
    private int startHP;        // 入渠時のHP
    private int maxHP;          // 最大HP
    private float healRate;     // 1秒あたりのHP回復量

    private Image refGauge;
    public Image Gauge{
        get{
            if (refGauge == null) {
                refGauge = GetComponent<Image> ();
            }
            return refGauge;
        }
    }

    /// <summary>
    /// 入渠したユニットのHPを設定する
    /// </summary>
    /// <param name="hp">入渠時のHP</param>
    /// <param name="rate">1秒あたりのHP回復量</param>
    /// <param name="time">完了までの残り時間(秒)</param>
    /// <param name="hp_max">最大HP</param>
    public void SetHP (int hp, float rate, int time, int hp_max)
    {
        startHP = hp;
        healRate = rate;
        maxHP = hp_max;
        SetTime (time);
    }

    /// <summary>
    /// 残り時間からHPバーを更新する
    /// </summary>
    /// <param name="leftTime">完了までの残り時間(秒)</param>
    public void SetTime (float leftTime)
    {
        // Also avoids dividing by zero below.
        if (maxHP <= 0) {
            Gauge.fillAmount = 0.0f;
            return;
        }
        // HP is the max minus what is still left to heal, kept between start HP and max; with max
        // 100 and rate 0.5, 60 s left gives 70, while 300 s left gives -50, raised to startHP.
        float hp = Mathf.Clamp (maxHP - leftTime * healRate, startHP, maxHP);
        Gauge.fillAmount = hp / maxHP;
    }
}
