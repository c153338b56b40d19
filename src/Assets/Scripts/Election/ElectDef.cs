using System.Collections.Generic;

namespace Quarotor.Election {
	/// <summary>
	/// 総選挙の通信の型
	/// </summary>
	public static class ElectDef {
		/// <summary>
		/// 選挙の一覧(ElectionList)
		/// </summary>
		public class ResElectList {
			public ElectionInfo info { get; set; }			// 選挙の基本情報
			public List<ElectUnit> candidate { get; set; }	// 立候補しているユニット
			public ItemInfo item { get; set; }				// 投票券(所持枚数)
		}

		/// <summary>
		/// 選挙の基本情報
		/// </summary>
		public class ElectionInfo {
			public int eid { get; set; }
			public string name { get; set; }
			public int is_latter { get; set; }		// 後半戦(得票数を伏せる)
		}

		/// <summary>
		/// 立候補しているユニット
		/// </summary>
		public class ElectUnit {
			public int cid { get; set; }
			public string name { get; set; }
			public string img { get; set; }
			public UnitDef.UnitKind kind { get; set; }
			public int vote { get; set; }			// 得票数
		}

		/// <summary>
		/// 投票(ElectionDo)
		/// </summary>
		public class ReqElectDo {
			public int eid { get; set; }
			public int cid { get; set; }
			public int num { get; set; }			// 投票券の枚数
		}
	}
}
