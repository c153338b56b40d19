/*
 * Shows one home-screen info entry: either a countdown read from an InfoTimerBase, or an order's
 * name, completion rate, shortened detail and type icon. StartUp binds a timer and links the timer
 * back to this button through TimerButton. StartOrder switches the button to order mode. Update
 * refreshes the countdown text each frame, but only in timer mode. The child Text and Image
 * components are found by name the first time they are used and then cached.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// TimerInfomation用ボタン
/// </summary>
public class TimeInfomationButton : UGUIMenuButton
{
	/// <summary>
	/// Timer whose remaining time is shown; it is set only by StartUp and is read every frame by
	/// Update in timer mode.
	/// </summary>
	private InfoTimerBase infoTimer;

	private Text lblTime;

	private Image imgFrame;

	private Image refIconImg = null;

	private Text refRateTxt = null;

	private Text refInfoText = null;

	private Text refOrderName = null;

	/// <summary>
	/// Selects the mode: StartOrder sets it to true and StartUp sets it to false, and Update only
	/// refreshes the countdown while it is false.
	/// </summary>
	private bool isOrder = false;

	/// <summary>
	/// Tab to open for this order, set in StartOrder from the order type: the type value plus one
	/// for main, daily and weekly orders, and 5 for event orders.
	/// </summary>
	[HideInInspector]
	public int openTabNum = 0;

	public InfoTimerBase InfoTimer 
	{
		get { return infoTimer; }
	}

    public Text LabelTime
    {
        get
        {
            if (lblTime == null)
            {
                // The first access searches the child named "lblTime"; later accesses return the
                // cached component.
                lblTime = transform.FindChild("lblTime").GetComponent<Text>();
            }
            return lblTime;
        }
    }

    public Image ImageFrame
    {
        get
        {
            if (imgFrame == null)
            {
                imgFrame = transform.FindChild("imgFrame").GetComponent<Image>();
            }
            return imgFrame;
        }
    }

	/// <summary>
	/// アイコン画像
	/// </summary>
	public Image IconImg
	{
		get 
		{
			if (refIconImg == null)
			{
				refIconImg = transform.FindChild("icon").GetComponent<Image>();
			}
			
			return refIconImg;
		}
	}
	
	/// <summary>
	/// 達成率表示テキスト
	/// </summary>
	public Text RateTxt
	{
		get
		{
			if (refRateTxt == null)
			{
				refRateTxt = transform.FindChild("rateText").GetComponent<Text>();
			}
			
			return refRateTxt;
		}
	}
	
	/// <summary>
	/// 内容テキスト
	/// </summary>
	public Text InfoText
	{
		get 
		{
			if (refInfoText == null)
			{
				refInfoText = transform.FindChild("InfoLabel").GetComponent<Text>();
			}
			
			return refInfoText;
		}
	}

	/// <summary>
	/// OrderName
	/// </summary>
	public Text OrderName
	{
		get 
		{
			if (refOrderName == null)
			{
				refOrderName = transform.FindChild("Name").GetComponent<Text>();
			}
			
			return refOrderName;
		}
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	public void StartUp(InfoTimerBase timer)
	{
        infoTimer = timer;

		//メッセージ設定
		LabelTime.text = infoTimer.GetRemainTimeString();

		// Links the timer back to this button so the timer's state-change callback receives this
		// button.
		timer.TimerButton = this;

		isOrder = false;
	}

	/// <summary>
	/// オーダー用起動処理
	/// </summary>
	public void StartOrder(HMOrderInfo info)
	{
		isOrder = true;

		// タイム表示OFF
		LabelTime.enabled = false;

		// オーダー名表示ON
		OrderName.enabled = true;
		OrderName.text = info.name;

		// 達成率表示ON
		RateTxt.enabled = true;
		RateTxt.text = info.rate + "%";

		// アイコン表示ON
		IconImg.enabled = true;

		// オーダー内容表示ON
		InfoText.enabled = true;
		// Long details are cut to 14 characters plus an ellipsis: a 20-character detail shows as
		// 15 characters, while a detail of 15 characters or fewer is shown unchanged.
		if( info.detail.Length > 15 )
		{
			InfoText.text = info.detail.Substring(0, 14);
			InfoText.text += "…";
		}
		else
		{
			InfoText.text = info.detail;
		}
		
		// A type that matches none of the four cases leaves the sprite, the icon size and
		// openTabNum as they were.
		switch (info.type ) {
		case (int)HMDefine.OrderType.MainQuest:
			IconImg.sprite = Resources.Load<Sprite> ("Images/OrderListView/shirei_typeicon_main");
			IconImg.GetComponent<RectTransform> ().sizeDelta = HMDefine.MainIconSize;
			openTabNum = (int)HMDefine.OrderType.MainQuest + 1;
			break;
		case (int)HMDefine.OrderType.DailyQuest:
			IconImg.sprite = Resources.Load<Sprite> ("Images/OrderListView/shirei_typeicon_daily");
			IconImg.GetComponent<RectTransform> ().sizeDelta = HMDefine.DailyIconSize;
			openTabNum = (int)HMDefine.OrderType.DailyQuest + 1;
			break;
		case (int)HMDefine.OrderType.WeaklyQuest:
			IconImg.sprite = Resources.Load<Sprite> ("Images/OrderListView/shirei_typeicon_weekly");
			IconImg.GetComponent<RectTransform> ().sizeDelta = HMDefine.WeeklyIconSize;
			openTabNum = (int)HMDefine.OrderType.WeaklyQuest + 1;
			break;
		case (int)HMDefine.OrderType.EventQuest:
			IconImg.sprite = Resources.Load<Sprite> ("Images/OrderListView/shirei_typeicon_event");
			IconImg.GetComponent<RectTransform> ().sizeDelta = HMDefine.EventIconSize;
			openTabNum = 5;
			break;
		}
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void Update()
	{
		base.Update ();

		// In order mode the texts set by StartOrder stay as they are.
		if (isOrder == true) {
		} else {
			//メッセージ設定
			LabelTime.text = infoTimer.GetRemainTimeString ();
		}
	}	
}
