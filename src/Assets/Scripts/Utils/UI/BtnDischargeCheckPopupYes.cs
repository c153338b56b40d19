/*
 * Yes button of the discard popup. It subclasses UGUIMenuButton to play a click sound taken in
 * Start from the scene's UnitOrganizationSoundManager. Callers poll ClickAction every frame. It
 * returns true only once the blink after a release has run out, while press and hover changes only
 * recolor the button and return false.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

/// <summary>
/// ダイレクトで廃棄するボタン.
/// </summary>
public class BtnDischargeCheckPopupYes : Quarotor.Common.GUI.UGUIMenuButton
{

	private AudioClip clickSE;

    protected override void Awake()
        {
            base.Awake();

        }

        protected override void Start()
        {

			// The sound manager object must exist in the scene by Start, otherwise GameObject.Find
			// returns null and this line throws.
			UnitOrganizationSoundManager soundManager = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
			clickSE = soundManager.SEClips[2];  //カチッ

            base.Start();

        }

        protected override void Update()
        {
            base.Update();

        }

        protected override void ActionDone()
        {
        }

        public override bool ClickAction()
        {
            // A used or disabled button ignores input.
            if (IsUsed || !isEnable)
            {
                return false;
            }

            // While blinking, true is returned once, when blinkLeftTime has reached zero, and
            // blinking ends at the same time.
            if (isBlink)
            {
                if (blinkLeftTime <= 0.0f)
                {
                    isBlink = false;

                    return true;
                }

                return false;
            }

            if (ActionClickUp())
            {
                isFocuce = false;
                isSelect = false;
                ChangeColorWithState();

                isBlink = true;
                blinkLeftTime = blinkTime;
                nextBlinkTime = blinkTime - blinkInterval;
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( clickSE );

                // If blinkTime is zero or less, the release reports true at once instead of on a
                // later frame.
                if (blinkLeftTime <= 0.0f)
                {
                    return true;
                }

                return false;
            }

            // Pressing and leaving only recolor the button and never count as a click.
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

                return false;
            }

            return false;
        }
}
