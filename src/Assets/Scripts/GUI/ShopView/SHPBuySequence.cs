/*
 * Plain data holder with one public field and no behaviour.
 */
using Quarotor.Common;
using Quarotor.Common.Network.API;
using UnityEngine;

// SHP買い物(商品購入)関連
public class SHPBuySequence
{
    public int no; // int	商品番号。商品一覧を取得した際のno
}
