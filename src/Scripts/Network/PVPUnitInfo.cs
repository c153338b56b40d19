using System.Collections.Generic;

/// <summary>
/// 戦競(共闘)に出す部隊の情報
/// </summary>
public class PVPUnitInfo
{
	public string name { get; set; }				// 部隊名
	public int leader { get; set; }					// 隊長の編成番号(1はじまり)
	public List<UnitMember> member { get; set; }	// 隊員
	public CheckInfo check { get; set; }			// 出撃できるかのチェック結果
}
