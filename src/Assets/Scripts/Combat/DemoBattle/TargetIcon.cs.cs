/*
 * Spins a sprite about its z axis while it is shown; SetTarget and ReleaseTarget only toggle the
 * SpriteRenderer, and Update advances the rotation each frame while it is enabled.
 */
using UnityEngine;

public class TargetIcon : MonoBehaviour
{
    SpriteRenderer targetMark;

    private float aRoundTime = 2.0f;

    void Awake()
    {
        targetMark = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        transform.eulerAngles = Vector3.zero;
        targetMark.enabled = false;
    }

    void Update()
    {
        if(targetMark.enabled == false) return;

        // 回転係数
        float rotRate = 360.0f / aRoundTime;
        // 角度
        float z = transform.eulerAngles.z + (rotRate * Time.deltaTime);
        // With aRoundTime 2.0 the rate is 180 degrees per second, and a 359 degree angle plus a 3
        // degree step gives 362, which wraps to 2.
        if (z > 360.0f) {
            z -= 360.0f;
        }
        Vector3 eulerAngles = new Vector3(0f, 0f, z);
        targetMark.transform.eulerAngles = eulerAngles;
    }

    public void SetTarget()
    {
        targetMark.enabled = true;
    }

    public void ReleaseTarget()
    {
        targetMark.enabled = false;
    }
}
