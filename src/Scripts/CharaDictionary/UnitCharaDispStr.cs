/*
 * Puts this object's renderer on the UI sorting layer at order 20 when Start runs, so the
 * character draws above lower orders such as 5 and below higher ones.
 */
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Responses;
using Quarotor.Common.Network.Effects;
using Quarotor.Common.UI.CharaDictionary;

//艦娘図鑑にて、キャラの表示をするために使われている
//こいつが優先度低いことはないだろうと思って描画数を限界量に設定したら、他のやつの方が強かった。
//背景とキャラの中間点にしたらOKだった

public class UnitCharaDispStr : MonoBehaviour {
	void Start(){
		gameObject.GetComponent<Renderer> ().sortingLayerName = "UI";
		gameObject.GetComponent<Renderer> ().sortingOrder = 20;
	}
}
