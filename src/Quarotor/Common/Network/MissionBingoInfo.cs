/*
 * Bingo mission state: start flag, mission id and num; no logic.
 */
namespace Quarotor.Common.Network
{
	// ビンゴミッション情報
	public class MissionBingoInfo
	{
		// ミッションの開始状態
		public int flg { get; set; }

		// ビンゴミッションのID
		public int id { get; set; }

		public int num { get; set; }
	}
}
