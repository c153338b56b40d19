/*
 * Menu button that shows one PointCardWindow exchange item. SetExchangeItem stores the item and
 * fills the icon, name, end text and point label. The window reads the item and icon back through
 * the properties when the button is clicked. A disabled button draws its icon gray.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public	class	IVItemExButton : UGUIMenuButton {
	[SerializeField]
	[Header("ItemInfo")]
	private	Image	imgIcon;

	[SerializeField]
	private	Text	lblName;

	[SerializeField]
	private	Text	lblPoint;

	[SerializeField]
	private	Text	lblPeriod;

	private	PointCardWindow.IVExchangeItem	exItem;

	public	PointCardWindow.IVExchangeItem	exchangeItem
	{
		get { return (exItem); }
	}

	public	Sprite	itemThumbnail {
		get { return (imgIcon.sprite); }
	}

	public	bool	IsVisible {
		get { return (gameObject.activeSelf); }
		set {
			if (gameObject.activeSelf != value) {
				gameObject.SetActive(value);
			}
		}
	}

	public	void	SetExchangeItem(PointCardWindow.IVExchangeItem item, Sprite sprite) {
		exItem = item;
		imgIcon.sprite = sprite;
		lblPeriod.text = item.end;
		lblName.text = item.name;
		// Example: an item with pt 300 is shown as "300Pt".
		lblPoint.text = string.Format("{0}{1}", item.pt, "Pt");
	}

	protected override	void	SetIsEnable() {
		base.SetIsEnable();
		
		if (isEnable == true) {
			imgIcon.color = Color.white;
		} else {
			imgIcon.color = Color.gray;
		}
	}
}
