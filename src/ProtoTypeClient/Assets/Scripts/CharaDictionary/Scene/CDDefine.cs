using UnityEngine;

/// <summary>
/// CD=> CharaDictionaryの略
/// キャラ図鑑で使用される定数を定義するクラスです
/// </summary>
public class CDDefine : MonoBehaviour {
		
	#region 定数定義
	/////////////////////////////////////////////////////////
	// マクロ定義
	/////////////////////////////////////////////////////////
	/// <summary>
	/// CD_GM_INIT
	/// 初期化状態のためゲーム開始待ち状態 
	/// </summary>
	public const int CDGM_INIT = 0;	
	/// <summary>
	/// CD_GS_INIT
	/// キャラ図鑑シーンの初期化状態 
	/// </summary>
	public const int CDGS_INIT = 0;		
	/// <summary>
	/// CD_GM_DICTIONARY 
	/// 図鑑モードのメイン状態。キャラ図鑑モードを抜けると初期化状態にもどる。 
	/// </summary>
	public const int CDGM_DICTIONARY = 1;	
	/// <summary>
	/// CD_GS_DICT_INIT	
	/// 図鑑モードの初回表示状態。初回表示時はデータの取得がある。	
	/// </summary>
	public const int CDGS_DICT_INIT = 10;	
	/// <summary>
	/// CD_GS_DICT_DISP 
	/// 図鑑モードの表示状態。データの再取得処理がない。	
	/// </summary>
	public const int CDGS_DICT_DISP = 11;	
	/// <summary>
	/// CD_GS_DICT_INFO 
	/// 各キャラの詳細画面の表示とその処理。
	/// </summary>
	public const int CDGS_DICT_INFO = 12;	
	/// <summary>
	/// CD_GS_DICT_INFOLOAD 
	/// 各キャラの詳細画面のロードが完了し、キャラ詳細表示になる処理。
	/// </summary>
	public const int CDGS_DICT_INFOLOAD = 16;
	/// <summary>
	/// CD_GS_DICT_STAND 
	/// 各キャラの立ち絵画面の表示とその処理。
	/// </summary>
	public const int CDGS_DICT_STAND = 13;
	/// <summary>
	/// CD_GS_DICT_STTANDLOAD 
	/// 各キャラの立ち絵画面のロードが完了し、キャラ立ち絵表示になる処理。
	/// </summary>
	public const int CDGS_DICT_STTANDLOAD = 17;
	/// <summary>
	/// CD_GS_DICT_LOAD 
	/// 各キャラをタップしてメインキャラを表示するロードのみの処理
	/// </summary>
	public const int CDGS_DICT_LOAD = 14;
	/// <summary>
	/// CD_GS_DICT_RESOURCELOAD 
	/// 各キャラのリソースのロード（画像・テキスト・データの読み出し・書き込み）処理
	/// </summary>
	public const int CDGS_DICT_RESOURCELOAD = 15;	
	/// <summary>
	/// CD_STATE_CONNECTION　
	/// 図鑑モードから通信を行う場合Homeシーンからのデータを読み込まない。 
	/// 図鑑モードから通信内でエラーが発生し図鑑の状態に戻す場合の移行先をホームにしない。
	/// </summary>
	public const int StateConnection = 5; 
	

	/// <summary>
	/// CD_CHANGE_SCENE_HOME 
	/// </summary>
	public const int CDGM_CHANGE_SCENE_HOME	= 5;	
	

	
	/////////////////////////////////////////////////////////
	// どこかに入れた方がいい定数の定義
	/////////////////////////////////////////////////////////
	/// <summary>
	/// パス文字列（通常カード）
	/// </summary>
	public const string BundlePathNormalCard = "/Images/Character/Card/Normal/";
	/// <summary>
	///パス文字列（サムネイル）
	/// </summary>
	public const string BundlePathThumbnailCard = "/Images/Character/Card/Thumbnail/";
	/// <summary>
	///パス文字列（ＳＤキャラクター）
	/// </summary>
	public const string BundlePathSDCharacter = "/Images/Character/SD/";
	/// <summary>
	/// パス文字列（ＢＧ・ＷＧの立ち絵）
	/// </summary>
	public const string BundlePathStandLibrary = "/Images/Character/StandLibrary/";
	/// <summary>
	/// パス文字列（音声）
	/// </summary>
	public const string BundlePathVoice = "/Voices/";	
	/// <summary>
	/// ＳＤキャラクターの接尾辞
	/// </summary>
	public const string SDUnitSuffix = "_sd";
	/// <summary>
	/// 音声フォルダの接尾辞
	/// </summary>
	public const string VoiceFolderSuffix = "_voices/";
	/// <summary>
	/// 音声ファイルの接尾辞
	/// </summary>
	public const string VoiceSuffix = "_introduction";
	
	/// <summary>
	/// キャラ図鑑の上部の機能タブの表示位置を指定するベクトル変数(全）
	/// </summary>		
	public readonly static Vector3 CDTabAllPos = new Vector3(-8.2f, 230, 0);	
	/// <summary>
	/// キャラ図鑑の上部の機能タブの表示位置を指定するベクトル変数(WG) 
	/// </summary>
	public readonly static Vector3 CDTabWGPos = new Vector3(-8.2f, 120, 0);		
	/// <summary>
	/// キャラ図鑑の上部の機能タブの表示位置を指定するベクトル変数(BG) 
	/// </summary>
	public readonly static Vector3 CDTabBGPos = new Vector3(-8.2f, 10, 0);
	/// <summary>
	/// キャラ図鑑の上部の機能タブの表示位置を指定するベクトル変数(EWG) 
	/// </summary>
	public readonly static Vector3 CDTabEWGPos = new Vector3(-8.2f, -100, 0);
	/// <summary>
	/// キャラ図鑑の上部の機能タブの表示位置を指定するベクトル変数(MG) 
	/// </summary>	
	public readonly static Vector3 CDTabMGPos = new Vector3(-8.2f, -210, 0);
	
	/// <summary>
	/// キャラ図鑑の上部の機能通常ボタンの表示位置を指定するベクトル変数 
	/// </summary>
	public readonly static Vector3 CDTabNormalPos = new Vector3(-88, 2, 0);		
	/// <summary>
	/// キャラ図鑑の上部の機能悪墜ボタンの表示位置を指定するベクトル変数 
	/// </summary>
	public readonly static Vector3 CDTabEvilPos = new Vector3(88, 2, 0);	
	
	/// <summary>
	/// キャラ図鑑の通常画像の表示位置を指定するベクトル変数 
	/// </summary>
	public readonly static Vector3 CDNormalImagePos = new Vector3(0, 0, 0);		
	/// <summary>
	/// キャラ図鑑の悪墜画像の表示位置を指定するベクトル変数 
	/// </summary>
	public readonly static Vector3 CDEvilImagePos = new Vector3(0, -122, 0);
	/// <summary>
	/// キャラ図鑑の悪墜オーバーレイの表示位置を指定するベクトル変数 
	/// </summary>
	public static readonly Vector2 CDEvilOverlayPos = new Vector3(0, 122, 0);		

	
	// ノーマルの立ち絵のサイズ
	public static readonly Vector2 CDNormalImageWH = new Vector2(347, 457);	
	// 悪墜の立ち絵のサイズ
	public static readonly Vector2 CDEvilImageWH = new Vector2(644, 644);	

	/// <summary>
	/// 一ページあたりの表示するページャー数
	/// </summary>
	public const int DisplayPagerNum = 5;
	
	/// <summary>
	/// キャラ図鑑の敵・味方のユニットの種別
	/// </summary>
	public const int UnitKindBG = 1;
	public const int UnitKindWG = 2;
	
	/// <summary>
	/// キャラ図鑑でガレキを表示するかどうかのフラグ
	/// </summary>
	public const int UnitMgFlagNorml = 0;
	public const int UnitMgFlagMG = 1;
	public const int UnitMgFlagEWG = 2;
	
	/// <summary>
	/// キャラ図鑑の上部の機能列挙
	/// </summary>
	public const int CDTabAll = 0;
	public const int CDTabWG = 1;
	public const int CDTabBG = 2;
	public const int CDTabEWG = 3;
	public const int CDTabMG = 4;
	public enum CDTabNo { AllCharaTab = CDTabAll, NaturalCharaTab = CDTabWG, RareCharaTab = CDTabBG, EwgCharaTab = CDTabEWG, MgCharaTab = CDTabMG }
	public enum CDViewStat { ShowInfoPanel = 1 }
	
	
	/// <summary>
	/// キャラ図鑑のキャラクター情報のランク 
	/// 現時点ではガレキのみのフラグ
	/// </summary>
	public const int CDRankNon = 0;
	public const int CDRankCmp = 1;
	
	/// <summary>
	/// リソースをロード時に処理の段取りを分ける
	/// </summary>
	public enum CDResourceLoadStep{
		// 通信で許可を求めている
		getData = 0,
		// レスポンスをもとめている
		waitResponce = 1,
		// レスポンスが帰ってきた
		receiveData = 2,
		// データを初期化している
		initData = 3,
	}
	#endregion
}
