/*
 * OrderData pairs a list of HMOrderInfo with num, a public field.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
	public class OrderData
	{
		public List<HMOrderInfo> info {get; set;}

		public int num;
	}
}
