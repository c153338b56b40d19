/*
 * Shows a paged PVP rules guide, with one sprite per page taken from a single asset bundle. Start
 * wires the page radio buttons and the prev/next buttons, then loads the bundle behind a locked,
 * loading-panel screen. pageIndex is shared by all three buttons; PageUpdate shows the sprite at
 * that index and disables prev or next at either end, which keeps the index within range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using UnityEngine.UI;

/// <summary>
/// PVPルール説明書
/// </summary>
public class PVPRuleManager : BaseModal
{
    private PVPView refPvPView;

    public PVPView PvPView
    {
        get
        {
            // The view is looked up on the object tagged MainCamera on first access and cached
            // after that.
            if (refPvPView == null) { refPvPView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>(); }
            return refPvPView;
        }
    }

    #region インスペクタ
    [SerializeField, Header("Buttons")] 
    private RadioButtonConrtoller radioCtrl;
    [SerializeField]
    private UGUIMenuButton btnPrev;
    [SerializeField]
    private UGUIMenuButton btnNext;

    [SerializeField]
    private List<RadioButtonObj> btnList = new List<RadioButtonObj>();

    [SerializeField, Header("Rule Image")]
    private Image imgRule;
    private Sprite[] ruleImgList;
    #endregion インスペクタ

    #region 制御管理
    private int pageIndex;

    private int pageMaxIndex;
    #endregion 制御管理

    #region MonoBehaviour
    protected override void Start()
	{
		base.Start();
        this.Init();

        this.StartCoroutine(WaitForShowRule());
	}
    #endregion

    #region Init
    /// <summary>初期化処理</summary>
	private void Init()
	{
        // The page count comes from the radio buttons, so ruleImgList must hold at least that many
        // sprites in the same order as the buttons.
        this.pageMaxIndex = this.btnList.Count - 1;

        for (int i = 0; i < this.btnList.Count; i++)
        {
            this.btnList[i].onClick = OnClickPager;
        }

        this.btnNext.onClick = OnClickNext;
        this.btnPrev.onClick = OnClickPrev;

        // pageIndex is still 0 here, so the first page's button starts selected.
        this.radioCtrl.SetForceSelect(this.btnList[pageIndex]);
	}
    #endregion

    #region 画面表示
    /// <summary>画面表示処理を待つ</summary>
    private IEnumerator WaitForShowRule()
    {
        this.LockClick();
        loadPanel.ShowUp(0f);

        yield return WaitForLoadRuleImg();

        this.imgRule.enabled = true;

        this.PageUpdate();

        loadPanel.Hide(0f);
        this.UnlockClick();
    }

	/// <summary>ページ送りボタン動作</summary>
    /// <param name="sender">イベント呼出</param>
	private void OnClickPager(ClickableObj sender)
	{
		var btn = sender as RadioButtonObj;
        // Each radio button's TagNo is its page index, so the tags must run from 0 to
        // pageMaxIndex.
        this.pageIndex = btn.TagNo;

        this.PageUpdate();
	}

    /// <summary>戻るボタンの動作</summary>
    /// <param name="sender">イベント呼出</param>
	private void OnClickPrev(ClickableObj sender)
	{
        // This cannot go below 0, because PageUpdate disables btnPrev on the first page.
        this.pageIndex--;
        this.radioCtrl.SetForceSelect(this.btnList[pageIndex]);
		this.PageUpdate();
	}

    /// <summary>次へボタンの動作</summary>
    /// <param name="sender">イベント呼出</param>
	private void OnClickNext(ClickableObj sender)
	{
        // This cannot pass pageMaxIndex, because PageUpdate disables btnNext on the last page.
        this.pageIndex++;
        this.radioCtrl.SetForceSelect(this.btnList[pageIndex]);
		this.PageUpdate();
	}

    /// <summary>解放処理</summary>
    private void OnDestroy()
    {
        foreach (var tex in this.ruleImgList)
        {
            if (tex != null)
            {
                Resources.UnloadAsset(tex.texture);
            }
        }
    }

    /// <summary>ボタン表示を更新</summary>
	private void PageUpdate()
	{
        this.imgRule.enabled = true;
        this.imgRule.sprite = this.ruleImgList[this.pageIndex];

		// For example, with 3 buttons pageMaxIndex is 2: page 0 disables prev, page 2 disables
		// next, and page 1 enables both.
		if (this.pageIndex <= 0) 
		{
			this.btnPrev.IsEnable = false;
			this.btnPrev.IsUsed = true;
		}
		else 
		{
			this.btnPrev.IsEnable = true;
			this.btnPrev.IsUsed = false;
		}

		if (this.pageIndex >= this.pageMaxIndex) 
		{
			this.btnNext.IsEnable = false;
			this.btnNext.IsUsed = true;
		}
		else 
		{
			this.btnNext.IsEnable = true;
            this.btnNext.IsUsed = false;
		}
	}

    /// <summary>画像読み込み処理を待つ</summary>
    private IEnumerator WaitForLoadRuleImg()
    {
        List<string> bundles = new List<string>();

        string bundlePath = "/Images/pvp/tutorial";
        bundles.Add(bundlePath);

        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // This polls once per frame and leaves only when the state is Success; any other state
        // keeps the loop running.
        do
        {
            yield return null;
        }
        while (bundleManager.UpdateLoadState() != ABDef.LoadState.Success);

        // All sprites in the bundle become pages, in the order GetBundleAssets returns them.
        this.ruleImgList = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>();
        bundleManager.ReleaseLoaderList();
    }
    #endregion 画面表示
}
