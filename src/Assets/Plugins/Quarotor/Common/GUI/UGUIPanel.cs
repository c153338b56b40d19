/*
 * Shows or hides a panel by activating its GameObject; activeSelf ignores the parents, so
 * IsVisible can be true while an inactive parent hides it.
 */
using UnityEngine;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// uGUIのパネル. 表示・非表示をゲームオブジェクトのアクティブで切り替える.
	/// </summary>
	public class UGUIPanel : MonoBehaviour
	{
		/// <summary>表示するかどうか</summary>
		public bool IsVisible
		{
			get { return gameObject.activeSelf; }
			set
			{
				if (gameObject.activeSelf != value)
				{
					gameObject.SetActive(value);
				}
			}
		}
	}
}
