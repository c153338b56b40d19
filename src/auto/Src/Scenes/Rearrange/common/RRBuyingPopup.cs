/*
 * Purchase confirmation popup. SetFurniture puts name, price and coin name into the message, and
 * SetPopupOK or SetPopupCancel report 1 or 0 through the popup callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;

/// <summary>
/// 家具購入の確認ポップアップ. はい(1)・いいえ(0)でコールバックを呼ぶ(ボタンはpanelの下: RRPopupYesBtn・RRPopupNoBtn)
/// </summary>
public class RRBuyingPopup : BasePopup {

	[SerializeField]
	Text txtMessage;

	public void SetFurniture( RRFurniture fur )
	{
		txtMessage.text = string.Format("「{0}」を{1}{2}で購入しますか？", fur.name, fur.price, RRUtil.DefCoinName);
	}

	public void SetPopupOK()
	{
		PopUpActCallBack(1);
	}

	public void SetPopupCancel()
	{
		PopUpActCallBack(0);
	}
}
