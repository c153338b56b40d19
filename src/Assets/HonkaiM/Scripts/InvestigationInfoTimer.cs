/*
 * Countdown for an investigation line: seeds the start and current remaining seconds from the
 * info, is keyed by idx, and starts counting now.
 */
using UnityEngine;
using Quarotor.Common.Network;

public class InvestigationLineTimer : InfoTimerBase {
	
	public InvestigationLineTimer(Quarotor.Common.Network.InvestigationLineInfo info)
	{
		this.startRemainTime = info.remain;
		
		this.currentRemainTime = info.remain;
		
		this.index = info.idx;
		
		this.countStartTime = Time.realtimeSinceStartup;
		
		this.pastTime = 0.0f;
		
		this.infoType = HMDefine.InfoType.Investigation;
	}
}
