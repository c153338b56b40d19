/*
 * A base menu button that turns ClickableObj's per-frame pointer state into a press highlight, a
 * blink after release and a one-time clicked result. Update tracks hover and press, starts the
 * blink on release, runs the blink timer and, when the blink ends, calls ActionDone and onClick.
 * ClickAction, polled every frame by the owner, returns true once after the blink ends, whichever
 * of the two methods runs first; isClickPending carries the result over when the callbacks re-arm
 * the button. isEnable, isUsed and the lock flag decide whether a release counts.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// uGUIのメニューボタン.
	/// 離すと(押せる時だけOnClickUp()が呼ばれて)SEを鳴らして点滅し、点滅が終わるとActionDone()とonClickを呼ぶ(Update()とClickAction()のどちらが先に読んでも).
	/// ClickAction()は毎フレーム呼ばれて、点滅の終わりを一度だけtrueで返す(ActionDone()の中で押せる状態に戻されていても). 返した後はまた押せる.
	/// 使用済み(IsUsed = true)のボタンは押せない. Prepare()かIsUsed = falseで再び押せるようになる.
	/// </summary>
	public class UGUIMenuButton : ClickableObj
	{
		/// <summary>点滅する時間</summary>
		[SerializeField]
		protected float blinkTime = 0.3f;

		/// <summary>点滅の間隔</summary>
		[SerializeField]
		protected float blinkInterval = 0.1f;

		/// <summary>フォーカス時のオーバーレイのアルファ</summary>
		[SerializeField]
		protected float overlayAlpha = 0.5f;

		/// <summary>押した時のSE</summary>
		protected GenAudioRes.SEClips actPlaySound = GenAudioRes.SEClips.DecideNormal;

		/// <summary>押せるか</summary>
		public bool isEnable = true;

		/// <summary>点滅中(点滅が終わってClickAction()に読まれるまで)</summary>
		public bool isBlink = false;

		/// <summary>ポインタが乗っている</summary>
		public bool isFocuce = false;

		/// <summary>押されている</summary>
		public bool isSelect = false;

		/// <summary>使用済み</summary>
		protected bool isUsed = false;

		/// <summary>Prepare()を済ませた</summary>
		protected bool isPrepared = false;

		/// <summary>
		/// blinkLeftTime counts down from blinkTime; nextBlinkTime is the next threshold at which
		/// the overlay toggles, and it steps down by blinkInterval.
		/// </summary>
		protected float blinkLeftTime = 0f;
		protected float nextBlinkTime = 0f;
		/// <summary>
		/// The overlay keeps the RGB it has in the scene; only its alpha switches between 0 and
		/// overlayAlpha.
		/// </summary>
		protected Color overlayColor = new Color(1f, 1f, 1f, 0f);
		protected Color defaultColor = Color.white;

		/// <summary>点滅が終わった時に呼ばれる</summary>
		public OnClickEvent onClick;

		private Image buttonImage;
		private Image overlaySprite;
		private Text label;
		/// <summary>
		/// True from the start of a blink until ActionDone and onClick have run.
		/// </summary>
		private bool isActionWait = false;
		/// <summary>
		/// Set when the blink finished and the callbacks re-armed the button, so that the next
		/// ClickAction still reports the click.
		/// </summary>
		private bool isClickPending = false;
		/// <summary>
		/// The hover state last seen by Update, so OnPointerEnter and OnPointerExit fire only when
		/// it changes.
		/// </summary>
		private bool wasPointerIn = false;

		public bool IsEnable
		{
			get { return isEnable; }
			set
			{
				isEnable = value;
				// SetIsEnable repaints the button: a disabled button turns gray with no overlay.
				SetIsEnable();
			}
		}

		public bool IsUsed
		{
			get { return isUsed; }
			set
			{
				isUsed = value;
				// Clearing IsUsed ends a finished blink that is still waiting for ClickAction, but
				// not one whose callbacks have yet to run.
				if (!value && !isActionWait)
				{
					isBlink = false;
				}
			}
		}

		/// <summary>ボタンの画像</summary>
		public Image ButtonImage
		{
			get { return buttonImage ?? (buttonImage = GetComponent<Image>()); }
		}

		/// <summary>フォーカス・点滅のオーバーレイ</summary>
		public Image OverlaySprite
		{
			get { return overlaySprite ?? (overlaySprite = transform.FindChild("imgOverlay").GetComponent<Image>()); }
		}

		/// <summary>ボタンのラベル</summary>
		public Text Label
		{
			get { return label ?? (label = transform.FindChild("Label").GetComponent<Text>()); }
		}

		/// <summary>ボタンのラベルの文字</summary>
		public string Text
		{
			get { return Label.text; }
			set { Label.text = value; }
		}

		protected virtual void Awake()
		{
			// The scene colors are captured before Start calls Prepare and repaints, so
			// defaultColor is the color set in the scene, and the overlay starts hidden.
			defaultColor = GetButtonColor();
			overlayColor = GetOverlayColor();
			overlayColor.a = 0f;
		}

		protected virtual void Start()
		{
			Prepare();
		}

		protected virtual void Update()
		{
			bool pointerIn = IsPointerIn();
			if (pointerIn != wasPointerIn)
			{
				wasPointerIn = pointerIn;
				if (pointerIn)
				{
					OnPointerEnter();
				}
				else
				{
					OnPointerExit();
				}
			}

			// Press and hold are exclusive within a frame; release is checked separately, because
			// a press and a release can arrive in the same frame.
			if (ActionClickDown())
			{
				OnClickDown();
			}
			else if (ActionClickOn())
			{
				OnClicking();
			}
			// A release starts the blink only when the button is enabled and unused; OnClickUp
			// checks these again along with isBlink.
			if (ActionClickUp() && isEnable && !isUsed)
			{
				OnClickUp();
			}

			if (!isBlink)
			{
				return;
			}
			if (blinkLeftTime > 0f)
			{
				blinkLeftTime -= Time.deltaTime;
				// With blinkTime 0.3 and blinkInterval 0.1, the overlay turns on when the time
				// left passes 0.2 and off at 0.1; the toggle at 0 is overwritten in the same frame
				// by FinishBlinkAction.
				if (blinkLeftTime <= nextBlinkTime)
				{
					nextBlinkTime -= blinkInterval;
					overlayColor.a = overlayColor.a > 0f ? 0f : overlayAlpha;
					SetOverlayColor(overlayColor);
				}
			}
			// Only the first frame after the time runs out fires the callbacks, because
			// FinishBlinkAction clears isActionWait.
			if (blinkLeftTime <= 0f && isActionWait)
			{
				FinishBlinkAction();
				// 処理の中で押せる状態に戻された: 押されたことは次のClickAction()で一度だけ返す
				isClickPending = !isBlink;
			}
		}

		/// <summary>
		/// クリックの判定. 点滅が終わった時に一度だけtrueを返す.
		/// </summary>
		public virtual bool ClickAction()
		{
			// A disabled or used button reports nothing, and a pending click stays pending until
			// the button is usable again.
			if (IsUsed || !isEnable)
			{
				return false;
			}

			if (isClickPending)
			{
				isClickPending = false;
				return true;
			}

			if (isBlink)
			{
				if (blinkLeftTime <= 0f)
				{
					// 点滅の終わりをUpdate()より先に読んだ: 待っている処理を先に呼ぶ
					if (isActionWait)
					{
						FinishBlinkAction();
						if (!isBlink)
						{
							// 処理の中で押せる状態に戻された: 押されたことだけを返す
							return true;
						}
					}
					// The normal end, where the callbacks already ran in Update: the blink is
					// cleared and the click is reported.
					isBlink = false;
					return true;
				}
				return false;
			}

			// Reached only when Update has not started a blink, for example when the owner polls
			// before Update runs in the frame of the release.
			if (ActionClickUp())
			{
				StartBlink();
				isActionWait = true;
				return false;
			}

			// While the button is held, ClickAction also keeps the press highlight in sync and
			// clears it once the press ends without a release over the button.
			if (!isSelect && ActionClickOn())
			{
				isSelect = true;
				ChangeColorWithState();
				return false;
			}

			if (isSelect && !ActionClickOn())
			{
				isSelect = false;
				ChangeColorWithState();
			}
			return false;
		}

		/// <summary>押せる状態に戻す</summary>
		public virtual void Prepare()
		{
			isPrepared = true;
			isBlink = false;
			isUsed = false;
			// Clearing isActionWait cancels the callbacks of a blink in progress; isClickPending
			// is left alone, so a click that finished inside those callbacks is still reported.
			isActionWait = false;
			isSelect = false;
			isFocuce = false;
			blinkLeftTime = 0f;
			ChangeColorWithState();
		}

		/// <summary>状態に合わせて色を変える</summary>
		protected void ChangeColorWithState()
		{
			SetButtonColor(isEnable ? defaultColor : Color.gray);
			// The overlay shows only when the button is enabled and either pressed or hovered.
			overlayColor.a = isEnable && (isSelect || isFocuce) ? overlayAlpha : 0f;
			SetOverlayColor(overlayColor);
		}

		/// <summary>押せるかどうかを見た目に反映する</summary>
		protected virtual void SetIsEnable()
		{
			ChangeColorWithState();
		}

		/// <summary>押された</summary>
		protected virtual void OnClickDown()
		{
			if (isBlink || isUsed || !isEnable)
			{
				return;
			}
			isSelect = true;
			ChangeColorWithState();
		}

		/// <summary>押されている</summary>
		protected virtual void OnClicking()
		{
		}

		/// <summary>離された: 点滅を始める</summary>
		protected virtual void OnClickUp()
		{
			if (isBlink || isUsed || !isEnable)
			{
				return;
			}
			StartBlink();
			isActionWait = true;
		}

		/// <summary>点滅が終わった時の処理</summary>
		protected virtual void ActionDone()
		{
		}

		/// <summary>ポインタが乗った</summary>
		protected virtual void OnPointerEnter()
		{
			// No hover highlight during a blink or on a used button; a disabled button gets the
			// flag, but ChangeColorWithState keeps its overlay hidden.
			if (isBlink || isUsed)
			{
				return;
			}
			isFocuce = true;
			ChangeColorWithState();
		}

		/// <summary>ポインタが離れた</summary>
		protected virtual void OnPointerExit()
		{
			if (isBlink)
			{
				return;
			}
			isFocuce = false;
			isSelect = false;
			ChangeColorWithState();
		}

		/// <summary>点滅を終えて、ActionDone()とonClickを呼ぶ</summary>
		private void FinishBlinkAction()
		{
			// The state is cleaned up before the callbacks run, so whatever they set, such as
			// Prepare clearing isBlink, remains afterwards for the caller to check.
			blinkLeftTime = 0f;
			isActionWait = false;
			overlayColor.a = 0f;
			SetOverlayColor(overlayColor);
			ActionDone();
			if (onClick != null)
			{
				onClick(this);
			}
		}

		private void StartBlink()
		{
			// Plays the sound through the SoundManager singleton, and clears isClickPending so an
			// earlier click is not reported for this new press.
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(actPlaySound);
			isClickPending = false;
			isFocuce = false;
			isSelect = false;
			ChangeColorWithState();
			isBlink = true;
			blinkLeftTime = blinkTime;
			// The first toggle comes one interval after the start; for example, 0.3 - 0.1 gives
			// 0.2.
			nextBlinkTime = blinkTime - blinkInterval;
		}

		protected virtual Color GetButtonColor()
		{
			return ButtonImage.color;
		}

		protected virtual void SetButtonColor(Color color)
		{
			ButtonImage.color = color;
		}

		protected virtual Color GetOverlayColor()
		{
			return OverlaySprite.color;
		}

		protected virtual void SetOverlayColor(Color color)
		{
			OverlaySprite.color = color;
		}
	}
}
