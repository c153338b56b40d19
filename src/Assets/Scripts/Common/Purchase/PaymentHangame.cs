using UnityEngine;


namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// ハンゲーム課金制御クラス
	/// </summary>
	public class PaymentHangame : PaymentWebMarket 
	{
	}
}
