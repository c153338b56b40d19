/*
 * Shows up to three progress rows for an order, each with a title and a count in cnt/fcnt form,
 * and hides the unused rows.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI; 

public class OLProgSet : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> progresList = new List<GameObject>();



    public void SetProgInfo(OrderInfo info)
    {
        // For example, 2 entries, the first with cnt 3 and fcnt 5, show 3/5 on row 0, and the
        // second loop hides row 2. progresList therefore needs at least three entries and no fewer
        // than info.prog.Count.
        for (int i = 0; i < info.prog.Count; i++)
        {
            progresList[i].SetActive(true);
            progresList[i].transform.FindChild("progresMsg").GetComponent<Text>().text
                = info.prog[i].title;
            progresList[i].transform.FindChild("progresNum").GetComponent<Text>().text
                = info.prog[i].cnt.ToString() + "/" + info.prog[i].fcnt.ToString();
        }

        for (int i = info.prog.Count; i < 3; i++)
        {
            progresList[i].SetActive(false);
        }
    }

}
