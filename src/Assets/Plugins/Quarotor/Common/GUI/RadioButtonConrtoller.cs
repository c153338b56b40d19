/*
 * Only sets the flag; the target's next Update applies it and deselects its siblings, so the
 * target must be active.
 */
using UnityEngine;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// ラジオボタンのグループの操作. 押されたのと同じように、指定のボタンを選択状態にする(グループの他のボタンの選択は外れる).
	/// </summary>
	public class RadioButtonConrtoller : MonoBehaviour
	{
		/// <summary>指定のボタンを選択する</summary>
		public void SetForceSelect(RadioButtonObj target)
		{
			target.isSelect = true;
		}
	}
}
