/*
 * Puts this object's renderer on the "UI" sorting layer at order 1 at start.
 */
using UnityEngine;

public class ShopSceneNameStr : MonoBehaviour {

	// Use this for initialization
	void Start () {
        gameObject.GetComponent<Renderer>().sortingLayerName = "UI" ;
        gameObject.GetComponent<Renderer> ().sortingOrder = 1;
	}
}
