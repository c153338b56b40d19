/*
 * Records EventSystem pointer events as flags and frame numbers so that callers can poll, once per
 * frame, whether the object was pressed this frame, is held with the pointer over it, or was
 * released over it this frame. The lock flag makes all three queries false, while events keep
 * being recorded.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// クリック可能オブジェクト.
	/// ポインタのイベントを受けて、押した・押している・離したをフレーム単位で返す.
	/// </summary>
	public class ClickableObj : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>クリックのコールバック</summary>
		public delegate void OnClickEvent(ClickableObj sender);

		/// <summary>ロック中はクリックを受け付けない</summary>
		protected bool lockFlag = false;

		private bool isPointerIn = false;
		private bool isPress = false;
		/// <summary>
		/// -1 means the event has not happened yet. The value is compared with Time.frameCount, so
		/// a press or release is reported only during the frame in which it was received.
		/// </summary>
		private int clickDownFrame = -1;
		private int clickUpFrame = -1;

		public void OnPointerDown(PointerEventData eventData)
		{
			isPress = true;
			clickDownFrame = Time.frameCount;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// A release counts as a click only when the press began here and the pointer is still
			// over the object; releasing outside clears the press without recording a click.
			if (isPress && isPointerIn)
			{
				clickUpFrame = Time.frameCount;
			}
			isPress = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			isPointerIn = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			isPointerIn = false;
		}

		/// <summary>このフレームで押された</summary>
		public bool ActionClickDown()
		{
			return !lockFlag && clickDownFrame == Time.frameCount;
		}

		/// <summary>押されている</summary>
		public bool ActionClickOn()
		{
			return !lockFlag && isPress && isPointerIn;
		}

		/// <summary>このフレームで離された(クリック)</summary>
		public bool ActionClickUp()
		{
			return !lockFlag && clickUpFrame == Time.frameCount;
		}

		/// <summary>ポインタが上にあるか</summary>
		public bool IsPointerIn()
		{
			return isPointerIn;
		}

		/// <summary>クリックのロック</summary>
		public virtual void SetLock(bool isLock)
		{
			lockFlag = isLock;
		}

		/// <summary>シーン上のすべてのクリック可能オブジェクトをロック・解除する</summary>
		protected void SetIsLockClickableObj(bool isLock)
		{
			// FindObjectsOfType returns only active objects, so inactive ones keep their current
			// lock.
			foreach (ClickableObj obj in FindObjectsOfType<ClickableObj>())
			{
				obj.SetLock(isLock);
			}
		}
	}
}
