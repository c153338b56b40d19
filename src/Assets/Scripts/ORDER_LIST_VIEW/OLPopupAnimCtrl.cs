/*
 * Plays the popupOut state on the Animator that sits on this object's parent.
 */
using UnityEngine;


public class OLPopupAnimCtrl : MonoBehaviour {

    #region member
    private Animator refAnimator;
    /// <summary>
    /// The state name is hashed once per instance, so each Play call skips hashing the string.
    /// </summary>
    private readonly int HashIDPopupout = Animator.StringToHash("popupOut"); 
    #endregion
    #region Porperty
    private Animator MyAnmator {
        get { 
            if (refAnimator == null)
            {
                refAnimator = this.transform.parent.GetComponent<Animator>();
            }
            return refAnimator; }
    }
    #endregion

    public void SetPopupOut()
    {
        MyAnmator.Play(HashIDPopupout);
    }

}
