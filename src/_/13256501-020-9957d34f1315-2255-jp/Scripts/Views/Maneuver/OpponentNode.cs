/*
 * Fills one row of the opponent list from an OpponentInfo. If result is 0, SetInfo shows the mount
 * and the select button, and gives the button nodeID so a click can report this row. Otherwise it
 * shows the result panel with a disabled overlay, and results 2 and 3 swap in the lose image. It
 * then shows the banner of the member whose idx is 1, or hides the image if there is none, and
 * fills name, level and title into child Text objects found by fixed child names.
 */
using UnityEngine;

using Quarotor.Common.GUI;
using UnityEngine.UI;

//演習相手選択のノード
public class OpponentNode : MonoBehaviour
{
    /// <summary>
    /// Only scratch space for the name lookup in _OpponentSelect.
    /// </summary>
    protected GameObject env;

    private OpponentSelect opponentSelect;
    private OpponentSelect _OpponentSelect
    {
        get
        {
            if (opponentSelect == null)
            {
                env = GameObject.Find("OpponentSelect");
                if (env != null)
                {
                    opponentSelect = env.GetComponent<OpponentSelect>();
                }
            }
            return opponentSelect;
        }
    }

    // ゲーム開始直後に実行される
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //演習リストの表示
    public void SetInfo(int nodeID, OpponentInfo info)
    {
        transform.FindChild("mount").gameObject.SetActive(true);

        if (info.result == 0)
        {
            transform.FindChild("btnPanel").gameObject.SetActive(true);
            transform.FindChild("opponentSelBtn").gameObject.SetActive(true);
            transform.FindChild("opponentSelBtn").GetComponent<OpponentSelBtn>().SetInfo(nodeID);
        }
        else
        {
            transform.FindChild("resultPanel").gameObject.SetActive(true);
            transform.FindChild("disable").gameObject.SetActive(true);
            transform.FindChild("result").gameObject.SetActive(true);
            if (info.result == 2 || info.result == 3)
            {
                transform.FindChild("result").GetComponent<Image>().sprite = Resources.Load<Sprite>(MNVResDefine.MNV_BTL_RESULT_LOSE_IMG_PATH);
            }
        }
        // -1 means no leader was found. If several members have idx 1, the last one in the list is
        // used.
        int leaderidx = -1;
        for (int i = 0; i < info.member.Count; i++)
        {
            if (info.member[i].idx == 1)
            {
                leaderidx = i;
            }
        }
        if (leaderidx >= 0)
        {
            transform.FindChild("infoPanel").FindChild("leader").FindChild("img").GetComponent<Image>().sprite = MNVResManager.Instance.GetBannerSprite(info.member[leaderidx]);
        }
        else
        {
            transform.FindChild("infoPanel").FindChild("leader").FindChild("img").gameObject.SetActive(false);
        }

        transform.FindChild("infoPanel").FindChild("info").FindChild("opponent_name").GetComponent<Text>().text = info.pl_name;
        // The level is appended to the text already in the label, while the name and title replace
        // their labels' text.
        transform.FindChild("infoPanel").FindChild("info").FindChild("lv_num").GetComponent<Text>().text += info.lv;
        transform.FindChild("infoPanel").FindChild("info").FindChild("class_name").GetComponent<Text>().text = info.title;
    }
}
