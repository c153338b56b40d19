/*
 * Builds web store items as the base class does, then sets each item's sku to its gno as text.
 */
namespace Quarotor.Common.Purchase
{
	public class PaymentMixi : PaymentWebMarket
	{
		#region private
		protected override WebStoreItem ConvertStoreItem(StoreItem item)
		{
			WebStoreItem webItem = base.ConvertStoreItem(item);
			webItem.sku = item.gno.ToString();

			return (webItem);
		}
		#endregion
	}
}
