using UnityEngine;

namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 商品の製品区分を定義する列挙型
	/// </summary>
	public enum StoreProductType
	{
		/// <summary>
		/// 消費型
		/// </summary>
		Consumable	= 0,
		/// <summary>	
		/// 非消費型
		/// </summary>
		NonConsumable,
		/// <summary>
		/// サブスクリプション
		/// </summary>
		Subscription
	}
}
