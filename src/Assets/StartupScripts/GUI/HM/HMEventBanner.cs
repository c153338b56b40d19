/*
 * Banner button whose art loads through an EventResourceManager on the same object. IsPreload is
 * polled until loading ends, and then it copies the sprite onto both the button image and its
 * icon.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class HMEventBanner : UGUIMenuAddIconButton {
	
	private EventResourceManager refResourceManager = null;
	private EventResourceManager resourceManager
	{
		get
		{
			return refResourceManager ?? (refResourceManager = GetComponent<EventResourceManager>());
		}
	}

	public void StartPreload(int eventID)
	{
		resourceManager.StartPreloadBannerBtn(eventID);
	}

	public bool IsPreload()
	{
		if(resourceManager.IsPreload())
		{
			resourceManager.Release();
			GetComponent<UnityEngine.UI.Image>().sprite = resourceManager.GetAssetSprite();
			IconImage.sprite = resourceManager.GetAssetSprite();
			return true;
		}
		return false;
	}
}
