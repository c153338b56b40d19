/*
 * A cancel button inside the buying popup; when its action completes it calls SetPopupCancel on
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class RRPopupNoBtn:UGUIMenuButton   {

	// 親親のRRBuyingPopupを取得
	RRBuyingPopup popup;
	
	RRBuyingPopup Popup
	{
		get
		{
			// Looks the popup up once on the grandparent and caches it, so the button must sit two
			// levels below the popup's object.
			return popup ?? (popup = transform.parent.parent.GetComponent<RRBuyingPopup>());
		}
	}

	protected override void ActionDone()
    {
		Popup.SetPopupCancel();
	}
}
