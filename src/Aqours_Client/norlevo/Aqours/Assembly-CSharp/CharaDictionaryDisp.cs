/*
 * Passes button selections from the character dictionary to the CharaDictionaryView on the
 * MainCamera object, and hands out the info and stand popup prefabs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharaDictionaryDisp : CDBaseView {

	public const int CD_DICT_BTN_NONE = 0;
	public const int CD_DICT_BTN_INFO = 1;
   	public const int CD_DICT_BTN_STAND = 2;
   	public const int CD_DICT_BTN_CLOSE = 10;

	public GameObject popupDictCharaInfoPrefab;
   	public GameObject popupDictCharaStandPrefab;

	//パブリックメソッド
   	public void ActionSelBtn(int selBtn, int selOrderID) {
   		// Only selBtn is stored, as the view's cdstat.
   		Main.cdstat = selBtn;
   	}

  	/// <summary>
  	/// Returns the assigned prefab itself; nothing is instantiated here.
  	/// </summary>
  	public GameObject CreatePopupDictCharaInfo() {
     	return popupDictCharaInfoPrefab;
   	}

  	public GameObject CreatePopupDictCharaStand() {
     	return popupDictCharaStandPrefab;
   	}

	public override void Open() {
		base.Open();
	}

	public override void Close() {
		base.Close();
	}

	//クラス定義
	protected GameObject env;
	private CharaDictionaryView main;

	//インスタンス化
	private CharaDictionaryView Main {
		get {
			if (main == null) {
					// The search repeats on each access until a MainCamera object with the view is
					// found; until then Main returns null.
					env = GameObject.Find("MainCamera");
					if (env != null) {
						main = env.GetComponent<CharaDictionaryView>();
					}
			}
			return main;
		}
	}
}
