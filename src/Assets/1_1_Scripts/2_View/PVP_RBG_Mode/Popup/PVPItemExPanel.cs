/// <summary>
/// ＰＶＰアイテム交換　交換したアイテムの表示
/// </summary>
using UnityEngine;
using UnityEngine.UI;

public class PVPItemExPanel : MonoBehaviour
{
	/// <summary>
	/// アイテムのアイコン
	/// </summary>
	[SerializeField]
	private Image imgIcon = null;

	/// <summary>
	/// アイテムの名前
	/// </summary>
	[SerializeField]
	private Text lblName = null;

	/// <summary>
	/// 交換したアイテムを表示する
	/// </summary>
	public void SetExchangeItem(PVPItemExModal.PVPExchangeItem item, Sprite sprite)
	{
		imgIcon.sprite = sprite;
		lblName.text = item.name;
	}
}
