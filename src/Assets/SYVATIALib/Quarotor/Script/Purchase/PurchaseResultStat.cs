using UnityEngine;

namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// 商品購買処理の終了状態
	/// </summary>
	public enum PurchaseResultStat
	{
		None = -1,
		// 正常(購入完了)
		BillingSuccess,
		//  マーケット側でエラーが発生した
		MarketError,
		//  課金システム初期化に失敗した
		InitBillingFail,
		//  マーケット関連で何らかのエラー
		MarketFail,
		//  課金商品が見つからない
		BillingItemUnavailable,
		//  商品所持済み
		BillingItemAlreadyOwned,
		//  課金システムが利用不能
		BillingUnavailable,
		// 課金商品情報の取り出し・サーバー側での課金商品準備に失敗
		QueryUnavailable,
		//  課金消費確認に失敗
		ConsumeFail,
		//  ユーザーキャンセル
		UserCancel,
		//  決済に失敗
		PaymentFail,
		//  不明なエラー
		UnknownBillingError
	}
}
