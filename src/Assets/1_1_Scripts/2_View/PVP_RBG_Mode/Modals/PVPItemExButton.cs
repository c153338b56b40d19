/// <summary>
/// ＰＶＰアイテム交換　アイテム一覧のボタン
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class PVPItemExButton : UGUIMenuButton
{
	/// <summary>
	/// アイテムのアイコン
	/// </summary>
	[SerializeField,Header("ItemInfo")]
	private Image imgIcon = null;

	/// <summary>
	/// アイテムの名前
	/// </summary>
	[SerializeField]
	private Text lblName = null;

	/// <summary>
	/// 交換に必要なコイン
	/// </summary>
	[SerializeField]
	private Text lblCoin = null;

	/// <summary>
	/// 交換するアイテムの情報
	/// </summary>
	private PVPItemExModal.PVPExchangeItem exItem = null;

	/// <summary>
	/// 交換するアイテムの情報
	/// </summary>
	public PVPItemExModal.PVPExchangeItem exchangeItem
	{
		get { return exItem; }
	}

	/// <summary>
	/// アイテムのアイコン画像
	/// </summary>
	public Sprite itemThumbnail
	{
		get { return imgIcon.sprite; }
	}

	/// <summary>
	/// 表示するかどうか
	/// </summary>
	public bool IsVisible
	{
		get { return gameObject.activeSelf; }
		set
		{
			if (gameObject.activeSelf != value)
			{
				gameObject.SetActive(value);
			}
		}
	}

	/// <summary>
	/// 交換するアイテムを設定する
	/// </summary>
	public void SetExchangeItem(PVPItemExModal.PVPExchangeItem item, Sprite sprite)
	{
		exItem = item;
		imgIcon.sprite = sprite;
		lblName.text = item.name;
		lblCoin.text = string.Format("×{0:#,0}", item.coin);
	}

	/// <summary>
	/// 交換できない(コインが足りない)アイテムは暗くする
	/// </summary>
	protected override void SetIsEnable()
	{
		base.SetIsEnable();
		imgIcon.color = isEnable ? Color.white : Color.gray;
	}
}
