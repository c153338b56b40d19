/// <summary>
/// クールタイム(戦競を行えない時間帯)
/// </summary>
[System.Serializable]
public class CoolTime
{
	public string start;	// 開始時刻
	public string end;		// 終了時刻
}
