/*
 * Keeps one persistent application object that loads and saves two records: the general save data
 * and a separate combat snapshot. Awake removes duplicates, keeps the survivor across scenes,
 * loads the save data, then the combat data, then sets session defaults. Each record is JSON,
 * AES-encrypted when a key is set, and is stored through PlayerPrefs when CommonDef.IsWebApp(true)
 * holds, or as a file otherwise. OnApplicationPause and OnApplicationQuit share launchTime and two
 * flags, so that at most one suspend or exit duration is reported per foreground stretch.
 */
using System;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Quarotor.Common.Network.CombatResult;


/// <summary>
/// アプリケーションデータ.
/// </summary>
public class AppData : SingletonMonoBehaviour<AppData>
{
    /// <summary>該当処理前状態かどうか</summary>
    public bool isAfterStarting{get; set;}

    /// <summary>
    /// When empty, both records are stored as plain JSON. When set, the same key must both encrypt
    /// and decrypt a record for it to round-trip.
    /// </summary>
    [SerializeField]
	private string AesKey;

	/// <summary>
	/// Created in Awake; GetStr reads through it, so GetStr needs Awake to have run on the
	/// instance.
	/// </summary>
	private GeneralText genText;

    /// <summary>
    /// Full version string; GetVersion treats the text before the first ':' as the short form.
    /// </summary>
    [SerializeField]
    private string appVersionCode = string.Empty;

    [Space(20)]

    [SerializeField]
    private string debugAppVersionCode = string.Empty;

    [SerializeField]
    private string stagingAppVersionCode = string.Empty;
    /// <summary>アプリケーションバージョンコード</summary>
    public string AppVersionCode { get{ return appVersionCode; } }
    
	/// <summary>
	/// Created through FileUtil.CreateSaveDir before the first file save; both save paths sit under
	/// it.
	/// </summary>
	private const string SaveDirName = "_save/";

	/// <summary>
	/// Serves as both the file path and the PlayerPrefs key.
	/// </summary>
	private const string SaveFileName = "_save/LocalDat.dat";
	[HideInInspector]
	/// <summary>ゲーム各種情報を保存、ここにあるものは常に保持しています</summary>
	public SaveData savedata;

    // PlayerID
    public string PlayerID {
        get{ return savedata.playerID; }
    }

    // SessionID
    public string SessionID{get; set;}

    // TakeoverCode
    public string TakeoverCode {
        get{ return savedata.takeoverCode; }
    }

    /// <summary>News を閲覧したかどうか</summary>
    public bool isReadNews{get; set;}

    /// <summary>ホームボタンでのチュートリアルアニメーし内容タイプ</summary>
    public TutorialDef.HomeStartTutorial homeTutorialType { get; set; }

	/// <summary>
	/// Holds a start timestamp while in the foreground, and is overwritten with elapsed seconds
	/// when a suspend or exit is reported; e.g. started at 10.0 and paused at 70.0, 60.0 is sent.
	/// </summary>
	private float launchTime = 0.0f;					// App起動からの時間

    /// <summary>プレイヤー情報</summary>
    public PlayerPersonalDat playerPersonalData{get; set;}

    // HomePort to Battle
    public SortieStart sortieStartData{get; set;}

    // Combat Result
    public ResCombatResult combatResultData{get; set;}

    // Pvp Result
    public ResPVPResult pvpResultData{get; set;}

    // Raid Result
    public ResRaidResult raidResultData{get; set;}

    /// <summary>戦闘モード</summary>
    public CombatDef.CombatMode combatMode{ get; set; }

    /// <summary>戦闘のｾｰﾌﾞﾃﾞｰﾀ</summary>
    public CombatGameData combatGameData{get; set; }
    #region Method

    #region monobehavior
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Any later copy, such as one loaded with a scene, destroys itself before touching shared
        // state.
        if ( this != AppData.Instance ) {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

		// スマートフォンアプリだった場合
		if( CommonDef.IsSmartPhoneApp() )
		{
			// v-Sync を無効にします
			QualitySettings.vSyncCount = 0;
			// スリープしないようにします
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

        Load();

        // Load can still leave savedata null when deserialization yields nothing.
        if( savedata == null ){
            this.savedata = new SaveData();
        }



        this.isAfterStarting = true;
        this.isReadNews = false;
        this.playerPersonalData = new PlayerPersonalDat();

        // 戦闘セーブデータの初期化
        LoadCombatGamedata();
        // Every other path in LoadCombatGamedata assigns an object, so null here means
        // deserialization produced nothing. The suspend flag is cleared because the snapshot it
        // refers to is gone.
        if (this.combatGameData == null)
        {
            // 中断フラグ解除
            savedata.isCombatSuspendFlag = false;

            // 初期化
            this.combatGameData = new CombatGameData();

            // 中断フラグがおてた状態でデータを読めないならログ出力
            DebugEx.LogError("Perse Error Initialized");
        }

		// 文言初期化
		this.genText = new GeneralText();

        // Starts the foreground timer that the pause and quit handlers subtract from.
        this.launchTime = Time.realtimeSinceStartup;

        // Makes the first unpause after Awake count as start-up, not as a resume.
        this.isFirstForeground = true;
        this.isSendedExitEvent = false;
    }

    /// <summary>
    /// セーブデータを読み込む.
    /// 読み込めない場合は新規データを用意する
    /// </summary>
    public void Load()
    {
        // On the PlayerPrefs path, a missing key writes a fresh save at once. The file path below
        // does the same after creating the save directory.
        if( CommonDef.IsWebApp( true ) )
        {
			if ( PlayerPrefsSerializer.LoadObj<string>( SaveFileName ) == null )
			{
				savedata = new SaveData();
				Save();
				return;
			}
		}
        else if( !FileUtil.IsExistFileInDataPath( SaveFileName ) )
        {
            // 読み込むファイルがない場合はもうそのまま新規ゲーム開始
            savedata = new SaveData();

            // 作成
            DebugEx.Log(this.GetType().Name + ":SaveFile Create");

            FileUtil.CreateSaveDir( SaveDirName );
            Save();
            return;
        }

        // 読み込んだ文字列を格納する
		string filestring = string.Empty;

        // playerpref を使用する場合
        if( CommonDef.IsWebApp( true ) )
        {
			// 保存したデータを復元する.
			filestring = PlayerPrefsSerializer.LoadObj<string>( SaveFileName );
		}
        else
        {
            filestring = FileUtil.ReadFileString( SaveFileName );
		}

        // 失敗していたらデフォデータを用意
        if( filestring == null || ( filestring.Length <= 0 ) )
        {
            // An empty store yields defaults in memory only; the stored value stays until the next
            // Save.
            savedata = new SaveData();

            DebugEx.LogError(this.GetType().Name + ":SaveData Load Error.");
            return;
        }

        // 暗号キー設定時は暗号読み込み.
        if( !string.IsNullOrEmpty( AesKey ) )
        {
            // Unlike in LoadCombatGamedata, an exception from Decrypt here is not caught and
            // propagates out of Load and Awake.
            filestring = AESEncrypter.Decrypt( filestring, AesKey );
            // 読み込んだ文字列の末尾にある「\0」を除去.
            filestring = filestring.TrimEnd('\0');
        }

        // 復元
        savedata = JsonUtil.Deserialize<SaveData>(filestring);

        DebugEx.Log(this.GetType().Name + ":Loaded Gamedata.");
    }

    /// <summary>
    /// ゲーム情報を保存する.
    /// savedataにセーブする値を詰めた後呼び出される想定.
    /// </summary>
    public void Save()
    {
        // Nothing is written when savedata is null, so any existing stored value stays.
        if( savedata == null ){
            DebugEx.LogError(this.GetType().Name + ":Save() savefile is null...");
            return;
        }

        // Serialize then encrypt, the reverse of Load's decrypt then deserialize.
        string savestring = JsonUtil.Serialize(savedata);

        // 暗号キー設定時は暗号書き込み.
        if( !string.IsNullOrEmpty( AesKey ) )
        {
            savestring = AESEncrypter.EnCrypt ( savestring, AesKey );
        }

        //ネイティブストレージにアクセスできない環境はプレイヤー設定に書き込む(EditorもWebGLもPlayerPref)
        if( CommonDef.IsWebApp( true ) )
        {
            PlayerPrefsSerializer.SaveObj<string>( savestring, SaveFileName );
        }
        else
        {
            FileUtil.WriteFileString( SaveFileName, savestring );
        }

        DebugEx.Log(this.GetType().Name + ":Saved GameData");
    }




    #endregion monobehavior
    #region Gamedata控えの戦闘データ

    /// <summary>
    /// 戦闘データのみセーブ
    /// </summary>
    public void SaveCombatGamedata()
    {
        // 1-1は情報量が少なすぎるのでセーブしない
        if( homeTutorialType == TutorialDef.HomeStartTutorial.Combat ){
            // On the PlayerPrefs path this also means the missing-key branch of LoadCombatGamedata
            // stores nothing during this tutorial, so every load recreates an empty object.
            return;
        }

        if( combatGameData == null ){
            DebugEx.LogError(this.GetType().Name + ":SaveCombatGamedata() instance is null.");
            return;
        }

        //暗号化
        string savestring = JsonUtil.Serialize(combatGameData);

        // 暗号キー設定時は暗号書き込み.
        if( !string.IsNullOrEmpty( AesKey ) ){
            savestring = AESEncrypter.EnCrypt ( savestring, AesKey );
        }

        //ネイティブストレージにアクセスできない環境はプレイメご設定に書き込む(EditorもWebGLもPlayerPref)
        if( CommonDef.IsWebApp( true ) )
        {
            PlayerPrefsSerializer.SaveObj<string>(savestring, CombatGameData);
        }
        else
        {
            FileUtil.WriteFileString(CombatGameData, savestring);
        }
    }

    /// <summary>
    /// A constant, so its position after first use is harmless; it also serves as the PlayerPrefs
    /// key.
    /// </summary>
    private const string CombatGameData = "_save/CombatGameData.dat";
    /// <summary>
    /// 戦闘データのみロード
    /// </summary>
    public void LoadCombatGamedata()
    {
        // PlayerPrefを使用する場合
        if( CommonDef.IsWebApp( true ) )
        {
			if ( PlayerPrefsSerializer.LoadObj<string>( CombatGameData ) == null )
			{
				combatGameData = new CombatGameData();
				SaveCombatGamedata();
				return;
			}
		}
        else if(!FileUtil.IsExistFileInDataPath(CombatGameData))
        {
            // 読み込むファイルがない場合はもうそのまま新規ゲーム開始
            combatGameData = new CombatGameData();
            // Unlike Load, nothing is written here; the file exists only after SaveCombatGamedata
            // runs.
            return;
        }

        string filestring = string.Empty;

        // PlayerPrefを使用する場合.
        if( CommonDef.IsWebApp( true ) ){
            // 保存されたデータを復元する.
            filestring = PlayerPrefsSerializer.LoadObj<string>(CombatGameData);
        }
        else
        {
            filestring = FileUtil.ReadFileString(CombatGameData);
        }


        // 失敗していたらデフォデータを用意
        if( (filestring == null) || (filestring.Length <= 0) ){
            combatGameData = new CombatGameData();
            DebugEx.LogError(this.GetType().Name + ":CombatGamedata Load Error.");
            return;
        }

        // 暗号キー設定時は暗号読み込み.
        if( !string.IsNullOrEmpty(AesKey) ){

            // A failed decrypt is only logged, and filestring keeps the still-encrypted text,
            // which is then passed to Deserialize.
            try{
            // 読み込んだ文字列の末尾にある「\0」を除去.
            filestring = AESEncrypter.Decrypt(filestring, AesKey);
            filestring = filestring.TrimEnd('\0');
            }catch(Exception ex){
                DebugEx.Log ("combatGameddata loadFailed:" + ex);
            }
        }

        // 復元
        combatGameData = JsonUtil.Deserialize<CombatGameData>(filestring);

        DebugEx.Log("Loaded gamedata".Color(Color.cyan));
    }



    #endregion





    #region public generaltext

	/// <summary>
	/// 文字列取得.
	/// </summary>
	/// <param name="text">Text.</param>
    public static string GetStr( CommonRes.GenInfoText text )
    {
        // The enum value is cast to a line index in the general text table.
        return AppData.Instance.genText.GetStringLine( (int)text );
    }

	#endregion

	/// <summary>
	/// アプリケーションバージョン取得.
	/// </summary>
	/// <param name="isFull">If set to <c>true</c> is full.</param>
    public static string GetVersion( bool isFull = false )
    {
        // バージョン(フルバージョン)取得
        string version = AppData.Instance.AppVersionCode;

        // 略式バージョンを所望の際は分割
        if( !isFull ){
            // Keeps the text before the first ':'; e.g. "1.2.0:45" gives "1.2.0", and a string
            // with no colon is returned whole.
            version = version.Split(new char[]{':'})[0];
        }

        return version;
    }


	private bool isFirstForeground = true;
	private bool isSendedExitEvent = false;
	// フォアグラウンド/バックグラウンド通知
	void OnApplicationPause( bool pauseStatus )
	{
		// true means the app is going to the background.
		if( pauseStatus )
		{
            if( isSendedExitEvent == false ) {

                isSendedExitEvent = true;

                // launchTime now holds elapsed seconds and becomes a timestamp again only on
                // resume. The flag keeps a repeated pause from subtracting twice.
                launchTime = Time.realtimeSinceStartup - launchTime;
                GoogleAnalyticsEventSender.SendSuspendGame( launchTime );
            }


		}
		else
		{
            // Cleared before the first-foreground check, so a later pause can report again even
            // when this resume is skipped.
            isSendedExitEvent = false;

            // 初回はスルー
            if( isFirstForeground ){
                isFirstForeground = false;
                return;
            }

			// フォアグラウンドに戻ってきた時に再開を送信して、起動時間は初期化
            GoogleAnalyticsEventSender.SendResumeEvent ();

			// Restarts timing from the resume moment.
			launchTime = Time.realtimeSinceStartup;
		}
	}

	//-----------------------------------
	/// <summary> アプリケーションがクローズされたとき </summary>
	void OnApplicationQuit(){
        // If a suspend was already sent and the app quits without resuming, no exit event is sent
        // and launchTime is left as is.
        if( isSendedExitEvent == false ) {

            isSendedExitEvent = true;

            launchTime = Time.realtimeSinceStartup - launchTime;
            GoogleAnalyticsEventSender.SendExitGame(launchTime);
        }
	}


    #endregion

}
