/*
 * Puts this object's renderer on the UI sorting layer at order 5 when Start runs, so the scene
 * name draws below UI renderers with higher orders.
 */
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Responses;
using Quarotor.Common.Network.Effects;
using Quarotor.Common.UI.CharaDictionary;

//各シーンの名前を表示するだけのクラス
//他にいい方法見つからなかったので妥協クラス
//キャラとの重なりとかもある

public class SceneNameStr : MonoBehaviour {

	void Start(){
		gameObject.GetComponent<Renderer> ().sortingLayerName = "UI";
		gameObject.GetComponent<Renderer> ().sortingOrder = 5;
	}
}
