/*
 * Shared constants for the sally unit selection screen: an enum of four unit slots, integer codes
 * for the flow's main modes (SUSGM_) and sub-steps (SUSGS_), and limits on unit buttons and unit
 * objects.
 */
using UnityEngine;

public class SUSDefine : MonoBehaviour {

	/// <summary>
	/// Has four entries, the same count as MAX_OF_UNIT_BTN.
	/// </summary>
	public enum SALLY_UNIT_NUMBER{
		SALLY_UNIT_1,		// ユニット選択時に押されたボタンに対応する番号
		SALLY_UNIT_2,
		SALLY_UNIT_3,
		SALLY_UNIT_4,
	};

	//ゲームの流れ（メイン）
	public const int SUSGM_INIT				= 0;
	/// <summary>
	/// Is -1, outside the non-negative range of every other flow code.
	/// </summary>
	public const int SUSGS_ERROR			= -1;

	//ゲームの流れ（初期化）
	public const int SUSGS_INIT				= 0;
	/// <summary>
	/// Initialization sub-steps run 0 to 4.
	/// </summary>
	public const int SUSGS_DOWNLOAD			= 1;
	public const int SUSGS_AUTH				= 2;
	public const int SUSGS_LOAD				= 3;
	public const int SUSGS_LOADCHECK		= 4;

	//ゲームの流れ（出撃ユニット選択メイン）
	public const int SUSGM_SALLYUNIT_SEL	= 1;

	//ゲームの流れ（出撃ユニット選択前）
	public const int SUSGS_UNIT_LOAD		= 10;
	/// <summary>
	/// Sub-step codes continue at 10 to 13 and then 14 to 17, so they stay distinct across groups,
	/// while main-mode codes 0 to 3 overlap them.
	/// </summary>
	public const int SUSGS_UNIT_RES_LOAD	= 11;
	public const int SUSGS_UNIT_INIT		= 12;
	public const int SUSGS_UNIT_DISP		= 13;

	//ゲームの流れ（出撃ユニット選択処理）
	public const int SUSGS_UNIT_SEL_RES_LOAD= 14;
	public const int SUSGS_UNIT_SEL			= 15;
	public const int SUSGS_UNIT_BTL_START	= 16;
	public const int SUSGS_UNIT_EXPD_START	= 17;

	//ゲームの流れ（モード切り替え）
	public const int SUSGM_CHANGE_SCENE		= 2;
	public const int SUSGM_CHANGE_SCENE_BACK= 3;

	//タッチオブジェクト番号
	public const int MAX_OF_UNIT_BTN		= 4;		// 出撃ユニットパネル

	//ユニットのGameObject最大数
	public const int MAX_OF_UNIT_CHARA		= 6;
}
