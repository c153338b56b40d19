/*
 * One entry in the news list. It finds its child widgets by path, fills in the start date, the new
 * marker and the deadline from a news record, and forwards its detail button's click to the owning
 * popup. The popup creates the row, calls Init, and calls SetSprite later once the banner bundle
 * has loaded.
 */
using Quarotor.Common.GUI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class HMPopupScrollNewsRow : BasePopup
{
	public UGUIMenuButton ButtonDetail
	{
		get
		{
			return this.btnDetail;
		}
	}

	private void GetComponentRefs()
	{
		this.txtDate = base.transform.Find("Header/txtDate").GetComponent<Text>();
		this.imgBanner = base.transform.Find("Content/imgBanner").GetComponent<Image>();
		this.imgNew = base.transform.Find("Header/imgNew").GetComponent<Image>();
		this.btnDetail = base.transform.Find("btnDetail").GetComponent<UGUIMenuButton>();
		this.txtRemain = base.transform.Find("Content/RemainDate/label").GetComponent<Text>();
	}

	public void Init(HMPopupScrollNews root, HMPopupScrollNews.NewsRowData data)
	{
		// root is stored even for null data, but then the widget lookups are skipped and the
		// widget fields stay null. A start string that cannot be parsed throws here, because
		// nothing catches it.
		this.root = root;
		if (data == null)
		{
			return;
		}
		this.GetComponentRefs();
		DateTime dateTime = DateTime.Parse(data.start);
		this.txtDate.text = dateTime.ToString("M/d H:mm");
		this.imgNew.enabled = (data.nflg > 0);
		this.txtRemain.transform.parent.gameObject.SetActive(true);
		this.txtRemain.text = this.GetRemainDateStr(data.now, data.end);
		this.btnDetail.onClick = new UGUIMenuButton.OnClickEvent(this.OnClick);
	}

	/// <summary>
	/// When the end time is after the current time, returns the end time formatted like the start
	/// date plus a suffix. Otherwise it hides the deadline label's parent and returns empty. A
	/// parse failure is logged and also yields empty, but leaves the label visible.
	/// </summary>
	private string GetRemainDateStr(string strNowDate, string strEndDate)
	{
		string result = string.Empty;
		try
		{
			DateTime t = DateTime.Parse(strNowDate);
			DateTime t2 = DateTime.Parse(strEndDate);
			TimeSpan timeSpan = t2 - t;
			if (timeSpan.TotalSeconds > 0)
			{
				result = t2.ToString("M/d H:mm") + " まで";
			}
			else
			{
				this.txtRemain.transform.parent.gameObject.SetActive(false);
			}
		}
		catch (Exception ex)
		{
			DebugEx.Log(string.Concat(new string[]
			{
				"[お知らせ時刻計算失敗] 現在: ",
				strNowDate,
				", 終了: ",
				strEndDate
			}));
			DebugEx.Log(ex.Message);
		}
		return result;
	}

	public void OnClick(ClickableObj clickable)
	{
		UGUIMenuButton x = clickable as UGUIMenuButton;
		if (x == this.btnDetail)
		{
			// The popup finds the record by matching this button against each row's ButtonDetail.
			this.root.OnClickDetail(x);
			x.IsUsed = false;
		}
	}

	public void SetSprite(Sprite spr)
	{
		this.imgBanner.sprite = spr;
	}

	private HMPopupScrollNews root;

	private Text txtDate;

	private Image imgBanner;

	private Image imgNew;

	private UGUIMenuButton btnDetail;

	private Text txtRemain;
}
