/*
 * Shows the makeable weapon plans in a popup, six plans per page, with a nine-slot numbered pager
 * and page-step buttons. PreparePlanData stores the plan list and draws page 0. SwitchDispPage
 * clamps a requested page and redraws it. CreateListView fills the six plan slots and then calls
 * RenewPager, which relabels the pager and sets which buttons respond. Plan images come from
 * ARMakeListResManager, which must have finished preloading before a page is drawn; the pager
 * buttons call back into SwitchDispPage and the next-page button into ActionPageBtn.
 */
using Quarotor.Common.Resource;
using Quarotor.Common.ResourceManager;

using UnityEngine;
using UnityEngine.UI;

public class ARMakePopupPlanList : MonoBehaviour
{
//--------------------------------------------------
//	パブリック定数
//--------------------------------------------------

	// ボタン種類
	public const int IV_AR_MAKE_POPUP_BTN_PAGE_PREV				= 0;	// ページ戻りボタン
	public const int IV_AR_MAKE_POPUP_BTN_PAGE_NEXT				= 1;	// ページ進みボタン

//--------------------------------------------------
//	フィールド
//--------------------------------------------------

	// ArmsMakeスクリプトアタッチオブジェクト
	private ArmsMake		armsMake;			// 武器製造管理データ構造体

	// プラン数
	private int				planNum;				// 作成可能武器プラン数

	// 武器情報
	private ARMakeArmList	armList			= new ARMakeArmList();

	// 現在ページ
	private int				nowPage;				// 現在表示中のページ

//--------------------------------------------------
//	プロパティ
//--------------------------------------------------

	private ArmsMake _ArmsMake {
		get {
			if(armsMake == null)
				armsMake = GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>();
			return armsMake;
		}
	}

//--------------------------------------------------
//	 メソッド
//--------------------------------------------------

	// プラン一覧のデータを用意
	public void PreparePlanData(ARMakeArmList arMakeArmListData)
	{
		planNum			= 0;
		armList			= arMakeArmListData;

		// A null arms array leaves planNum at 0, so every slot is blanked and only page 0 exists.
		if(arMakeArmListData.arms != null)
			planNum		= armList.arms.Length;

		nowPage			= 0;	// 0ページ目から表示

		CreateListView(nowPage);
	}

	// プランリストの作成
	public void CreateListView(int page)
	{
		int tempCount = 1;


		// Page p covers plan indices p*6 through p*6+5, drawn into slots plan1 to plan6; page 2,
		// for instance, shows indices 12 to 17.
		for(int ii = (page * 6); ii < ((page * 6)+6); ii++)
		{
			if(ii < planNum)
			{
				this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).GetComponent<Image>().enabled = true;
				// A nonzero kind is a real weapon plan shown with its bundle image and make rate;
				// kind 0 shows the failure template and the failure rate.
				if(armList.arms[ii].kind != 0)
				{
					this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).GetComponent<Image>().sprite = ARMakeListResManager.Instance.GetWeaponPlanSprite(armList.arms[ii].id);
					this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).FindChild("probabilityNum").GetComponent<Text>().text = "製造確率：" + armList.arms[ii].rate.ToString() + "％";
				}
				else
				{
					this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/InvestigationView/ArmsMake/arms_template_failed_png");
					this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).FindChild("probabilityNum").GetComponent<Text>().text = "失敗確率：" + armList.arms[ii].rate.ToString() + "％";
				}
			}
			else
			{
				// Slots past the end of the list are hidden and their text is cleared, so nothing
				// from an earlier page lingers.
				this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).GetComponent<Image>().enabled = false;
				this.transform.FindChild("popupPanel").FindChild("listDispArea").FindChild("plan" + tempCount.ToString()).FindChild("probabilityNum").GetComponent<Text>().text = string.Empty;
			}

			tempCount++;
		}

		// ページャーの作成
		RenewPager(page);
	}

	// 表示ページの切り替え
	public void SwitchDispPage(int selPage)
	{
		// 不正な値の調整
		nowPage = selPage;

		if(nowPage < 0)
			nowPage = 0;									// 最初のページ

		// 最大数の確認
		int tempNum = planNum / 6;

		if(((planNum % 6) == 0) && (tempNum > 0))
			tempNum--;

		if(nowPage > tempNum)
			nowPage = tempNum;


		// 表示ページの作成
		CreateListView(nowPage);
	}

	// ページャーの更新
	public void RenewPager(int selPage)
	{
		int tempCount1	= 1;
		int tempNum		= planNum / 6;

		if(((planNum % 6) == 0) && (tempNum > 0))
			tempNum--;

		// There are nine pager slots. With nine pages or fewer (tempNum below 8), or while the
		// selection is near the start, the slots show pages 0 to 8, and any slot past the last
		// page is hidden.
		if(((selPage <= 4) && (selPage < (tempNum-3))) || (tempNum < 8))
		{
			for(int ii = 0; ii < 9; ii++)
			{
				if(ii > tempNum)
				{
					// 最大製造選択プラン数以上のページャーを非表示
					this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).gameObject.SetActive(false);
				}
				else
				{
					// 最大製造選択プラン数以内のページャーを表示
					this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).gameObject.SetActive(true);
					this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).GetComponent<ARMakePopupPagerBtn>().SetInfo(ii);
				}

				tempCount1++;
			}
		}
		else if(selPage >= (tempNum - 3))
		{
			// Near the end, the slots show the last nine pages: with tempNum 20 and selPage 18,
			// that is pages 12 to 20. This branch and the next only relabel slots and leave their
			// visibility as it was set before.
			for(int ii = (tempNum - 8); ii < ((tempNum - 8)+9); ii++)
			{
				this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).GetComponent<ARMakePopupPagerBtn>().SetInfo(ii);
				tempCount1++;
			}
		}
		else
		{
			// Otherwise the window is centred: selPage 10 shows pages 6 to 14, which puts the
			// current page in the fifth slot.
			for(int ii = (selPage - 4); ii < ((selPage - 4)+9); ii++)
			{
				this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).GetComponent<ARMakePopupPagerBtn>().SetInfo(ii);
				tempCount1++;
			}
		}

		int			tempN	= 0;
		tempCount1	= 1;

		// The button whose PageNum matches the shown page has its component disabled and is
		// coloured black; the rest are enabled and grey.
		for(int ii = 0; ii < 9; ii++)
		{
			tempN = this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).GetComponent<ARMakePopupPagerBtn>().PageNum;
			this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).GetComponent<ARMakePopupPagerBtn>().enabled = (selPage == tempN) ? false : true;

			this.transform.FindChild("popupPanel").FindChild("pagerArea").FindChild("pager" + tempCount1.ToString()).GetComponent<ARMakePopupPagerBtn>().SetEnableColor((selPage == tempN) ? false : true);

			tempCount1++;
		}

		// 戻り/進むボタン処理
		if(selPage <= 0)
		{
			// The previous button is switched off on page 0 and the next button on the last page,
			// each through both IsEnable and the component's enabled flag.
			this.transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().IsEnable = false;
			this.transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().enabled = false;
		}
		else
		{
			this.transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().IsEnable = true;
			this.transform.FindChild("popupPanel").FindChild("arMakePopupPrevPageBtn").GetComponent<ARMakePopupPrevPageBtn>().enabled = true;
		}

		if(selPage >= tempNum)
		{
			this.transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().IsEnable = false;
			this.transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().enabled = false;
		}
		else
		{
			this.transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().IsEnable = true;
			this.transform.FindChild("popupPanel").FindChild("arMakePopupNextPageBtn").GetComponent<ARMakePopupNextPageBtn>().enabled = true;
		}
	}

	// ボタン処理
	public void ActionPageBtn(int selBtn)
	{
		// Only the two button constants are handled. SwitchDispPage clamps nowPage plus or minus
		// 1, so stepping past either end redraws the same page.
		if(selBtn == IV_AR_MAKE_POPUP_BTN_PAGE_PREV)	// 戻るボタン
			SwitchDispPage(nowPage - 1);

		if(selBtn == IV_AR_MAKE_POPUP_BTN_PAGE_NEXT)	// 進むボタン
			SwitchDispPage(nowPage + 1);
	}

}
