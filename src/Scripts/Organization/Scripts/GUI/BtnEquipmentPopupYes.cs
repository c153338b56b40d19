/*
 * Yes button of the equipment popup that plays its own click sound and reports a click only once
 * its blink after release has run out.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class BtnEquipmentPopupYes : UGUIMenuButton {

    AudioClip clickSE;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        // Requires a scene object named UnitOrganizationSoundManager that has this component and
        // at least four SE clips; index 3 is used as the click sound.
        var soundManager = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();

        clickSE = soundManager.SEClips[3];

        base.Start();
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();
    }

    protected override void ActionDone() {
    }

    public override bool ClickAction() {
        // A used or disabled button never reports a click and skips focus handling.
        if (IsUsed || !isEnable) {
            return false;
        }

        if (isBlink) {
            // While blinking, the click is reported once, on the first call with no blink time
            // left, and isBlink is cleared so later calls return false.
            if (blinkLeftTime <= 0.0f) {
                isBlink = false;
                return true;
            }
            else {
                return false;
            }
        }

        //	入力アクション判定
        if (ActionClickUp()) {
            isFocuce = false;
            isSelect = false;
            ChangeColorWithState();
            // With blinkTime 0.5 this call returns false and a later call returns true; a
            // blinkTime of 0 or less reports the click at once.
            isBlink = true;
            blinkLeftTime = blinkTime;
            nextBlinkTime = blinkTime - blinkInterval;
            SoundManager.Instance.PlaySE(clickSE);

            if (blinkLeftTime <= 0.0f) {
                return true;
            }
            else {
                return false;
            }
        }

        //	フォーカス
        if (!isSelect && ActionClickOn()) {
            isSelect = true;
            ChangeColorWithState();
            return false;
        }
        if (isSelect && !ActionClickOn()) {
            isSelect = false;
            ChangeColorWithState();
            return false;
        }
        return false;
    }
}
