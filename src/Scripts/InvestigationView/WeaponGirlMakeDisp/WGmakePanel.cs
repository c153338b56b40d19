/*
 * A panel that shows a point total, switches between two layouts, and has a button that opens a
 * point exchange modal. Opening the modal locks clicks, shows the loading panel and flags the view
 * so no other window opens. CallbackCloseWindow undoes all three and destroys the modal. The modal
 * holds a reference back to this panel, and PointUp raises the shown total with an effect and a
 * sound. IVView must be set before the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;

public class WGmakePanel : BaseWindow {

	
	[SerializeField]
	Vector3 PosEff = Vector3.zero;
	

	[SerializeField,Header("Bttton")] UGUIMenuButton btnPoint;
	
	[SerializeField,Header("Normal")] GameObject goTechnologyLv;
	
	[SerializeField] Text lblBottomTitle;
	
	[SerializeField,Header("Limited")] Text lblPoint;
	
	int pointNum;
	public int PointNum{
	 	get{ return pointNum; }
		// Every assignment also rewrites the label; for example, 15 shows as "15Pt".
		set{ 
			
			pointNum = value; 	
			lblPoint.text = pointNum + "Pt";
		}
	}




	//--
	public WGMakeLineInfo wgMakeData;



	private InvestigationView refIVView;
	public InvestigationView IVView
	{
	 	set{ refIVView = value; }
	}


	protected override void Start()
	{
		base.Start();

		if( btnPoint != null ) btnPoint.onClick = OnCliciPoint;


	}

	// ポイント交換ボタンをクリック
	void OnCliciPoint(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();

		FindLockClick();

		LockClick();
		loadPanel.ShowUp(0);
		
		//ポイントカード交換ウィンドウ
		PointCardWindow modal =
			GameObject.Instantiate(Resources.Load<PointCardWindow>(
				"Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVItemExModal"));
		modal.Show(refIVView.transPopupCanvas, CallbackCloseWindow);

		modal.wgMakePanel=this;
		
		//他にウィンドウを開けないようにする処理
		refIVView.IsOtherWindowConnect = true;
	}
	

	private void CallbackCloseWindow(BaseModal modal)
	{
		UnlockClick();
		loadPanel.Hide(0);
		refIVView.IsOtherWindowConnect = false;
		Object.Destroy(modal.gameObject);
	}


	public void ChangeDisp(bool isLimited)
	{
		if (isLimited) SetLimitedDisp();
		else SetNormalDisp();
	}

	public void SetData(WGMakeLineInfo data)
	{
		wgMakeData = data;
		
		PointNum = wgMakeData.pt;
	}

// レイアウト切換え

	//通常
	void SetNormalDisp()
	{
		lblPoint.enabled = false;
		goTechnologyLv.SetActive(true);
		
		lblBottomTitle.text = "技術開発LV";
	}

	//限定
	void SetLimitedDisp()
	{
		lblPoint.enabled = true;
		goTechnologyLv.SetActive(false);
		
		lblBottomTitle.text = "限定製造Pt";
	}

	public void PointUp(int getPointNum,int totalPointNum) {

		FindLockClick();
		
		// Only increases are applied. With pointNum 10, totalPointNum 15 and getPointNum 5, the
		// label becomes 15Pt and the effect shows 5. A total of 10 or less returns before any
		// effect or sound.
		if (totalPointNum <= pointNum) return;
		
		PointNum = totalPointNum;
		
		//エフェクト生成
		PointUpEff effect =
			Object.Instantiate(Resources.Load<PointUpEff>(
				"Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/InVPointUpEff"));
		effect.PointNum = getPointNum;
		effect.transform.SetParent(lblPoint.transform);
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = PosEff;
		effect.PlayAnimation();
		
		soundManager.PlaySE( Resources.Load<AudioClip>( "Sounds/SE/BattleResultView/se_lvup" ) );
	}



}
