/*
 * Receives end-of-animation events for the info panel and passes them on. After the hide animation
 * it clears IsUsed, disables the child panel when it has no active entries left, and notifies the
 * root HomeView.
 */
using UnityEngine;

public class TimeInfoPanelRoot : MonoBehaviour {

	TimeInfomationPanel timeInfoPanel;

	HomeView rootView;

	void Awake()
	{
		timeInfoPanel = transform.FindChild ("timeInfoPanel").GetComponent<TimeInfomationPanel> ();

		rootView = transform.root.GetComponent<HomeView> ();
	}

	/// <summary>
	/// 情報表示のアニメーション終了時キックされる
	/// </summary>
	public void FinishShowAnimation()
	{
		timeInfoPanel.SetChildPanelShow ();
	}

	/// <summary>
	/// 情報表示の非表示アニメーション終了時キックされる
	/// </summary>
	public void FinishHideAnimation()
	{
		timeInfoPanel.IsUsed = false;

		if (timeInfoPanel.GetActiveCount() <= 0) {
			timeInfoPanel.IsEnable = false;
		}

		rootView.FinishHideInfoPanel ();
	}
}
