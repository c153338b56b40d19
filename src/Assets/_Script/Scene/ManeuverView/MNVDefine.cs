/*
 * Integer codes for the maneuver screen's main modes (MNVGM_) and their sub-states (MNVGS_).
 * Sub-states are numbered as mode times ten plus a step: opponent selection (mode 1) uses 10 to
 * 14, and unit display (mode 2) uses 20 to 26.
 */
using UnityEngine;

public class MNVDefine : MonoBehaviour {
	public const int MNVGM_INIT					=  0;  // 初期化
	public const int MNVGS_INIT					=  0;

	public const int MNVGM_OPPONENT_SEL			=  1;  // 相手選択
	public const int MNVGS_OPP_SEL_LOAD			= 10;
	public const int MNVGS_OPP_SEL_RES_LOAD		= 11;
	public const int MNVGS_OPP_SEL_TUTORIAL_INIT= 12;
	public const int MNVGS_OPP_SEL_INIT			= 13;
	public const int MNVGS_OPP_SEL				= 14;

	public const int MNVGM_OPPONENT_UNIT_DISP	=  2;  // 部隊表示
	public const int MNVGS_OPP_UNIT_LOAD		= 20;
	public const int MNVGS_OPP_UNIT_RES_LOAD	= 21;
	public const int MNVGS_OPP_UNIT_DISP_INIT	= 22;
	public const int MNVGS_OPP_UNIT_CONF		= 23;
	public const int MNVGS_OPP_UNIT_SEL_RES_LOAD= 24;
	public const int MNVGS_OPP_UNIT_SEL			= 25;
	public const int MNVGS_OPP_UNIT_BTL_START	= 26;

	/// <summary>
	/// Modes 5 and 6 have no sub-states here. They mark leaving for the home screen or the combat
	/// screen.
	/// </summary>
	public const int MNVGM_CHANGE_SCENE_HOME	=  5;  // ホーム画面に戻る
	public const int MNVGM_CHANGE_SCENE_COMBAT	=  6;  // 戦闘画面に移動
}
