using UnityEngine;

public abstract class BaseModal : BaseView {

	protected BaseModal.OnCloseModal delegateOnClose;	// 閉じたときの通知.

	// ========== イベント定義 ==========
	/// <summary>
	/// Raises the close modal event.
	/// </summary>
	/// <param name="closeModal">Close window.</param>
	public delegate void OnCloseModal( BaseModal closeModal );


	/// <summary>Start this instance.</summary>
	protected virtual void Start()
	{
		FindLockClick ();
	}

	//==================
	/**
	 * 表示.
	 * @param parent 親Transform.
	 * @param callbackClose モーダルが閉じた時のコールバック.
	 */
	public virtual void Show( Transform parent = null, OnCloseModal callbackClose = null )
	{
		delegateOnClose = callbackClose;

		if( parent != null )
		{
			this.transform.SetParent( parent );
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;
		}

		this.gameObject.SetActive( true );
	}


	//====================
	/// <summary>
	/// Raises the open view event.
	/// </summary>
	/// <param name="param">Parameter.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="callbackClose">Callback close.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public virtual void Show<T>( T param, Transform parent = null, OnCloseModal callbackClose = null )
	{
		Show (parent, callbackClose);
	}


	//==================
	/// <summary>Hide this instance.</summary>
	public virtual void Hide()
	{
		if( delegateOnClose != null )
		{
			delegateOnClose( this );
		}

		this.gameObject.SetActive( false );
	}

}
