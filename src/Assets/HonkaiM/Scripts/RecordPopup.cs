/*
 * Fetches the player's record from the server and shows it in a popup. Start sends a
 * RecordListInfo request, hides the four panels and shows the loading panel. Update polls the
 * network manager until it reports Finish. It hides the loader on either error result or on
 * success. On success it also deserializes the JSON into recordRoot, fills the labels and sets
 * isAcceptedWWW. After that, every Update grows the experience gauge and switches the panels on.
 * FinishAnim passes the end of the entry animation on to the close button.
 */
using UnityEngine;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using UnityEngine.UI;

/// <summary>
/// 階級章確認ポップアップ.
/// </summary>
public class RecordPopup : BasePopup {

	[SerializeField]
	private RPCloseBtn btnClose;

	[SerializeField]
	private Text recordMyLv;

	[SerializeField]
	private Text recordMyName;

	[SerializeField]
	private Text recordMyCurrentExp;

	[SerializeField]
	private Text recordMyNextExp;

	[SerializeField]
	private Image recordExpCurrentGauge;

	[SerializeField]
	private Image recordExpMaxGauge;

	[SerializeField]
	private Image recordTitleIcon;

	[SerializeField]
	private Text recordTitleName;

	[SerializeField]
	private Text recordServerName;

	[SerializeField]
	private Text recordSortieWinCount;

	[SerializeField]
	private Text recordSortieTotalCount;

	[SerializeField]
	private Text recordManeuversWinCount;

	[SerializeField]
	private Text recordManeuversTotalCount;

	[SerializeField]
	private Text recordExpeditionWinCount;

	[SerializeField]
	private Text recordExpeditionTotalCount;

	[SerializeField]
	private Text recordMatMaxRecover;

	[SerializeField]
	private Text recordStoreCharacterCurrentCount;

	[SerializeField]
	private Text recordStoreCharacterLimitCount;

	[SerializeField]
	private Text recordStoreArmsCurrentCount;

	[SerializeField]
	private Text recordStoreArmsLimitCount;

	[SerializeField]
	private Text recordStoreUnitCount;

	[SerializeField]
	private Text recordStoreDevLv;

	[SerializeField]
	private Text recordStoreManifuctureLineCount;

	[SerializeField]
	private Text recordStoreRepairLineCount;


	/// <summary>
	/// Deserialized response; it is null until a successful response arrives, so it is read only
	/// after isAcceptedWWW is set.
	/// </summary>
	private RecordRoot recordRoot;

	/// <summary>
	/// Seconds accumulated by StretchGauge since the gauge started to grow; they drive the
	/// one-second grow and the pulse phase in BlinkGauge.
	/// </summary>
	private float time = 0;

	/// <summary>
	/// Set after a successful response has been applied; it gates the gauge animation and the panel
	/// display.
	/// </summary>
	private bool isAcceptedWWW;

	// Use this for initialization
	void Start ()
    {
        UAEventSender.SendViewCallEvent(this.GetType().FullName);
        //データ取得WWW通信開始
        netManager.PostRequest(WWWDef.APIType.RecordListInfo);

        transform.Find("popup/popupPanelBG").gameObject.SetActive(false);
		transform.Find ("popup/popupSubPanelPlayerInfo").gameObject.SetActive (false);
		transform.Find ("popup/popupSubPanelWinInfo").gameObject.SetActive (false);
		transform.Find ("popup/popupSubPanelOtherInfo").gameObject.SetActive (false);
        loadPanel.ShowUp();
    }

	/// <summary>
	/// WWWによるデータを受け取ってから遅延して各パネル表示
	/// </summary>
	void Update()
    {
		// Runs every frame once data has arrived, so StretchGauge keeps adding elapsed time.
		if (true == isAcceptedWWW) {
			float expGagePercent = 0.0f;
			// Guards against dividing by zero: exp 300 out of pl_lv_exp 1200 gives 0.25, while a
			// zero next-level value leaves the gauge empty.
			if (0 != recordRoot.result.pl_lv_exp) {
				expGagePercent = (float)recordRoot.result.exp / (float)recordRoot.result.pl_lv_exp;
			}
			//伸びる演出
			StretchGauge (recordExpCurrentGauge , recordExpMaxGauge , expGagePercent);
			//パネル表示
			transform.Find("popup/popupPanelBG").gameObject.SetActive(true);
			transform.Find ("popup/popupSubPanelPlayerInfo").gameObject.SetActive (true);
			transform.Find ("popup/popupSubPanelWinInfo").gameObject.SetActive (true);
			transform.Find ("popup/popupSubPanelOtherInfo").gameObject.SetActive (true);
		}


		// Error results only hide the loader; the panels stay hidden because isAcceptedWWW stays
		// false.
		if (netManager.WWWState == WWWDef.WWWState.Finish)
        {
			if (WWWDef.Result.SurverError == netManager.Result)
            {
                loadPanel.Hide();
			}
			if (WWWDef.Result.ClientError == netManager.Result){
                loadPanel.Hide();
			}
			if (WWWDef.Result.Success == netManager.Result)
            {
				string responsStr = netManager.GetReponsJSON();
				recordRoot = JsonUtil.Deserialize<RecordRoot> (responsStr);
				SetRecordInfo (recordRoot);
				isAcceptedWWW = true;
                loadPanel.Hide();
			}
		}
	}

    /// <summary>
    /// ゲージ演出.
    /// </summary>
    void StretchGauge( Image target , Image root , float percent )
    {
        // The root image's width is the full-bar length; the target is sized as a fraction of it
        // and keeps the root's height.
        float BaseSetSizeDeltaA = root.rectTransform.sizeDelta.x;
        float BaseSetSizeDeltaB = root.rectTransform.sizeDelta.y;
        float transAmount = BaseSetSizeDeltaA * percent;
        // Ratios above 1 are clamped to the full width.
        if (1 < percent) {
            transAmount = BaseSetSizeDeltaA;
        }
        time += Time.deltaTime;
        // Grows linearly over the first second: with a root width of 400 and a percent of 0.25,
        // transAmount is 100, so the width is 50 at 0.5 s and stays 100 after 1 s.
        if (time <= 1.0f) {
            target.rectTransform.sizeDelta = new Vector2(time * transAmount, BaseSetSizeDeltaB);
        } else {
            target.rectTransform.sizeDelta = new Vector2(transAmount, BaseSetSizeDeltaB);
        }
    }

    /// <summary>
    /// 変動後の経験値ゲージ表示.
    /// </summary>
    void BlinkGauge( Image image )
    {
        float r=image.color.r;
        float g=image.color.g;
        float b=image.color.b;
        // Alpha follows the absolute sine of the accumulated time, cycling from 0 to 1 and back
        // every π seconds; the RGB comes from image, but the result is written to
        // recordExpCurrentGauge.
        float transpareMent = Mathf.Abs ( Mathf.Sin (time) );
        recordExpCurrentGauge.color = new Color(r, g, b, transpareMent);
	}

    /// <summary>
    /// ポップアップに、画面パネルに各情報を描画させる.
    /// StartメソッドでWWW通信を行って、それが終わったらここでWWWによるデータを描画させる。
    /// </summary>
    void SetRecordInfo( RecordRoot recRoot )
    {
        // Copies each field of the result into its matching label as text.
        RecordInfo recInfo = recRoot.result;
		recordMyLv.text = recInfo.lv.ToString();
		recordMyName.text = recInfo.name;
		recordMyCurrentExp.text = recInfo.exp.ToString();
		recordMyNextExp.text = recInfo.pl_lv_exp.ToString();
		recordTitleName.text = recInfo.title_name;
		recordSortieWinCount.text = recInfo.sortie_win.ToString();
		recordSortieTotalCount.text = recInfo.sortie_total.ToString();
		recordManeuversWinCount.text = recInfo.maneuvers_win.ToString();
		recordManeuversTotalCount.text = recInfo.maneuvers_total.ToString();
		recordExpeditionWinCount.text = recInfo.expedition_win.ToString();
		recordExpeditionTotalCount.text = recInfo.expecition_total.ToString();
		recordMatMaxRecover.text = recInfo.mat_max.ToString();
		recordStoreCharacterCurrentCount.text = recInfo.chara_count.ToString();
		recordStoreCharacterLimitCount.text = recInfo.own_max_char.ToString();
		recordStoreArmsCurrentCount.text = recInfo.arms_count.ToString();
		recordStoreArmsLimitCount.text = recInfo.own_max_arms.ToString();
		recordStoreUnitCount.text = recInfo.unit_count.ToString();
		recordStoreDevLv.text = recInfo.tech_lv.ToString();
		recordStoreManifuctureLineCount.text = recInfo.dev_count.ToString();
		recordStoreRepairLineCount.text = recInfo.rep_count.ToString();
    }

    public void DisappearAnim()
    {
        // Starts the exit animation state on this object's Animator.
        var anim = GetComponent<Animator>();
        anim.Play("RecordPopupOut");
    }

    //RecordPopupInAnimの最後にキックされる
    public void FinishAnim()
    {
        // Tells the close button that the entry animation has ended.
        btnClose.AnimationFinished();
    }
}
