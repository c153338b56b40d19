/*
 * On Start, moves this object's renderer to the Popup sorting layer at the inspector-set order.
 */
using UnityEngine;

public class PopupParticleSort : MonoBehaviour
{
	public int order;

	// Use this for initialization
	void Start ()
	{
		gameObject.GetComponent<Renderer>().sortingLayerName = "Popup";
		gameObject.GetComponent<Renderer>().sortingOrder = order;
	}
}
