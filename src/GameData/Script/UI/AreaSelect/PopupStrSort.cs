/*
 * Moves this object's renderer onto the Popup sorting layer, at the inspector-set order, when it
 * starts.
 */
using UnityEngine;

public class PopupStrSort : MonoBehaviour {
	public int order;

	void Start(){
		GetComponent<Renderer>().sortingLayerName = "Popup";
		GetComponent<Renderer>().sortingOrder = order;
	}
}
