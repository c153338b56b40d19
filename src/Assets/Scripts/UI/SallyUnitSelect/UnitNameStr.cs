/*
 * Puts this object's renderer on the "MonitorDisp" sorting layer at order 6 when it starts.
 */
using UnityEngine;

/// <summary>
/// ユニット表示中央の名称表示
/// </summary>
public class UnitNameStr : MonoBehaviour {

	//==================================
	// メソッド
	//==================================
	/// <summary>
	/// 初期化.
	/// </summary>
	void Start () {

		this.gameObject.GetComponent<Renderer>().sortingLayerName = "MonitorDisp";
		this.gameObject.GetComponent<Renderer>().sortingOrder = 6;
	}
}
