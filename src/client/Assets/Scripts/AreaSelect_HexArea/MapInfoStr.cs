/*
 * Draws this object's renderer on the UI sorting layer at order 11.
 */
using UnityEngine;
 
public class MapInfoStr : MonoBehaviour {

	void Start () {

		this.gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
		this.gameObject.GetComponent<Renderer>().sortingOrder = 11;
	}
}
