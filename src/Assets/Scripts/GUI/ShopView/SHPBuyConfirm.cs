using Quarotor.Common;
using Quarotor.Common.Network.API;

// SHP買い物確定(商品購入)API
public class SHPBuyConfirm
{
    public int no;// int	商品番号。商品一覧を取得した際のno
}
