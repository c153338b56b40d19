/*
 * Shows the result of receiving rewards. A caller invokes DoGetSelectedReward or DoGetAllRewards;
 * each clears the rows, locks the screen, hides the close button and posts a RewardGet or
 * RewardGetAll request, recording which one in api. Update watches the shared network manager's
 * Result while it is not connecting. On success it fills the rows and tells HomeView how many
 * rewards remain; on an error it sets hmstat to 6 and shows close. The close button is polled only
 * while isLockScreen is false.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Foundation;

/// <summary>
/// 報酬アイテム受け取りポップアップ
/// </summary>
public class HMPopupRewardDone : MonoBehaviour
{
    /// <summary>
    /// Set by the caller; a single receive reports this value minus one as remaining.
    /// </summary>
    public int RewardsCount;
    [SerializeField]
    private List<HMRewardDataRow> rowList;
    [SerializeField]
    private HMPopupCloseBtn btnClose;
    private WWWManager netManager;
    private WWWDef.APIType api;
    private bool isLoadFinished;
    private bool isLockScreen;
    private HomeView main;

    public HomeView Main
    {
        get
        {
            if (this.main == null)
            {
                this.main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return this.main;
        }
    }

	#region Event/Utility

	private void Awake()
	{
        // Fetched here, and fetched again in Init and the send methods if it is null.
        netManager = SingletonMonoBehaviour<WWWManager>.Instance;
	}

    private void Start()
    {
        UAEventSender.SendViewCallEvent(GetType().FullName);

    }

    private void Update()
	{
		var wwwState = netManager.WWWState;

		if (wwwState == WWWDef.WWWState.Connecting)
		{ 
			return; 
		}

        // Each handler sets isLoadFinished, so only the first matching Result is acted on per
        // request; these checks read Result without checking WWWState for Finish.
        if (!this.isLoadFinished && (netManager.Result == WWWDef.Result.TimeOut))
        {
            OnAcceptWWWError();
        }

        if (!this.isLoadFinished && (netManager.Result == WWWDef.Result.SurverError))
        {
            OnAcceptWWWError();
        }
		
        if (!this.isLoadFinished && (netManager.Result == WWWDef.Result.Success))
        {
            OnAcceptWWW();
        }
		
        // Init sets this to true, and while it stays true the close button is not polled.
        if (this.isLockScreen)
        {
            return;
        }
        if (btnClose.ClickAction())
        {
            Main.hmstat = 6; // ポップアップクローズ　→ 報酬アイテム一覧ポップアップ起動.
        }
	}

    private void Init()
    {
        foreach (var item in rowList)
        {
            item.Clear();
        }

        netManager = SingletonMonoBehaviour<WWWManager>.Instance;
        this.isLockScreen = true;
        btnClose.gameObject.SetActive(false);
    }

	#endregion
    

	#region コールバック

	public void DoGetSelectedReward(HMRewardData data)
    {
        Init();
        SendWWWRewardGet(data);
    }

    public void DoGetAllRewards()
    {
        Init();
        SendWWWRewardGetAll();
    }

    #endregion

    #region 報酬を受け取る リクエスト

    void SendWWWRewardGet(HMRewardData data)
    {
        api = WWWDef.APIType.RewardGet;

        var request = new HMRewardGetRequest();
        // The selected reward's id is sent as the present id.
        request.present_id = data.id;

        if (netManager == null)
        {
            netManager = SingletonMonoBehaviour<WWWManager>.Instance;
        }

        this.netManager.PostRequest(api, request);
        this.isLoadFinished = false;
    }

	#endregion

    #region すべての報酬を受け取る リクエスト

    void SendWWWRewardGetAll()
    {
        api = WWWDef.APIType.RewardGetAll;

        if (netManager == null)
        {
            netManager = SingletonMonoBehaviour<WWWManager>.Instance;
        }

        this.netManager.PostRequest(api);
        this.isLoadFinished = false;
    }

	#endregion

    #region レスポンス

    private void OnAcceptWWW()
    {
        switch (api)
        {
            case WWWDef.APIType.RewardGet:
                OnAcceptRewardsGet();
                break;
            case WWWDef.APIType.RewardGetAll:
                OnAcceptRewardsGetAll();
                break;
            default:
                break;
        }
        // Close is shown after any successful reply, whichever api was used.
        btnClose.gameObject.SetActive(true);
    }

    private void OnAcceptRewardsGet()
    {
        string json = netManager.GetReponsJSON();
        var dataRoot = JsonUtil.Deserialize<HMRewardResponseRoot>(json);

        if (dataRoot.rewards != null && dataRoot.rewards.Length > 0)
        {
            // Only the first returned reward is shown, in the first row.
            rowList[0].SetValue(dataRoot.rewards[0]);
        }

        // Example: RewardsCount 4 reports 3 remaining.
        Main.ResetRewardBtnState(RewardsCount - 1); // 残りのはず.
        this.isLoadFinished = true;
    }

    private void OnAcceptRewardsGetAll()
    {
        string json = netManager.GetReponsJSON();
        var dataRoot = JsonUtil.Deserialize<HMRewardResponseRoot>(json);

        int offset = 0;
        foreach (var item in rowList)
        {
            // Rows beyond the returned count stay cleared, and rewards beyond the row count are
            // not shown.
            if (offset < dataRoot.rewards.Length)
            {
                item.SetValue(dataRoot.rewards[offset]);
            }
            offset++;
        }
        // Receiving everything leaves 0 remaining.
        Main.ResetRewardBtnState(0);
        this.isLoadFinished = true;
    }
    
    private void OnAcceptWWWError()
    {
        // An error is marked finished so Update stops acting on it, and close is shown so the user
        // can leave.
        Main.hmstat = 6; // エラーの ok ボタン処理、clsPnl.close() → 報酬ダイアログ
        btnClose.gameObject.SetActive(true);
        this.isLoadFinished = true;
    }

    #endregion
}
