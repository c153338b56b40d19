/// <summary>
/// ポップアップのコールバックに渡す値
/// </summary>
public static class PopupCallBackMode
{
    /// <summary>
    /// 隠すアニメーションが終わった
    /// </summary>
    public const int HIDE_COMPLETE = 0;
}
