/*
 * Three login bonus payload shapes that share LoginBonusItem lists: a daily bonus, a cumulative
 * total bonus with counts and a preview of the next reward, and a stamp card. Every list here is a
 * List<LoginBonusItem>, which is why System.Collections.Generic is imported. The properties carry
 * no initializers, so items and next stay null until assigned and need a check before iterating.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
	// 累積ログインボーナス情報
	public class LoginBonusInfo
	{
		public int login { get; set; } //現在の日付
		public string title { get; set; } // ログインボーナスのタイトル
		public List<LoginBonusItem> items { get; set; } // 今日のボーナス配列
	}

	// トータルログインボーナス
	public class TotalLoginBonusInfo
	{
		public int login { get; set; } // 現在の日付
		public string title { get; set; } // ログインボーナスのタイトル

		public int	max_cnt { get; set; } // トータルログインボーナスの条件カウント
		public int	now_cnt { get; set; } // プレイヤーが現在ログインしている日数
		public string	type { get; set; }
		/// <summary>
		/// nums is a string rather than a number, so any day threshold in it has to be parsed by
		/// whoever reads it.
		/// </summary>
		public string	nums { get; set; } // トータルログインボーナスの受け取り条件の日数
		public List<LoginBonusItem>	items { get; set; }	// 今日もらえるアイテム一覧
		public List<LoginBonusItem>	next { get; set; }		// 次回もらえるアイテム一覧

		public string	msg { get; set; } // 今日もらえるアイテムの表示に使用される文字
		public string	msg_next { get; set; } // 次回もらえるアイテムの表示に使用される文字
	}

	// ログインスタンプカード情報
	public class LoginStampCardInfo
	{
		public int login { get; set; } // 現在の日付
		public int card { get; set; } // ログインスタンプカード枚数
		public string cmp { get; set; }
		public List<LoginBonusItem> items { get; set; } // 今日のボーナス配列

		public int now_cnt { get; set; } // 現在のスタンプカウント
		public int run_cnt { get; set; }
		public string type { get; set; }
	}
}
