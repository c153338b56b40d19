using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;

namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// ストア商品
	/// </summary>
	public class StoreItem
	{
		//  itemコードの一意キー
		public string sku { get; set; }
		// 商品種類
		public StoreProductType type { get; set; }
		// 商品id
		public int gno { get; set; }
		// 価格
		public int price { get; set; }
		// 個数
		public int num { get; set; }
		public string name { get; set; }
	}
	/// <summary>
	/// ストア会計処理時パラメータ
	/// </summary>
	public class ParamStorePayment
	{
		public List<StoreItem> items { get; set; }
	}
	/// <summary>
	/// ウェブストア通信用ストア商品
	/// </summary>
	public class WebStoreItem : StoreItem
	{
		public string imageUrl { get; set; }
	}
	/// <summary>
	/// ウェブストア支払時パラメータ
	/// </summary>
	public class ParamWebStorePayment : ParamStorePayment
	{
		// 支払金額
		public int amount{ get; set; }
	}
	/// <summary>
	/// レシート情報
	/// MEMO: サーバー署名で使われている tkn gno num price は必ず送る事（idは任意で送っている）
	/// </summary>
	public class StoreReceipt
	{
		public string tkn { get; set; }
		public string sku { get; set; }
		public int gno { get; set; }
		public int price { get; set; }
		public int num { get; set; }
		public string payid { get; set; }
		public string extreceipt { get; set; }
	}
	/// <summary>
	/// QooApp課金完了時に取得できるレシート情報
	/// </summary>
	public class QooAppReceipt
	{
		public string msg;
		public string purchase_id;
		public string product_id;
		public string token;
	}
	public class QooAppBundle
	{
		public string purchase_id;
		public string product_id;
		public string token;
	}
	/// <summary>
	/// QooApp:  ウェブストア(本部SIDを活用しない決済）用の開始パラメータ
	/// 
	/// SKUは商品毎に任意につけた文字列。GNOではStoreの商品毎にGNOが割り当てられています(pc_itemシートのgno)
	/// </summary>
	public class QooAppStartParam
	{
		public string sku;  // 仮の仕様G-ID
		public int gno;     // 商品を一意で判別できるIDを入れて下さい

		public QooAppStartParam(string sku, int gno)
		{
			this.sku = sku;
			this.gno = gno;
		}
	}
	public class ResponsePurchaseWebStore
	{
        public int stat { get; set; }
		public StoreReceipt receipt { get; set; }
	}

	public class QooAppCompleteResponse {
		public Api_Res api_res { get; set; }
		public Purchase_Res purchase_res { get; set; }
	}

	/// <summary>
	/// 購入処理前処理応答（アイテム購入用）(購入（MEMO： 忍法帖データは開始時にリクエストしない）
	/// </summary>
	public class ResponsePurchaseStart
	{
		public Api_Res api_res { get; set; }
		public string tkn { get; set; }
        public string lickey { get; set; }
	}
	/// <summary>
	/// 購入処理更新(MEMO: 忍法帖データは更新開始時のリクエストメソッドで送信する仕様＠not G-IDマーケットの場合)
	/// </summary>
	public class ParamPurchaseUpdate : StoreReceipt
	{

	}
	/// <summary>
	/// 課金完了時パラメータ
	/// </summary>
	public class ParamPurchaseFinish {
		public string tkn{ get; set; }
	}
    /// <summary>
    /// 課金系等のレスポンス一致
    /// </summary>
	public class Purchase_Res {
		public int stat { get; set; }
		public string msg{ get; set; }
	}

    /// <summary>
    /// 購入処理更新応答
    /// </summary>
	public class ResponsePurchaseUpdate
	{
		public Api_Res api_res { get; set; }
		public Purchase_Res purchase_res { get; set; }
	}
	/// <summary>
	/// 購入処理完了応答
	/// </summary>
	public class ResponsePurchaseFinish : ResponsePurchaseUpdate
	{

	}
	/// <summary>
	/// 購入処理アイテム一致
	/// </summary>
	public class PurchaseItem
	{
		public string sku { get; set; }
		public bool isRetry { get; set; }
	}
}
