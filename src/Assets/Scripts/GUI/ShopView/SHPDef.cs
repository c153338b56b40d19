/// <summary>
/// ショップの定義
/// </summary>
public static class SHPDef
{
    /// <summary>
    /// 商品種別のアイコン (SHPUtil.GetDetailIconSpriteに渡す種別)
    /// </summary>
    public enum DetailIcon
    {
        AddBP = SHPUtil.DetailBCRecovery,    // 戦競コスト補充
    }
}
