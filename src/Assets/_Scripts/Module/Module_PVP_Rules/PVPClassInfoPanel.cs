/*
 * Shows the previous season's PvP class image and record in one panel. SetClassInfo fills every
 * label from a PVPClassInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// PVPランキング 前期のクラス情報パネル
/// </summary>
public class PVPClassInfoPanel : UGUIPanel
{
    #region インスペクタ
    [SerializeField, Header("Class")]
    private Image imgClass;
    [SerializeField, Header("Record")]
    private Text lblPoint;
    [SerializeField]
    private Text lblRank;
    [SerializeField]
    private Text lblTotal;
    [SerializeField]
    private Text lblWin;
    [SerializeField]
    private Text lblLose;
    [SerializeField]
    private Text lblWinRate;
    #endregion インスペクタ

    /// <summary>前期のクラスと成績を表示する</summary>
    /// <param name="info">クラス情報</param>
    public void SetClassInfo(PVPRankingModal.PVPClassInfo info)
    {
        // The image is hidden for the none class, but a sprite is still loaded for it on the next
        // line.
        this.imgClass.enabled = info.cls_prev != PVPDef.PVPClass.none;
        // The list is indexed by the enum's int value, so its order must follow PVPClass.
        this.imgClass.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[(int)info.cls_prev]);
        // N0 adds group separators with no decimals, e.g. 12345 becomes 12,345 under en-US.
        this.lblPoint.text = info.point.ToString("N0");
        this.lblRank.text = info.rank.ToString("N0") + "位";
        this.lblTotal.text = info.total.ToString("N0") + "回";
        this.lblWin.text = info.win.ToString("N0") + "勝";
        this.lblLose.text = info.Lose().ToString("N0") + "敗";
        this.lblWinRate.text = info.WinRate() + "%";
    }
}
