/*
 * Tab button that locks clicks on release, then switches ArmsDiscard to its type and unlocks when
 * done.
 */
using Quarotor.Common.GUI;


public class ARDiscardTabBtn : UGUIMenuButton
{
	public int type;

	protected override void OnClickUp()
	{
		SetIsLockClickableObj(isLock: true);
		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		// Without an instance, unlocking still runs.
		if (ArmsDiscard.RefInstance != null)
		{
			ArmsDiscard.RefInstance.SwitchTab(type);
		}
		SetIsLockClickableObj(isLock: false);
		Prepare();
		OnPointerEnter();
	}
}
