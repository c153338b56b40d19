using UnityEngine;
using Quarotor.Common.Resource;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Base popup.
/// </summary>
public abstract class BasePopup : BaseView {

	/// <summary>The is lock screen.</summary>
	protected bool isLockScreen;





	/// <summary>readonly Popupアニメーション key</summary>
	private readonly int ShowAnimKey = Animator.StringToHash("ShowPopup");

	/// <summary>readonly Canceler アニメーション key</summary>
	private readonly int HideAnimKey = Animator.StringToHash("HidePopup");

	/// <summary>The view animator.</summary>
	protected Animator viewAnimator;


	/// <summary>
	/// Popup Call backs
	/// </summary>
	/// <param name="actTag"></param>
	public delegate void PopupActCallBack(int actTag = 0);
	protected PopupActCallBack PopUpActCallBack;


	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="BasePopup"/> is lock screen.
	/// </summary>
	/// <value><c>true</c> if is lock screen; otherwise, <c>false</c>.</value>
	public bool IsLockScreen {
		get {
			return this.isLockScreen;
		} set {
			this.isLockScreen = value;
		}
	}

	/// <summary>
	/// Calls the back popup act.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void CallBackPopupAct(PopupActCallBack callback){
		PopUpActCallBack = callback;
	}


	/// <summary>
	/// Sets the transform.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public virtual void SetTransform(Transform parent = null)
	{
		if( parent != null )
		{
			this.transform.SetParent( parent );
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Show the specified callBack.
	/// </summary>
	/// <param name="callBack">Call back.</param>
	public virtual void Show(PopupActCallBack callBack)
	{
		this.isLockScreen = true;
		this.gameObject.SetActive (true);
		GetComponentInsts ();
		this.PopUpActCallBack = callBack;
		UAEventSender.SendViewCallEvent(this.GetType().FullName);
	}

	/// <summary>
	/// Shows the popup.
	/// </summary>
	public virtual void ShowPopup () {
		this.viewAnimator.Play (ShowAnimKey);
	}


	/// <summary>
	/// Hide this instance.
	/// </summary>
	public virtual void Hide(){
		this.viewAnimator.Play (HideAnimKey);
	}

	/// <summary>
	/// Gets the component insts.
	/// </summary>
	protected virtual void GetComponentInsts()
	{
		this.viewAnimator = this.GetComponent<Animator>();
	}





	/// <summary>
	/// Finishs the show animation.
	/// </summary>
	public virtual void FinishShowAnimation(){
		this.isLockScreen = false;
	}

	/// <summary>
	/// Finishs the hide animation.
	/// </summary>
	public virtual void FinishHideAnimation(){
	}




	//==================
	/// <summary>
	/// Raises the finish show animation event.
	/// </summary>
	public void FinishShowAnimEvent()
	{
		FinishShowAnimProcess ();
	}

	protected virtual void FinishShowAnimProcess()
	{
		this.isLockScreen = false;
	}

	/// <summary>
	/// Raises the finish hide animation event.
	/// </summary>
	public void FinishHideAnimEvent()
	{
		FinishHideAnimProcess ();
	}

	protected virtual void FinishHideAnimProcess()
	{
	}


}
