using Quarotor.Common.GUI;
using UnityEngine;


/// <summary>
/// パネル切替ボタン.
/// </summary>
public class CDSwitchTabBtn : UGUIMenuButton
{
	// パネル名
	[SerializeField]
	private int refCDPanelTabNo;

	//パネル名を設定
	public int CDPanelTabNo {
		get { 
			return refCDPanelTabNo;
		}
		set {
			refCDPanelTabNo = value;
		}
	}

	#region implement UGUIMenuButton
	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
	}

	/// <summary>
	/// Start.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
	}
	#endregion


	/// <summary>
	/// Action when the button is pushed.
	/// </summary>
	protected override void ActionDone ()
	{

		//Actionを実行. Prepareに初期化メソッドを入れているため、ここでは実施しない

		//isSelectを切替
		isSelect = true;

		//selectedに切替
		Prepare ();

	}
}
