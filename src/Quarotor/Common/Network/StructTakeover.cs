/*
 * Takeover response shapes, plus the LoginBonusItem type used by the login bonus lists. Each
 * takeover response carries an Api_Res plus fields for its step. Start returns hcd, input returns
 * pid, name, lv and icd, and finish returns sel and btl. The PF variants return name, lv and
 * okname on input, and sel, btl, pid and icd on finish.
 */
namespace Quarotor.Common.Network
{
	public class LoginBonusItem
	{
		public int kind { get; set; }
		public int detail { get; set; }
		public int num { get; set; }
		public string name { get; set; }

	}

	public class TakeoverStartRes
	{
		public Api_Res api_res { get; set; }
		public string hcd { get; set; }

	}

	public class TakeoverInputRes
	{
		public Api_Res api_res { get; set; }
		public string pid { get; set; }
		public string name { get; set; }
		public int lv { get; set; }
		public string icd { get; set; }


	}

	// 引継ぎ完了
	public class TakeoverFinishRes
	{
		// 共通
		public Api_Res api_res { get; set; }
		public int sel { get; set; }
		public int btl { get; set; }


	}

	public class PFTakeoverInputRes
	{
		public Api_Res api_res { get; set; }
		public string name { get; set; }
		public int lv { get; set; }
		public bool okname { get; set; }

	}

	public class PFTakeoverFinishRes
	{
		public Api_Res api_res { get; set; }
		public int sel { get; set; }
		public int btl { get; set; }
		public string pid { get; set; }
		public string icd { get; set; }

	}

}
