/*
 * Maps a market type to the caption shown above a price, so purchase screens can label the
 * currency in each market's own wording. It is a single static lookup with no state.
 */
using Quarotor.Common.Network;

namespace Quarotor.Common.Purchase
{
    public class Market
    {
        /// <summary>
        /// マーケットごとの価格の見出しを返す
        /// </summary>
        public static string GetCaptionPrice(WWWDef.MarketType marketType)
        {
            // Each market with its own currency gets its own caption. None, one further named
            // member and any value not listed share the generic price caption.
            switch (marketType)
            {
                case WWWDef.MarketType.Yabage:
                    return "モバコイン";
                case WWWDef.MarketType.Nijiyome:
                    return "コイン";
                case WWWDef.MarketType.Mixi:
                    return "mixiポイント";
                case WWWDef.MarketType.Gesoten:
                    return "ゲソコイン";
                case WWWDef.MarketType.GameCity:
                    return "GCコイン";
                case WWWDef.MarketType.Hangame:
                    return "ハンコイン";
                case WWWDef.MarketType.QooApp:
                    return "陸貨";
                case WWWDef.MarketType.None:
                case WWWDef.MarketType.Rakuten:
                default:
                    return "金 額";
            }
        }
    }
}
