/*
 * Shows a confirmation popup for repairing a whole battalion at once, filling its labels from a
 * ResRepairUnitsAll response and reporting the player's choice to the raid or PVP window. Init
 * takes the response and sets the target scene, the held-item count, the resource costs and
 * whether Yes can be pressed, and CheckCautionMessage picks the warning text from the response
 * flags. Both buttons share one click handler, which stores Ok or Cancel, locks both buttons and
 * plays the out animation. BattalionDissolveAnimationEnd then hands the stored result to the
 * window chosen by targetScene. UI children are looked up by hierarchy path on first access and
 * cached.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Raid;

public class RepairBattalionPopup : BasePopup
{
	private Text refRepairBattalionName;
	private Image refRepairBattalionNoImage;
	private Text refHoldItemNumText;
	private Text refResourceAmmNum;
	private Text refResourceFuelNum;
	private Text refResourceSteelNum;
	private Text refCautionText;

	private UGUIMenuButton btnYes;

	private UGUIMenuButton btnNo;

	private Image refItemImg;
	private Text refMainMsg;

	private RaidMainWindow raidRoot;
	private PVPView pvpRoot;

	private int itemNum;
	private int usedItemNum;

	public TargetScene targetScene;

	/// <summary>
	/// Each of these accessors finds its component by a fixed child path once and caches it, so
	/// renaming or moving a child in the prefab means updating the path string here.
	/// </summary>
	public Text RepairBattalionName
	{
		get
		{
			if(refRepairBattalionName==null)
			{
				refRepairBattalionName = transform.FindChild("popup/popupInside/UnitInfo/UnitName").GetComponent<Text>();
			}
			
			return refRepairBattalionName;
		}
	}

	public Image RepairBattalionNoImage
	{
		get
		{
			if(refRepairBattalionNoImage==null)
			{
				refRepairBattalionNoImage = transform.FindChild ("popup/popupInside/UnitInfo/imgBattalionNo").GetComponent<Image> ();
			}

			return refRepairBattalionNoImage;
		}
	}

	public Text ItemNumText
	{
		get
		{
			if(refHoldItemNumText==null)
			{
				refHoldItemNumText = transform.FindChild("popup/popupInside/UseItemInfo/HoldItemNum").GetComponent<Text>();
			}
			
			return refHoldItemNumText;
		}
	}

	public Text ResourceAmmNumText
	{
		get
		{
			if(refResourceAmmNum==null)
			{
				refResourceAmmNum = transform.FindChild("popup/popupInside/ResorceInfo/UseAmmunitionIconNum").GetComponent<Text>();
			}
			
			return refResourceAmmNum;
		}
	}
	public Text ResourceFuelNumText
	{
		get
		{
			if(refResourceFuelNum==null)
			{
				refResourceFuelNum = transform.FindChild("popup/popupInside/ResorceInfo/UseFuelNum").GetComponent<Text>();
			}
			
			return refResourceFuelNum;
		}
	}
	public Text ResourceSteelNumText
	{
		get
		{
			if(refResourceSteelNum==null)
			{
				refResourceSteelNum = transform.FindChild("popup/popupInside/ResorceInfo/UseSteelNum").GetComponent<Text>();
			}
			
			return refResourceSteelNum;
		}
	}

	public Text CautionText
	{
		get
		{
			if(refCautionText==null)
			{
				refCautionText = transform.FindChild("popup/popupInside/UseItemInfo/CautionMsg").gameObject.GetComponent<Text>();
			}

			return refCautionText;
		}
	}

	private UGUIMenuButton ButtonYes
	{
		get
		{
			if(btnYes==null)
			{
				btnYes = transform.Find("popup/popupYesBtn").GetComponent<UGUIMenuButton>()
					;
			}
			
			return btnYes;
		}
	}

	private UGUIMenuButton ButtonNo
	{
		get
		{
			if(btnNo==null)
			{
				btnNo = transform.Find("popup/popupNoBtn").GetComponent<UGUIMenuButton>();
			}
			
			return btnNo;
		}
	}

	public Image ItemImg
	{
		get
		{
			if(refItemImg==null)
			{
				refItemImg = transform.FindChild("popup/popupInside/UseItemInfo/ItemIcon").GetComponent<Image>();
			}

            return refItemImg;
		}
	}

	public Text MainMsg
	{
		get
		{
			if(refMainMsg==null)
			{
				refMainMsg = transform.FindChild("popup/popupMsg").GetComponent<Text>();
			}
			
			return refMainMsg;
		}
	}

	/// <summary>
	/// Goes through the RaidView on the main camera to the RaidMainWindow under its canvas; if no
	/// RaidView is found the field stays null and the lookup is retried on the next access.
	/// </summary>
	private RaidMainWindow RaidRoot
	{
		get
		{
			if (raidRoot == null) 
			{
				RaidView view = Camera.main.GetComponent<RaidView>();
				if(view!=null)
				{
					raidRoot = view.TransCanvas.GetComponentInChildren<RaidMainWindow>();
				}
			}
			return raidRoot;
		}
	}

	private PVPView PVPRoot
	{
		get
		{
			if (pvpRoot == null) 
			{
				pvpRoot = Camera.main.GetComponent<PVPView>();
			}
			return pvpRoot;
		}
	}

    private Animator anim;

    private Animator Anim
    {
        get
        {
            if (anim == null) anim = GetComponent<Animator>();
            return anim;
        }
    }

    /// <summary>
    /// Starts as Cancel, so the reported result is Cancel unless Yes was the button clicked.
    /// </summary>
    private Action result = Action.Cancel;

    public Action Result
    {
        get { return result; }
    }

    /// <summary>
    /// Both buttons get the same handler, which tells them apart by comparing the sender with the
    /// cached button fields.
    /// </summary>
    void Start()
	{
		UAEventSender.SendViewCallEvent (this.GetType ().FullName);

		ItemImg.sprite = Resources.Load<Sprite>("Images/Common/ItemIcon/icon_material_kousokusyuri");
		ButtonYes.onClick = OnClickClose;
		ButtonNo.onClick = OnClickClose;
	}

	/// <summary>
	/// A null res only resets the transform and leaves every label and button state as it was;
	/// scene is stored either way for the close callback.
	/// </summary>
	public void Init(TargetScene scene, ResRepairUnitsAll res, string battalionName = null)
	{ 
		targetScene = scene;

		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		if(res!=null)
		{
			ButtonYes.IsEnable = (res.flg > 0);

			CautionText.enabled = (res.flg > 0);

			Mat matNeed = res.mat;
			Int32 holdNum = res.item_have;
			Int32 needNum = res.item_need;
			// The displayed remainder is floored at zero, e.g. holding 3 with 5 needed shows "3 →
			// 0".
			var remainingNum = holdNum - needNum;
			remainingNum = remainingNum < 0 ? 0 : remainingNum;
			
			// usedItemNum is the count left after use; both values are clamped below to 0, and
			// both are set to 9999 when the remainder exceeds 9999.
			itemNum = holdNum;
			usedItemNum = itemNum- needNum;
			
			MainMsg.text = "選抜部隊全員の高速修理/治療を開始します";
			
			CheckCautionMessage (res);

			ItemNumText.text = string.Format ("{0} → {1}",holdNum,remainingNum);

			// A null or empty name keeps whatever text the label already has.
			if (!string.IsNullOrEmpty (battalionName)) 
			{
				RepairBattalionName.text = battalionName;
			}

			//proccess need materials;
			if (matNeed != null)
			{
				ResourceAmmNumText.text = matNeed.amm.ToString ();
				ResourceSteelNumText.text = matNeed.steel.ToString ();
				ResourceFuelNumText.text = matNeed.fuel.ToString ();
			}

			//catch anomaly
			if(itemNum<0)
			{
				itemNum = 0;
			}

			if(usedItemNum<0)
			{
				usedItemNum = 0;
			}
			
			if(usedItemNum>9999)
			{
				itemNum = 9999;
				usedItemNum = 9999;
			}

			// This final check on flg settles the caution visibility and the Yes state: a positive
			// flg enables Yes and hides the caution, any other value shows the caution and
			// disables Yes.
			if (res.flg > 0)
			{
				CautionText.enabled = false;
				ButtonYes.IsEnable = true;
			}
			else
			{
				CautionText.enabled = true;
				ButtonYes.IsEnable = false;
			}
		}
	}

	/// <summary>
	/// When flg is not positive, the text is chosen in priority order: item shortage first, then
	/// material shortage, then the third message when both item and material flags are positive.
	/// For example, flg 0, flg_item 1 and flg_mat 0 gives the material message.
	/// </summary>
	void CheckCautionMessage(ResRepairUnitsAll res)
	{
		Int32 flg = res.flg;
		Int32 flg_item = res.flg_item;
		Int32 flg_mat = res.flg_mat;

		if (flg <= 0)
		{
			CautionText.enabled = true;
			if (flg_item <= 0)
			{
				CautionText.text = "高速修理材が不足しています。";
			} 
			else if (flg_mat <= 0)
			{
				CautionText.text = "資材が不足しています。";
			}
			else
			{
				CautionText.text = "隊員が修理可能な状態ではありません。";
			}
		}
		else
		{
			CautionText.enabled = false;
		}
	}
	

	/// <summary>
	/// A sender that matches neither button leaves result unchanged; both buttons are locked so
	/// that no further click can change the result while the out animation plays.
	/// </summary>
	private void OnClickClose(ClickableObj clickable)
	{
		DebugEx.Log("OnClickEvent");
		UGUIMenuButton button = clickable as UGUIMenuButton;
		if ( button == btnYes )
		{ 
            result = Action.Ok;
		}
		if ( button == btnNo )
		{							
            result = Action.Cancel;
		}

		btnYes.SetLock(true);
		btnNo.SetLock(true);

        Anim.Play("BattalionDissolvePopupOut");
	}

    /// <summary>
    /// TargetScene.None matches no case, so nothing is notified.
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        switch (targetScene)
        {
            case TargetScene.RaidView:
                RaidRoot.NotifyCloseUnitsRepair(result);
                break;

            case TargetScene.PVPView:
                PVPRoot.NotifyCloseUnitsRepair(result);
                break;
        }
    }

    /// <summary>
    /// Yes is an alias with the same value as Ok.
    /// </summary>
    public enum Action { Ok, Cancel, Yes = Ok }

	public enum TargetScene {None, RaidView, PVPView}
}
