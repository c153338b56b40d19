/*
 * Countdown for a dispatch: takes the remaining seconds and the uno index from the server info,
 * starts counting from Unity's realtime clock, and marks itself as a Dispatch timer.
 */
using UnityEngine;

/// <summary>
/// 遠征タイマークラス
/// </summary> 
public class DispatchTimer : InfoTimerBase {

	/// <summary>
	/// 隊長IDを保存する
	/// </summary>
	private string battalionLeaderResID = string.Empty;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DispatchTimer(Quarotor.Common.Network.DispatchInfo info)
	{
		this.startRemainTime = info.remain;

		this.index = info.uno;

		this.currentRemainTime = info.remain;

		this.countStartTime = Time.realtimeSinceStartup;

		this.pastTime = 0.0f;

		this.infoType = HMDefine.InfoType.Dispatch;
	}

	public string LeaderResID
	{
		get { return battalionLeaderResID; }
	}
}
