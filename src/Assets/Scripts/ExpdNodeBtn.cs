/*
 * One expedition entry in ExpeditionAreaSel's scroll list. SetInfo stores the dispatch id and
 * state; a state 0 node is disabled and ignored by SetEnable. For a running node (state 3),
 * SetLeftTime starts a per-frame countdown shown in the Text_MissionTime child until it drops
 * below zero. A release while the list scrolls fast counts as a drag, not a click. A real click
 * locks clickable objects, and ActionDone then reports the id to ExpeditionAreaSel and releases
 * the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ExpdNodeBtn : UGUIMenuButton
{
    protected GameObject env;

    ExpeditionAreaSel expeditionAreaSel;
    int expeditionID;
    float time;
    bool isTimerStart;
    bool isDrag;

    /// <summary>
    /// Stays -1 until SetInfo runs. It then holds the dispatch state, of which 0, 2 and 3 change
    /// behavior here.
    /// </summary>
    int state = -1;

    /// <summary>
    /// Looked up by object name on first use and then cached. While the object is not found, every
    /// access repeats the search.
    /// </summary>
    ExpeditionAreaSel _ExpeditionAreaSel
    {
        get
        {
            if (expeditionAreaSel == null)
            {
                env = GameObject.Find("ExpeditionAreaSelect");

                if (env != null)
                {
                    expeditionAreaSel = env.GetComponent<ExpeditionAreaSel>();
                }
            }
            return expeditionAreaSel;
        }
    }

    protected override void Update()
    {
        // Counting runs only for running nodes after SetLeftTime. Once time goes below zero, the
        // finished text is written once and the timer stops.
        if (this.state == 3 && isTimerStart)
        {
            if (time < 0)
            {
                isTimerStart = false;
                DispTimeUp();
            }
            else
            {
                time -= Time.deltaTime % 60;
                DispTime(time);
            }
        }
        base.Update();
    }

    public void SetInfo(int expdID, int _state)
    {
        this.expeditionID = expdID;
        this.state = _state;
        if (state == 0)
        {
            IsEnable = false;
        }
    }

    public void SetLeftTime(int _time)
    {
        // Starts the countdown from whole seconds; Update only advances it while state is 3.
        isTimerStart = true;
        time = _time;
    }

    public void DispTime(float _time)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform t = this.transform.GetChild(i);

            if (t.name.Equals("Text_MissionTime"))
            {
                // The float is truncated before formatting, so 59.7 seconds left shows as
                // 00:00:59.
                t.gameObject.GetComponent<Text>().text = _ExpeditionAreaSel.ConvertTimeSpanToString((int)_time);
            }
        }

    }

    public void DispTimeUp()
    {

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform t = this.transform.GetChild(i);
            if (t.name.Equals("Text_MissionTime"))
            {
                t.gameObject.GetComponent<Text>().text = "任務終了";
            }
        }
    }

    protected override void ActionDone()
    {
        // Returns only when the button is disabled and no drag was recorded. Otherwise it reports
        // this id to ExpeditionAreaSel and releases the lock taken in OnClickUp.
        if (!isEnable && !isDrag) return;

        if (_ExpeditionAreaSel != null)
        {
            _ExpeditionAreaSel.SelectExpeditionNode(expeditionID);
        }
        SetIsLockClickableObj(false);
    }

    protected override void OnPointerEnter()
    {
        if (!isEnable) return;
        isDrag = false;
        base.OnPointerEnter();
    }

    protected override void OnPointerExit()
    {
        if (!isEnable) return;
        base.OnPointerExit();
    }

    protected override void OnClickDown()
    {
        if (!isEnable) return;
        base.OnClickDown();
    }

    protected override void OnClicking()
    {
        if (!isEnable) return;
        base.OnClicking();
    }

    protected override void OnClickUp()
    {
        if (!isEnable) return;

        if (_ExpeditionAreaSel != null)
        {
            Vector2 velocity = _ExpeditionAreaSel.GetScrollViewVelocity();

            // A vertical scroll speed of 2 or more in either direction marks a drag. The release
            // is then swallowed, so flicking the list does not select a node.
            if (velocity.y >= 2 || velocity.y <= -2)
            {
                isDrag = true;
                return;
            }        
        }

        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    /// <summary>
    /// SelectExpeditionNode passes false for the chosen node, which becomes disabled with its
    /// selected image shown. It passes true for the others, which are re-prepared with the image
    /// hidden. State 0 nodes are left alone.
    /// </summary>
    public void SetEnable(bool isSelected)
    {
        if (this.state == 0) return;

        this.isDrag = false;

        if (isSelected)
        {
            base.Prepare();
        }
        else
        {
            IsEnable = false;
        }

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform t = this.transform.GetChild(i);

            if (t.name.Equals("selected"))
            {
                t.gameObject.GetComponent<Image>().enabled = !isSelected;
                // Cleared and running nodes get a fixed tint on the selected image; other states
                // keep the prefab color.
                if (this.state == 2)
                {
                    t.gameObject.GetComponent<Image>().color = new Color(0.8235294f, 0.41960785f, 0.45882353f, 1f);
                }
                if (this.state == 3)
                {
                    t.gameObject.GetComponent<Image>().color = new Color(0.4862745f, 0.24705882f, 0.08627451f, 1f);
                }
            }
        }
    }
}
