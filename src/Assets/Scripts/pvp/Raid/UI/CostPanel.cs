/*
 * Shows a row of cost icons with a countdown timer. CreateCost builds one icon per max slot and
 * lights the first `now` of them. UpdateCost later swaps in new data, repaints the same icons and
 * resets the time. SetTime starts a single coroutine that ticks once a second. Each time the
 * countdown reaches zero, the coroutine calls the revive delegate, repaints the icons and restarts
 * the count from the recovery time. It stops once `now` reaches `max`, reading whatever costData
 * holds at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CostPanel : MonoBehaviour
{

    [SerializeField]
    private Sprite offSprite;

    [SerializeField]
    private Sprite onSprite;

    public delegate void CallReviveCost();
    /// <summary>
    /// Invoked by the timer coroutine each time the countdown hits zero, before the icons are
    /// repainted from costData.
    /// </summary>
    public CallReviveCost delegateCallRevive = null;

    [SerializeField]
    [Header("time")]
    private Text lblTime;

    [SerializeField]
    [Header("CostSetting")]
    private Transform transCostPanels;

    [SerializeField]
    private Vector3 posCostStart = Vector3.zero;

    /// <summary>
    /// Offset added per icon; with a zero start and three icons they sit at x = 0, 100 and 200.
    /// </summary>
    [SerializeField]
    private Vector3 adjCostPos = new Vector3(100.0f, 0.0f, 0.0f);

    private CostInfo costData = new CostInfo();

    List<Image> listCost = new List<Image>();

    /// <summary>
    /// Guards against a second TimeStart coroutine; cleared only when the coroutine finishes.
    /// </summary>
    private bool isStartTimer = false;
    private int remainingTime;

    public int RemainingTime
    {
        get
        {
            return remainingTime;
        }
    }

    public void CreateCost(CostInfo costInfo)
    {
        costData = costInfo;

        Vector3 pos = posCostStart;
        // Example: max 5 and now 2 give icons 0 and 1 the on sprite and icons 2 to 4 the off
        // sprite.
        for (int i = 0; i < costInfo.max; ++i)
        {
            Image ins = Instantiate(Resources.Load<Image>("Prefabs/PVPView/BC"));
            // Without a dedicated container the icons are parented to this panel itself.
            if (transCostPanels != null)
            {
                ins.transform.SetParent(transCostPanels);
            }
            else
            {
                ins.transform.SetParent(transform);
            }
            ins.transform.localScale = Vector3.one;
            ins.transform.localPosition = pos;

            pos += adjCostPos;

            if (i < costInfo.now)
            {
                ins.sprite = onSprite;
            }
            else
            {
                ins.sprite = offSprite;
            }
            listCost.Add(ins);
        }

        SetTime(costInfo.remain);
    }

    public void UpdateCost(CostInfo costInfo)
    {
        costData = costInfo;
        UpdateCost();
        SetTime(costData.remain);
    }

    void UpdateCost()
    {
        // Indexes listCost up to costData.max, so CreateCost must have built at least that many
        // icons first.
        for (int i = 0; i < costData.max; ++i)
        {
            if (i < costData.now)
            {
                listCost[i].sprite = onSprite;
            }
            else
            {
                listCost[i].sprite = offSprite;
            }
        }
    }

    public void SetTime(int time)
    {
        remainingTime = time;
        DisplayTime(RemainingTime);

        // While the timer runs, this only resets remainingTime, and the running loop counts down
        // from the new value.
        if (!isStartTimer)
        {
            isStartTimer = true;
            StartCoroutine(TimeStart());
        }
    }

    IEnumerator TimeStart()
    {
        while (costData.now < costData.max)
        {
            // Decrements once per real second until zero; a value already at zero or below skips
            // straight to the revive step.
            while (RemainingTime > 0)
            {
                yield return new WaitForSeconds(1.0f);
                remainingTime -= 1;
                DisplayTime(RemainingTime);
            }

            if (delegateCallRevive != null)
            {
                delegateCallRevive();
            }

            UpdateCost();
            // isStartTimer is still true here, so this only reloads the countdown rather than
            // starting another coroutine.
            SetTime(costData.recovery);
        }

        // Clearing the flag lets a later SetTime start a fresh coroutine.
        isStartTimer = false;
        DisplayTime(0);
    }

    private void DisplayTime(int time)
    {
        lblTime.text = ConvertUtil.SecondsToMinutes(time);
    }


    void OnDestroy()
    {
        if (offSprite != null)
        {
            Resources.UnloadAsset(offSprite.texture);
        }

        if (onSprite != null)
        {
            Resources.UnloadAsset(onSprite.texture);
        }
    }
}
