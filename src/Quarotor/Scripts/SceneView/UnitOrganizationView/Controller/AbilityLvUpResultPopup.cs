/*
 * Shows the result of an ability level-up. On Awake it caches the Animator, spawns a get-effect
 * prefab scheduled to be destroyed after three seconds, and plays the level-up jingle. Pressing OK
 * locks input and plays the exit animation. The end event of that animation destroys the effect
 * and reports Ok to the parent PlayerAbilityPopup.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using UnityEngine.UI;

public class AbilityLvUpResultPopup : BasePopup
{
    /// <summary>
	/// エフェクトのPrefabPath
	/// </summary>
	private const string GetEffectPrefabPath = "Prefabs/ShopView/Popup/Eff_Item_Get";

    private PlayerAbilityPopup parentPopup;

    [SerializeField]
    private UGUIMenuButton btnOk;

    private PlayerAbilityPopup ParentPopup
    {
        get
        {
            // The null-coalescing assignment caches the lookup once it finds a non-null parent
            // popup.
            return parentPopup = parentPopup ?? this.transform.parent.GetComponentInChildren<PlayerAbilityPopup>();
        }
    }

    private Animator anim;
    
    private GameObject goEffect;//生成されたエフェクト

    public enum PopupAction
    {
        Ok,
        Cancel
    }

    private void Init()
    {
        anim = this.GetComponent<Animator>();
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
        CreateGetEffectObject();
    }

	private void Update()
	{
		// The lock set on the first OK press keeps the exit animation from being restarted by
		// later presses.
		if (isLockScreen)
		{
			return;
		}

		if (btnOk.ClickAction())
		{
			isLockScreen = true;
			PlayExitAnim();
		}
	}

    /// <summary>
    /// エフェクトの生成
    /// </summary>
    private void CreateGetEffectObject()
    {
        this.goEffect = Instantiate(Resources.Load<GameObject>(GetEffectPrefabPath)) as GameObject;
        this.goEffect.name = "SkillGetEffect";
        // The effect is scheduled to be removed after 3 seconds, and BattalionDissolveAnimationEnd
        // destroys it sooner if the popup closes first.
        GameObject.Destroy(this.goEffect, 3);

        //音を鳴らす
        soundManager.PlayJingle(GenAudioRes.JingleClip.DevelopLevelUp);
    }
    
    /// <summary>
    /// 演出を開始する
    /// </summary>
    private void PlayExitAnim()
    {
        anim.Play("BattalionDissolvePopupOut");
    }

    /// <summary>
    /// 親にかかっている画面ロックを解除するために呼び出す
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        //エフェクトオブジェクトを削除
        Destroy(goEffect);

        ParentPopup.NotifyLvUpResultPopupClose(PopupAction.Ok);
    }
}
