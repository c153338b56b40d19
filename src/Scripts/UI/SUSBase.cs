/**
* 出撃ユニット選択の共通定義.
*/
public class SUSBase
{
	/** ユニットの損傷状態(UnitDef.UnitStateと同じ値). */
	public enum DMG
	{
		/** 通常. */
		NOMAL = 0,
		/** 小破. */
		S = 1,
		/** 中破. */
		H = 2,
		/** 大破. */
		B = 3,
		/** 修理中. */
		RPR = 6,
		/** 派遣中. */
		HAKEN = 7,
	}

	/** 部隊の編成・状態. */
	public enum USC
	{
		/** 待機部隊の番号(派遣では選択しない). */
		FORMATION_PATRON = 0,
		/** 部隊長のメンバー番号. */
		MEM_MAIN = 1,
		/** 部隊の状態：出撃・派遣中. */
		ST_DOING = 2,
	}

	/** ユニットのクラス. */
	public enum CLASS
	{
		/** 歩兵. */
		SOL = 1,
		/** 装甲. */
		AMR = 2,
		/** 航空. */
		ARF = 3,
		/** 機械化装甲. */
		MAR = 4,
		/** 機械化航空. */
		AMF = 5,
	}

	/** 偵察タイプ. */
	public enum AIR
	{
		/** 偵察なし. */
		NONE = 0,
		/** 偵察バイク. */
		WATCH1 = 1,
		/** 偵察ヘリ. */
		WATCH2 = 2,
	}

	/** 出撃条件. */
	public enum LMT
	{
		/** 出撃条件あり. */
		VALID = 1,
	}
}
