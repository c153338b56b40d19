/*
 * Data classes for the mission bingo response, read from JSON into ResMissionBingoInfo and used by
 * the popup and the resource manager.
 */
using System.Collections.Generic;
using Quarotor.Common.Network;

/// <summary>
/// ビンゴパネル情報
/// </summary>
public class PanelInfo
{
    /// <summary>
    /// 1-based panel position; the popup maps idx 1 to its first button.
    /// </summary>
    public int idx { get; set; }
    public string title { get; set; }
    public int type { get; set; }
    public int id { get; set; }
    public string rwd { get; set; }
    /// <summary>
    /// The popup shows a reward row and opens the panel only for state 1.
    /// </summary>
    public int state { get; set; }
    public int act { get; set; }
}

/// <summary>
/// ビンゴ達成情報
/// </summary>
public class Bingo
{
    public int amm { get; set; }
    public int fuel { get; set; }
    public int steel { get; set; }
    public int num { get; set; }
    /// <summary>
    /// Each entry is a comma-separated list of panel idx values on one completed line.
    /// </summary>
    public string[] line { get; set; }
}

/// <summary>
/// 完成報酬情報
/// </summary>
public class Comp
{
    /// <summary>
    /// 0 means no completion reward; any other value runs the completion steps.
    /// </summary>
    public int cmp { get; set; }
    public string rwd { get; set; }
    /// <summary>
    /// Non-zero shows the next-card message and marks another bingo as following.
    /// </summary>
    public int next { get; set; }
    public int num { get; set; }
    public string img { get; set; }
}

/// <summary>
/// ミッションビンゴ情報のレスポンス
/// </summary>
public class ResMissionBingoInfo
{
    public int no { get; set; }
    public Bingo bng { get; set; }
    public List<PanelInfo> pnl { get; set; }
    public Comp cmp { get; set; }
    public string info { get; set; }
    public int rct { get; set; }
    public MissionBingoInfo sht { get; set; }
}
