/*
 * Assigns an ID to, activates, or plays inactive animations on monitor area buttons in a
 * serialized list, addressed by index. Index 0 is never touched by any of these calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ASAreaCtrl : MonoBehaviour
{
    [SerializeField]
    private List<AreaInMonitorBtn> listAreaBtns = new List<AreaInMonitorBtn>();

    public void ChangeEnableArea(int idx, int id)
    {
        // Rejects 0 and negatives as well as out-of-range values; for example, idx 3 with three
        // buttons returns.
        if (0 >= idx || listAreaBtns.Count <= idx) { return; }
        listAreaBtns [idx].SetBtnID (id);
        listAreaBtns [idx].ChangeEnable ();
    }

    public void AllInactiveAnimPlay()
    {
        for (int i = 1; i < listAreaBtns.Count; i++)
        {
            listAreaBtns [i].InactiveAnimPlay ();
        }
    }

    //0はボタンを触って1以降は関係ないので、0以下はスルー
    public void InactiveAnimPlay(int idx)
    {
        if (0 >= idx || listAreaBtns.Count <= idx) { return; }
        listAreaBtns [idx].InactiveAnimPlay ();
    }
}
