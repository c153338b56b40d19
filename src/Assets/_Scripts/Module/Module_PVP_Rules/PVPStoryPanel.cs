/*
 * Shows a single PVP story image. Start wires the close button and then loads the image's asset
 * bundle behind a locked loading screen, assigning the first sprite in the bundle to imgStory. The
 * close button calls back into the PVPView found on the MainCamera object, and OnDestroy unloads
 * the sprite's texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using UnityEngine.UI;

/// <summary>
/// PVPストーリー説明書
/// </summary>
public class PVPStoryPanel : BaseModal
{
    private PVPView refPvPView;
    public PVPView PvPView
    {
        get
        {
            // The view is found on the object tagged MainCamera on first access and cached for
            // later clicks.
            if (refPvPView == null) { refPvPView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>(); }
            return refPvPView;
        }
    }

    #region インスペクタ
    [SerializeField, Header("Buttons")] 
    private UGUIMenuButton btnClose;

    [SerializeField, Header("Rule Image")]
    private Image imgStory;
    private Sprite storyBoadImg;
    #endregion インスペクタ

    #region MonoBehaviour
    protected override void Start()
	{
		base.Start();
        this.Init();

        this.StartCoroutine(WaitForShowStory());
	}
    #endregion

    #region Init
    /// <summary>初期化処理</summary>
	private void Init()
	{
        this.btnClose.onClick = OnClickClose;
	}
    #endregion

    #region 画面表示
	/// <summary>戻るボタンの動作</summary>
    /// <param name="sender">イベント呼出</param>
    private void OnClickClose(ClickableObj sender)
    {
        // Closing is left to the view's back navigation instead of hiding this panel directly.
        this.PvPView.DoBackView();
    }

    /// <summary>画面表示処理を待つ</summary>
    private IEnumerator WaitForShowStory()
    {
        this.LockClick();
        loadPanel.ShowUp(0f);

        // The image is assigned only after the bundle has fully loaded, so storyBoadImg is set by
        // the time this runs.
        yield return WaitForLoadStoryImg();

        this.imgStory.enabled = true;
        this.imgStory.sprite = this.storyBoadImg;

        loadPanel.Hide(0f);
        this.UnlockClick();
    }

    /// <summary>画像読み込み処理を待つ</summary>
    private IEnumerator WaitForLoadStoryImg()
    {
        List<string> bundles = new List<string>();

        string bundlePath = "/Images/pvp/story/storyboad_senkyou";
        bundles.Add(bundlePath);

        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // This polls once per frame and continues until the load state is Success; no other state
        // ends the wait.
        do
        {
            yield return null;
        }
        while (bundleManager.UpdateLoadState() != ABDef.LoadState.Success);

        // Only the first sprite in the bundle is used, and it is taken out before the loader list
        // is released.
        this.storyBoadImg = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>()[0];
        bundleManager.ReleaseLoaderList();
    }

    /// <summary>解放処理</summary>
    private void OnDestroy()
    {
        // The null check covers a panel destroyed before its load finished, when no sprite has
        // been assigned yet.
        if (this.storyBoadImg != null)
        {
            Resources.UnloadAsset(this.storyBoadImg.texture);
        }
    }
    #endregion 画面表示
}
