using UnityEngine;

/// <summary>
/// 時間待ちのトリガー. Set()した秒数が経つとIsEnd()がtrueを返す.
/// 時間はTime.timeで測るので、毎フレームの更新はいらない. Set()する前はIsEnd()はtrue.
/// </summary>
public class TimeTrigger
{
	/// <summary>終わる時刻</summary>
	private float endTime = 0f;

	/// <summary>今からsec秒後に終わるようにセットする</summary>
	public void Set(float sec)
	{
		endTime = Time.time + sec;
	}

	/// <summary>セットした時間が経ったか</summary>
	public bool IsEnd()
	{
		return Time.time >= endTime;
	}
}
