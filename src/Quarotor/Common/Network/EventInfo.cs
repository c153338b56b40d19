namespace Quarotor.Common.Network
{
	public class EventInfo
	{

		public int eid {get; set;} // int
		public string name {get; set;} //string
		public string info {get; set;} // string
		public string start {get; set;} //string
		public string end {get; set;} //string
		public string url {get; set;} //string
		public string work {get; set;} //string
		public int adv {get; set;} // int

	}
}
