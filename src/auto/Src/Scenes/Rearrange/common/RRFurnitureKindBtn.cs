/*
 * A category button that switches between a focused and a normal background sprite on request.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class RRFurnitureKindBtn : UGUIMenuButton {

	[SerializeField]
	Sprite	sprNormal;
	[SerializeField]
	Sprite	sprForcus;

	public void SetFocus( bool flag )
	{
		GetComponent<Image>().sprite = flag ? sprForcus : sprNormal;
	}
}
