/*
 * Shows the map-chip unlock effect on the battle result screen. CreateOpenMapChipEffect creates
 * the effect under this view and sets its before and after hex icons from the selected map chip.
 * The other methods then change its caption or play named Animator states on it, and they do
 * nothing until that object exists. The BattleResultView they read is found lazily on the
 * MainCamera object.
 */
using UnityEngine;

public class BRCompliteDisp : BRBaseView {
	public GameObject openMapChipEffPrefab;				// 開放エフェクト表示
	private GameObject openMapChipEffObj = null;

	/********************************************
	 *
	 * @note	共通情報
	 *
	 */
	protected GameObject env = null;					// 取得時、空回避用
	private BattleResultView main = null;				// 初期化時設定
	/// <summary>
	/// Looks up BattleResultView on the object named MainCamera on first use and caches it. If the
	/// camera or component is absent, it returns null and searches again on the next access.
	/// </summary>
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

	// マップチップ開放エフェクト生成表示
	public void CreateOpenMapChipEffect(){
		openMapChipEffObj = (GameObject)Instantiate(openMapChipEffPrefab);
		openMapChipEffObj.transform.SetParent(transform);

		// Both sprites use the same index, the selected map chip value plus 4. For example, a
		// value of 0 reads entry 4 of HexIconImgNames and of HexIconImgNames_Liberation.
		openMapChipEffObj.transform.FindChild("openMapChipEff").FindChild("anime").FindChild("mapChipBefore").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/AreaSelect/HexIcon/" + PrfHexChipObj.HexIconImgNames[(Main.receiveSelMapChipData) + 4]);
		openMapChipEffObj.transform.FindChild("openMapChipEff").FindChild("anime").FindChild("mapChipAfter").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/AreaSelect/HexIcon/" + PrfHexChipObj.HexIconImgNames_Liberation[(Main.receiveSelMapChipData) + 4]);
	}

	// マップクリア時のテキストにエリア名を表示
	public void DispClearAreaName(){
		if(openMapChipEffObj != null) {
			// The caption is the liberated sortie name with a fixed suffix appended.
			openMapChipEffObj.transform.FindChild("TextImg").FindChild("openExplainStr").GetComponent<TextMesh>().text = Main.resultData.liberate.sortie_name + "を解放しました";
		}
	}

	// 開放エフェクト終了アニメーション
	public void PlayEffOutAnime(){
		if(openMapChipEffObj != null) {
			openMapChipEffObj.transform.GetComponent<Animator>().Play("AreaOpen_Out");
		}
	}

	// 敵襲エフェクト登場アニメーション
	public void PlayCounterEffInAnime(){
		if(openMapChipEffObj != null) {
			openMapChipEffObj.transform.GetComponent<Animator>().Play("BossAppear_In");
		}
	}

	// 敵襲エフェクト終了アニメーション
	public void PlayCounterEffOutAnime(){
		if(openMapChipEffObj != null) {
			openMapChipEffObj.transform.GetComponent<Animator>().Play("BossAppear_Out");
		}
	}
}
