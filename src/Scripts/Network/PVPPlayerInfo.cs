using System.Collections.Generic;
using Quarotor.Common.Network;

/// <summary>
/// 戦闘に臨むプレイヤー(自分・対戦相手)の情報
/// </summary>
public class PVPPlayerInfo
{
	public string name { get; set; }				// 司令官名
	public int lv { get; set; }						// 司令官レベル
	public string title { get; set; }				// 称号
	public PVPUnitInfo unit { get; set; }			// 部隊
	public int hq_life { get; set; }				// 司令部のHP
	public int hq_def { get; set; }					// 司令部の防御力
	public List<PlayerAbility> abl { get; set; }	// 司令官の能力
}
