// Stands in for the Unity engine: UnityEngine.UI Selectable, Button, Slider, InputField (their state and events; nothing is drawn).
// Their events live in a readonly slot, so that a copy made by Instantiate gets its own events, as in Unity, where the
// listeners added at run time are not copied (the persistent ones are).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	abstract class EventSlot
	{
		public abstract UnityEventBase Event { get; }
	}

	sealed class EventSlot<T> : EventSlot where T : UnityEventBase, new()
	{
		public T value = new T();

		public override UnityEventBase Event { get { return value; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		bool interactableValue = true;

		protected Selectable() { }

		public bool interactable
		{
			get { return interactableValue; }
			set
			{
				if (interactableValue == value) return;
				interactableValue = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
		}

		public Graphic targetGraphic { get; set; }

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		protected bool isPointerInside { get; set; }

		protected bool isPointerDown { get; set; }

		protected bool hasSelection { get; set; }

		/// <summary>
		/// Returns the interactable flag alone, unlike Unity, where IsInteractable also gives false
		/// while a parent CanvasGroup has interactable turned off; this stub never looks at
		/// CanvasGroups.
		/// </summary>
		public virtual bool IsInteractable() { return interactableValue; }

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = false;
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }

		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }

		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }

		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }

		protected override void OnDisable()
		{
			isPointerInside = false;
			isPointerDown = false;
			hasSelection = false;
			base.OnDisable();
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		readonly EventSlot<ButtonClickedEvent> onClickSlot = new EventSlot<ButtonClickedEvent>();

		protected Button() { }

		public ButtonClickedEvent onClick
		{
			get { return onClickSlot.value; }
			set { onClickSlot.value = value; }
		}

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			onClickSlot.value.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		readonly EventSlot<SliderEvent> onValueChangedSlot = new EventSlot<SliderEvent>();
		float minValueField;
		float maxValueField = 1f;
		bool wholeNumbersField;
		float valueField;

		protected Slider() { }

		public SliderEvent onValueChanged
		{
			get { return onValueChangedSlot.value; }
			set { onValueChangedSlot.value = value; }
		}

		public float minValue
		{
			get { return minValueField; }
			set
			{
				if (minValueField == value) return;
				minValueField = value;
				Set(valueField);
			}
		}

		public float maxValue
		{
			get { return maxValueField; }
			set
			{
				if (maxValueField == value) return;
				maxValueField = value;
				Set(valueField);
			}
		}

		public bool wholeNumbers
		{
			get { return wholeNumbersField; }
			set
			{
				if (wholeNumbersField == value) return;
				wholeNumbersField = value;
				Set(valueField);
			}
		}

		public virtual float value
		{
			get { return wholeNumbersField ? Mathf.Round(valueField) : valueField; }
			set { Set(value); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValueField, maxValueField) ? 0f : Mathf.Clamp01((value - minValueField) / (maxValueField - minValueField)); }
			set { this.value = Mathf.Lerp(minValueField, maxValueField, value); }
		}

		float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, minValueField, maxValueField);
			return wholeNumbersField ? Mathf.Round(v) : v;
		}

		protected virtual void Set(float input) { Set(input, true); }

		protected virtual void Set(float input, bool sendCallback)
		{
			float v = ClampValue(input);
			if (valueField == v) return;
			valueField = v;
			if (sendCallback) onValueChangedSlot.value.Invoke(v);
		}
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		readonly EventSlot<SubmitEvent> onEndEditSlot = new EventSlot<SubmitEvent>();
		readonly EventSlot<OnChangeEvent> onValueChangedSlot = new EventSlot<OnChangeEvent>();
		string textValue = string.Empty;
		Text textComponentValue;
		bool focused;

		protected InputField() { }

		public SubmitEvent onEndEdit
		{
			get { return onEndEditSlot.value; }
			set { onEndEditSlot.value = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return onValueChangedSlot.value; }
			set { onValueChangedSlot.value = value; }
		}

		public int characterLimit { get; set; }

		public ContentType contentType { get; set; }

		public LineType lineType { get; set; }

		public char asteriskChar { get; set; } = '*';

		public Graphic placeholder { get; set; }

		public Text textComponent
		{
			get { return textComponentValue; }
			set
			{
				textComponentValue = value;
				UpdateLabel();
			}
		}

		public bool isFocused { get { return focused; } }

		public string text
		{
			get { return textValue; }
			set
			{
				if (textValue == value) return;
				value = (value ?? string.Empty).Replace("\0", string.Empty);
				if (lineType == LineType.SingleLine) value = value.Replace("\n", string.Empty).Replace("\t", string.Empty);
				// No character validation by contentType is done here, unlike Unity, whose text
				// setter drops the characters that the content type's validation rejects, such as
				// letters when contentType is IntegerNumber.
				if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
				textValue = value;
				onValueChangedSlot.value.Invoke(textValue);
				UpdateLabel();
			}
		}

		// editing starts at once (Unity starts it on the next frame); the text is set through `text`
		public void ActivateInputField()
		{
			if (textComponentValue == null || !IsActive() || !IsInteractable()) return;
			focused = true;
		}

		// ends editing: onEndEdit gets the text
		public void DeactivateInputField()
		{
			if (!focused) return;
			focused = false;
			UpdateLabel();
			if (textComponentValue != null && IsInteractable()) onEndEditSlot.value.Invoke(textValue);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			if (!focused) ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		void UpdateLabel()
		{
			if (textComponentValue == null) return;
			if (placeholder != null) placeholder.enabled = string.IsNullOrEmpty(textValue);
			bool hidden = contentType == ContentType.Password || contentType == ContentType.Pin;
			textComponentValue.text = hidden ? new string(asteriskChar, textValue.Length) : textValue;
		}
	}
}
