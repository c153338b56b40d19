/*
 * Rotating carousel of event banners. StartPreloadBanner takes the event list and starts
 * WaitForLoadBanner. That coroutine locks the banner and the arrows, polls the banner every frame
 * until its art is ready, restores the earlier enabled state and starts a switch timer. When the
 * timer elapses, or on a previous or next tap, bannerIndex moves and the load repeats.
 * routineBannerTimer is the one shared timer handle: StartSwitchBannerTimer replaces it, and
 * IsBannerAction clears it, which stops automatic switching once a banner is chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

	public class HMEventBannerPanel :  Quarotor.Common.GUI.UGUIPanel {
	
	#region パラメータ
	private List<EventInfo>		refEventInfoList = null;

	/* 参照を保持しているオブジェクト群 */
	[Header("Components")]
	[SerializeField]
	private	UGUIMenuButton			btnPrev = null;
	[SerializeField]
	private	UGUIMenuButton			btnNext = null;
	[SerializeField]
	private	HMEventBanner			btnBanner = null;

	/* フィールド */
	private int bannerIndex = 0;			// 現在表示しているバナーの位置
	private int selectedIndex = 0;			// タップ時に選択されたバナーの位置
	/* 
	 * バナーの表示が切り替わるのに必要な秒数
	 */
	[Header("Banner Change Time")]
	[SerializeField]														// Unity エディタから変更注記。
	private float bannerSwithDelaySec = 10;									// バナーが切り替わるまでの秒数。

	private bool isBannerLoaded = false;

	// コルーチンを格納しておくフィールド; 
	private System.Collections.IEnumerator		routineBannerTimer = null;				// コルーチン用のやつ。動的に代入するよ？。
	

	#endregion

	#region パブリックインターフェイス

	/* セット	*/

	public int selectedBanner{ get{ return this.selectedIndex; } }

	public bool IsBannerLoaded{ get{ return this.isBannerLoaded; } }

	public bool IsEnable
	{
		get 
		{
			return this.btnBanner.IsEnable;
		}
		set 
		{
			// Applies only on a change, so setting the same value again leaves the arrows
			// untouched.
			if( this.btnBanner.IsEnable != value )
			{
				this.btnBanner.IsEnable = value;
				SetPrevNextEnable(value);
			}
		}
	}

	private void SetPrevNextEnable(bool enable)
	{	
	// With no list, or with a single event, the arrows are hidden whatever enable is.
	if( this.refEventInfoList == null 
		   || this.refEventInfoList.Count <= 1)
		{
			this.btnPrev.gameObject.SetActive(false); 
			this.btnNext.gameObject.SetActive(false); 
			return;
		}
		this.btnPrev.gameObject.SetActive(true); 
		this.btnNext.gameObject.SetActive(true); 
		this.btnPrev.IsEnable = enable;
		this.btnNext.IsEnable = enable;
	}

	public void StartPreloadBanner( List<Quarotor.Common.Network.EventInfo> eventInfos)
	{
		this.refEventInfoList = eventInfos;
		this.bannerIndex = 0;
		this.selectedIndex = 0;
		if(this.btnBanner != null) {
			btnBanner.IsEnable = true;
			StartCoroutine( WaitForLoadBanner() );
		}
	}
#endregion

	#region プライベートなコルーチン群
	
	private System.Collections.IEnumerator WaitForLoadBanner()
	{
		// Captured before disabling, so the banner returns to the caller's state after loading.
		// StartPreloadBanner sets it to true first.
		bool isEnabledBack = btnBanner.IsEnable;
		isBannerLoaded = false;			// ロード開始。
		// An empty list makes this index fail.
		btnBanner.StartPreload(refEventInfoList[bannerIndex].eid);
		btnBanner.IsEnable = false;
		SetPrevNextEnable(false);
		while (!btnBanner.IsPreload()) {
				yield return null;
		}
		btnBanner.IsEnable = isEnabledBack;
		SetPrevNextEnable(isEnabledBack);
		StartSwitchBannerTimer();
		isBannerLoaded = true;
	}

	private void StartSwitchBannerTimer()
	{
		if (this.routineBannerTimer != null) {
			StopCoroutine( this.routineBannerTimer );
			this.routineBannerTimer = null;
		}
		StartCoroutine( this.routineBannerTimer = WaitForSwitchBanner(this.bannerSwithDelaySec) );
	}

	private System.Collections.IEnumerator WaitForSwitchBanner( float wait )
	{
		yield return new WaitForSeconds( wait );
		// A null handle means the timer was cancelled during the wait, so no switch happens.
		if (this.routineBannerTimer != null) {
			this.routineBannerTimer = null;
			if(this.refEventInfoList.Count > 1) {
				// Wraps to 0 after the last banner; with 3 events, index 2 goes to 0.
				this.bannerIndex = (this.bannerIndex + 1) % this.refEventInfoList.Count;
				StartCoroutine( WaitForLoadBanner() );
			}
		}
	}

	void OnClickPrev()
	{
		// Count is added before subtracting because C# % keeps the sign of a negative operand.
		// With 3 events, index 0 becomes (0 + 3 - 1) % 3 = 2.
		bannerIndex = (bannerIndex + refEventInfoList.Count - 1 ) % refEventInfoList.Count;
		StartCoroutine( WaitForLoadBanner() );
	}

	void OnClickNext()
	{
		bannerIndex = (bannerIndex + 1) % refEventInfoList.Count;
		StartCoroutine(WaitForLoadBanner());
	}

	public bool UpdateButtonEvent(UGUIMenuButton target)
	{
		if(target == null) { return false; }
		if(target == btnNext) { OnClickNext(); return true; }
		if(target == btnPrev) { OnClickPrev(); return true; }
		// Returns true for any of the three panel buttons, but only the arrows trigger work here.
		return target == btnBanner;
	} 

	public bool IsBannerAction(UGUIMenuButton target)
	{
		if( target != null && target ==btnBanner) 
		{
			// Records which banner was on screen when it was tapped; the value is readable through
			// selectedBanner.
			this.selectedIndex = this.bannerIndex;
			if (this.routineBannerTimer != null) {
				StopCoroutine( this.routineBannerTimer );
			}
			this.routineBannerTimer = null;
			return true;
		}
		return false;
	}

	#endregion
}
