// ショップ一覧レスポンスの基本情報
public class ResponseBaseInfo
{
	// 購入機能の状態(state)
	public enum State
	{
		unavailable = 0,	// 利用不可
	}
}
