/// <summary>
/// Data holder pairing a message text with an error count.
/// </summary>
public class SallyCheck
{
	public string msg { get; set; }						// 補足メッセージ
	public int ng_num { get; set; }						// エラー数
}
