/*
 * Base for screens and popups. Awake caches the resident managers and the shared loading circle
 * for subclasses to use. The lock helpers switch whether ClickableObj components respond:
 * LockClick and UnlockClick act on the objects under this view, collected once and reused, while
 * SetIsLockClickableObj reaches every active one in the scene.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>
/// 画面(シーン・ポップアップ)の基底. 常駐のマネージャーを持ち、画面上のクリックのロックを扱う.
/// </summary>
public class BaseView : MonoBehaviour
{
	protected AppData appData;
	protected WWWManager netManager;
	protected SoundManager soundManager;
	protected AssetBundlesManager bundleManager;
	protected LoadCircleUGUI loadPanel;
	protected SceneLoader sceneLoader;
	protected MainFunction mainFunction;
	protected CustomInputManager inputManager;

	/// <summary>LockClick()でロックするクリック可能オブジェクト</summary>
	private ClickableObj[] lockClickObjs;

	/// <summary>
	/// Subclasses that override Awake must call this base version, or these fields stay null.
	/// </summary>
	protected virtual void Awake()
	{
		appData = SingletonMonoBehaviour<AppData>.Instance;
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		soundManager = SingletonMonoBehaviour<SoundManager>.Instance;
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		sceneLoader = SingletonMonoBehaviour<SceneLoader>.Instance;
		mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		inputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
		loadPanel = GlobalBox.Instance.LoadPanel;
	}

	/// <summary>閉じる</summary>
	public virtual void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>画面の下にあるクリック可能オブジェクトを集める</summary>
	protected void FindLockClick()
	{
		// Inactive children are included. The array is kept as is afterwards, so objects added
		// later are covered only if this is called again.
		lockClickObjs = GetComponentsInChildren<ClickableObj>(true);
	}

	/// <summary>集めたクリック可能オブジェクトをロックする</summary>
	protected void LockClick()
	{
		if (lockClickObjs == null)
		{
			FindLockClick();
		}
		foreach (ClickableObj obj in lockClickObjs)
		{
			// Entries destroyed since they were collected compare equal to null under Unity's
			// rules and are skipped.
			if (obj != null)
			{
				obj.SetLock(true);
			}
		}
	}

	/// <summary>集めたクリック可能オブジェクトのロックを解除する</summary>
	protected void UnlockClick()
	{
		if (lockClickObjs == null)
		{
			FindLockClick();
		}
		foreach (ClickableObj obj in lockClickObjs)
		{
			if (obj != null)
			{
				obj.SetLock(false);
			}
		}
	}

	/// <summary>シーン上のすべてのクリック可能オブジェクトをロック・解除する</summary>
	protected void SetIsLockClickableObj(bool isLock)
	{
		foreach (ClickableObj obj in FindObjectsOfType<ClickableObj>())
		{
			obj.SetLock(isLock);
		}
	}
}
