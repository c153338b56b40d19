/*
 * Shows the result popup after a battalion repair, playing a sound effect when it starts and
 * telling the raid or PVP window when it has been dismissed. Init parents the popup, centres it
 * and records which window to notify. The close button locks itself and plays the out animation,
 * and BattalionDissolveAnimationEnd sends the close notification to the recorded window.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Raid;

public class RepairBattalionResultPopup : BasePopup
{

	public enum TargetView {None, PVP, Raid}
	TargetView targetView;

	RaidMainWindow raidRoot;
	PVPView pvpRoot;
		
	UGUIMenuButton btnClose;

	private RaidMainWindow RaidRoot
	{
		get
		{
			if (raidRoot == null) 
			{
				RaidView view = Camera.main.GetComponent<RaidView>();
				if(view!=null)
				{
					raidRoot = view.TransCanvas.GetComponentInChildren<RaidMainWindow>();
				}
			}
			return raidRoot;
		}
	}

	/// <summary>
	/// Unlike the confirmation popup, this lookup also searches the main camera's child objects for
	/// the PVPView.
	/// </summary>
	private PVPView PVPRoot
	{
		get
		{
			if (pvpRoot == null) 
			{
				pvpRoot = Camera.main.GetComponentInChildren<PVPView>();
			}
			return pvpRoot;
		}
	}

	private UGUIMenuButton ButtonClose
	{
		get
		{
			if(btnClose==null)
			{
				btnClose = transform.Find("popup/popupCloseBtn").GetComponent<UGUIMenuButton>()
					;
			}
			
			return btnClose;
		}
	}

	private Animator anim;

	private Animator Anim
	{
		get
		{
			if(anim==null) anim = GetComponent<Animator>();
			return anim;
		}
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent (this.GetType ().FullName);

		ButtonClose.onClick = OnClickClose;
		soundManager.PlaySE (Resources.Load<AudioClip> ("Sounds/SE/RepairLineView/se_robotarm_work"));
	}

	public void Init(TargetView target, Transform parent)
	{
		this.targetView = target;

		// The parent is changed first so that the zero position and unit scale that follow are
		// relative to the new parent.
		transform.SetParent (parent);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	void OnClickClose(ClickableObj clickable)
	{
		btnClose.SetLock(true);
        Anim.Play("BattalionDissolvePopupOut");
	}

    /// <summary>
    /// TargetView.None matches no case, so closing with the default target notifies no window.
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        switch (targetView)
        {
            case TargetView.Raid:
                RaidRoot.NotifyCloseUnitsRepairResult();
                break;

            case TargetView.PVP:
                PVPRoot.NotifyCloseUnitsRepairResult();
                break;
        }
    }
}
