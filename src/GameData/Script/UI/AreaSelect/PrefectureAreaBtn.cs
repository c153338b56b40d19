/*
 * Handles mouse presses on a prefecture touch area of the map; PrefecturesAreaSel.CreatePrfAreaBtn
 * creates it and gives it its prefecture id. On mouse-up it plays the decide sound, locks every
 * ClickableObj in the scene and raises the selector's isPushConfBtn. After a 0.5 second delay it
 * reports the prefecture through ActionSelBtn, clears the flag and unlocks. While the flag is
 * raised, any further press on these buttons returns at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.UI;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

public class PrefectureAreaBtn : MonoBehaviour {

	//	シーンにセットするコンポーネント
	protected GameObject env;

	//	クラス内変数定義
	private PrefecturesAreaSel prefecturesAreaSel	= null;

	//	インスペクター設定
	private int prefectureID;

	/// <summary>
	/// Searches for the PrefecturesAreaSelect object on each access until it is found, then caches
	/// its component.
	/// </summary>
	private PrefecturesAreaSel PrefecturesAreaSel {
		get{
			if( prefecturesAreaSel == null )
			{
				env = GameObject.Find( "PrefecturesAreaSelect" );
				if (env != null) {
					prefecturesAreaSel = env.GetComponent<PrefecturesAreaSel>();
				}
			}
			return prefecturesAreaSel;
		}
	}

	void Start () {

	}

	public void SetInfo( int prfAreaID ){
		prefectureID = prfAreaID;
	}

	//	マウスオーバー
	private void OnMouseEnter(){

	}

	//	マウス離した
	private void OnMouseExit(){

	}

	//	ボタン入力
	private void OnMouseUp()
	{
		if( this.PrefecturesAreaSel != null )
		{
			// A selection still pending from this button or a PrfNodeBtn makes this press do
			// nothing.
			if (this.PrefecturesAreaSel.isPushConfBtn == true )
			{
				return;
			}
		}

		//	画面の一時ロック
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( GenAudioRes.SEClips.DecideNormal );
		SetIsLockClickableObj (true);
		this.PrefecturesAreaSel.isPushConfBtn= true;
		StartCoroutine( ButtonAction( 0.5f ) );
	}

	//	アクションディレイ
	private IEnumerator ButtonAction( float sec ){

		//	タッチ判定をつけないようにする。
		gameObject.GetComponent<Collider2D>().enabled		= false;

		// The selection is reported only after this wait; the collider disabled above blocks
		// touches on this area in the meantime.
		yield return new WaitForSeconds( sec );

		if( this.PrefecturesAreaSel != null )
		{
			//	エリア選択状態にする。
			this.PrefecturesAreaSel.ActionSelBtn( PrefecturesAreaSel.PRF_AREA_BTN_SEL, prefectureID);

			this.PrefecturesAreaSel.isPushConfBtn = false;
		}

		//	画面の一時ロック解除
		SetIsLockClickableObj (false);
	}

	public void SetBtnEnabled( bool isEnable )
	{
		if( isEnable )
		{
			gameObject.GetComponent<Collider2D>().enabled		= true;
		}else{
			gameObject.GetComponent<Collider2D>().enabled		= false;
		}
	}

	//	MenuButtonからのコールバックだけはできないので、手動でLock、解除
	protected void SetIsLockClickableObj(bool isLock)
	{
		// Finds every ClickableObj in the scene on each call, so objects created during the delay
		// are unlocked too.
		ClickableObj[] clickableObjs = FindObjectsOfType<ClickableObj>();
		foreach (ClickableObj clickableObj in clickableObjs) {
			clickableObj.SetLock(isLock);
		}
	}
}
