/*
 * Static helpers that format a second count as zero-padded clock text and parse comma-separated
 * integers into a list.
 */
using System.Collections.Generic;

public static class ConvertUtil
{
	/// <summary>
	/// 秒数を"分:秒"の文字列に変換する
	/// </summary>
	public static string SecondsToMinutes(int time)
	{
		int min = time / 60;
		// Remainder after whole minutes; minutes are not capped, so 3725 gives "62:05".
		int sec = time - min * 60;
		string minStr = min.ToString();
		string secStr = sec.ToString();
		if( min <= 9 )
			minStr = "0" + minStr;
		if( sec <= 9 )
			secStr = "0" + secStr;
		return minStr + ":" + secStr;
	}

	/// <summary>
	/// 秒数を"時:分:秒"の文字列に変換する
	/// </summary>
	public static string SecondsToHours(int time)
	{
		int hour = time / 3600;
		// Seconds left after whole hours, converted to minutes: 3725 gives 1, 2 and 5, so
		// "01:02:05".
		int min = (time - hour * 60 * 60) / 60;
		int sec = time - (hour * 60 * 60 + min * 60);
		string hourStr = hour.ToString();
		string minStr = min.ToString();
		string secStr = sec.ToString();
		if( hour <= 9 )
			hourStr = "0" + hourStr;
		if( min <= 9 )
			minStr = "0" + minStr;
		if( sec <= 9 )
			secStr = "0" + secStr;
		return hourStr + ":" + minStr + ":" + secStr;
	}

	/// <summary>
	/// CSV形式の文字列をint型リストに変換する
	/// </summary>
	public static List<int> CsvToListInt(string csv)
	{
		string[] temps = csv.Split(',');
		if( temps == null || temps.Length <= 0 )
			return null;
		List<int> listNum = new List<int>();
		foreach( string temp in temps )
		{
			// Throws on an empty piece, such as the one in "1,,2".
			int num = int.Parse( temp );
			listNum.Add( num );
		}
		return listNum;
	}
}
