/*
 * Each frame, after the base button update, opens a fixed external page once a click is reported.
 */
using UnityEngine;

public class AppUpdateBtn : Quarotor.Common.GUI.UGUIMenuButton
{
	protected override void Update()
	{
		base.Update();

		if(ClickAction())
		{
			Application.OpenURL("https://apps.qoo-app.com/app/4909");
		}
	}
}
