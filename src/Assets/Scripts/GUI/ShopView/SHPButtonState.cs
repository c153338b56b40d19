// 商店画面ロウボタンの状態
public static class SHPButtonState
{
    // 押せる状態(購入可能)
    public const SHPRowButton.ButtonState UP = SHPRowButton.ButtonState.Enable;
}
