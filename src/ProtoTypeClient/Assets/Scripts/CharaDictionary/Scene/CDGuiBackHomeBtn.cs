/*
 * Returns from the dictionary to the home scene. The button on the same object is polled every
 * frame, and a click starts a 0.1 second cross-fade to HomeView.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

public class CDGuiBackHomeBtn : MonoBehaviour {
	
	private UGUIMenuButton refBackBtn;
	private CharaDictionaryView refDictionaryView;

	private UGUIMenuButton BackBtn{
		get{ 
			if(refBackBtn == null){ 
				refBackBtn  = GetComponent<UGUIMenuButton>();
			}
			return refBackBtn;}
	}
	
	public CharaDictionaryView DictionaryView{
		get{ 
			if(refDictionaryView == null){
				// Looks the view up by the object name "MainCamera" and caches it after the first
				// call.
				refDictionaryView  = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView>();
			}
			return refDictionaryView;}
	}
	
	void Update () {		
		if(BackBtn.ClickAction())
		{
			//  ホームに戻る
			SceneLoader.Instance.LoadNextScene("HomeView",SceneLoader.SwitchType.CROSS_FADE, 0.1f);

		}
	}
}
