using UnityEngine;

/// <summary>
/// 確率・乱数の計算
/// </summary>
public static class MathUtil
{
	/// <summary>
	/// 百分率(PPH)の確率で当たりか外れかを判定する. 100以上は必ず当たり、0以下は必ず外れ.
	/// </summary>
	/// <param name="percent">当たる確率(%)</param>
	public static bool IsHitOrBlankPPH(int percent)
	{
		return Random.Range(0, 100) < percent;
	}

	/// <summary>
	/// 1/2の確率でtrueを返す
	/// </summary>
	public static bool GetRandomBool()
	{
		return Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// 小数の確率(%)で判定する. baseCount を母数にして抽選する(10000なら0.01%刻み).
	/// </summary>
	/// <param name="percent">当たる確率(%)</param>
	/// <param name="baseCount">抽選の母数</param>
	public static bool GetProbabilityBool(float percent, int baseCount)
	{
		int hitCount = Mathf.RoundToInt(percent * baseCount / 100f);
		return Random.Range(0, baseCount) < hitCount;
	}
}
