/*
 * Wraps order info as an Order-type entry with zero countdown values.
 */
using UnityEngine;
using Quarotor.Common.Network;

public class OrderInfoRate : InfoTimerBase {
	public OrderInfoRate(HMOrderInfo info)
	{
		this.infoType = HMDefine.InfoType.Order;
		oInfo = info;
	}
}
