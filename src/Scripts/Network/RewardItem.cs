/// <summary>
/// 報酬アイテム
/// </summary>
[System.Serializable]
public class RewardItem
{
	public int type;		// アイテム種別
	public int id;			// アイテムID
	public string name;		// 名称
	public int num;			// 個数

	/// <summary>
	/// アイコンの辞書キー
	/// </summary>
	public string GetKey()
	{
		return string.Format("{0}_{1}", type, id);
	}
}
