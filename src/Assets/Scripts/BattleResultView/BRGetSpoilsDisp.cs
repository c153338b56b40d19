/*
 * Plays the capture sequence one captured unit at a time. Start finds the BattleResultView on the
 * main camera, and Init then copies its capture list and resets the counters. Each
 * CreateSpoilsChara call builds the display for the next entry and advances spoilsCnt, so
 * IsExistNext tells the caller whether another entry remains. PlayEffOutAnime and
 * DeleteSpoilsChara act on the most recently created display.
 */
using UnityEngine;
using System.Collections.Generic;

using Quarotor.Common.Network.CombatResult;
using UnityEngine.UI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

/// <summary>
/// 鹵獲演出表示クラス
/// </summary>
public class BRGetSpoilsDisp : BRBaseView {

	public GameObject spoilsCharaPrefab;
	public GameObject spoilsCharaPurgationPrefab;	// 敵を抹殺した場合の鹵獲演出プレハブ
	protected GameObject env;
	
	private BattleResultView main;
	private List<Cap_id> capData;
	private GameObject	spoilsCharaObj;
	/// <summary>
	/// Index of the next capture entry to show, which is also the count already shown.
	/// </summary>
	private int spoilsCnt;
	
	public bool isPlayVoice;
	/// <summary>
	/// Counts captures whose voice id starts with wg_; -1 means none yet, so the first such capture
	/// makes it 0.
	/// </summary>
	public int voiceCnt = -1;
	
	// Use this for initialization
	void Start () {
		env = GameObject.FindGameObjectWithTag("MainCamera");
		if ( env != null ) {
			main = env.GetComponent<BattleResultView>();
		}				
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init(){
		// Needs Start to have run first, since main is only set there.
		capData = main.resultData.cap_id;
		spoilsCnt = 0;
		voiceCnt = -1;
	}
	
	/// <summary>
	/// 次の鹵獲演出はあるか
	/// </summary>
	/// <returns>True:ある　False:ない</returns>
	public bool IsExistNext(){
		if ( capData != null && capData.Count > spoilsCnt ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the entry created by the last CreateSpoilsChara call (spoilsCnt-1), so it is only
	/// valid after at least one call.
	/// </summary>
	public bool IsPurgation() {
		// wg_で始まるIDは通常画像なしでキャラクリエイトされ、すぐに覚醒絵になる
		return capData[spoilsCnt-1].after_img.StartsWith("wg_");
	}
	
	/// <summary>
	/// 鹵獲キャラの生成
	/// </summary>
	public void CreateSpoilsChara(){
		isPlayVoice = false;
		if ( spoilsCnt < capData.Count ) {
			// wg_で始まるIDは通常画像なしでキャラクリエイトされ、すぐに覚醒絵になる
			if ( capData[spoilsCnt].after_img.StartsWith("wg_") ) {
				spoilsCharaObj = (GameObject)Instantiate(spoilsCharaPurgationPrefab);
			}
			else {
				spoilsCharaObj = (GameObject)Instantiate(spoilsCharaPrefab);
			}
			spoilsCharaObj.transform.SetParent(transform);
			// The before and blink renderers get the same sprite, fetched by the entry's index.
			spoilsCharaObj.transform.FindChild("chara").FindChild("charaBefore").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetSpoilsCharaSprite(spoilsCnt, true);
			spoilsCharaObj.transform.FindChild("chara").FindChild("charaBefore_Blink").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetSpoilsCharaSprite(spoilsCnt, true);
			spoilsCharaObj.transform.FindChild("chara").FindChild("charaAfter").GetComponent<SpriteRenderer>().sprite = BRUnitResManager.Instance.GetSpoilsCharaSprite(spoilsCnt, false);
			if ( capData[spoilsCnt].after_img.StartsWith("wg_") ) {
				spoilsCharaObj.transform.FindChild("messageCanvas").FindChild("imgPanelBack").FindChild("Text").GetComponent<Text>().text = capData[spoilsCnt].after_name + "を鹵獲し即時覚醒させました";
			} else {
				spoilsCharaObj.transform.FindChild("messageCanvas").FindChild("imgPanelBack").FindChild("Text").GetComponent<Text>().text = capData[spoilsCnt].after_name + "を鹵獲しました";
			}			

			if ( capData[spoilsCnt].after_voice.StartsWith("wg_") ) {
				voiceCnt++;
				isPlayVoice = true;
			}
			
			spoilsCnt++; 

		}
	}

	/// <summary>
	/// 演出アニメーションを終了させる
	/// </summary>
	public void PlayEffOutAnime(){
		if ( spoilsCharaObj != null ) {
			spoilsCharaObj.transform.GetComponent<Animator>().Play("SpoilsCharaDisp_Out");
		}
	}
	
	/// <summary>
	/// キャラの消去
	/// </summary>
	public void DeleteSpoilsChara(){
		if (spoilsCharaObj != null) {	
			Destroy(spoilsCharaObj);
		}
	}
}
