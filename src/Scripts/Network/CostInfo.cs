/// <summary>
/// 行動コスト(戦闘コスト・レイドコスト)の情報
/// </summary>
[System.Serializable]
public class CostInfo
{
	public int now;			// 現在のコスト
	public int max;			// 最大コスト
	public int remain;		// 次の回復までの残り秒数
	public int recovery;	// 1回復にかかる秒数
}
