/*
 * Fills one reward row with an icon, an item name and a count, and places the row at a local
 * position, optionally under a new parent.
 */
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬表示用パネル
/// </summary>
public class RewardItemPnl : MonoBehaviour
{
    /// <summary>
    /// 素材画像表示イメージ
    /// </summary>
    [SerializeField]
    private Image imgRwd;

    /// <summary>
    /// アイテム名表示ラベル
    /// </summary>
    [SerializeField]
    private Text lblName;

    /// <summary>
    /// 獲得数表示ラベル
    /// </summary>
    [SerializeField]
    private Text lblNum;

    #region Public Methods

    public void SetTransform(Vector3 pos, Transform parent = null)
    {
        if (parent != null)
        {
            transform.SetParent(parent);
            // The scale is reset after reparenting so the row keeps unit scale under its new
            // parent; with no parent given, only the position changes.
            transform.localScale = Vector3.one;
        }
        transform.localPosition = pos;
    }

    /// <summary>
    /// 報酬情報を設定
    /// </summary>
    /// <param name="item">報酬アイテム情報</param>
    public void SetReward(RewardItem item, Sprite itemSprite)
    {
        imgRwd.sprite = itemSprite;
        lblName.text = item.name;
        // The count gets a multiplication-sign prefix, so 3 shows as ×3, while SetNum writes the
        // bare number.
        lblNum.text = "×" + item.num.ToString();
    }

    /// <summary>
    /// 燃料、弾薬、鋼材はこれが使われる
    /// </summary>
    public void SetNum(int num)
    {
        lblNum.text = num.ToString();
    }

    #endregion
}
