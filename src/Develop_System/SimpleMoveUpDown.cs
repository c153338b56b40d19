using UnityEngine;

/// <summary>
/// 単純移動.
/// </summary>
public class SimpleMoveUpDown : MonoBehaviour {
    /// <summary>
    /// フレーム計測用のクロック
    /// </summary>
    private float frameClock;

    /// <summary>
    /// 移動時間
    /// </summary>
    [SerializeField]
    private float moveTime = 1.0f;

    /// <summary>
    /// 移動距離
    /// </summary>
    [SerializeField]
    private float moveLength = 10f;

    /// <summary>
    /// 基準位置
    /// </summary>
    private Vector3 basePosition = Vector3.zero;

    void Awake()
    {
        this.basePosition  = this.transform.localPosition;
    }

	// Update is called once per frame
	void Update ()
    {
	    this.frameClock += Time.deltaTime;
        if (this.frameClock >= this.moveTime * 0.5f)
        {
            this.frameClock = -this.moveTime * 0.5f;
        }

        float sin = Mathf.Abs(this.frameClock * this.moveLength);
        Vector3 moveVec = this.basePosition;
        moveVec.y += (sin);
        this.transform.localPosition = moveVec;
	}
}
