/*
 * At start, moves this object's renderer onto the UI sorting layer and ranks it there by the order
 * set in the inspector.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class BtnStrSort : MonoBehaviour
{
    public int order;

    void Start()
    {
        this.gameObject.GetComponent<Renderer>().sortingLayerName = "UI";
        this.gameObject.GetComponent<Renderer>().sortingOrder = order;
    }
}
