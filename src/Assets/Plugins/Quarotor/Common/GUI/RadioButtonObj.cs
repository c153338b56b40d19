/*
 * A radio button built on UGUIMenuButton that keeps its selected state through Prepare and through
 * pointer exit. Selection is applied lazily: Update compares isSelect with wasSelect, and
 * ApplySelect repaints the button and clears isSelect on the other radio buttons under the same
 * parent. A click on an unselected button blinks as usual, and then ActionDone marks it selected.
 */
using UnityEngine;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// ラジオボタン(タブ). 同じ親の下にあるラジオボタンが一つのグループになる.
	/// 選択されていないボタンを押すと点滅し、点滅が終わると選択状態になってグループの他のボタンの選択を外し、onClickを呼ぶ.
	/// 選択中のボタンは押しても反応しない. isSelectを外から設定しても同じように選択が切り替わる(次のUpdateで反映).
	/// </summary>
	public class RadioButtonObj : UGUIMenuButton
	{
		/// <summary>ボタンの番号</summary>
		[SerializeField]
		private int tagNo = 0;

		/// <summary>見た目に反映済みの選択状態</summary>
		private bool wasSelect = false;

		/// <summary>ボタンの番号</summary>
		public int TagNo
		{
			get { return tagNo; }
		}

		protected override void Update()
		{
			base.Update();
			if (isSelect != wasSelect)
			{
				ApplySelect();
			}
		}

		/// <summary>押せる状態に戻す. 選択状態はそのまま</summary>
		public override void Prepare()
		{
			// base.Prepare clears isSelect, so the value is saved and restored around it.
			bool select = isSelect;
			base.Prepare();
			isSelect = select;
			ChangeColorWithState();
		}

		/// <summary>押された: 選択はクリックが確定してから</summary>
		protected override void OnClickDown()
		{
		}

		/// <summary>離された: 選択されていなければ点滅を始める</summary>
		protected override void OnClickUp()
		{
			// A click on the already selected tab is ignored, so that tab never blinks.
			if (isSelect)
			{
				return;
			}
			base.OnClickUp();
		}

		/// <summary>点滅が終わった: 選択状態にして、再び押せるようにする</summary>
		protected override void ActionDone()
		{
			// Clearing isBlink here makes the base class count the click as finished and re-armed,
			// so the next ClickAction returns true once.
			isBlink = false;
			isSelect = true;
			ApplySelect();
		}

		/// <summary>ポインタが離れた: 選択状態は外さない</summary>
		protected override void OnPointerExit()
		{
			if (isBlink)
			{
				return;
			}
			isFocuce = false;
			ChangeColorWithState();
		}

		/// <summary>選択状態を見た目に反映し、選択されたならグループの他のボタンの選択を外す</summary>
		private void ApplySelect()
		{
			wasSelect = isSelect;
			if (isSelect && transform.parent != null)
			{
				foreach (Transform child in transform.parent)
				{
					foreach (RadioButtonObj other in child.GetComponents<RadioButtonObj>())
					{
						if (other != this && other.isSelect)
						{
							other.isSelect = false;
							// Also updating the sibling's wasSelect keeps that sibling's own
							// Update from applying the change again.
							other.wasSelect = false;
							other.ChangeColorWithState();
						}
					}
				}
			}
			ChangeColorWithState();
		}
	}
}
