/*
 * Shows a login bonus stamp card popup. Show loads the sound clips, stores the bonus info and
 * opens the base popup; GetComponentInsts wires the buttons and starts a coroutine. That coroutine
 * gathers every icon key (each day's type, today's items and the next items) and loads their
 * bundles into a shared dictionary. It then fills the 7- or 14-frame sheet, the reward slots and
 * the message before the popup appears. Timed Invoke calls play the check sound and reveal either
 * Next, which previews the following day's rewards, or Close; loaded icon textures are unloaded on
 * destroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using Quarotor.Common.Sound;
using Quarotor.Common.Script;
using Quarotor.GF;
using Quarotor.Common.Resource;

/// <summary>
/// ログインボーナスポップアップ
/// </summary>
public class TotalLoginBonusPopup : BasePopup
{

    /// <summary>
    /// Supported values of max_cnt; each picks which sheet child is activated and how many frames
    /// are filled.
    /// </summary>
    private const int STAMP_SHEET_7DAYS = 7;
    private const int STAMP_SHEET_14DAYS = 14;
    // 複合画像からSpriteを取得するためのバンドルのパス
    private const string ItemIconBundlePath = "/Images/Icons/ItemIcon/ItemIcon_";

    // ログインボーナスのアイテム画像のバンドル情報
    private class LoginBonusItemIconBundle
    {
        /// <summary>
        /// Icon kind string used as the dictionary key.
        /// </summary>
        public string key;
        /// <summary>
        /// ItemIconBundlePath plus the kind; it is also the key used to find the loader once
        /// loading ends.
        /// </summary>
        public string assetPath;
        /// <summary>
        /// Stays null until a bundle load succeeds, so lookups can return null.
        /// </summary>
        public Sprite sprite;
    }

    [SerializeField]
    private Image imgBasePanel = null;
    [SerializeField]
    private Text lblCaption = null;
    [SerializeField]
    private Image imgDecoration = null;
    [SerializeField, Header("Msg")]
    private Image imgChara = null;
    [SerializeField]
    private Text lblMsg = null;

    [SerializeField, Header("Reward")]
    private List<DispatchRewardInfo> listReward = new List<DispatchRewardInfo>();

    [SerializeField, Header("Button")]
    private UGUIMenuButton btnNext = null;
    [SerializeField]
    private UGUIMenuButton btnClose = null;

    /// <summary>
    /// Set in Show before the base Show call; GetComponentInsts and the loading coroutine both read
    /// it.
    /// </summary>
    private TotalLoginBonusInfo refTLBInfo = null;

    private Transform stampSheet = null;
    /// <summary>
    /// Number of sheet frames filled; it stays 0 when max_cnt is neither 7 nor 14.
    /// </summary>
    private int sheet_frame_num = 0;
    private List<LoginBonusRow> listLBRow = new List<LoginBonusRow>();

    /// <summary>
    /// Clips in the order of HMDefine.LBSeNames, so PlaySE indexes them by Se_LoginBonus_Typedef
    /// value.
    /// </summary>
    private List<AudioClip> seList = new List<AudioClip>();

    // ログインボーナスの画像の辞書
    private Dictionary<string, LoginBonusItemIconBundle> dictItemIcons = new Dictionary<string, LoginBonusItemIconBundle>();

    /// <summary>
    /// 破棄時の呼び出し
    /// </summary>
    void OnDestroy()
    {
        // Spriteを保持している画像をアンロードする
        if (dictItemIcons.Count > 0)
        {
            // Only entries whose sprite actually loaded have anything to unload.
            foreach (var bundle in dictItemIcons.Values)
            {
                if (bundle.sprite != null) { 
                    // The sprite's texture is unloaded, not just the sprite reference.
                    Resources.UnloadAsset(bundle.sprite.texture);
                    bundle.sprite = null;
                }
            }
            dictItemIcons.Clear();
        }
    }

    public void Show(TotalLoginBonusInfo totalLoginBonusInfo, PopupActCallBack callBack)
    {
        for (int i = 0; i < HMDefine.LBSeNames.Length; i++)
        {
            seList.Add(Resources.Load<AudioClip>(HMDefine.LBSeNames[i]));
        }
        FindLockClick();
        refTLBInfo = totalLoginBonusInfo;
        Show(callBack);
    }

    protected override void GetComponentInsts()
    {
        base.GetComponentInsts();

        btnNext.onClick = OnClickNext;
        btnClose.onClick = OnClickClose;

        // Falls back to a fixed caption when the title is null or empty.
        lblCaption.text = string.IsNullOrEmpty( refTLBInfo.title ) ? "ログインボーナス" : refTLBInfo.title ;


        // Loading and layout run in this coroutine; the popup becomes visible only through
        // ShowPopup at its end.
        StartCoroutine(WaitForEndConnect());
    }


    private void SetLoginBonus()
    {
        sheet_frame_num = 0;

        // For example, max_cnt 7 activates sheet7 and fills seven frames.
        switch (refTLBInfo.max_cnt)
        {
            case STAMP_SHEET_7DAYS:
                sheet_frame_num = STAMP_SHEET_7DAYS;
                stampSheet = imgBasePanel.transform.FindChild("stampSheet/sheet7");
                stampSheet.gameObject.SetActive(true);
                break;
            case STAMP_SHEET_14DAYS:
                sheet_frame_num = STAMP_SHEET_14DAYS;
                stampSheet = imgBasePanel.transform.FindChild("stampSheet/sheet14");
                stampSheet.gameObject.SetActive(true);
                break;
        }
        // Rows come in the sheet's child order, so row i shows day i+1.
        listLBRow.AddRange(stampSheet.GetComponentsInChildren<LoginBonusRow>());
        // type and nums are parallel comma lists with one entry per day: the icon key and the
        // amount. With nums "100,5", day 1 shows 100 and day 2 shows 5.
        string[] onnum = refTLBInfo.type.Split(',');
        string[] rewards = refTLBInfo.nums.Split(',');
        int[] intRew = new int[rewards.Length];
        for (int i = 0; i < rewards.Length; i++) {
            intRew[i] = int.Parse(rewards[i]);
        }

        // now_cnt is 1-based. With now_cnt 3 the index is 2: rows 0 and 1 show as received, row 2
        // plays the get animation, and later rows show as unreceived.
        int nowDayIndex = refTLBInfo.now_cnt;
        nowDayIndex--;
        for (int i = 0; i < sheet_frame_num; i++) {
            listLBRow[i].SetRewardImg(GetLoginBonusSprite(onnum[i]), intRew[i]);
            listLBRow[i].SetBlinkEffect(onnum[i]);

            if (i < nowDayIndex) {
                listLBRow[i].RecievedReward();
            } else if(i == nowDayIndex) {
                listLBRow[i].PlayGetReward();
            } else {
                listLBRow[i].UnreceivedReward();
            }
        }

        // A completed card shows the full-login display and delays the check sound to 1.1s instead
        // of 0.7s.
        if (refTLBInfo.now_cnt >= refTLBInfo.max_cnt)
        {
            imgBasePanel.transform.FindChild("stampSheet/fullLoginDisp").gameObject.SetActive(true);
            Invoke("PlaySE_Check", 1.1f);
        }
        else
        {
            Invoke("PlaySE_Check", 0.7f);
        }

        // Today's items fill the reward slots in order, so items.Count must not exceed
        // listReward.Count.
        for (int i = 0; i < refTLBInfo.items.Count; i++) {
            var itemIconKey = CommonRes.GetItemKindID(refTLBInfo.items[i].kind, refTLBInfo.items[i].detail);
            listReward[i].ImageIcon.sprite = GetLoginBonusSprite(itemIconKey);
            listReward[i].LabelRewardDesc.text = refTLBInfo.items[i].name;
            listReward[i].ImageIcon.enabled = true;
        }
        lblMsg.text = refTLBInfo.msg;

        // A completed card switches straight to Close; otherwise Next appears so the following day
        // can be previewed.
        if (refTLBInfo.now_cnt >= refTLBInfo.max_cnt)
        {
            Invoke("ChangeBtn", 1.2f);
        }
        else
        {
            Invoke("AppearNextBtn", 1.2f);
        }
    }

    /// <summary>
    /// アイテムのアイコンの読み込み
    /// </summary>
    /// <param name="rewards">ログインボーナスの報酬で解析したものリスト</param>
    /// <returns></returns>
    private IEnumerator WaitForLoadItem(List<string> rewards)
    {
        // A null or empty list ends at once, leaving sprites null.
        if (rewards == null || rewards.Count <= 0)
        {
            yield break;
        }

        List<string> bundles = new List<string>();

        foreach (var item in rewards)
        {
            var kind = item;
            // Keys already cached, or repeated in the list, are requested only once.
            if (!dictItemIcons.ContainsKey(kind)) {
                var bundle = new LoginBonusItemIconBundle();
                bundle.key = kind;
                bundle.assetPath = ItemIconBundlePath + kind;
                dictItemIcons[kind] = bundle;
                bundles.Add(bundle.assetPath);
            }
        }

        // The load state is polled once per frame until it leaves Connecting.
        var staState = ABDef.LoadState.Connecting;

        // ロード開始
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // ロードが終わるまで、待機
        do
        {
            yield return null;
            staState = bundleManager.UpdateLoadState();
        } while (staState == ABDef.LoadState.Connecting);

        // 画像データの取得
        if (staState == ABDef.LoadState.Success)
        {
            // On success, sprites still null take the first Sprite in their bundle; on any other
            // state they stay null. The loader list is released either way.
            foreach( var bundle in dictItemIcons.Values )
            {
                if( bundle.sprite == null ) {
                    bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                }
            }
        }

        // 使用後はリストをクリアする
        bundleManager.ReleaseLoaderList();
    }

    /// <summary>
    /// ログインボーナスのアイテムのスプライトを取得する
    /// </summary>
    /// <param name="rewardSprite">ログインボーナスの報酬で解析したもの</param>
    /// <returns>スプライト</returns>
    public Sprite GetLoginBonusSprite(string rewardSprite)
    {
        // Unknown keys give null, and so do known keys whose load failed.
        if( dictItemIcons.ContainsKey(rewardSprite) )
        {
            return dictItemIcons[rewardSprite].sprite;
        }
        return null;
    }

    private IEnumerator WaitForEndConnect()
    {
        // The loading panel and click lock cover the whole load; both are released after
        // SetLoginBonus.
        loadPanel.ShowUp(0.0f);
        LockClick();
        var rewardType = new List<string>();
        rewardType.AddRange(refTLBInfo.type.Split(','));
        foreach (var item in refTLBInfo.items)
        {
            rewardType.Add(
                CommonRes.GetItemKindID(item.kind, item.detail)
            );
        }
        // Next items are loaded now so DispNextReword can show them without another load.
        foreach (var item in refTLBInfo.next)
        {
            rewardType.Add(
                CommonRes.GetItemKindID(item.kind, item.detail)
            );
        }
        yield return WaitForLoadItem( rewardType );
        SetLoginBonus();
        UnlockClick();
        loadPanel.Hide(0.0f);
        ShowPopup();
    }

    public void ChangeBasePnlColor(HMDefine.EventPanel pnlColor)
    {
        // The same enum value indexes both the panel path and the caption color arrays.
        imgBasePanel.sprite = Resources.Load<Sprite>(HMDefine.EventPanelPath[(int)pnlColor]);
        lblCaption.color = HMDefine.EventTxtColor[(int)pnlColor];
    }

    public void SetDecoration()
    {
        imgDecoration.enabled = true;

        return;
    }

    public void SetBegginerLB()
    {
        SetDecoration();

        return;
    }

    public void SetExtraLB()
    {
        Vector2 rectSizeDelta = imgBasePanel.rectTransform.sizeDelta;
        // Widens the base panel to 1100 while keeping its height.
        rectSizeDelta.x = 1100;
        imgBasePanel.rectTransform.sizeDelta = rectSizeDelta;

        ChangeBasePnlColor(HMDefine.EventPanel.yellow);

        Sprite sprBody = Resources.Load<Sprite>("Images/LoadingView/Tips/ichigaya_02");
        imgChara.sprite = sprBody;

        return;
    }
	
	/// <summary>
	/// GetComponentInsts also writes lblCaption, so whichever runs later wins.
	/// </summary>
	public void SetCaption(string str)
	{
		lblCaption.text = str;
	}

    private void DispNextReword()
    {
        {
            // num is today's row. With now_cnt 3, row 2 stops its get animation and row 3 starts
            // the next one. This is reached only through Next, which appears only while now_cnt is
            // below max_cnt.
            int num = refTLBInfo.now_cnt - 1;

            listLBRow[num].StopGetReward();
            listLBRow[num + 1].PlayNextReward();

            for (int i = 0; i < listReward.Count; i++)
            {
                // Slots beyond next.Count are cleared and their icons hidden.
                if (i < refTLBInfo.next.Count)
                {
                    var itemIconKey = CommonRes.GetItemKindID(refTLBInfo.next[i].kind, refTLBInfo.next[i].detail);
                    listReward[i].ImageIcon.sprite = GetLoginBonusSprite(itemIconKey);
                    listReward[i].LabelRewardDesc.text = refTLBInfo.next[i].name;
                    listReward[i].ImageIcon.enabled = true;
                }
                else
                {
                    listReward[i].LabelRewardDesc.text = string.Empty;
                    listReward[i].ImageIcon.enabled = false;
                }
            }
            // Swaps the info label for its next-day variant.
            imgBasePanel.transform.FindChild("lblInfo").GetComponent<Text>().enabled = false;
            imgBasePanel.transform.FindChild("lblInfo2").GetComponent<Text>().enabled = true;
            lblMsg.text = refTLBInfo.msg_next;
        }
    }

    /// <summary>
    /// 次へのボタンが押されたときに動く処理
    /// </summary>
    /// <param name="sender"></param>
    void OnClickNext(ClickableObj sender) 
    {
        // The button is disabled at once so repeated clicks do nothing; 0.2s later ChangeBtn
        // replaces it with Close.
        btnNext.enabled = false;
        btnNext.IsEnable = false;

        Invoke("ChangeBtn", 0.2f);
        DispNextReword();
    }

    /// <summary>
    /// 閉じるボタンを押されたときに動く処理
    /// </summary>
    /// <param name="sender"></param>
    void OnClickClose(ClickableObj sender)
    {
        // Clicks stay locked while the hide animation runs.
        LockClick();
        Hide();
    }

    /// <summary>
    /// 次へボタンを有効化する処理
    /// </summary>
    void AppearNextBtn()
    {
        btnNext.gameObject.SetActive(true);
    }

    void ChangeBtn()
    {
        btnNext.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(true);

        return;
    }

    public override void FinishHideAnimation()
    {
        // Reports HIDE_COMPLETE to the callback given to Show.
        PopUpActCallBack(PopupCallBackMode.HIDE_COMPLETE);
    }

    public void PlaySE(int type)
    {
        // type indexes seList, which follows the order of HMDefine.LBSeNames.
        soundManager.PlaySE(seList[type]);
    }

    public void PlaySE_Check()
    {
        PlaySE((int)HMDefine.Se_LoginBonus_Typedef.CHECK);
    }
}
