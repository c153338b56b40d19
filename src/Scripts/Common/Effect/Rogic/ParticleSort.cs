/*
 * On Start, moves this object's renderer to the UI sorting layer at the inspector-set order.
 */
using UnityEngine;

public class ParticleSort : MonoBehaviour
{
	public int order;

	// Use this for initialization
	void Start ()
	{
		gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
		gameObject.GetComponent<Renderer>().sortingOrder = order;
	}
}
