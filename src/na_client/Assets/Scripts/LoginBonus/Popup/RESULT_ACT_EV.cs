/// <summary>
/// ログインボーナスポップアップの結果(コールバックに渡す値)
/// </summary>
public static class RESULT_ACT_EV
{
	/// <summary>
	/// 閉じるボタンで閉じた
	/// </summary>
	public const int POPUP_CLOSE_BTN_TOUCH = 0;
}
