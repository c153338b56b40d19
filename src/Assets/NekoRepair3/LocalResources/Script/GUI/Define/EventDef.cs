/*
 * Holds the string keys that event staging scenarios are written with. These cover section and
 * speech headers, the names of staging effects, character, background and generic resource
 * entries, sound and fade commands, and the Section enum naming each event scenario. A few prefab
 * paths and a name string sit alongside them. Only the string values act as keys, so a constant
 * can be renamed freely, but changing its text changes the key a scenario must use.
 */
using UnityEngine;

/// <summary>
/// イベント演出で使用する定数
/// </summary>
public static class EventDef {

	/** 演出シナリオのキー */
	public enum Section {
		/// <summary>
		/// Members take the implicit values 0, 1 and 2 in order, so inserting one shifts every
		/// later value and any number already stored for it.
		/// </summary>
		KokoneEventAdv,	//ココネさんのイベント
		IchigayaEventAdv,	//市ヶ谷高校のイベント
		legendWorldAdv,	//レジェンドワールドイベントADV
	}

	/** テキスト演出を制御するキー */
	/**ヘッダ */
	public const string TextKey_Start		= "Section";	//セクション参照キー
	public const string TextKey_Speaker 	= "Speaker";	//speech話者キー
	public const string TextKey_SpeakerOp	= "SpeakerOp";	//speech話者キー
	public const string TextKey_Text		= "Text";		//speech本文キー
	public const string TextKey_End		 	= "End";		//section末尾キー
	/**各演出キー:キーはすべてイベント演出関数名と同一に統一すること */
	/* バウンド演出 */
	public const string TextKey_Bounce		= "Bounce";		//全体バウンド演出
	public const string TextKey_BounceA		= "BounceA";	//バウンド演出A(左キャラ)
	public const string TextKey_BounceB		= "BounceB";	//バウンド演出B(中央キャラ)
	public const string TextKey_BounceC		= "BounceC";	//バウンド演出C(左右キャラ)
	public const string TextKey_BounceD		= "BounceD";	//バウンド演出D(1人)
	public const string TextKey_BounceE		= "BounceE";	//バウンド演出E(右キャラ)
	/* 対話演出 */
	public const string TextKey_Traverse 	= "Traverse";	//掛け合いアップダウン演出
	public const string TextKey_Reverse 	= "Reverse";	//掛け合いダウンアップ演出
	/* キャラ個別演出 */
	public const string TextKey_FocusA		= "FocusA";		//フォーカス演出A(左キャラ強調)
	public const string TextKey_FocusB		= "FocusB";		//フォーカス演出B(右キャラ強調)
	public const string TextKey_ActiveA		= "ActiveA";	//アクティブ演出A(左キャラ表示)
	public const string TextKey_ActiveB		= "ActiveB";	//アクティブ演出B(右キャラ表示)
	public const string TextKey_DeActiveA	= "DeActiveA";	//非表示演出A(左キャラ非表示)
	public const string TextKey_DeActiveB	= "DeActiveB";	//非表示演出B(右キャラ非表示)
	public const string TextKey_DeActiveSp	= "DeActiveSp";	//非表示演出(特定へ消去キャラ非表示)
	public const string TextKey_DeActiveAll	= "DeActiveAll";//非表示演出(全消去)
	public const string TextKey_ActiveOthers= "ActiveOthers";	//他キャラの表示演出
	/* アクセント演出 */
	public const string TextKey_AcrossA		= "AcrossA";	//全体アクセント演出(横長フォーカス位置)
	public const string TextKey_AcrossB		= "AcrossB";	//全体アクセント演出(横幅広めフォーカス位置)
	public const string TextKey_AcrossC		= "AcrossC";	//全体アクセント演出(横幅狭めフォーカス位置)
	public const string TextKey_AcrossD		= "AcrossD";	//全体アクセント演出(横幅最大フォーカス位置)
	/* カットイン演出 */
	public const string TextKey_JumpInA		= "JumpInA";	//カットイン演出A
	public const string TextKey_JumpInB		= "JumpInB";	//カットイン演出B
	public const string TextKey_JumpInC		= "JumpInC";	//カットイン演出C
	public const string TextKey_JumpInD		= "JumpInD";	//カットイン演出D
	//パターン数制限(各1つ)
	/* 音声・BGM */
	public const string TextKey_BGM			= "BGM";		//BGM再生
	public const string TextKey_VoiceA		= "VoiceA";		//左話者音声再生
	public const string TextKey_VoiceB		= "VoiceB";		//右話者音声再生
	//パターン数制限(各3つ)
	/* 三要素：現在のイベントのconfファイル記述と一致していること */
	public const string TextKey_charaAID 	= "charaAID";	//登場キャラリソースID
	public const string TextKey_charaBID 	= "charaBID";	//（左）
	public const string TextKey_charaCID 	= "charaCID";	//（中央）
	public const string TextKey_charaDID 	= "charaDID";	//中央キャラID
	public const string TextKey_charaEID 	= "charaEID";	//中央キャラID
	/// <summary>
	/// The constant is named Bg, but its key text is resourceID, so a scenario writes resourceID,
	/// not Bg.
	/// </summary>
	public const string TextKey_Bg 			= "resourceID";	//背景リソースID
	public const string TextKey_BgColor 	= "BgColor";	//背景色HEX
	/// <summary>
	/// Nine generic resource keys, GeneralResource1 to GeneralResource9, with the number as part of
	/// the key text; a tenth slot needs a new constant with its own string.
	/// </summary>
	public const string TextKey_GeneralRes1 = "GeneralResource1";	//汎用リソースID
	public const string TextKey_GeneralRes2 = "GeneralResource2";	//汎用リソースID1
	public const string TextKey_GeneralRes3 = "GeneralResource3";	//汎用リソースID2
	public const string TextKey_GeneralRes4 = "GeneralResource4";	//汎用リソースID3
	public const string TextKey_GeneralRes5 = "GeneralResource5";	//汎用リソースID4
	public const string TextKey_GeneralRes6 = "GeneralResource6";	//汎用リソースID5
	public const string TextKey_GeneralRes7 = "GeneralResource7";	//汎用リソースID6
	public const string TextKey_GeneralRes8 = "GeneralResource8";	//汎用リソースID7
	public const string TextKey_GeneralRes9 = "GeneralResource9";	//汎用リソースID8
	/* 特殊演出 */
	public const string TextKey_FadeIn 		= "FadeIn";		//フェードイン
	public const string TextKey_FadeOut 	= "FadeOut";	//フェードアウト
	public const string TextKey_FadeWhite 	= "FadeWhite";	//白フェードアウト
	public const string TextKey_ChangeBg	= "ChangeBg";	//背景切り替え
	public const string TextKey_ChangeBGM	= "ChangeBGM";	//BGM切り替え
	public const string TextKey_Transaction = "Transaction";	//画面遷移

	/// <summary>
	/// Same path strings as TutorialDef.TutorialHomePrefPath and TutorialDef.TutorialFocusArrow; if
	/// only one class is edited, the two point at different prefabs.
	/// </summary>
	public const string TutorialHomePrefPath = "Prefabs/Tutorial/HomeTutorialBox";
	public const string TutorialFocusArrow = "Prefabs/Tutorial/FocusArrow";

	public const string GifuFesURLName = "gifu_op";

}
