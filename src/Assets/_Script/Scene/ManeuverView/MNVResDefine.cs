/*
 * Fixed values for the maneuver screen: monitor prompts, the maximum number of opponent nodes,
 * battle result codes, the lose image path, the tutorial page count and a KPI action name.
 */
using UnityEngine;

public class MNVResDefine : MonoBehaviour {
	// モニタ表示用文言
	public const string MONITOR_DESC_STR_OP_SEL		= "演習相手を選択してください";
	public const string MONITOR_DESC_STR_UNIT_DISP	= "演習に参加する部隊を選択してください";

	// 画面オブジェクト表示関連定義
	public const int OPPONENT_NODE_NUM_MAX		= 5;

	// 各戦闘結果
	public const int MNV_BTL_RESULT_NOT_YET 	= 0;
	public const int MNV_BTL_RESULT_WIN			= 1;
	public const int MNV_BTL_RESULT_LOSE		= 2;
	public const int MNV_BTL_RESULT_EVACUATION	= 3;

	// 各戦闘結果敗北時の画像パスを定義
	public static string MNV_BTL_RESULT_LOSE_IMG_PATH = "Images/ManeuverView/ensyu_lose";

	// チュートリアルページ数
	public const int MNV_TUTORIAL_PAGE_NUM		= 5;

	// 演習で使用するKPIアクション
	public const string KPI_MNV_UNIT_SEL			= "MNVUnitSelect";		// 演習部隊選択
}
