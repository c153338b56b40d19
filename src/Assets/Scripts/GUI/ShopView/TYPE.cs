// 商店画面のボタンの種類(パネルへ通知する選択)
public static class TYPE
{
    // 列ボタン : アイテムを選択する
    public const int ROWBTN = ShopListDisp.SHOP_LIST_BTN_SEL_ITEM;
}
