/*
 * Holds the repair screen's shared definitions: the screen mode, resource-load steps, tab numbers,
 * tutorial steps, arrow positions, tint colours and resource paths. LineWallPath and
 * RobotArmPrefab have four entries, indexed by line number minus one. UnitAffiliationIconPath and
 * UnitDamagedIconPath are indexed directly by the one-based squad number or unit state, so index 0
 * is never used by those numbers. For example, state 3 selects BadlyDamaged and state 4 selects
 * s_gekiha.
 */
using UnityEngine;

/// <summary>
/// 修理画面の定義
/// </summary>
public class RLDefine {

	// === 画面のモード ===
	public enum RLmode {
		/// <summary>
		/// Starts at 1, so a default value of 0 matches no mode.
		/// </summary>
		Mode_RepairChara = 1,	// 修理対象キャラ選択
	}

	// === リソースロードのステップ ===
	public enum RLResourceLoadStep {
		/// <summary>
		/// Values 0 to 2 follow the declared order of the load.
		/// </summary>
		getData,
		waitResponce,
		receiveData,
	}

	// === タブ番号 (RepairLineView.currentTabNo) ===
	public class RLTabNo {
		/// <summary>
		/// RLRepairFactory.AnimSetLine treats any tab other than repairTab as the revive tab.
		/// </summary>
		public const int repairTab	= 0;	// 修理/治療 (injured)
		public const int healTab	= 1;	// 復活 (lost)
	}

	// === チュートリアルのゲーム状態 ===
	public enum RLTutorialStep {
		/// <summary>
		/// Explicit values number the tutorial steps. RLRepairFactory moves repairWait on to
		/// repairEnd when the repaired unit leaves its line.
		/// </summary>
		none			= 0,	// 何もしない
		selectUnit		= 1,	// ユニット選択指示
		popupChackWait	= 2,	// 高速修復材チェック指示
		popupStartWait	= 3,	// 修理開始ボタン押下指示
		repairWait		= 4,	// 修理演出待ち
		repairEnd		= 5,	// 修理完了
		finish			= 6,	// チュートリアル終了(ホームへ)
		wait			= 7,	// 待機中
	}

	// チュートリアルの矢印の位置
	public static readonly Vector3 tutorialUnitArrowPos		= new Vector3(-420, 120, 0);	// ユニット一覧の先頭
	public static readonly Vector3 tutorialFastItemArrowPos	= new Vector3(-95, -60, 0);		// 高速修復チェックボックス
	public static readonly Vector3 tutorialStartArrowPos	= new Vector3(170, -215, 0);	// 修理開始ボタン
	public static readonly Vector3 tutorialHomeArrowPos		= new Vector3(-573, -50, 0);	// ホームボタン

	// 資源が足りない時の文字色
	public static readonly Color CautionColor		= new Color(1.0f, 0.0f, 0.0f, 1);

	// 修理中・復活中のSDの映り込みの色
	public static readonly Color RepairSDColor		= new Color(0.5f, 1.0f, 0.5f, 1);
	/// <summary>
	/// Revival tints blue where repair tints green, for both the SD reflection and the arm glow, so
	/// the two line states look different.
	/// </summary>
	public static readonly Color RevivalSDColor		= new Color(0.5f, 0.7f, 1.0f, 1);
	// 修理中・復活中のロボットアームの発光色
	public static readonly Color RepairArmColor		= new Color(0.0f, 1.0f, 0.0f, 1);
	public static readonly Color RevivalArmColor	= new Color(0.0f, 0.6f, 1.0f, 1);

	// ラインの壁画像 (ライン番号-1)
	public static readonly string[] LineWallPath = {
		"Images/RepairLineView/Line/line_wall_1",
		"Images/RepairLineView/Line/line_wall_2",
		"Images/RepairLineView/Line/line_wall_3",
		"Images/RepairLineView/Line/line_wall_4",
	};

	// ラインのロボットアームのプレハブ (ライン番号-1)
	public static readonly string[] RobotArmPrefab = {
		"Prefabs/RepairLineView/RobotArms/RobotArms1",
		"Prefabs/RepairLineView/RobotArms/RobotArms2",
		"Prefabs/RepairLineView/RobotArms/RobotArms3",
		"Prefabs/RepairLineView/RobotArms/RobotArms4",
	};

	// 所属部隊アイコン (部隊番号 1~4)
	public static readonly string[] UnitAffiliationIconPath = {
		"",
		UODef.CharacterInfoImageRootPath + "icon_daitai_1",
		UODef.CharacterInfoImageRootPath + "icon_daitai_2",
		UODef.CharacterInfoImageRootPath + "icon_daitai_3",
		UODef.CharacterInfoImageRootPath + "icon_daitai_4",
	};

	// 損傷度アイコン (ユニット状態 1~4)
	public static readonly string[] UnitDamagedIconPath = {
		"",
		"Images/Common/CharacterInfo/SlightDamaged",
		"Images/Common/CharacterInfo/HalfDamaged",
		"Images/Common/CharacterInfo/BadlyDamaged",
		"Images/BattleResult/textParts/s_gekiha",
	};
}
