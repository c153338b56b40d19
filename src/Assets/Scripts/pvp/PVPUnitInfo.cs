using System.Collections.Generic;

/// <summary>
/// 演習・共闘・戦友の画面で受け取る部隊の情報(部隊名・メンバー・リーダーの番号・出撃できるかのチェック結果)
/// </summary>
public class PVPUnitInfo
{
	public string name { get; set; }
	public List<UnitMember> member { get; set; }
	public int leader { get; set; }		// リーダーのメンバー番号(1から)
	public CheckInfo check { get; set; }
}
