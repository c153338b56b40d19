/*
 * Adds nothing of its own to PaymentNijiyome and inherits its whole purchase flow.
 */
namespace Quarotor.Common.Purchase
{
	public class PaymentNijiMobile : PaymentNijiyome
	{
	}
}
