/*
 * Shows one PvP ranking entry: the character banner, rank, name, level, title, unit name and
 * points. It also has a marker image for the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// PVPランキングの一行
/// </summary>
public class PVPRankingRow : UGUIPanel
{
    #region インスペクタ
    [SerializeField, Header("Chara")]
    private Image imgChara;
    [SerializeField, Header("Labels")]
    private Text lblRank;
    [SerializeField]
    private Text lblName;
    [SerializeField]
    private Text lblLv;
    [SerializeField]
    private Text lblTitle;
    [SerializeField]
    private Text lblUnitName;
    [SerializeField]
    private Text lblPoint;
    [SerializeField, Header("Self")]
    private Image imgSelf;
    #endregion インスペクタ

    /// <summary>
    /// The cache filled on first access to rectTransform.
    /// </summary>
    private RectTransform refRectTransform;
    /// <summary>行の大きさ</summary>
    public RectTransform rectTransform
    {
        // GetComponent runs only while the cache is null, so later reads reuse the same
        // RectTransform.
        get
        {
            if (this.refRectTransform == null)
            {
                this.refRectTransform = this.GetComponent<RectTransform>();
            }
            return this.refRectTransform;
        }
    }

    /// <summary>ランキング情報を表示する</summary>
    /// <param name="rank">ランキング情報</param>
    /// <param name="sprite">キャラのバナー画像</param>
    public void SetRankInfo(PVPRankingModal.PVPRanking rank, Sprite sprite)
    {
        this.imgChara.sprite = sprite;
        // N0 groups digits, e.g. rank 1234 shows as 1,234位 under en-US.
        this.lblRank.text = rank.rank.ToString("N0") + "位";
        this.lblName.text = rank.name;
        // The level is appended with no formatting, e.g. 25 gives Lv.25.
        this.lblLv.text = "Lv." + rank.lv;
        this.lblTitle.text = rank.title;
        this.lblUnitName.text = rank.unit_name;
        this.lblPoint.text = rank.point.ToString("N0");
        // Any nonzero is_self shows the own-row marker, and 0 hides it.
        this.imgSelf.enabled = rank.is_self != 0;
    }
}
