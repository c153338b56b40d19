/*
 * Event ranking data holders: a full row with cid, name, img, rank and rankpoint, and a
 * rankpoint-only type.
 */
namespace Quarotor.Common.Network
{
	public class EventRanking
	{

		public int cid {get; set;} //int
		public string name {get; set;} //string
		public string img {get; set;} //string
		public int rank {get; set;} //int
		public int rankpoint {get; set;} //int

	}

	public class EventRankingPoint
	{
		public int rankpoint {get; set;} //int
	}
}
