/*
 * Extends ScrollRect so that a left-button drag locks the ClickableObj children gathered by
 * FindLockClick, which stops rows from being clicked while they scroll. OnBeginDrag locks once per
 * drag and OnEndDrag only marks the unlock as pending. LateUpdate then releases the lock at the
 * end of that frame, and OnDisable releases it at once so that no child stays locked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// クリック可能オブジェクトを並べるスクロール.
/// ドラッグしている間はFindLockClick()で集めた中のクリック可能オブジェクトをロックし、スクロールで行がクリックされないようにする.
/// ロックの解除はドラッグが終わったフレームの最後(LateUpdate)で行う.
/// </summary>
public class CustomScrollRect : ScrollRect
{
	/// <summary>ドラッグ中にロックするクリック可能オブジェクト</summary>
	private ClickableObj[] lockClickObjs;

	/// <summary>ドラッグでロックしている</summary>
	private bool isDragLock = false;

	/// <summary>ドラッグが終わり、ロックの解除待ち</summary>
	private bool isUnlockWait = false;

	/// <summary>スクロールの中のクリック可能オブジェクトを集める</summary>
	public void FindLockClick()
	{
		lockClickObjs = GetComponentsInChildren<ClickableObj>(true);
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		// Other buttons still get the base drag handling but never lock or unlock.
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		// Cancels a pending unlock, so a drag that begins again before LateUpdate keeps the lock.
		isUnlockWait = false;
		if (!isDragLock)
		{
			isDragLock = true;
			SetLockClick(true);
		}
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		if (isDragLock)
		{
			// The unlock waits for LateUpdate, so releasing the drag in this frame does not count
			// as a row click.
			isUnlockWait = true;
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		if (isUnlockWait)
		{
			isUnlockWait = false;
			isDragLock = false;
			SetLockClick(false);
		}
	}

	protected override void OnDisable()
	{
		if (isDragLock)
		{
			isUnlockWait = false;
			isDragLock = false;
			SetLockClick(false);
		}
		base.OnDisable();
	}

	private void SetLockClick(bool isLock)
	{
		// When FindLockClick was never called, the children are gathered on the first lock,
		// inactive ones included. Objects added later are missed until FindLockClick runs again.
		if (lockClickObjs == null)
		{
			FindLockClick();
		}
		foreach (ClickableObj obj in lockClickObjs)
		{
			if (obj != null)
			{
				obj.SetLock(isLock);
			}
		}
	}
}
