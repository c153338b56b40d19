/*
 * A grid button showing one RingInfo: its icon, name and owned count. When the ring's display id
 * differs from its item id, the count caption changes to a fixed text and the name changes to
 * disp_name. IsVisible shows or hides the whole GameObject.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;

public class UseRingButton : UGUIMenuButton {

	//---------------
	// member
	//---------------
	[SerializeField][Header("ItemInfo")] protected Image imgIcon;
	[SerializeField] protected Text lblName;
	[SerializeField] protected Text lblNum;
	[SerializeField] protected Text lblLabelNum;

	// アイテムデータ
	protected RingInfo refItemInfo;
	/// <summary>
	/// Null until SetUseItem is called.
	/// </summary>
	public RingInfo itemInfo { get { return refItemInfo; } }

	// アイコン
	protected Sprite itemThumbnail { get { return imgIcon.sprite; } }

	//----------------------------------------------
	// プロパティ
	//----------------------------------------------
	// 表示するかどうか
	public bool IsVisible {
		get { return this.gameObject.activeSelf; }
		set{
			// SetActive is only called when the state actually changes.
			if (this.gameObject.activeSelf != value) {
				this.gameObject.SetActive(value);
			}
		}
	}

	//----------------------------------------------
	// メソッド
	//----------------------------------------------
	/// <summary>
	/// 指輪アイテムデータを設定する
	/// </summary>
	public virtual void SetUseItem(RingInfo item, Sprite sprite) {
		// アイテム
		refItemInfo = item;
		// The caller picks the sprite, and MariageModal passes the display-key icon.
		imgIcon.sprite = sprite;

		// 名前
		lblName.text = this.itemInfo.name;

		// 数
		lblNum.text = string.Format("{0}", item.num);

		// 指輪
		if (item.disp_id != item.iid) {
			// The count still shows item.num, and only the caption and the name switch.
			lblLabelNum.text = "原石所持数";
			lblName.text = item.disp_name;
		}
	}
}
