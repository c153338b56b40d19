/*
 * Runs the area-opening effect. CreateOpenAreaEffect spawns the effect under this object and, when
 * the liberated area id is found in BRResDefine's table, loads that area's image into two sprites.
 * DispOpenAreaName then writes the area name message, and PlayEffOutAnime starts the exit
 * animation. The BattleResultView is found through an object named MainCamera on first use.
 */
using UnityEngine;

using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.Network.CombatResult;
using Quarotor.Common.Audio;

/// <summary>
/// エリア解放演出
/// </summary>
public class BROpenAreaDisp : BRBaseView {

	public GameObject openAreaEffPrefab;
	GameObject	openAreaEffObj;
	protected GameObject env;
	
	private BattleResultView main;
	private BattleResultView Main{
		get{
			if(main==null){
				env = GameObject.Find("MainCamera");
				if(env!=null){
					main = env.GetComponent<BattleResultView>();
				}
			}
			return main;
		}
	}
	
	public void CreateOpenAreaEffect(){
		openAreaEffObj = (GameObject)Instantiate(openAreaEffPrefab);
		openAreaEffObj.transform.SetParent(transform);

		int prefId = -1;
		// The loop does not stop at a match, so with duplicate ids the last matching row wins;
		// with no match prefId stays -1 and both sprites keep their prefab images.
		for(int i=0;i<BRResDefine.LIBERATE_PREF_IMG_INFO.GetLength(0); i++){

			if(Main.resultData.liberate.pref_id == int.Parse(BRResDefine.LIBERATE_PREF_IMG_INFO[i,0]))
			{
				prefId = i;
			}
		}

		if( prefId >=0 ){

			openAreaEffObj.transform.FindChild("openMapChipEff/anime/mapChipBefore").GetComponent<SpriteRenderer>().sprite 
				= Resources.Load<Sprite>(BRResDefine.LIBERATE_PREF_IMG_PATH + BRResDefine.LIBERATE_PREF_IMG_INFO[prefId,1]);

			openAreaEffObj.transform.FindChild("openMapChipEff/anime/Brink/mapEff_Back").GetComponent<SpriteRenderer>().sprite
				= Resources.Load<Sprite>(BRResDefine.LIBERATE_PREF_IMG_PATH + BRResDefine.LIBERATE_PREF_IMG_INFO[prefId,1]);
		}


	}
	
	public void DispOpenAreaName(){
		if(openAreaEffObj!=null){
			openAreaEffObj.transform.FindChild("TextImg").FindChild("NextExplainStr").GetComponent<TextMesh>().text = Main.resultData.liberate.pref_name + "が選択可能になりました。";
		}
	}
	
	public void PlayEffOutAnime(){
		if(openAreaEffObj!=null){
			openAreaEffObj.transform.GetComponent<Animator>().Play("OpenArea_Out");
		}
	}
	
}
