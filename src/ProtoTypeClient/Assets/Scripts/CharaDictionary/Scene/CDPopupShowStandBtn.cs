/*
 * When its click action completes, this button sets the dictionary view's cdstat to 2. The view is
 * found lazily on the "MainCamera" object.
 */
using UnityEngine;

public class CDPopupShowStandBtn : Quarotor.Common.GUI.UGUIMenuButton
{
	protected GameObject env;
	private CharaDictionaryView Main
	{
		get{
			if (main == null){
				env = GameObject.Find("MainCamera");
				if (env != null){
					main = env.GetComponent<CharaDictionaryView>();
				}
			}
			return main;
		}
	}
	private CharaDictionaryView main;
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void ActionDone () 
	{
		//  立ち絵表示
		Main.cdstat = 2;
	}
}
