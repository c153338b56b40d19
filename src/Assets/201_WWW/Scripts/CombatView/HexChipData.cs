using UnityEngine;

/// <summary>
/// 地形チップのステータスデータ
/// Data/HexChipDummyData/ に地形の種類ごとに置かれる
/// </summary>
public class HexChipData : ScriptableObject
{
	/// <summary>移動コスト</summary>
	public int moveCost = 1;

	/// <summary>移動量の加算値</summary>
	public int adderMoveAmount;

	/// <summary>この地形にいるユニットを狙う時の命中補正</summary>
	public int dexterityRevice;

	/// <summary>この地形にいるユニットの回避補正</summary>
	public int evasionRevise;

	/// <summary>この地形から攻撃する時の命中補正</summary>
	public int dexterity;
}
