/*
 * Shows the maintenance notice. A fixed message and a heading for the work window are written, the
 * top info, side menu and material info panels are hidden if shown, and a loading circle is
 * displayed. The last server response is then parsed for start and end times, which are appended
 * with a placeholder for any missing part.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// メンテナンス画面
/// </summary>
public class MaintenanceView : BaseView {
	// メンテナンス文言： 本文
	private const string MaintenanceMsg = "りっく☆じあ～すをご利用頂きありがとうございます。\n\n";
	private const string MaintenanceMsg1 = "ただ今サーバー安定化の為メンテナンスを実施中です。\n\n";
	private const string MaintenanceMsg2 = "ご利用中の皆さまにはご不便、ご迷惑をお掛け致しますが、\n";
	private const string MaintenanceMsg3 = "何卒ご理解とご協力の程お願い申し上げます。\n\n";
	// メンテナンス文言： 作業時間
	private const string MaintenanceLabel = "◆作業予定時間◆\n";
	private const string UndecideEndTimeLabel = "未定";

	#region レイアウトコンポーネント定義

	// メンテナンスメッセージ作業予定時間用テキスト
	private Text refMaintenanceTxt;
	public Text MaintenanceTxt
	{
		get {
			if(refMaintenanceTxt == null) {
				refMaintenanceTxt = transform.FindChild("MainCanvas/BasePanel/imgPanelBack/lblMessage").GetComponent<Text>();
			}

			return refMaintenanceTxt;
		}
	}

	#endregion

	/// <summary>
	/// Declared here, but this class never assigns or reads it.
	/// </summary>
	private string MaintenanceTime;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	void Start() {
		ShowLoadCircle ();

		this.MaintenanceTxt.text = MaintenanceMsg + MaintenanceMsg1 + MaintenanceMsg2 + MaintenanceMsg3 + MaintenanceLabel ;

		if (mainFunction.IsDispTopInfo)
		{
			mainFunction.HideTopInfo();
		}
		if (this.mainFunction.IsDispSideMenu)
		{
			this.mainFunction.HideMenuList();
		}
		if (mainFunction.IsDispMaterialInfo)
		{
			mainFunction.HideMaterialInfo();
		}

		// The coroutine has no yield other than yield break, so it finishes within this
		// StartCoroutine call.
		this.StartCoroutine(WaitForLoadConnect());
	}

	IEnumerator WaitForLoadConnect(){
		// The last response JSON held by netManager is parsed. If nothing can be parsed, the
		// window is shown as undecided.
		if(JsonUtil.Deserialize<ResMaintenance>(netManager.GetReponsJSON()) == null){
			this.MaintenanceTxt.text += UndecideEndTimeLabel;
			HideLoadCircle();
			yield break;
		}
		ResMaintenance resMaintenance = JsonUtil.Deserialize<ResMaintenance>(netManager.GetReponsJSON());
		
		// Rewrites the base text so the appended times do not stack onto earlier text.
		this.MaintenanceTxt.text = MaintenanceMsg + MaintenanceMsg1 + MaintenanceMsg2 + MaintenanceMsg3 + MaintenanceLabel ;

		// If the start is missing, only the undecided label is appended and the end time is not
		// read at all. With only a start of S, the text ends in "S ～ " followed by the undecided
		// label.
		if(!string.IsNullOrEmpty(resMaintenance.start)){
			this.MaintenanceTxt.text += resMaintenance.start + " ～ ";
		}else{
			this.MaintenanceTxt.text += UndecideEndTimeLabel;
			HideLoadCircle();
			yield break;
		}
		if(!string.IsNullOrEmpty(resMaintenance.end)){
			this.MaintenanceTxt.text += resMaintenance.end;
		}else{
			this.MaintenanceTxt.text += UndecideEndTimeLabel;
		}
		HideLoadCircle ();
	}

	/// <summary>
	/// ローディングパネルを出す
	/// </summary>
	public void ShowLoadCircle()
	{
		loadPanel.ShowUp(0f);
	}

	/// <summary>
	/// ローディングパネルを消す
	/// </summary>
	public void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}
}

/// <summary>
/// Shape of the maintenance response that the JSON deserializer fills. start and end are kept as
/// display strings.
/// </summary>
public class ResMaintenance{
	public string pid { get; set; }
	public string start { get; set; }
	public string end { get; set; }
}
