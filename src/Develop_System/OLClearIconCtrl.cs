/*
 * Restarts one of three Animator states on this object's Animator (clear, clearAfter, idol) from
 * their beginning. The Animator is looked up once and cached, and the state names are hashed once
 * per instance.
 */
using UnityEngine;

public class OLClearIconCtrl : MonoBehaviour {

    // Animator Param HashID
    private readonly int HashIDAfterAnim   = Animator.StringToHash( "clearAfter" );
    private readonly int HashIDIdleAnim    = Animator.StringToHash( "idol" );
    private readonly int HashIDClearAnim   = Animator.StringToHash( "clear" );
    private Animator refAnimator;
    public Animator RefAnimator
    {
        get
        {
            if ( null == refAnimator )
            {
                refAnimator = this.GetComponent<Animator>();
            }
            return refAnimator;
        }
    }

    public void SetClear()
    {
        // Layer 0 at normalized time 0: the state restarts from its first frame even when it is
        // already playing.
        this.RefAnimator.Play( this.HashIDClearAnim, 0, 0.0f );
    }

    public void SetAfter()
    {
        this.RefAnimator.Play( this.HashIDAfterAnim, 0, 0.0f );
    }

    public void SetIdle()
    {
        this.RefAnimator.Play( this.HashIDIdleAnim, 0, 0.0f );
    }
}
