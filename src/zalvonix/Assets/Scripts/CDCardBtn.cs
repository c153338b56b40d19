/*
 * One card cell of the dictionary grid, driven by the manager's PageUpdate. Lock shows a
 * placeholder, UnLock shows a character through the CDCardChange on its UnitInfo child, and
 * HideCardPanel deactivates the cell. Clicking an unlocked card hands its stored id and flag to
 * the dictionary view so it opens the info panel.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;

public class CDCardBtn : UGUIMenuButton {
	// カードID
	[HideInInspector]
	public int cardChID;
	// 復刻FLAG
	[HideInInspector]
	public int cardMGFlag;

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
	// 図柄切り替え
	private CDCardChange refCDCardChange;
	public CDCardChange CardChange
	{
		get {
			if (refCDCardChange == null) {
				refCDCardChange = transform.FindChild ("UnitInfo").GetComponent<CDCardChange> ();
			}
			return refCDCardChange;
		}
	}
	// カード情報
	private GameObject refUnitInfo;
	public GameObject UnitInfo
	{
		get {
			if (refUnitInfo == null) {
				refUnitInfo = transform.FindChild ("UnitInfo").gameObject;
			}
			return refUnitInfo;
		}
	}
	// ロック中画像
	private Image refLockImage;
	public Image LockImage
	{
		get {
			if (refLockImage == null) {
				refLockImage = transform.FindChild ("lockImage").GetComponent<Image> ();
			}
			return refLockImage;
		}
	}
	// 自分の画像
	private Image refMyImage;
	public Image MyImage
	{
		get {
			if (refMyImage == null) {
				refMyImage = GetComponent<Image> ();
			}
			return refMyImage;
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
	}


	protected override void Update ()
	{
		base.Update ();
	}


	protected override void OnClickUp ()
	{
		// Locks the view's clickable objects only when the press will act, that is, when the
		// button is enabled and not used. ActionDone releases them.
		if (this.IsEnable && !this.IsUsed) {
			SetIsLockClickableObj (true);
		}
		base.OnClickUp ();
	}


	protected override void ActionDone () 
	{
		SetIsLockClickableObj (false);
		// Resets IsUsed so the card can be pressed again. Then it sets the view's state along with
		// the clicked id and flag, which the voice button reads in its Start.
		IsUsed = false;
		DictionaryView.cdstat = (int)CDDefine.CDViewStat.ShowInfoPanel;
		DictionaryView.clickCharaID = cardChID;
		DictionaryView.clickUnitMGFlag = cardMGFlag;
	}


	// ロック状態にする
	public void Lock()
	{
		gameObject.SetActive (true);
		if (this.isPrepared == false) {
			Prepare ();
		}
		// A locked card stays active but is disabled and marked used. It shows only the lock image
		// and stops the icon controller of its CDCardChange.
		MyImage.enabled = false;
		IsEnable = false;
		IsUsed = true;
		LockImage.enabled = true;
		UnitInfo.SetActive (false);
		CardChange.CompIconOverlay.enabled = false;
		CardChange.CompIconCtrl.Stop ();
	}


	// アンロック状態にする
	public void UnLock(Chara charaInfo)
	{
		gameObject.SetActive (true);

		MyImage.enabled = true;
		IsEnable = true;
		IsUsed = false;
		LockImage.enabled = false;
		UnitInfo.SetActive (true);
		CardChange.CardChange (charaInfo);
	}
		
	// カードを非表示にする
	public void HideCardPanel()
	{
		// Prepare runs before deactivation, because an inactive object receives no Start or Update
		// calls from Unity until it is activated again.
		if (isPrepared == false) {
			Prepare ();
		}
		gameObject.SetActive (false);
	}
}
