using UnityEngine;

namespace Quarotor.Common.Purchase
{
    public class PaymentYabage : PaymentWebMarket
    {
		/// <summary>
		/// MEMO: aウェビストアにての商品一意キーは「sku」を使用するようお願いされたので(2014/10/30)
		/// </summary>
		/// <returns>The store item.</returns>
		/// <param name="item">Item.</param>
		protected override WebStoreItem ConvertStoreItem (StoreItem item)
		{
			WebStoreItem ret = base.ConvertStoreItem (item);
			ret.sku = item.gno.ToString ();
			return ret;
		}
	}
}
