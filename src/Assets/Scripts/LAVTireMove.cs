using UnityEngine;
using Quarotor.Common.GUI;

public class LAVTireMove : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        this.gameObject.transform.Rotate(new Vector3(0, 0, 1), -8 * Time.deltaTime * 60);
    }
}
