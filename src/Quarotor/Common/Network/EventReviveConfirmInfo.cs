namespace Quarotor.Common.Network
{
	// イベント蘇生費用確認時に返却された情報
	public class EventReviveConfirmInfo
	{
		public Mat mat {get; set;} // 自分のリソース情報
		public EventReviveStatus chr_sta {get; set;} // 蘇生対象のキャラクターのステータス情報
	}

	public class EventReviveStatus
	{
		public int uid {get; set;} // int
		public int sta {get; set;} // int
		public string name {get; set;} // string
		public int amm {get; set;} // int
		public int fel {get; set;} // int
		public int stl {get; set;} // int
		public string img {get; set;} // string
	}
}
