/*
 * Base for slide-in PVP panels that close by playing the Animator's FadeOut state, keeping clicks
 * locked until that state finishes, and then hiding the modal.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

/// <summary>
/// スライドイン画面基底
/// </summary>
[RequireComponent(typeof(Animator))]
public abstract class PVPSlideInModalBase : BaseModal
{
    private Animator refAnimator;
    public  Animator animator
    { 
        get
        {
            if (this.refAnimator == null)
            {
                // RequireComponent guarantees an Animator on the same object, and it is fetched
                // once on first use and then cached.
                this.refAnimator = this.GetComponent<Animator>();
            }

            return this.refAnimator;
        }
    }

    /// <summary>
    /// The state hash is computed once and shared by all instances instead of hashing the name on
    /// each close.
    /// </summary>
    private static readonly int HashIDModalFadeOut = Animator.StringToHash("FadeOut");

    #region ポップアップ操作制御
    protected virtual void ClosePopup()
    {
        this.StartCoroutine(WaitForClose());
    }

    private IEnumerator WaitForClose()
    {
        this.LockClick();
        this.animator.Play(HashIDModalFadeOut);

        AnimatorStateInfo stateinfo;
        // The first yield lets Play take effect before the state is read; the coroutine then waits
        // until layer 0 reaches normalizedTime 1, meaning one full pass of the fade.
        do
        {
            yield return null;
            stateinfo = animator.GetCurrentAnimatorStateInfo(0);
        }
        while (stateinfo.normalizedTime < 1f);

        this.UnlockClick();
        this.Hide();
    }
    #endregion ポップアップ操作制御
}
