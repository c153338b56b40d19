/*
 * Web market purchase module whose store items use the item number, as a string, as their SKU.
 */
using UnityEngine;


namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// ゲソ天課金制御クラス
	/// </summary>
	public class PaymentGesoten : PaymentWebMarket 
	{
        protected override WebStoreItem ConvertStoreItem(StoreItem item)
        {
            var wItem = base.ConvertStoreItem(item);
            wItem.sku = item.gno.ToString();
            return wItem;
        }		
	}
}
