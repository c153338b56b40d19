using UnityEngine;
using Quarotor.Common.Resource;
using UnityEngine.UI;

/// <summary>
/// Base window.
/// </summary>
public abstract class BaseWindow : BaseView {

	protected BaseWindow.OnOpenWindow delegateOnOpen;	// 開いた時の通知
	protected BaseWindow.OnCloseWindow delegateOnClose;	// 閉じたときの通知.
	public delegate void OnCloseWindow( BaseWindow closeWindow );
	public delegate void OnOpenWindow( BaseWindow openWindow );

	protected GameObject popupObject;

	/// <summary>Start this instance.</summary>
	protected virtual void Start()
	{
		FindLockClick ();
	}

	//==================
	/**
	 * 親Transform設定.
	 */
	public void SetTransform( Transform parent = null )
	{
		if( parent != null )
		{
			this.transform.SetParent( parent );
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;
		}
	}


	//==================
	/**
	 * Window開閉時のコールバック設定.
	 * @param callbackOpen Window開いた時のコールバック.
	 * @param callbackClose Window閉じた時のコールバック.
	 */
	public void SetDelegate( OnOpenWindow callbackOpen = null, OnCloseWindow callbackClose = null )
	{
		delegateOnOpen = callbackOpen;
		delegateOnClose = callbackClose;
	}




	/// <summary>
	/// Show this instance.
	/// </summary>
	public virtual void Show()
	{
		this.gameObject.SetActive( true );

		if( delegateOnOpen != null )
		{
			delegateOnOpen( this );
		}
	}

	//====================
	/// <summary>
	/// Raises the open view event.
	/// </summary>
	/// <param name="param">Parameter.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public virtual void Show < T >( T param )
	{
		Show ();
	}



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
