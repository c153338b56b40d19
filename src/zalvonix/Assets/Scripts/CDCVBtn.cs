/*
 * A menu button that sends the selected character's voice to the dictionary view on each click. It
 * starts disabled when the view's clicked flag, which is set by the card buttons, equals 2.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class CDCVBtn : UGUIMenuButton {
	// キャラ図鑑ビュー
	private CharaDictionaryView refCharaDictionaryView;
	public CharaDictionaryView DictionaryView
	{
		get {
			if (refCharaDictionaryView == null) {
				refCharaDictionaryView = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView> ();
			}
			return refCharaDictionaryView;
		}
	}

	// Awake
	protected override void Awake ()
	{
		base.Awake ();
	}


	protected override void Start ()
	{
		base.Start ();
		// 水着キャラの場合、ボイスボタンをオフにする。
		if (DictionaryView.clickUnitMGFlag == 2) {
			IsUsed = true;
			IsEnable = false;
		}
	}


	protected override void Update ()
	{
		base.Update ();
		if(this.ClickAction ()){
			// The voice is fetched from the CDResourceManager singleton on every click.
			DictionaryView.DoVoiceBtn(CDResourceManager.Instance.GetUnitVoice());
		}
	}
}
