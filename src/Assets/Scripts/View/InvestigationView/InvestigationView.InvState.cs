public partial class InvestigationView
{
    /// <summary> 画面のボタンから通知する状態(ivstat) </summary>
    public enum InvState
    {
        /// <summary> 素材追加：購入する素材を決める・購入完了を閉じる </summary>
        WG_MakeRefine = IV_POPUP_BTN_YES,
    }
}
