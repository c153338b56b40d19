/*
 * Plain property holders for jurisdictions with their areas and prefectures, hex map grids with
 * sortie limits, expedition dispatch lists with rewards, and event hex data. In the code shown,
 * only Dispatch and Jurisdiction are read. ExpeditionAreaSel reaches them through the main view's
 * dispatchData and jrsData. The other types only carry values and have no behavior of their own.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ASDispatchList
{
    public int aid;
}

public class Jurisdiction
{
    public Area[] area { get; set; }
    public int act_num { get; set; }
    public int tuto { get; set; }
}

public class Area
{
    /// <summary>
    /// ExpeditionAreaSel finds a jurisdiction by this id. It loads icon as a file name under the
    /// area icon path and shows name followed by a fixed suffix.
    /// </summary>
    public int id { get; set; }
    public int idx { get; set; }
    public int no { get; set; }
    public string name { get; set; }
    public string icon { get; set; }
    public string img { get; set; }
    public int state { get; set; }
    public Pref[] pref { get; set; }
    public int is_ev { get; set; }
}

public class Pref
{
    public int id { get; set; }
    public string name { get; set; }
    public int idx { get; set; }
    public string hex { get; set; }
    public string ids { get; set; }
    public int state { get; set; }
}

public class HexMapGrid
{
    public Grid[] grid { get; set; }
    public int tuto { get; set; }
}

public class Grid
{
    public int id { get; set; }
    public string name { get; set; }
    public int grade { get; set; }
    public int average { get; set; }
    public int hiding { get; set; }
    public string map { get; set; }
    public int exp { get; set; }
    public int position { get; set; }
    public int counter { get; set; }
    public int capture { get; set; }
    public int type { get; set; }
    public int ini { get; set; }
    public int state { get; set; }
    public int enemy { get; set; }
    public int boss_life { get; set; }
    public int boss_time { get; set; }
    public string operation { get; set; }
    public SallyQualification lmt { get; set; }
}

public class SallyQualification
{
    public int flg { get; set; }
    public string info { get; set; }
}

public class Dispatch
{
    public List_Dispatch[] list_dispatch { get; set; }
}

public class List_Dispatch
{
    public int did { get; set; }
    public string name { get; set; }
    public int idx { get; set; }
    public string outline { get; set; }
    /// <summary>
    /// Both times are seconds, which ExpeditionAreaSel formats as hh:mm:ss, so 3725 shows as
    /// 01:02:05. time_left also seeds the node's countdown.
    /// </summary>
    public int time_need { get; set; }
    public int time_left { get; set; }
    /// <summary>
    /// ExpeditionAreaSel reads 0 as a locked node with no panel image, 1 as open, 2 as cleared and
    /// 3 as running. Only state 3 starts a countdown and removes the confirm button.
    /// </summary>
    public int state { get; set; }
    public int unit_no { get; set; }
    public int num_all { get; set; }
    public int num_sol { get; set; }
    public int num_amr { get; set; }
    public int num_fly { get; set; }
    /// <summary>
    /// Comma-separated list. ExpeditionAreaSel shows only the text after the colon of the first
    /// entry, and only when that entry splits into exactly two parts.
    /// </summary>
    public string need { get; set; }
    public int rwd_exp { get; set; }
    public int rwd_ful { get; set; }
    public int rwd_amn { get; set; }
    public int rwd_stl { get; set; }
    public int rwd_coin { get; set; }
    /// <summary>
    /// A non-empty array shows a single item icon, whatever its length. The rwd_ numbers each show
    /// an icon when above zero.
    /// </summary>
    public Rwd_Item[] rwd_item { get; set; }
}

public class Rwd_Item
{
    public int id { get; set; }
    public string img { get; set; }
}

public class EventHexMap
{
    public string hex { get; set; }
    public string ids { get; set; }
}
