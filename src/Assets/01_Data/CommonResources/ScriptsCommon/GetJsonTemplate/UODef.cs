/*
 * Holds shared definitions for the unit-organization screens: image and prefab resource paths,
 * limits for lists, pagers and materials, enums for sort menus, unit states and popups, small
 * serializable request shapes, and static helpers. The path helpers take an enum or int and build
 * a path by joining a root folder, a name and a suffix. The sort helpers reorder a unit or
 * equipment list in place, using a LINQ ordering chosen by a sort menu index. Several arrays are
 * indexed directly by enum values, so their order must stay aligned with those enums. UODef itself
 * keeps no instance state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Used only through its static and const members and nested types; it declares no instance
/// members.
/// </summary>
public class UODef
{
	// ファイル名
	public static string[] bannerEnd = new string[] { "_N", "_S", "_M", "_B" };

	// ユニット列挙数
	public const int MaxOfUnit = 6;// AR1から増加。

	// バナー列挙数
	public const int MaxOfUnitList = 5;// AR7折り返し＝（AR1-SMG1-SMG2-AS1-AS2）

	// ページャースライダー列挙数
	public const int MaxOfPagerGuide = 5;

	// ページ毎のリスト行数とページャーガイド数
	public const int PagerLineMax = MaxOfUnitList;
	/// <summary>
	/// These are aliases. Changing MaxOfUnitList or MaxOfPagerGuide changes them too, so rows per
	/// page equal the banner count (5) and guide buttons equal the slider count (5).
	/// </summary>
	public const int PagerGuideMax = MaxOfPagerGuide;

	// 大隊列挙数
	public const int MaxOfBattalion = 4;

	// 部隊編成所属一覧ユニットスライダー1ブロック
	public const int MaxOfUnitAllList = 10; //50状態から10状態へ変更。

	// 分隊のアーム一括解体用
	public const int MaxOfDischargeAddArms = 2;

	//素材数（最大6人）
	public const int MaxOfMaterialUnitNum = 6;	//解体、特訓、リモデルで使用

	// 装備上限数
	public const int MaxOfEquipmentList = 8;

	// 解体 部隊Uid無し
	public const int UnitDischargeUidNone = -1;

	//Pagerの色
	public static Color32[] PagerColor = {
	   new Color32( 169 , 169 , 169 , 255 ),//非アクティブ
	   new Color32( 53 , 53 , 53 , 255 ),//HeadandTale以外のアクティブ
	   new Color32( 32 , 96 , 201 , 255 )//HeadandTale
	};

	/// <summary>
	/// Same three-entry layout as PagerColor, read by PagerColorType index (0 inactive, 1 active, 2
	/// head/tail). Only the active entry differs: white instead of dark grey.
	/// </summary>
	public static Color32[] UnitAllPagerColor = {
	   new Color32( 169 , 169 , 169 , 255 ),//非アクティブ
	   new Color32( 255 , 255 , 255 , 255 ),//HeadandTale以外のアクティブ
	   new Color32( 32 , 96 , 201 , 255 )//HeadandTale
	};

	/// <summary>
	/// Resources-style paths without file extensions. Folder roots end in a slash so a file name
	/// can be appended directly.
	/// </summary>
	public const string CharacterImageRootPath = "Images/Character/";
	/// <summary>
	/// GetCharacterBannerImagePath starts from this root or the next one, then appends the image
	/// name base and a bannerEnd suffix.
	/// </summary>
	public const string Banner158x78 		   = "Images/Character/Banner158x78/";
	public const string BannerBanner188x142	   = "Images/Character/Banner188x142/";
	public const string EmeraldJewelPath	   = "Images/UnitOrganizationView/Marriage/genseki_emerald";
	public const string EmeraldRingPath		   = "Images/UnitOrganizationView/Marriage/ring_emerald";
	public const string RubyJewelPath		   = "Images/UnitOrganizationView/Marriage/genseki_ruby";
	public const string RubyRingPath		   = "Images/UnitOrganizationView/Marriage/ring_ruby";

	//キャラクター状態画像パス
	public const string CharacterInfoImageRootPath = "Images/Common/CharacterInfo/";
	/// <summary>
	/// Names appended to CharacterInfoImageRootPath by GetCharacterStateImagePath; a badly damaged
	/// state yields Images/Common/CharacterInfo/BadlyDamaged.
	/// </summary>
	public const string CharaStateSlightDamaged    = "SlightDamaged";
	public const string CharaStateHalfDamaged      = "HalfDamaged";
	public const string CharaStateBadlyDamaged     = "BadlyDamaged";
	public const string CharaStateRepairing        = "Repair";
	public const string CharaStateOnMission        = "Haken";
	
	// Prefabパス
	public const string OrganizationPrefabsRoot = "Prefabs/UnitOrganizationView/";
	/// <summary>
	/// Being const, each concatenation with this folder is evaluated at compile time, so the
	/// derived prefab paths below are fixed strings.
	/// </summary>
	public const string OrganizationPrefabPath = "Prefabs/UnitOrganizationView/Organization/";
	public const string OrganizationUnitObjPrefabPath = OrganizationPrefabPath + "UnitInformation";
	public const string OrganizationUnitLongObjPrefabPath = OrganizationPrefabPath + "unitInformationLong";
	public const string OrganizationUnitSmallObjPrefabPath = OrganizationPrefabPath + "UnitInfomationSmall";
	public const string OrganizationUnitMaterialObjPrefabPath = OrganizationPrefabPath + "UnitInfomationMaterial";
	public const string PvPOrganizationUnitObjPrefabPath = OrganizationPrefabPath + "PvP/PvPUnitInformation";
	public const string PvPOrganizationUnitLongObjPrefabPath = OrganizationPrefabPath + "PvP/PvPUnitInformationLong";
	public const string OrganizationUnitDetailEquipPrefabPath = OrganizationPrefabPath + "UnitDetailEquip";
	public const string OrganizationMaterialPanelPrefabPath = OrganizationPrefabPath + "MaterialPanel";
	public const string OrganizationEquipmentPrefabPath = OrganizationPrefabPath + "Equipment";

	public const string OrganizationBattalionDissolvePopupPrefabPath = OrganizationPrefabPath + "Popup/BattalionDissolvePopup";
	public const string OrganizationReplacementPopupPrefabPath = OrganizationPrefabPath + "Popup/ReplacementPopup";
	/// <summary>
	/// Unlike its neighbours, this popup is not under OrganizationPrefabPath; it points into the
	/// RepairLineView prefab folder.
	/// </summary>
	public const string OrganizationPvPCautionPopupPrefabPath = "Prefabs/RepairLineView/HoldUnitNumOver";
	public const string OrganizationUnitDetailPopupPrefabPath = OrganizationPrefabPath + "Popup/UnitDetailPopup";

	public const string OrganizationDischargePopupPrefabPath = OrganizationPrefabPath + "Popup/DischargePopup";
	public const string OrganizationDischargeCheckPopupPrefabPath = OrganizationPrefabPath + "Popup/DischargeCheckPopup";
	public const string OrganizationDischargeResultPopupPrefabPath = OrganizationPrefabPath + "Popup/DischargeResultPopup";

	public const string OrganizationRemodelingPopupPrefabPath = OrganizationPrefabPath + "Popup/RemodelingPopup";
	public const string OrganizationRemodelingCheckPopupPrefabPath = OrganizationPrefabPath + "Popup/RemodelingCheckPopup";
	public const string OrganizationRemodelingResultPopupPrefabPath = OrganizationPrefabPath + "Popup/RemodelingResultPopup";

	public const string OrganizationPromotionPopupPrefabPath = OrganizationPrefabPath + "Popup/PromotionPopup";
	public const string OrganizationPromotionResultPopupPrefabPath = OrganizationPrefabPath + "Popup/PromotionResultPopup";

	public const string OrganizationUpParamPrefabPath = OrganizationPrefabPath + "UpParam";

	public const string OrganizationPurgationPopupPrefabPath = OrganizationPrefabPath + "Popup/PurgationPopup";
	public const string OrganizationPurgationDonePopupPrefabPath = OrganizationPrefabPath + "Popup/PurgationDonePopup";
	public const string ItemListModalPath = OrganizationPrefabPath + "Popup/ItemListModal";
    public const string UseItemPopup = OrganizationPrefabPath + "Popup/UseItemPopup";

	public const string MarriageModalPrefabPath = OrganizationPrefabPath + "Popup/Marriage/MarriageModal";
	public const string MarriagePopupPrefabPath = OrganizationPrefabPath + "Popup/Marriage/MarriagePopup";
	public const string CreateRingMoviePath		= "Prefabs/UnitOrganizationView/Marriage/MarriageRingCreateEff";
	public const string MarriageMoviePath		= "Prefabs/UnitOrganizationView/Marriage/MarriageMovie";

	public const string OrganizationEquipmentPopupPrefabPath = OrganizationPrefabPath + "Popup/EquipmentPopup";

	public const string OrganizationUnitSortPopupPrefabPath = OrganizationPrefabPath + "Popup/UnitSortPopup";

	//デバッグ用
	public const string Debug_ChangeUnitLvBtn = OrganizationPrefabPath + "Debug/debugBtn";
	public const string Debug_ChangeUnitLvPanel = OrganizationPrefabPath + "Debug/DebugChangeLevel";

	public const string UnitOrganizationViewCommonPrefabsRoot = "Prefabs/UnitOrganizationView/Common/";

	public const string PagerGuideBtnPrefabPath = "Prefabs/UnitOrganizationView/Common/PagerGuideBtn";
	public const string SortBtnPrefabPath = "Prefabs/UnitOrganizationView/Common/sortBtn";

	/// <summary>
	/// These hold the same strings as Banner158x78 and BannerBanner188x142. Editing one pair does
	/// not update the other.
	/// </summary>
	public const string UnitOrganizationBanner158x78Path = "Images/Character/Banner158x78/";
	public const string UnitOrganizationBanner188x142Path = "Images/Character/Banner188x142/";
	public const string UnitOrganizationCommonPath = "Images/UnitOrganizationView/Common/";

	public const string SortBtnIsUsed = UnitOrganizationCommonPath + "hensei_sortbutton";
	public const string SortBtnIsNotUsed = UnitOrganizationCommonPath + "hensei_sortbutton_active";

	public const string UnitOrganizationBannerBase = "banner_base";

	// UnitDetail
	public const string	UnitOrganizationUnitDetailPath = "Images/UnitOrganizationView/UnitDetailPopup/";
	public const string ImgRockOn = UnitOrganizationUnitDetailPath + "rock_on";
	public const string ImgRockOff = UnitOrganizationUnitDetailPath + "rock_off";

	// 部隊編成
	public const string UnitOrganizationPath = "Images/UnitOrganizationView/Organization/";

	public const string EquipmentPopupImageRootPath = "Images/UnitOrganizationView/EquipmentPopup/";
	/// <summary>
	/// GetEquipmentBasePanel picks one of these four frames by BattalionDef.EquipmentType.
	/// </summary>
	public const string EquipmentPopupWeaponPanelImagePath  = EquipmentPopupImageRootPath + "hensei_soubi_parameterframe_6";//武装
	public const string EquipmentPopupVehiclePanelImagePath = EquipmentPopupImageRootPath + "Vehicle/hensei_soubi_parameterframe_3";//車両
	public const string EquipmentPopupArmorePanelImagePath  = EquipmentPopupImageRootPath + "Armor/hensei_soubi_parameterframe_2_a";//防具
	public const string EquipmentPopupItemPanelImagePath    = EquipmentPopupImageRootPath + "Amulet/hensei_soubi_parameterframe_2_b";//携行品

	public const string EquipSlotIconRootPath = "Images/Common/StatusIcon/";
	public const string CardBgRootPath = "Images/Common/Card/";

	//Remodeling Image Path
	public const string RemodelingRootPath					= "Images/UnitOrganizationView/RemodelingPopup/";
	public const string RemodelingParamBaseNormal			= RemodelingRootPath + "hensei_kaizousozaisentaku_status_noup";
	public const string RemodelingParamBaseUp				= RemodelingRootPath + "hensei_kaizousozaisentaku_status_up";

	// 本番
	public const string OrganizationSampleData01 = "Data/JSON/unit_setting_info_1";
	public const string OrganizationSampleData02 = "Data/JSON/unit_setting_info_2";
	public const string OrganizationSampleData03 = "Data/JSON/unit_setting_info_3";
	public const string OrganizationSampleData04 = "Data/JSON/unit_setting_info_1";
	public const string ReplacementSampleData = "Data/JSON/unit_ownlist_chara_3";
	public const string UnitListSampleData = "Data/JSON/unit_ownlist_chara_3";
	public const string DischargeSampleData		= "Data/JSON/unit_dismantle_chara";

	// ユニット編成情報取得JSON定義
	[System.Serializable()]
	public class UnitSettingInfo
	{
		/// <summary>
		/// Like the other nested request classes, this one has only public fields and the
		/// Serializable attribute. A field-based serializer emits one key per field with these
		/// exact names, so renaming a field changes the key.
		/// </summary>
		public int pid;	// プレイヤーID
		public int idx;	// プリセットインデックス
	}
	
	// 隊員変更JSON定義
	[System.Serializable()]
	public class UnitMemberDo
	{
		public int pid;		// プレイヤーID
		public int uidx;	// プリセットインデックス
		public int midx;	// 名称変更キャラクターインデックス
		public int bcid;	// 変更前キャラクターID
		public int ecid;	// 変更後キャラクターID
	}
	
	// 部隊解散JSON定義
	[System.Serializable()]
	public class UnitDisband
	{
		public int pid;		// プレイヤーID
		public int uidx;	// プリセットインデックス元
	}

	// 解体キャラ情報JSON定義
	[System.Serializable()]
	public class DischargeInfoOne
	{
		public int pid;		// プレイヤーID
		public int cid;		// キャラクターID	
	}

	// 装備一覧
	[System.Serializable()]
	public class EquipmentList
	{
		public int pid;		// プレイヤーID
		public int slot;	// 装備スロット 1:銃, 2:砲2, 3:防空, 4:車両, 5:装備G, 6:その他
		public int buid;	// 使用中ID 作戦

	}

	// 装備JSON定義
	[System.Serializable()]
	public class CharaEquipDo
	{
		public int pid;		// プレイヤーID
		public int ucid;	// userキャラクターID
		public int idx;		// 装備スロット 1:銃,2:砲,3:防空,4:車両,5:改造,6:その他
		public int eaid;	// 装備ID 作戦
	}

	//解体最終確認JSON定義（FROM ーfT）
	[System.Serializable()]
	public class DischargeList
	{
		public int pid;		//プレイヤーID 「部隊編成.pid」
	}
	
	//解体確定JSON定義（TO ーf0）
	[System.Serializable()]
	public class CharaDischargeDo
	{
		public int pid;		//プレイヤーID 「部隊編成.pid」
		public int cids;		//解体対象キャラ総数
	}

	//改造対象一覧JSON定義（FROM ーfk）
	[System.Serializable()]
	public class CharaCustomList
	{
		public int pid;		//プレイヤーID 「部隊編成.pid」
		public int cid;		//解体対象キャラ総数
	}

	//最大値改造実行JSON定義（TO ーf1）
	[System.Serializable()]
	public class CharaCustomDo
	{
		public int pid;		//プレイヤーID 「部隊編成.pid」
		public int ucid;	//UCID 「改造対象.ucid」
		/// <summary>
		/// Unlike CharaDischargeDo.cids, which is an int, this cids is a string that can carry
		/// several IDs at once.
		/// </summary>
		public string cids;	//使用隊員CIDコンマ区切り
	}

	//特級兵実行JSON定義（from 5c - to7U[ 権限1以上 ]）
	[System.Serializable()]
	public class CharaRankupDo
	{
		public int pid;		//プレイヤーID「部隊編成-pid」
		public int ucid;	//UCID「部隊編成-cid」
	}

	//浄化実行JSON定義（TO
	[System.Serializable()]
	public class CharaPurgationDo
	{
		public int ucid;		//UCID
	}

	//キャラ保護JSON定義
	[System.Serializable()]
	public class CharaProtect
	{
		public int pid;		//プレイヤーID
		public int uid;		//ユニットID
	}

	//隊員一覧JSON定義
	[System.Serializable()]
	public class CharaList
	{
		public int pid;			// プレイヤーID
		public int idx;			// partylist参照
	}
	
	//アームゲットJSON定義（authorityが1以上）
	[System.Serializable()]
	public class DebugPlayerCharaGetArms
	{
		public int ucid;		// userキャラクターID
		public int slot;		// アームスロット
	}
	
	//LV変更JSON定義（authorityが1以上）
	[System.Serializable()]
	public class DebugPlayerCharaLv
	{
		public int ucid;		// UCID
		public int clv;			// キャラレベル
	}
	
	//スキルレベル変更JSON定義（authorityが1以上）
	[System.Serializable()]
	public class DebugPlayerCharaSkillLv
	{
		public int ucid;		// UCID
		public int slv;			// スキルレベル
	}
	
	//好感度変更JSON定義（authorityが1以上）
	[System.Serializable()]
	public class DebugPlayerCharaLove
	{
		public int ucid;		// UCID
		public int love;		// 好感度
	}
	
	//影響度変更JSON定義（authorityが1以上）
	[System.Serializable()]
	public class DebugPlayerCharaCustom
	{
		public int ucid;		// UCID
		public int val;			// 影響度
	}
	
	//作戦帰投JSON定義（authorityが1以上）
	[System.Serializable()]
	public class DebugPlayerDeipatchReturn
	{
		public int uno;			// ユニットNO
	}

	//--------------------------------------------------
	//--------------------------------------------------

	// ユニット一覧D04のページャー/戻るのみ
	public enum PagerBtn : int
	{
		Prev = 0,		// 戻る
		Next = 1,		// 次へ
	}

	//ページボタン色指定用
	public enum PagerColorType : int
	{
		/// <summary>
		/// Indexes PagerColor and UnitAllPagerColor: NotActive is 0, Active is 1, HeadAndTail is 2.
		/// </summary>
		NotActive = 0,
		Active,
		HeadAndTail
	}

	// SortType
	public enum SortKind : int
	{
		Unit = 0,
		Equipment = 1,
	}

	// バナー画像種類
	public enum CharaBannerType : int
	{
		/// <summary>
		/// Selects the root folder in GetCharacterBannerImagePath. An unmatched value gets no
		/// folder at all.
		/// </summary>
		Banner158x78 = 0,
		BannerBanner188x142 = 1,
	}

	// 装備Sortタイプ
	public enum EquipmentSortMenuList : int
	{
		/// <summary>
		/// Each value is also the index of its label in EquipmentSortMenuListStr and the sortType
		/// handled by SortEquipmentData. The 13 members and 13 labels must stay in the same order.
		/// </summary>
		Get = 0,
		Category,
		VsInfantry,
		VsArmor,
		VsAviation,
		RangeShort,
		RangeLong,
		Hit,
		Ballet,
		Reload,
		Move,
		Armor,
		Avoidance,
	};

	// ユニットSortタイプ
	public enum SortMenuList : int
	{
		/// <summary>
		/// Each value indexes SortMenuListStr and selects a branch in SortUnitData. The 12 members
		/// line up with the 12 labels.
		/// </summary>
		MembersNo = 0,
		Get,
		Level,
		Hp,
		Armor,
		VsInfantry,
		VsArmor,
		VsAviation, 
		Search,
		Juniper,
		WeaponGirl,
		GarrisonGirl,
	};

	/// <summary>
	/// Popup labels indexed by SortMenuList value. Adding an enum member without adding a label at
	/// the same position shifts every later label by one.
	/// </summary>
	public static string[] SortMenuListStr = {
		"隊員番号順",
		"入手順",
		"Lv.",
		"耐久",
		"装甲",
		"火力[対歩兵]",
		"火力[対装甲]",
		"火力[対航空]", 
		"索敵",
		"渡渉",
		"武器娘",
		"駐屯地娘"
	};

	/// <summary>
	/// Labels indexed by EquipmentSortMenuList value; for example, Category (1) reads the second
	/// entry.
	/// </summary>
	public static string[] EquipmentSortMenuListStr = {
		"入手順",
		"カテゴリ",
		"火力[対歩兵]",
		"火力[対装甲]",
		"火力[対航空]",
		"射程（最短）",
		"射程（最長）",
		"命中",
		"弾数",
		"装填",
		"渡渉",
		"装甲",
		"回避",
	};

	// ユニットクラス
	public enum UnitClass : int     
	{
		/// <summary>
		/// Values start at 1 and match UnitClassStr indices, where index 0 is an empty placeholder.
		/// </summary>
		Infantry			= 1,		// 歩兵
		Armar				= 2,		// 装甲
		Aviation			= 3,		// 航空
		MechanizedArmar		= 4,		// 機械化装甲
		MechanizedAviation	= 5,		// 機械化航空
	}

	// unitInfoIcon種類
	public enum UnitInfoLongType : int
	{
		infoList	= 0,	// UnitInfoList 部隊編成
		infoFix		= 1,	// UnitInfoFix  各画面表示用
		infoFixing	= 2,	// UnitInfoFixing 挿げ替え対象表示用

	}

	// 大破、中破、小破画像参照パス
	public enum damageLevel : int
	{
		SlightDamaged		= 75,
		HalfDamaged		= 50,
		BadlyDamaged		= 25,
	}

	// 装備スロット名　[ ユニットクラス, スロット1, スロット2, スロット3, スロット4, スロット5, スロット6 ]
	public static string[,] EquipSlotName = new string[2, 7] {
		{
			"", "小銃", "対装甲火器", "対航空火器", "車両/ヘリ", "車載武器", "携行品",
		},

		{
			"", "主兵装", "補助兵装1", "補助兵装2", "装甲", "補助装甲", "携行品",
		}
	};
	
	// 装備スロットアイコン　[ ユニットクラス, スロット1, スロット2, スロット3, スロット4, スロット5, スロット6 ]
	public static string[,] EquipSlotIcon = new string[2, 7] {
		{
			"", 
					
			"Images/Common/StatusIcon/13_equip_rifle",
			"Images/Common/StatusIcon/14_equip_AntiArmorWeapon", 
			"Images/Common/StatusIcon/15_equip_AntiAircraftFire",
			"Images/Common/StatusIcon/17_equip_Vehicle-Helicopter", 
			"Images/Common/StatusIcon/18_equip_AutomotiveWeapon",
			"Images/Common/StatusIcon/19_equip_Amulet"
		},
	
		{
			"", 
			"Images/Common/StatusIcon/20_equip_MainArmament", 
			"Images/Common/StatusIcon/21_equip_AuxiliaryArmament", 
			"Images/Common/StatusIcon/21_equip_AuxiliaryArmament",
			"Images/Common/StatusIcon/22_equip_Armor", 
			"Images/Common/StatusIcon/23_equip_AuxiliaryArmor",
			"Images/Common/StatusIcon/19_equip_Amulet"
		},				

	};

	// ジャンプサウンド種類
	public enum SEClips : int
	{
		UnitDetail					= 0,		// ユニット確認
		UnitAdd						= 1,		// ユニット挿入
		UnitDischarge					= 2,		// ユニット解体
		Equip						= 3,		// 装備
		RemodelingAndPromotion				= 4,		// 改造と特訓
	}

	// ポップアップボタン押下
	public enum SelectedPopUpBtn : int
	{
		/// <summary>
		/// Max comes after the two real buttons, so its value, 2, also equals the button count.
		/// </summary>
		Yes	= 0,
		No	= 1,
		Max,			// 未選択
	}

	// 編成、挿げ替え画面状態別
	public enum UOFunction : int
	{
		Normal = 0,
		selectedUnit = 1,
	}

	// ロック状態（Switchを使用したかったため）
	public enum UnitLock : int
	{
		UnLock = 0,		// アンロック
		Lock = 1,
	}

	// 大隊ロック状態
	public enum BattalionState : int
	{
		/// <summary>
		/// Lock is 0 here while UnitLock.Lock is 1, so values must be compared against the matching
		/// enum.
		/// </summary>
		Lock			= 0,		// 大隊未放出
		UnLock		= 1,		// 大隊放出
		OnMission	= 2,		// 出撃中
	}

	// UnitTypeタイプ
	public enum UnitType : int
	{
		Normal   = 0,		// ノーマル
		Magma    = 1,		// MAGMA
		DarkSide = 2,		// ダークサイド
	}

	/// <summary>
	/// Indexed by UnitClass value through GetUnitClassStr. Entry 0 is empty so classes 1 to 5 map
	/// straight to their labels.
	/// </summary>
	public static string[] UnitClassStr = {
		"",
		"歩兵",
		"装甲",
		"航空",
		"機械化装甲",
		"機械化航空"
	};

	// 大隊名
	public enum BattalionNo : int
	{
		/// <summary>
		/// Battalion1 to Battalion4 are 0 to 3 and index battalionNoIcon and battalionPanelName.
		/// PvPBattalion is 4, one past the end of both four-entry arrays.
		/// </summary>
		Battalion1 = 0,		
		Battalion2,
		Battalion3,
		Battalion4,
		PvPBattalion,
	}
	/// <summary>
	/// Four icon paths, each built from CharacterInfoImageRootPath when the type's static fields
	/// are initialized.
	/// </summary>
	public static string[] battalionNoIcon = new string[] {
		CharacterInfoImageRootPath + "icon_daitai_1",
		CharacterInfoImageRootPath + "icon_daitai_2",
		CharacterInfoImageRootPath + "icon_daitai_3",
		CharacterInfoImageRootPath + "icon_daitai_4"
	};
	public static string[] battalionPanelName = new string[] {
		"hensei_panel_active_1",
		"hensei_panel_active_2",
		"hensei_panel_active_3",
		"hensei_panel_active_4"
	};

	// ユニット挿げ替え不可。（歩兵小隊）
	public static int[] UnmodifiableUnitID = new int[]{
		30001	//各戦力
	};

	//挿げ替えの追加ワード
	public const string StrReplacementPopupAdd = "追加";
	//装備変更の変更後と変更前
	public const string StrEquipmentResultTitleBefore = "現在の装備詳細";
	public const string StrEquipmentResultTitleAfter = "変更後の装備詳細";
	
	// D02 装備変更シーン名
	public const string StrSceneName_Organization = "部隊編成";
	// D14 隊員変更シーン名
	public const string StrSceneName_UnitList = "隊員一覧";

	public const string KpiUnitSortPopup = "UnitSortPopup";
	public const string KpiEquipmentSortPopup = "EquipmentSortPopup";
	public const string MainClassName = "UnitOrganizationView";

	/// <summary>
	/// These roots begin with a slash, unlike the Resources-style roots above. The suffix constants
	/// below name the same banner sizes and card kinds.
	/// </summary>
	public const string Banner158x78BundleRootPath			= "/Images/Character/Banner158x78/";
	public const string Banner188x142BundleRootPath			= "/Images/Character/Banner188x142/";
	public const string CharaStandLBImageBundleRootPath		= "/Images/Character/StandLibrary/";
	public const string CardBgImageBundleRootPath			= "/Images/Character/Card/";
	public const string CardImageBundleRootPath				= "/Images/Character/Card/Normal/";
	public const string CardThumbnailImageBundleRootPath	= "/Images/Character/Card/Thumbnail/";
	public const string Banner158x78Suffix					= "_Banner158x78";
	public const string Banner188x142Suffix					= "_Banner188x142";
	public const string CardSuffix							= "_Card";
	public const string CardThumbnailSuffix					= "_CardT";

	/// <summary>
	/// Indexes UnitClassStr directly. cls 2 returns the label for UnitClass.Armar and 0 returns an
	/// empty string; any value outside 0 to 5 throws IndexOutOfRangeException.
	/// </summary>
	public static string GetUnitClassStr(int cls){
		return UnitClassStr[cls];
	}

	/// <summary>
	/// Builds root, then imageNameBase, then damage suffix. For Banner158x78, SlightDamaged and
	/// base abc the steps give Images/Character/Banner158x78/, then
	/// Images/Character/Banner158x78/abc, then Images/Character/Banner158x78/abc_S.
	/// </summary>
	public static string GetCharacterBannerImagePath(CharaBannerType type, UnitDef.UnitState state, string imageNameBase)
	{
		// Starting empty means an unmatched type adds no folder, and the result begins with
		// imageNameBase.
		string retVal = string.Empty;

		switch(type)
		{
		case CharaBannerType.Banner158x78:
			{
				retVal += UODef.Banner158x78;
			}
			break;

		case CharaBannerType.BannerBanner188x142:
			{
				retVal += UODef.BannerBanner188x142;
			}
			break;
		}

		retVal += imageNameBase;

		// bannerEnd indices 0 to 3 follow the order None, SlightDamaged, HalfDamaged,
		// BadlyDamaged. Any other state, such as Repairing, leaves the path with no suffix.
		switch(state)
		{
		case UnitDef.UnitState.None:			//	0
			{
				retVal += UODef.bannerEnd[0];
			}
			break;

		case UnitDef.UnitState.SlightDamaged:	//	1
			{
				retVal += UODef.bannerEnd[1];
			}
			break;

		case UnitDef.UnitState.HalfDamaged:		//  2
			{
				retVal += UODef.bannerEnd[2];
			}
			break;

		case UnitDef.UnitState.BadlyDamaged:	//  3
			{
				retVal += UODef.bannerEnd[3];
			}
			break;
		}
		return retVal;
	}

	/// <summary>
	/// Takes the state as int and compares it with UnitDef.UnitState values cast to int. State 3
	/// (BadlyDamaged) yields Images/Common/CharacterInfo/BadlyDamaged.
	/// </summary>
	public static string GetCharacterStateImagePath(int state)
	{
		// Starts from the folder root, so an unmatched state such as None returns just the folder
		// path ending in a slash.
		string retVal = CharacterInfoImageRootPath;

		switch(state)
		{
		case (int)UnitDef.UnitState.SlightDamaged:	//	1
			{
				retVal += CharaStateSlightDamaged;
			}
			break;
		case (int)UnitDef.UnitState.HalfDamaged:		//  2
			{
				retVal += CharaStateHalfDamaged;
			}
			break;
		case (int)UnitDef.UnitState.BadlyDamaged:	//  3
			{
				retVal += CharaStateBadlyDamaged;
			}
			break;
		case (int)UnitDef.UnitState.Repairing:		//  6
			{
				retVal += CharaStateRepairing;
			}
			break;
		case (int)UnitDef.UnitState.OnMission:		//  7
			{
				retVal += CharaStateOnMission;
			}
			break;
		}

		return retVal;
	}

	/// <summary>
	/// Reorders unitDataList in place and returns the same list instance. sortType is an int
	/// compared with SortMenuList values. Most stat sorts are descending with ties broken by
	/// ascending uid, so two units of equal level show the lower uid first.
	/// </summary>
	public static List<BattalionMember> SortUnitData( List<BattalionMember> unitDataList, int sortType){

		// unit sort
		var sortList = unitDataList.OrderBy(unit => unit.lv);
		switch( sortType ){
		case (int)SortMenuList.MembersNo:
			// desc はいらない↓
			sortList = unitDataList.OrderBy(unit => unit.cid).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.Get:
			// Highest uid comes first, with no tie-breaker.
			sortList = unitDataList.OrderByDescending(unit => unit.uid);
			break;

		case (int)SortMenuList.Level:
			sortList = unitDataList.OrderByDescending(unit => unit.lv).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.Hp:
			sortList = unitDataList.OrderByDescending(unit => unit.hp_max).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.Armor:
			sortList = unitDataList.OrderByDescending(unit => unit.def).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.VsInfantry:
			sortList = unitDataList.OrderByDescending(unit => unit.atk_sol).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.VsArmor:
			sortList = unitDataList.OrderByDescending(unit => unit.atk_amr).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.VsAviation:
			sortList = unitDataList.OrderByDescending(unit => unit.atk_fly).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.Search:
			sortList = unitDataList.OrderByDescending(unit => unit.search).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.Juniper:
			sortList = unitDataList.OrderByDescending(unit => unit.move).ThenBy(unit => unit.uid);
			break;

		case (int)SortMenuList.WeaponGirl:
			// WeaponGirl and GarrisonGirl both sort by kind, in opposite directions, and break
			// ties by cid rather than uid.
			sortList = unitDataList.OrderByDescending(unit => unit.kind).ThenBy(unit => unit.cid);
			break;

		case (int)SortMenuList.GarrisonGirl:
			sortList = unitDataList.OrderBy(unit => unit.kind).ThenBy(unit => unit.cid);
			break;

		default:
			// An unknown sortType falls back to ascending level without a tie-breaker. Units of
			// equal level keep their incoming order because OrderBy is stable.
			sortList = unitDataList.OrderBy(unit => unit.lv);
			break;
		}

		// OrderBy reads and sorts the whole source before yielding its first element. Writing back
		// into unitDataList during enumeration therefore does not disturb the order; each element
		// lands at its sorted index.
		foreach (var item in sortList.Select((v, i) => new { Value = v, Index = i }))
		{
			unitDataList[item.Index] = item.Value;
		}
		return unitDataList;
	}

	/// <summary>
	/// Same in-place pattern as SortUnitData, applied to equipment. Most stat sorts are descending
	/// with ties by ascending wid; RangeShort and Reload sort ascending so smaller values come
	/// first.
	/// </summary>
	public static List<BattalionUnit_Equip_Arms> SortEquipmentData(List<BattalionUnit_Equip_Arms> equipDataList, int sortType, int equipmentType){
		
		// unit sort
		var sortList = equipDataList.OrderBy(equip => equip.uid);

		switch( sortType ){
		case (int)EquipmentSortMenuList.Get:
			sortList = equipDataList.OrderBy(equip => equip.uid);
			break;
		// Category order depends on equipmentType: Weapon, Vehicle and Luxury sort by kind then
		// their own id field, and Armor by aid alone. If equipmentType matches none of these,
		// sortList keeps the ascending-uid order set before the outer switch.
		case (int)EquipmentSortMenuList.Category:
		{	
			switch (equipmentType){
			case (int)BattalionDef.EquipmentType.Weapon:
				sortList = equipDataList.OrderBy(equip => equip.kind).ThenBy(equip => equip.wid);
				break;
			case (int)BattalionDef.EquipmentType.Vehicle:
				sortList = equipDataList.OrderBy(equip => equip.kind).ThenBy(equip => equip.vid);
				break;
			case (int)BattalionDef.EquipmentType.Armor:
				// Only one key, so items with equal aid keep their incoming order since OrderBy is
				// stable.
				sortList = equipDataList.OrderBy(equip => equip.aid);
				break;
			case (int)BattalionDef.EquipmentType.Luxury:
				sortList = equipDataList.OrderBy(equip => equip.kind).ThenBy(equip => equip.iid);
				break;
			}
		}
			break;
		
		case (int)EquipmentSortMenuList.VsInfantry:
			sortList = equipDataList.OrderByDescending(equip => equip.atk_sol_max).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.VsArmor:
			sortList = equipDataList.OrderByDescending(equip => equip.atk_amr_max).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.VsAviation:
			sortList = equipDataList.OrderByDescending(equip => equip.atk_fly_max).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.RangeShort:
			// Ascending, unlike RangeLong, so the smallest short-range value comes first.
			sortList = equipDataList.OrderBy(equip => equip.range_short).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.RangeLong:
			sortList = equipDataList.OrderByDescending(equip => equip.range_long).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.Hit:
			sortList = equipDataList.OrderByDescending(equip => equip.hit).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.Ballet:
			sortList = equipDataList.OrderByDescending(equip => equip.bullet).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.Reload:
			// Ascending, so the lowest reload value comes first.
			sortList = equipDataList.OrderBy(equip => equip.reload).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.Move:
			sortList = equipDataList.OrderByDescending(equip => equip.move).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.Armor:
			sortList = equipDataList.OrderByDescending(equip => equip.add_def).ThenBy(equip => equip.wid);
			break;

		case (int)EquipmentSortMenuList.Avoidance:
			sortList = equipDataList.OrderByDescending(equip => equip.add_avo).ThenBy(equip => equip.wid);
			break;

		default:
			// An unknown sortType gives ascending uid, the same order as Get.
			sortList = equipDataList.OrderBy(equip => equip.uid);
			break;
		}
		
		// Writes back by index as in SortUnitData. The list keeps its count and only element
		// positions change.
		foreach (var item in sortList.Select((v, i) => new { Value = v, Index = i }))
		{
			equipDataList[item.Index] = item.Value;
		}
		return equipDataList;
	}

	////////////解体、特訓、改造用の定数////////////

	//材料ユニットの特殊ID列
	private const string RemodelingMaterialUnit = "wg_7";
	////////////解体、特訓、改造用の定数 ここまで////////////

	public static string GetEquipmentBasePanel(int type)
	{
		// Stays empty when type matches no EquipmentType case, so callers then get an empty path.
		string retPanelImagePath = string.Empty;

		switch( type ){
		case (int)BattalionDef.EquipmentType.Weapon:
			retPanelImagePath = EquipmentPopupWeaponPanelImagePath;
			break;

		case (int)BattalionDef.EquipmentType.Vehicle:
			retPanelImagePath = EquipmentPopupVehiclePanelImagePath;
			break;

		case (int)BattalionDef.EquipmentType.Armor:
			retPanelImagePath = EquipmentPopupArmorePanelImagePath;
			break;

		case (int)BattalionDef.EquipmentType.Luxury:
			retPanelImagePath = EquipmentPopupItemPanelImagePath;
			break;
		}

		return retPanelImagePath;	
	}

	/// <summary>
	/// rank indexes CardBg directly: 0, 1 and 2 give card_bg1 to card_bg3, and any other value
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static string GetCardBgImagePath(int rank){

		string retImagePath = string.Empty;
		retImagePath = CardBg[rank];

		return retImagePath;
	}

	/// <summary>
	/// Declared after GetCardBgImagePath, but as a static field it is initialized before that
	/// method can read it.
	/// </summary>
	public static string[] CardBg = {
		"Images/Common/Card/card_bg1",
		"Images/Common/Card/card_bg2",
		"Images/Common/Card/card_bg3",
	};

	// are UnitID the unit used in remodeling?
	public static bool IsRemodelingMaterialUnit(string resID)
	{
		// Prefix test against RemodelingMaterialUnit, so any ID that merely begins with it also
		// returns true. A null resID throws NullReferenceException, and string.StartsWith(string)
		// compares using the current culture.
		if(resID.StartsWith(RemodelingMaterialUnit))
		{
			return true;
		}

		return false;
	}
}
