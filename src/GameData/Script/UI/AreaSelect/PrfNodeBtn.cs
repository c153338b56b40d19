/*
 * Acts as the list-row button for one prefecture; PrefecturesAreaSel.CreateScrollView builds it
 * and passes the prefecture id through SetInfo. Start finds the selector on the
 * PrefecturesAreaSelect object. A click-up on an enabled, unused row raises the selector's
 * isPushConfBtn and locks clickable objects before the base button handling runs. ActionDone then
 * reports the id with PRF_AREA_BTN_SEL and clears the flag. Pointer and click handlers pass to the
 * base only while the button is enabled.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Config;

public class PrfNodeBtn : UGUIMenuButton {

	//	シーンにセットするコンポーネント
	protected GameObject env;

	//	クラス内変数定義
	private PrefecturesAreaSel prefecturesAreaSel	= null;

	private int prefectureID;		//	選択した対象のエリアが設定される
	private int controlledAreaID;	//	何管区エリアか
	//	インスペクター設定
	private int prefectureName;
	private int hexMapFileName;

	public int PrefectureID
	{
		get
		{
			return prefectureID;
		}
	}

	//	基本処理
	protected override void Start(){
		base.Start();

		// If this object is absent, clicks still lock clickable objects but no flag is set and no
		// selection is reported.
		env = GameObject.Find( "PrefecturesAreaSelect" );
		if( env != null )
		{
			prefecturesAreaSel = env.GetComponent<PrefecturesAreaSel>();
		}
	}

	public void SetInfo( int prfAreaID ){
		this.prefectureID	= prfAreaID;

		//	初期化処理
		SetImage();
	}

	//	イメージの切り替え
	public void SetImage()
	{

	}

	//	ボタン入力
	protected override void OnClickUp()
	{
		if( IsEnable == false )
		{
			return;
		}
		if( IsUsed == true )
		{
			return;
		}

		if( prefecturesAreaSel != null )
		{
			prefecturesAreaSel.isPushConfBtn = true;
		}
		SetIsLockClickableObj( true );

		base.OnClickUp();
	}

	protected override void ActionDone(){
		if( !this.isEnable )
		{
			return;
		}

		if( prefecturesAreaSel != null )
		{
			//	エリア選択状態にする。
			prefecturesAreaSel.ActionSelBtn( PrefecturesAreaSel.PRF_AREA_BTN_SEL, prefectureID);

			this.prefecturesAreaSel.isPushConfBtn= false;
		}
	}

	//	マウスオーバー
	protected override void OnPointerEnter()
	{
		if( ! this.isEnable )
		{
			return;
		}

		base.OnPointerEnter();
	}

	//	マウス離した
	protected override void OnPointerExit()
	{
		if( !this.isEnable )
		{
			return;
		}

		base.OnPointerExit();
	}

	//	ボタン入力
	protected override void OnClickDown(){
		if( !this.isEnable )
		{
			return;
		}

		base.OnClickDown();
	}

	protected override void OnClicking(){
		if( !this.isEnable )
		{
			return;
		}

		base.OnClicking();
	}
}
