/*
 * Holds a finished event revive: the player's Mat resources plus the revived character's cid, name
 * and img.
 */
namespace Quarotor.Common.Network
{
	public class EventReviveDoneInfo
	{
		public Mat mat {get; set;} // 自分のリソース情報
		public EventReviveDoneStatus chr_info {get; set;} //蘇生対象のキャラクター情報
	}

	public class EventReviveDoneStatus
	{
		public int cid {get; set;} // int
		public string name {get; set;} // string
		public string img {get; set;} // string
	}
}
