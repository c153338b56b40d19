/*
 * Shows the character obtained from a battle. CreateObtainChara instantiates the prefab under this
 * view and puts the obtained character's sprite into both the image and silhouette renderers. It
 * then builds the message from the result's drop_name plus a suffix chosen by drop_kind.
 * DeleteObtainChara destroys the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network.CombatResult;

public class BRGetCharaDisp : BRBaseView {

	/********************************************
	 *
	 * @note	ゲームオブジェクト共通情報
	 *
	 */
	public GameObject obtainCharaPrefab;				// キャラ獲得表示オブジェクト

	/********************************************
	 *
	 * @note	共通情報
	 *
	 */
	protected GameObject env = null;					// 取得時、空回避用
	private BattleResultView main = null;				// 初期化時設定
	private BattleResultView Main {						// アクセサ
		get {
			if(main == null) {
				env = GameObject.Find("MainCamera");
				if(env != null) {
					main = env.GetComponent<BattleResultView>();	// 初期化開始
				}
			}
			return main;
		}
	}
	/********************************************
	 * 変数
	 *
	 * @note	獲得キャラ
	 */
	private GameObject obtainCharaObj = null;
	
	#region CreateDestroyMethod
	// オブジェクト生成
	public void CreateObtainChara(){
		obtainCharaObj = (GameObject)Instantiate(obtainCharaPrefab);
		obtainCharaObj.transform.SetParent(transform);
		
		// キャラ画像
		obtainCharaObj.transform.FindChild("images/chara/charaImg").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetObtainCharaSprite();
		// シルエット
		obtainCharaObj.transform.FindChild("images/chara/silhouetteImg").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetObtainCharaSprite();
		// メッセージウィンドウの表示
		CreateMsgWindow();
	}
	
	// オブジェクト削除
	public void DeleteObtainChara(){
		if(obtainCharaObj != null){
			Destroy(obtainCharaObj);
		}
	}
	
	// メッセージウィンドウの生成
	public void CreateMsgWindow(){
		// Does nothing until CreateObtainChara has set obtainCharaObj; CreateObtainChara calls
		// this at its end.
		if(obtainCharaObj != null){	
			string msg = null;
			// Kind 1 selects the capture suffix. Kind 0 and any other value fall back to the
			// normal suffix, so an unknown kind still yields a message.
			switch(Main.resultData.drop_kind){
			case 0:
				msg = BRDefine.NormalDropMsg;
				break;
				
			case 1:
				msg = BRDefine.CaptureDropMsg;
				break;
				
			default:
				msg = BRDefine.NormalDropMsg;
				break;
			}
			
			obtainCharaObj.transform.FindChild("images/messageCanvas/imgPanelBack/Text").
				GetComponent<Text>().text = Main.resultData.drop_name + msg;
		}
	}
	#endregion
}
