/*
 * Builds the expedition result popup from a DispatchResult. Show stores the result before calling
 * base.Show, because GetComponentInsts reads it to fill the message, the team name, the coloured
 * outcome and the rewards. On failure, the reward panel is hidden and the close button is pulled
 * toward it. Otherwise, each reward slot is looked up by its enum name, and the gained rewards are
 * packed in a fixed order into the slot positions recorded first. A close click locks input and
 * hides the popup, and the callback receives 0 once the hide animation ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 遠征結果ポップアップ
/// </summary>

/// ※元実装でPanelオブジェクトにattachされていましたが、
// 自動再生ONにすると、何故かinteractableした時にStart()/Awake()が呼び出され、
// FindによってセットしているBtnなどがnullとなるため、
// 1つ上の親にアタッチして回避しています。
/// Unityのバグかもしれない
public class DispatchResultPopup : BasePopup
{
    /// <summary>
    /// Set only by Show, and read by GetComponentInsts.
    /// </summary>
    private DispatchResult refDispatchResult = null;
    public void Show(DispatchResult dispatchResult,PopupActCallBack callBack)
    {
        refDispatchResult = dispatchResult;
        base.Show(callBack);
    }
    const int SwitchRowColCount = 2;
    [SerializeField]
    private Color dispatchFailureColor = Color.red;
    [SerializeField]
    private Color dispatchSuccessColor = Color.cyan;
    [SerializeField]
    private Color dispatchTriumphColor = Color.yellow;
    // 遠征がなされました。帰還した部隊は・・・
    Text lblDispathResultInfo;
    Text lblMissionTitle;
    Text lblMissionResult;
    Text lblGetExp;
    // 閉じるボタン
    UGUIMenuButton btnClose;
    // 報酬リスト
    Dictionary<DispatchResDef.RewardList, DispatchRewardInfo> dispatchRewardList = new Dictionary<DispatchResDef.RewardList, DispatchRewardInfo>();
    /// <summary>
    /// デフォルト報酬位置
    /// </summary>
    List<Vector3> defRewardInfoPosition = new List<Vector3>();
    /// <summary>
    /// コンポーネントの取得
    /// </summary>
    override protected void GetComponentInsts()
    {
        base.GetComponentInsts();

        Transform panelBack = transform.FindChild("imgPanelBack");
        btnClose = panelBack.FindChild("btnClose").GetComponent<UGUIMenuButton>();
        // 遠征がなされました。帰還した部隊は・・・
        lblDispathResultInfo = panelBack.FindChild("lblDispathResultInfo").GetComponent<Text>();
        // DispathResultInfoText has one {0} placeholder, which is filled with the unit number uno.
        lblDispathResultInfo.text = string.Format(DispatchResDef.DispathResultInfoText, refDispatchResult.uno);
        // 部隊名
        lblMissionTitle = panelBack.FindChild("lblMissionTitle").GetComponent<Text>();
        lblMissionTitle.text = refDispatchResult.name;
        //結果
        lblMissionResult = panelBack.FindChild("lblMissionResult").GetComponent<Text>();
        string result = DispatchResDef.ResultPrefixText;
        // The raw res is cast to ResultType. A value outside 2 to 4 matches no case, so only the
        // prefix is shown.
        switch ((DispatchResDef.ResultType)refDispatchResult.res)
        {
            case DispatchResDef.ResultType.Failure: result += DispatchResDef.TextFailure.Color(dispatchFailureColor);
                break;
            case DispatchResDef.ResultType.Success: result += DispatchResDef.TextSuccess.Color(dispatchSuccessColor);
                break;
            case DispatchResDef.ResultType.Triumph: result += DispatchResDef.TextTriumph.Color(dispatchTriumphColor);
                break;
        }
        lblMissionResult.text = result;
        Transform rewardPanel = panelBack.FindChild("RewardPanel");
        lblGetExp = rewardPanel.FindChild("lblGetExp").GetComponent<Text>();
        // 失敗時は報酬欄を隠し、閉じるボタンを寄せる
        if (refDispatchResult.res == 2)
        {
            // Lerp with 0.5 gives the midpoint, so the button moves halfway toward where the
            // hidden panel sat.
            Vector3 closeBtnPos = Vector3.Lerp(rewardPanel.transform.localPosition, btnClose.transform.localPosition, 0.5f);
            btnClose.transform.localPosition = closeBtnPos;
            rewardPanel.gameObject.SetActive(false);
            soundManager.PlayJingle(GenAudioRes.JingleClip.ExpeditionFailed);
            // Returning here skips the reward lookup, so dispatchRewardList stays empty for
            // failures.
            return;
        }
        // 報酬リストをDictionaryに登録
        foreach (DispatchResDef.RewardList reward in System.Enum.GetValues(typeof(DispatchResDef.RewardList)))
        {
            // Each RewardList name must match a child of RewardPanel exactly, or this line fails.
            // Positions are collected in enum order, so defRewardInfoPosition[i] is the original
            // spot of slot i. Dictionary.Add throws on a repeated key, so this loop can run only
            // once per instance.
            DispatchRewardInfo info = rewardPanel.transform.FindChild(reward.ToString()).GetComponent<DispatchRewardInfo>();
            defRewardInfoPosition.Add(info.transform.localPosition);
            dispatchRewardList.Add(reward, info);
        }
        // 獲得した経験値
        if (refDispatchResult.gain.exp > 0)
        {
            lblGetExp.text = DispatchResDef.RewardExpPrefix + refDispatchResult.gain.exp;
        }
        else
        {
            lblGetExp.gameObject.SetActive(false);
        }
        //　獲得報酬情報
        // 獲得した順番に表示位置を詰めていきます
        int count = 0;
        // count is the next free slot. Example: fuel 0, ammo 30, steel 0 and coins 5 put ammo in
        // slot 0 (fuel's original spot) and coins in slot 1, while the fuel and steel rows are
        // deactivated.
        SetResourceReward(DispatchResDef.RewardList.RewardFuel, refDispatchResult.gain.fuel > 0, refDispatchResult.gain.fuel.ToString(), ref count);
        SetResourceReward(DispatchResDef.RewardList.RewardAmmo, refDispatchResult.gain.amm > 0, refDispatchResult.gain.amm.ToString(), ref count);
        SetResourceReward(DispatchResDef.RewardList.RewardSteel, refDispatchResult.gain.steel > 0, refDispatchResult.gain.steel.ToString(), ref count);
        SetResourceReward(DispatchResDef.RewardList.RewardFurnitureCoin, refDispatchResult.gain.coin > 0, refDispatchResult.gain.coin.ToString(), ref count);

        // Items continue the same counter after the resources. A missing item's row is destroyed
        // and its key removed, rather than being deactivated.
        if (refDispatchResult.gain.item_1 != null)
        {
            dispatchRewardList[DispatchResDef.RewardList.RewardItem1].LabelRewardDesc.text = refDispatchResult.gain.item_1.name;
            dispatchRewardList[DispatchResDef.RewardList.RewardItem1].transform.localPosition = defRewardInfoPosition[count];
            count++;
        }
        else
        {
            Destroy(dispatchRewardList[DispatchResDef.RewardList.RewardItem1].gameObject);
            dispatchRewardList.Remove(DispatchResDef.RewardList.RewardItem1);
        }
        if (refDispatchResult.gain.item_2 != null)
        {
            dispatchRewardList[DispatchResDef.RewardList.RewardItem2].LabelRewardDesc.text = refDispatchResult.gain.item_2.name;
            dispatchRewardList[DispatchResDef.RewardList.RewardItem2].transform.localPosition = defRewardInfoPosition[count];
            count++;
        }
        else
        {
            Destroy(dispatchRewardList[DispatchResDef.RewardList.RewardItem2].gameObject);
            dispatchRewardList.Remove(DispatchResDef.RewardList.RewardItem2);
        }

        if (refDispatchResult.res == 2)
        {
            soundManager.PlayJingle(GenAudioRes.JingleClip.ExpeditionFailed);
        }
        else
        {
            soundManager.PlayJingle(GenAudioRes.JingleClip.ExpeditionSuccess);
        }
    }

    /// <summary>
    /// 資源報酬の表示を設定します
    /// 獲得していない場合は非表示にします
    /// </summary>
    void SetResourceReward(DispatchResDef.RewardList reward, bool isGained, string amount, ref int count)
    {
        // Resource rows that were not gained are only deactivated, so they stay in
        // dispatchRewardList.
        DispatchRewardInfo info = dispatchRewardList[reward];
        if (isGained)
        {
            // The label shows the resource title, a space and the amount; for example, the title
            // followed by " 30".
            string title = DispatchResDef.GetRewardPrefix(reward);
            title += (" " + amount);
            info.LabelRewardDesc.text = title;
            info.transform.localPosition = defRewardInfoPosition[count];
            count++;
        }
        else
        {
            info.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // タッチ操作がロックされていたら無視
        if (isLockScreen == true) return;

        // IsLockScreen is set before Hide, so later frames ignore further clicks while the popup
        // closes.
        if (btnClose.ClickAction())
        {
            IsLockScreen = true;
            Hide();
        }
    }

    override public void FinishHideAnimation()
    {
        // Reports action 0 to the callback given to Show, once the hide animation has finished.
        PopUpActCallBack(0);
    }
}
