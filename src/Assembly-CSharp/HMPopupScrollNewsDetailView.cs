/*
 * Popup panel whose only behaviour sets its header text, and it skips that when no header is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNewsDetailView : BasePopup
{
	protected override void Awake()
	{
		base.Awake();
	}

	public void SetTitle(string title)
	{
		if (this.txtHeader)
		{
			this.txtHeader.text = title;
		}
	}

	[SerializeField]
	private Text txtHeader;

	[SerializeField]
	private Text txtInfo;
}
