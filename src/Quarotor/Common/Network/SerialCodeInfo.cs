/*
 * Serial code response shapes: the reply to an input, the finishing reply with its reward entries,
 * and the event serial code list with info and caution text. SerialCodeFinishRes and
 * SerialCodeFinishStruct use public fields rather than properties, unlike the other types here.
 */
namespace Quarotor.Common.Network
{
	public class SerialCodeInputRes
	{
		public string	ser { get; set;}
	}

	public class SerialCodeFinishRes
	{
		public SerialCodeFinishStruct[]		rewards;
	}

	public class SerialCodeFinishStruct
	{
		public int t_present_id;
		public int p_id;
		public int id;
		public int kind;
		public int num;
		public string title;
		public int detail;
		public string content;
	}

	public class ResponseEventSerialCodeList
	{
		public EventSerialCodeStat[]	ser { get; set; }
		public string info { get; set; }
		public string caution { get; set; }
	}

	public class EventSerialCodeStat
	{
		public int idx { get; set; }
		public string title { get; set; }
		public string code { get; set; }
		public int flg { get; set; }
	}
}
