/// <summary>
/// 出撃・結婚などができるかのチェック結果. できない時はng_numが1以上で、msgに理由が入る
/// </summary>
public class CheckInfo
{
	public string msg { get; set; }
	public int ng_num { get; set; }
}
