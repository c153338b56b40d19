/*
 * Clears this object's Image sprite when it is clicked with the mouse.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clerk : MonoBehaviour {

	private Sprite sprFace;

	void OnMouseDown(){
		GetComponent<Image> ().sprite = null;
	}
}
