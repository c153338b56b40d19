/// <summary>
/// 戦闘開始で受け取るプレイヤー側の情報(部隊と本部の耐久・防御)
/// </summary>
public class PVPPlayerInfo
{
	public PVPUnitInfo unit { get; set; }
	public int hq_life { get; set; }
	public int hq_def { get; set; }
}
