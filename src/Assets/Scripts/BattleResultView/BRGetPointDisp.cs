/*
 * Shows the PvP point result. Init activates this object, spawns a BRSetPoint panel under the
 * scene's Canvas and feeds it the result data. After that, StartPointGet and StartClassPerform
 * hand off to that panel's counting and class-change sequences, so both need Init to have run
 * first. CreateMVPChara separately spawns the leader sprite under this object with its MVP icon
 * hidden.
 */
using UnityEngine;

public class BRGetPointDisp : MonoBehaviour {
	public TimeTrigger waitTimer;
	public BRSetPoint PointDispPrefab;
	public GameObject MVPCharaPrefab;
	GameObject	MVPCharaObj;
	BRSetPoint brSetPoint;

	private BattleResultView btlResultView;
	public BattleResultView BtlResultView {
		get {
			if(btlResultView == null){
				btlResultView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<BattleResultView>();
			}
			return btlResultView;
		}
	}

	public void Init(){
		gameObject.SetActive(true);
		brSetPoint = Instantiate(PointDispPrefab);
		Transform parentObj = GameObject.Find("Canvas").transform;
		// Scale and position are reset after reparenting so the panel sits at the Canvas origin at
		// unit size.
		brSetPoint.transform.SetParent(parentObj);
		brSetPoint.transform.localScale = Vector3.one;
		brSetPoint.transform.localPosition = Vector3.zero;
		brSetPoint.SetData(BtlResultView.pvpResultData);
	}

	public void CreateMVPChara(){
		MVPCharaObj = (GameObject)Instantiate(MVPCharaPrefab);
		MVPCharaObj.transform.SetParent(transform);
		MVPCharaObj.transform.FindChild("chara").GetComponent<SpriteRenderer>().sprite = BtlResultView.LeaderImage;
		MVPCharaObj.transform.FindChild("chara/mvpIcon").GetComponent<SpriteRenderer>().enabled = false;
	}

	public void StartPointGet(){
		brSetPoint.StartPointUp();
	}
	public void StartClassPerform(){
		brSetPoint.StartClassUp();
	}
}
