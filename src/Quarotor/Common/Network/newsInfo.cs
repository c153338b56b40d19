/*
 * News entry holder: link, nid, url, title and type, with no logic.
 */
namespace Quarotor.Common.Network
{
	public class NewsInfo
	{
		public int link { get; set; }
		public int nid { get; set; }
		public string url { get; set; }
		public string title { get; set; }
		public int type { get; set; }


	}
}
