/*
 * Tracks a page number starting at 1 and a page count, wires the onClick of the previous and next
 * buttons in Awake, and after each change made by a button calls onChangePage with the new and old
 * page. Button visibility is recomputed on every change, whether it comes from a button or from a
 * property.
 */
using UnityEngine;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// uGUIのページャー. 前・次ボタンでページを送り、onChangePageを呼ぶ.
	/// CurrentPage・MaxPageをコードから設定した時はonChangePageを呼ばない(呼び出し側が表示を更新する).
	/// 前ボタンは1ページ目より後、次ボタンは最終ページより前の時だけ表示する.
	/// </summary>
	public class UGUIPager : MonoBehaviour
	{
		/// <summary>ページが変わった時のコールバック</summary>
		public delegate void OnChangePageEvent(UGUIPager sender, int pageNew, int pageOld);

		/// <summary>前ページボタン</summary>
		[SerializeField]
		private UGUIMenuButton btnPrev = null;

		/// <summary>次ページボタン</summary>
		[SerializeField]
		private UGUIMenuButton btnNext = null;

		/// <summary>ボタンでページが変わった時に呼ばれる</summary>
		public OnChangePageEvent onChangePage;

		private int maxPage = 0;
		/// <summary>
		/// currentPage starts at 1 and maxPage at 0, so both buttons stay hidden until MaxPage is
		/// set.
		/// </summary>
		private int currentPage = 1;

		/// <summary>最大ページ数</summary>
		public int MaxPage
		{
			get { return maxPage; }
			set
			{
				// There is no clamping here: setting MaxPage below CurrentPage leaves the page
				// unchanged and only hides the next button, so the caller must clamp.
				maxPage = value;
				UpdateButtons();
			}
		}

		/// <summary>表示中のページ(1から)</summary>
		public int CurrentPage
		{
			get { return currentPage; }
			set
			{
				currentPage = value;
				UpdateButtons();
			}
		}

		private void Awake()
		{
			if (btnPrev != null)
			{
				// Assigning rather than adding replaces any onClick set elsewhere on these
				// buttons.
				btnPrev.onClick = OnClickPrev;
			}
			if (btnNext != null)
			{
				btnNext.onClick = OnClickNext;
			}
			UpdateButtons();
		}

		/// <summary>前ページボタン</summary>
		private void OnClickPrev(ClickableObj sender)
		{
			(sender as UGUIMenuButton).Prepare();
			ChangePage(currentPage - 1);
		}

		/// <summary>次ページボタン</summary>
		private void OnClickNext(ClickableObj sender)
		{
			(sender as UGUIMenuButton).Prepare();
			ChangePage(currentPage + 1);
		}

		/// <summary>ページを移してコールバックを呼ぶ</summary>
		private void ChangePage(int page)
		{
			// An out-of-range or unchanged page does nothing and fires no callback; for example,
			// with maxPage 3 on page 3, a request for page 4 is ignored.
			if (page < 1 || page > maxPage || page == currentPage)
			{
				return;
			}
			int pageOld = currentPage;
			currentPage = page;
			// The buttons are updated before the callback, so the handler sees the new state.
			UpdateButtons();
			if (onChangePage != null)
			{
				onChangePage(this, currentPage, pageOld);
			}
		}

		/// <summary>前・次ボタンの表示を更新</summary>
		private void UpdateButtons()
		{
			if (btnPrev != null)
			{
				btnPrev.gameObject.SetActive(currentPage > 1);
			}
			if (btnNext != null)
			{
				// With maxPage 3, page 1 shows only the next button, page 2 shows both, and page 3
				// shows only the previous button.
				btnNext.gameObject.SetActive(currentPage < maxPage);
			}
		}
	}
}
