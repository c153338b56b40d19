/*
 * A button that plays the first unit-organization sound effect when clicked and reports the click
 * only after its blink time has run out. ClickAction returns true once per blink cycle, and press
 * and release in between only update the selected color.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class BtnUnitDetail : UGUIMenuButton
{
    AudioClip clickSE;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        UnitOrganizationSoundManager soundManager = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
        // Requires a scene object named UnitOrganizationSoundManager holding at least one clip.
        clickSE = soundManager.SEClips[0];

        // 全UI共通の初期化処理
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
        // Used or disabled buttons ignore all input.
        if (IsUsed || !isEnable)
        {
            return false;
        }

        if (isBlink)
        {
            // 点滅中の再生時間以内なら押し戻す
            if (blinkLeftTime <= 0f)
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
            // Example: with blinkTime 0.5 this call returns false, and a later call returns true
            // once blinkLeftTime has fallen to zero.
            nextBlinkTime = blinkTime - blinkInterval;

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(clickSE);

            if (blinkLeftTime <= 0f)
            {
                return true;
            }

            return false;
        }

        if (!isSelect && ActionClickOn())
        {   // 押されてなくて押された
            isSelect = true;
            ChangeColorWithState();
            return false;
        }

        if (isSelect && !ActionClickOn())
        {   // 押されてて押されていない
            isSelect = false;
            ChangeColorWithState();
            return false;
        }

        return false;
    }
}
