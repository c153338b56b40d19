using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パースしてエリア内情報を取得する.
/// </summary>
public class PostAreaInfoPearser : MonoBehaviour {

	/// <summary>
	/// ファイルパス.
	/// </summary>
	private const string ReadFilePath = "Texts/post_introduction_jp";
		
	/// <summary>
	/// 開始フラグ.
	/// </summary>
	private const string StartFlagKey = "Start:";

	/// <summary>
	/// 終了フラグ.
	/// </summary>
	private const string EndFlagKey = "End:";

	/// <summary>
	/// TagName:prefecturename:.
	/// </summary>
	private const string PrefectureName = "prefecturename:";

	/// <summary>
	/// TagName:key:.
	/// </summary>
	private const string KeyName = "key:";
	
	/// <summary>
	/// TagName:charaID.
	/// </summary>
	private const string CharaID = "charaID:";

	/// <summary>
	/// TagName:resourceID.
	/// </summary>
	private const string resourceID = "resourceID:";

	/// <summary>
	/// TagName:キャラ名.
	/// </summary>
	private const string charaName = "name:";

	/// <summary>
	/// TagName:セリフ.
	/// </summary>
	private const string Speak = "speak:";

	//---文章の確認用---
	/// <summary>
	/// 確認文章用のTagName.
	/// </summary>
	private const string Verification = "Verification:";
	
	/// <summary>
	/// データ管理用文字列配列.
	/// </summary>
	Dictionary<string, PostAreaInfo> postAreaInfoDict = new Dictionary<string, PostAreaInfo> ();

	/// <summary>
	/// 文章検証用文字列.
	/// </summary>
	private string verificationText = string.Empty;
	
	/// <summary>
	/// シングルトンインスタンス.
	/// </summary>
	public static PostAreaInfoPearser Instance = null;
	
	/// <summary>
	/// 文章検証用文字列を取得.
	/// </summary>
	/// <value>The verification text.</value>
	public string VerificationText {
		get {
			return verificationText;
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		ParseInfo (ReadFilePath);
		if (Instance == null) {
			Instance = this;
		}
	}
	
	/// <summary>
	/// 文字列をパースして情報を取得する.
	/// </summary>
	/// <param name="path">Path.</param>
	public void ParseInfo(string path){
		
		// ファイル読み込み
		TextAsset csvFile = Resources.Load(path) as TextAsset;
		
		// ファイル整形
		//データを「,」で区切り一行ごとテキストを分割
		var csvLists = csvFile.text.Split (new char[]{','});
		
		// 文字列取得
		//文字列処理補助用
		PostAreaInfo postAreaInfo = null;
		string dictKey = string.Empty;
		//パース処理
		for (var i = 0; i < csvLists.Length; i++) {
			//データの要素を確認
			var csvList = csvLists [i];
			
			//要素が空なら無視
			if (csvList.Length <= 0) {
				continue;
			}
			
			//前後の改行コードを削除
			csvList = csvList.Trim ();

			// 引用符内にアプローチ
			int firstQuateIndex = csvList.IndexOf("\"") + 1;// first quate +1
			int lastQuateIndex = csvList.LastIndexOf("\"");// last quote
			// 取得
			string conclusive = string.Empty;
			if( firstQuateIndex >= 0 && lastQuateIndex >= 0 && firstQuateIndex < lastQuateIndex){
				conclusive = csvList.Substring(firstQuateIndex, lastQuateIndex - firstQuateIndex);
			}
						
			//エントリー項目に空でない文字列が入っているかもチェックする
			if (csvList.StartsWith (StartFlagKey)) {
				//ここは必ずアイテム要素になる
				dictKey = conclusive;
				//データをセット
				postAreaInfo = new PostAreaInfo();
			}
			
			//それ以外に当てはまるタグも確認しとく。
			if (csvList.StartsWith (PrefectureName) && postAreaInfo != null) {
				postAreaInfo.prefectureName = conclusive;
			}
			
			if (csvList.StartsWith (CharaID) && postAreaInfo != null) {
				postAreaInfo.charaID = int.Parse(conclusive);
			}

			if (csvList.StartsWith (resourceID) && postAreaInfo != null) {
				postAreaInfo.resourceID = conclusive;
			}

			if (csvList.StartsWith (charaName) && postAreaInfo != null) {
				postAreaInfo.characterName = conclusive;
			}

			if (csvList.StartsWith (Speak) && postAreaInfo != null) {
				postAreaInfo.characterSpeak = conclusive;
			}
			
			if (csvList.StartsWith (EndFlagKey)) {
				//要素配列格納
				postAreaInfoDict.Add (dictKey, postAreaInfo);
				
			}else if (csvList.StartsWith (Verification)) {
				// verification
				verificationText = conclusive;
			}
			
		}
	}

	/// <summary>
	///キーを引数に文章を取得.
	/// </summary>
	/// <returns>The area information.</returns>
	/// <param name="key">Key.</param>
	public PostAreaInfo GetAreaInfo(string key){
		return postAreaInfoDict [key];
	}
}
