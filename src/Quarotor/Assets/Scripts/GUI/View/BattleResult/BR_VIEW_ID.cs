/// <summary>
/// 戦闘結果画面の表示モード
/// </summary>
public enum BR_VIEW_ID
{
	GET_EXP			= BRDefine.BRGM_EXP_DISP,			// 経験値表示
	GET_SPOILS		= BRDefine.BRGM_SPOILS_DISP,		// 鹵獲表示
	GET_CHARA		= BRDefine.BRGM_CHARA_DISP,			// キャラ獲得表示
	COMP			= BRDefine.BRGM_COMP_DISP,			// マップチップ開放
	OPEN_AREA		= BRDefine.BRGM_OPEN_AREA_DISP,		// 新規エリア開放
	SHOW_ITEM_PVP	= BRDefine.BRGM_PVP_POINT_DISP,		// PVPポイント表示
	RAID_APPEAR		= BRDefine.BRGM_RAID_APPEAR_DISP,	// レイド開催表示
	RAID_REWARD		= BRDefine.BrGmRaidRewrdDisp,		// レイド報酬表示
	GET_ITEM		= BRDefine.BrGmRewardItemDisp,		// 報酬アイテム表示
	END_COMBAT		= BRDefine.BRGM_CHANGE_SCENE,		// ホームへの遷移
	RETURN_PVP_SET	= BRDefine.BRGM_CHANGE_PVP_SCENE,	// PVPへの遷移
	TO_RAID			= BRDefine.BrGMChangeRaidScene,		// レイドへの遷移
}
