/*
 * On Start, clones the CheckResLoad prefab and places it under the canvas transform.
 */
using UnityEngine;

/// <summary>
/// プレファブCheckResLoadが格納されるタイトルViewクラス
/// </summary>
public class CheckView : BaseView
{
	#region public members

	#endregion

	#region protected members

	#endregion

	#region private members
	[SerializeField]
	CheckResLoad checkPrefabPath;

	[SerializeField]
	Transform transCanvas;
	#endregion

	#region public method

	#endregion

	#region protected/private method

	void Start()
	{
		var _pref = Instantiate(checkPrefabPath);
		_pref.transform.SetParent(transCanvas);
		// SetParent keeps the world transform by default, so local scale and position are reset
		// afterwards.
		_pref.transform.localScale = Vector3.one;
		_pref.transform.localPosition = Vector3.zero;
	}
	#endregion
}
