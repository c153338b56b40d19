/*
 * Modal that shows an event result image loaded from an asset bundle. Start wires the close button
 * and starts a coroutine that blocks clicks behind a loading panel until the sprite arrives, then
 * shows it. OnDestroy unloads the sprite's texture.
 */
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;

// イベント結果発表モーダルクラス
public class HMPopupEventResult : BaseModal
{

	[Header("Buttons")]
	[SerializeField] private UGUIMenuButton btnClose;
	[Header("Rule Image")]
	[SerializeField] private Image imgResult;

    private const string BundleResultPath = "/Images/Event/electionresults";

	private Sprite resultSprite;

	protected override void Start () {
		base.Start();

		Init();

		StartCoroutine(WaitForShowResult());
	}

	private void Init()
	{
		btnClose.onClick = OnClickClose;
	}


	private void OnClickClose(ClickableObj sender)
	{
		// 閉じる
		if (delegateOnClose != null) { delegateOnClose(this); }
	}

	IEnumerator WaitForShowResult()
	{
		LockClick();
		loadPanel.ShowUp();

		yield return WaitForLoadResultSprite ();

		imgResult.enabled = true;
		imgResult.sprite = resultSprite;

		loadPanel.Hide();
		UnlockClick();
	}

    IEnumerator WaitForLoadResultSprite()
    {
		List<string> bundles = new List<string>();
        string bundlePath = BundleResultPath;
        bundles.Add(bundlePath);
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // 成功まで待つ
        do
        {
            // Polls once per frame, and only a Success state ends the loop, so any other state
            // keeps it waiting.
            yield return null;
        } while (bundleManager.UpdateLoadState() != ABDef.LoadState.Success);
        // Takes the first Sprite in the bundle. It is read before ReleaseLoaderList empties the
        // loader list, because the lookup by bundlePath needs that entry.
        resultSprite = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>()[0];
        bundleManager.ReleaseLoaderList();//ロードしたリストからすべてのデータを削除する
	}

	void OnDestroy()
	{
		if (resultSprite != null) {
			Resources.UnloadAsset (resultSprite.texture);
		}
	}
}
