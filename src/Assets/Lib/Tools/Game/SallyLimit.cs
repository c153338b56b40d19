/// <summary>
/// Data holder for an integer flag and an info string.
/// </summary>
public class SallyLimit
{
	public int flg { get; set; }							// 特麗（0:特麗は使われていない,1:特麗が使われている）
	public string info { get; set; }						// 特麗ステージ情報
}
