/*
 * Base for the home screen's timed entries. Subclasses seed the start and current remaining
 * seconds and countStartTime. UpdateTimer is called repeatedly and recomputes the remaining time
 * from Unity's realtime clock. When the time runs out it marks the timer finished and invokes the
 * callback once with the bound button. GetRemainTimeString formats the remaining time as hh:mm:ss,
 * or returns a per-type string once the timer has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 任務達成、遠征など監視する
/// </summary>
public class InfoTimerBase
{
	public delegate void StateChangedCallBack( TimeInfomationButton btn );

	/// <summary>
	/// 指定時間で動く際に使用 
	/// 始まる為にこの時間まで進まなければいけない時間
	/// </summary>
	protected float startRemainTime = 0.0f;
	
	/// <summary>
	/// 開始時時間
	/// </summary>
	protected float countStartTime = 0.0f;

	/// <summary>
	/// 現在経過時間
	/// </summary>
	protected float pastTime = 0.0f;

	protected bool isFinished = false;

	/// <summary>
	/// Whole seconds left, truncated from the float difference; a value of zero or less finishes
	/// the timer on the next UpdateTimer call.
	/// </summary>
	protected int currentRemainTime = 0;

	public int index = 0;

	protected TimeInfomationButton timerButton = null;

	public Quarotor.Common.Network.HMOrderInfo oInfo = new Quarotor.Common.Network.HMOrderInfo();

	private StateChangedCallBack callback;
	
	protected HMDefine.InfoType infoType = HMDefine.InfoType.None;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoTimerBase()
	{
		this.startRemainTime = 0.0f;
		
		this.countStartTime = 0.0f;
		
		this.pastTime = 0.0f;

		this.index = 0;

		this.currentRemainTime = 0;

		this.infoType = HMDefine.InfoType.None;

		this.timerButton = null;

		this.isFinished = false;
	}

	public int CurrentRemainTime { 
		get{ return currentRemainTime; }
	}

	public HMDefine.InfoType InfoType
	{
		get { return infoType; }
	}

	public TimeInfomationButton TimerButton
	{
		get { return timerButton; }
		set { timerButton = value; }
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <returns></returns>
	public virtual bool UpdateTimer(){

		// Returns true only on the single call that finishes the timer; every later call returns
		// false.
		if (isFinished) {
			return false;
		}

		// Entries that start at zero, such as OrderInfoRate, finish on their first update.
		if (!isFinished && currentRemainTime <= 0) {
			isFinished = true;
			if (callback != null) {
				callback( timerButton );
			}
			return true;
		} else {
			// Example: with a start value of 90 and 30.4 s elapsed, pastTime becomes 30.4 and
			// currentRemainTime becomes 59.
			if (startRemainTime > pastTime) {
				//世界時間を参照し、前回記録から、差分時間を記録
				pastTime = Time.realtimeSinceStartup - countStartTime;
				//残り時間算定
				currentRemainTime = (int)(startRemainTime - pastTime);
				//始まるための時間経過を完了
				if (pastTime >= startRemainTime) {
					isFinished = true;
					// Clamps the elapsed time so it never exceeds the start value.
					pastTime = startRemainTime;
					if (callback != null) {
						callback( timerButton );
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <returns>The remain time string.</returns>
	public string GetRemainTimeString()
	{
		if (!isFinished) {
			// Example: 3725 seconds becomes "01:02:05".
			return string.Format ("{0:00}:{1:00}:{2:00}",
			                      currentRemainTime / 3600,
			                      (currentRemainTime / 60 % 60),
			                      currentRemainTime % 60
			);
		} else {
			// The InfoType value is used as the index into InfoFinishedStrs.
			return HMDefine.InfoFinishedStrs [(int)this.InfoType];
		}
	}

	public StateChangedCallBack CallBack {
		get {
			return callback;
		}
		set {
			this.callback = value;
		}
	}
}
