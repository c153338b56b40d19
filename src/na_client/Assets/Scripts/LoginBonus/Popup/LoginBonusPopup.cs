/*
 * Shows a login bonus popup with a title and up to six reward slots, each with an icon and a name.
 * The two-argument Show stores the bonus data first, because the GetComponentInsts override reads
 * it to fill the UI. Update polls the close button, then locks the screen and hides the popup.
 * When the hide animation ends, FinishHideAnimation reports a close event through the popup
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

/// <summary>
/// ログインボーナスポップアップクラス
/// </summary>
public class LoginBonusPopup : BasePopup
{
	//--------------------------------------
	//クラス：定数
	//--------------------------------------
	
	/// <summary>
	/// 表示アイテム最大数
	/// </summary>
	private const int DISP_ITEM_MAX = 6;
	
	
	//--------------------------------------
	//クラス：変数
	//--------------------------------------
	
	//ログインボーナス情報
	private LoginBonusInfo refLoginBonusInfo;
	
	//UI
	private Text lblBonusTitle;
	private UGUIMenuButton btnClose;
	
	/// <summary>
	/// Method Show()
	/// </summary>
	public void Show(LoginBonusInfo loginBonusInfo, PopupActCallBack callBack)
	{
		// This is stored before the base Show runs, because GetComponentInsts reads title and
		// items from it; if it is null, filling the UI throws.
		refLoginBonusInfo = loginBonusInfo;
		
		Show(callBack);
	}
	
	/// <summary>
	/// Method GetComponentInsts()
	/// </summary>
	protected override void GetComponentInsts()
	{
		// The base collection runs first, and only then are this popup's own children looked up
		// under imgPanelBack.
		base.GetComponentInsts();
		
		//UI取得
		Transform parent = this.transform.FindChild("imgPanelBack");
		btnClose = parent.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		
		//タイトル更新
		lblBonusTitle = parent.FindChild("lblBonusTitle").GetComponent<Text>();
		lblBonusTitle.text = refLoginBonusInfo.title;
		
		//パーツ取得
		Transform rewardPanel = parent.FindChild("RewardPanel");
		
		//アイテム情報更新
		int dispItemMax = refLoginBonusInfo.items.Count;
		// The slot count is capped at DISP_ITEM_MAX. For example, 8 items fill rewardItem_1 to
		// rewardItem_6 and the last two are not shown, while 2 items fill only two slots and leave
		// the others untouched.
		if(dispItemMax > DISP_ITEM_MAX)
		{
			dispItemMax = DISP_ITEM_MAX;
		}
		
		//アイテム数分表示
		for(int i=0; i<dispItemMax; i++ )
		{
			// Slot names are 1-based (i = 0 fills rewardItem_1). Kind 1 gets the fuel icon, 3
			// ammunition, 2 steel, and any other value the generic item icon. Every branch enables
			// the icon, sets its sprite and writes the item name into lblDesc.
			switch(refLoginBonusInfo.items[i].kind)
			{
			//燃料
			case 1:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_FUEL);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[i].name;
				break;
			//弾薬
			case 3:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_AMMUNITION);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[i].name;
				break;
			//鋼材
			case 2:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_STEEL);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[i].name;
				break;
			//指定アイテム
			default:
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().enabled = true;
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("imgIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_ITEM);
				rewardPanel.FindChild("rewardItem_" + (i+1).ToString()).FindChild("lblDesc").GetComponent<Text>().text = refLoginBonusInfo.items[i].name;
				break;
			}
		}
	}
	
	/// <summary>
	/// Method Update()
	/// </summary>
	void Update()
	{
		//画面ロック中の場合は無視
		if(isLockScreen == true)
		{
			return;
		}
		
		//ボタンの入力チェック
		if(btnClose.ClickAction() == true)
		{
			// The lock is set before Hide, so the early return above ignores further clicks while
			// the hide animation plays.
			IsLockScreen = true;
			Hide();
		}
	}
	
	/// <summary>
	/// 隠すアニメーション終了時に行う処理
	/// </summary>
	public override void FinishHideAnimation()
	{
		// This runs only after the hide animation, so the caller hears about the close once the
		// popup is out of view.
		PopUpActCallBack(RESULT_ACT_EV.POPUP_CLOSE_BTN_TOUCH);
	}
}
