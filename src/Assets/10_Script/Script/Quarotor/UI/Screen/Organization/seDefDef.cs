namespace DataStore {
	/// <summary>
	/// 編成の定義
	/// </summary>
	public class seDefDef {
		/// <summary>
		/// 所属大隊の番号（BattalionMember.unit_no、selected の値）
		/// 0は対人戦大隊、1～4は第1～第4大隊
		/// </summary>
		public enum BattalionNoType {
			PVP = 0,	// 対人戦大隊（未所属）
			DEF = UODef.MaxOfBattalion,// 最後の大隊
		}
	}
}
