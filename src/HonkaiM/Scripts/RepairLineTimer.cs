/*
 * Countdown for a repair line: takes the remaining seconds and the idx from the server info like
 * the other timers, and also keeps the repaired unit's resource ID and unique ID for read-only
 * access.
 */
using UnityEngine;

public class RepairLineTimer : InfoTimerBase
{
	private int uniqueID;

	private string unitResID = string.Empty;
	
	/// <summary>
	/// 修理ラインタイマーのコンストラクタ
	/// </summary>
	public RepairLineTimer(Quarotor.Common.Network.RepairLineInfo info)
	{
		this.startRemainTime = info.remain;

		this.currentRemainTime = info.remain;

		this.index = info.idx;

		this.countStartTime = Time.realtimeSinceStartup;

		this.pastTime = 0.0f;

		this.infoType = HMDefine.InfoType.RepairLine;

		this.unitResID = info.res;

		this.uniqueID = info.uid;
	}

	/// <summary>
	/// ユニットリソースIDを取得
	/// </summary>
	public string UnitResID {
		get { return unitResID; }
	}

	/// <summary>
	/// 対象ユニットのユニークIDを取得
	/// </summary>
	public int UniqueID {
		get { return uniqueID; }
	}
}
