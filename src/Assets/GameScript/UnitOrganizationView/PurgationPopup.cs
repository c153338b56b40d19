/*
 * Confirmation popup for purgation. It posts the selected unit's id to OrganizationCharaPurgation,
 * preloads the card images, then shows the needed item and resources beside what the player holds
 * and lets the player pick Yes or No. Update moves ViewPhase from PopupIn through LoadData,
 * PreLoadImageData and PrepareData to the waiting phase, and inside LoadData UpdateLoadingPhase
 * runs its own LoadStep cycle. A choice, or a failed request counted as No, plays the out
 * animation, whose event leads to FinishWait and IsClose; the owner then reads Select,
 * SelectedUnit and PurgationJSONData.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 浄化の確認ポップアップ
/// 浄化に必要なアイテムと資源、浄化の前後のカードを表示し、浄化するかを選ぶ。
/// </summary>
public class PurgationPopup : BaseView
{
	public enum ViewPhase
	{
		None = -1,
		PopupIn,
		LoadData,
		PreLoadImageData,
		PrepareData,
		PurgationPopup,
		Finish,
		FinishWait
	}

	/// <summary>
	/// Steps of the data request: send, poll until finished, then report completion once and go
	/// back to GetData for any later load.
	/// </summary>
	private enum LoadStep
	{
		GetData,
		WaitResponce,
		End
	}

	// 浄化の確認JSON定義
	private class PurgationUnit
	{
		/// <summary>
		/// Request body carrying the selected unit's uid.
		/// </summary>
		public int ucid;
	}

	[SerializeField]
	private UGUIMenuButton btnPopupYes;

	[SerializeField]
	private UGUIMenuButton btnPopupNo;

	// 浄化前と浄化後のカード
	[SerializeField]
	private Image cardImageBefore;

	[SerializeField]
	private Image cardImageAfter;

	// 浄化アイテム（所持数と必要数）
	[SerializeField]
	private Text itemHaveStr;

	[SerializeField]
	private Text itemNeedStr;

	// 必要資源
	[SerializeField]
	private Text needFuelStr;

	[SerializeField]
	private Text needSteelStr;

	[SerializeField]
	private Text needBulletStr;

	private ViewPhase currentViewPhase;

	private LoadStep loadStep;

	/// <summary>
	/// Max means no choice yet; PushPopupYesNo replaces it with Yes or No.
	/// </summary>
	private UODef.SelectedPopUpBtn select = UODef.SelectedPopUpBtn.Max;

	private bool isClose;

	/// <summary>
	/// Written by MakePurgationInfoPanel, which starts it at true and clears it on any shortfall.
	/// </summary>
	private bool isEnableYesBtn;

	private Animator animator;

	private BattalionMember selectedUnit;

	private PurgationInfo purgationJSONData;

	private PurgationResourceManager purgationResources;

	/// <summary>
	/// Text color for a requirement the player cannot meet.
	/// </summary>
	private static readonly Color32 paramNotEnableColor = new Color32(255, 112, 68, 255);

	public UODef.SelectedPopUpBtn Select
	{
		get { return this.select; }
	}

	public bool IsClose
	{
		get { return this.isClose; }
		set { this.isClose = value; }
	}

	public BattalionMember SelectedUnit
	{
		get { return this.selectedUnit; }
	}

	public PurgationInfo PurgationJSONData
	{
		get { return this.purgationJSONData; }
	}

	/// <summary>
	/// 浄化後のキャラクター画像
	/// </summary>
	public string UnitAfterImg
	{
		// Reads the response, so it has a value only after LoadData has finished.
		get { return this.purgationJSONData.purgation.img; }
	}

	/// <summary>
	/// 浄化後のキャラクター音声
	/// </summary>
	public string UnitVoice
	{
		get { return this.purgationJSONData.purgation.voice; }
	}

	private UnitOrganizationBtnLockManager btnLockManager;
	private UnitOrganizationBtnLockManager BtnLockManager
	{
		get
		{
			if (this.btnLockManager == null)
			{
				this.btnLockManager = base.GetComponent<UnitOrganizationBtnLockManager>();
			}
			return this.btnLockManager;
		}
	}

	private PurgationResourceManager PurgationResources
	{
		get
		{
			if (this.purgationResources == null)
			{
				this.purgationResources = base.GetComponent<PurgationResourceManager>();
			}
			return this.purgationResources;
		}
	}

	private void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	private void Start()
	{
		UAEventSender.SendViewCallEvent(base.GetType().FullName);
		this.currentViewPhase = ViewPhase.PopupIn;
		this.animator = base.GetComponent<Animator>();
		this.IsClose = false;
	}

	public void Init(BattalionMember selUnit)
	{
		this.selectedUnit = selUnit;
		// Yes stays disabled and the local buttons locked until PrepareData has filled the panel
		// and set Yes from the requirement check.
		this.SetPopupYesEnable(false);
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
	}

	private void Update()
	{
		switch (this.currentViewPhase)
		{
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			this.currentViewPhase = ViewPhase.LoadData;
			break;
		case ViewPhase.LoadData:
			// Once the response is stored, the image preload starts. A failed request instead
			// switches the phase to Finish inside UpdateLoadingPhase, and this branch is not
			// taken.
			if (this.UpdateLoadingPhase())
			{
				this.PurgationResources.StartPreloadAssetBundles();
				this.currentViewPhase = ViewPhase.PreLoadImageData;
			}
			break;
		case ViewPhase.PreLoadImageData:
			if (this.PurgationResources.IsPreloadFinished())
			{
				this.currentViewPhase = ViewPhase.PrepareData;
			}
			break;
		case ViewPhase.PrepareData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			this.MakePurgationInfoPanel();
			// Must follow MakePurgationInfoPanel, which computes isEnableYesBtn.
			this.SetPopupYesEnable(this.isEnableYesBtn);
			this.currentViewPhase = ViewPhase.PurgationPopup;
			break;
		case ViewPhase.PurgationPopup:
			this.BtnLockManager.CheckIsBlink();
			if (this.btnPopupYes.ClickAction())
			{
				this.PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
			}
			else if (this.btnPopupNo.ClickAction())
			{
				this.PushPopupYesNo(UODef.SelectedPopUpBtn.No);
			}
			break;
		case ViewPhase.Finish:
			this.animator.Play("PurgationPopupOut");
			break;
		case ViewPhase.FinishWait:
			this.IsClose = true;
			break;
		}
	}

	/// <summary>
	/// 浄化の条件と前後のカードを表示する。足りないものがあれば浄化できない
	/// </summary>
	private void MakePurgationInfoPanel()
	{
		// Reset to true each time the panel is built, so only the shortfalls found here disable
		// Yes.
		this.isEnableYesBtn = true;

		this.cardImageBefore.sprite = PurgationResourceManager.Instance.GetCardSprite(this.selectedUnit, true);
		this.cardImageAfter.sprite = PurgationResourceManager.Instance.GetCardSprite(this.selectedUnit, false);

		this.itemHaveStr.text = this.purgationJSONData.itm.have.ToString();
		// MakeNeedParam returns the same Text it was given, so these assignments leave the fields
		// pointing at the same objects.
		this.itemNeedStr = this.MakeNeedParam(this.itemNeedStr, this.purgationJSONData.itm.need, this.purgationJSONData.itm.have);

		Materials mat = this.purgationJSONData.mat;
		Materials needMat = this.purgationJSONData.need_mat;
		// Each resource compares the amount in need_mat against the stock in mat; e.g. needing 500
		// fuel with 300 held colors the fuel text and disables Yes.
		this.needFuelStr = this.MakeNeedParam(this.needFuelStr, needMat.fuel, mat.fuel);
		this.needSteelStr = this.MakeNeedParam(this.needSteelStr, needMat.steel, mat.steel);
		this.needBulletStr = this.MakeNeedParam(this.needBulletStr, needMat.amm, mat.amm);
	}

	private Text MakeNeedParam(Text text, int prmNeed, int prmNow)
	{
		text.text = prmNeed.ToString();
		// Only a shortfall changes the color; holding exactly the needed amount counts as enough.
		if (prmNow < prmNeed)
		{
			text.color = paramNotEnableColor;
			this.isEnableYesBtn = false;
		}
		return text;
	}

	public void SetPopupYesEnable(bool isEnable)
	{
		this.btnPopupYes.IsEnable = isEnable;
		// Yes is marked used whenever it is disabled, so the two flags always hold opposite
		// values.
		this.btnPopupYes.IsUsed = !isEnable;
	}

	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		this.select = sel;
		this.currentViewPhase = ViewPhase.Finish;
	}

	/// <summary>
	/// ポップアウトアニメーション終了時
	/// </summary>
	public void AnimationEnd_PurgationPopupOut()
	{
		this.currentViewPhase = ViewPhase.FinishWait;
	}

	/// <summary>
	/// 浄化の条件を受け取る。終わったらtrue
	/// </summary>
	private bool UpdateLoadingPhase()
	{
		switch (this.loadStep)
		{
		case LoadStep.GetData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
			PurgationUnit param = new PurgationUnit();
			param.ucid = this.selectedUnit.uid;
			this.netManager.PostRequest<PurgationUnit>(WWWDef.APIType.OrganizationCharaPurgation, param);
			// The step advances right after posting; WaitResponce then polls WWWState each frame
			// until it reports Finish.
			this.loadStep = LoadStep.WaitResponce;
			break;
		case LoadStep.WaitResponce:
			if (this.netManager.WWWState == WWWDef.WWWState.Finish)
			{
				// On failure the loading circle is hidden, the buttons are released, the popup
				// closes as a No choice, and loadStep resets so a later load starts over.
				if (this.netManager.Result != WWWDef.Result.Success)
				{
					GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
					this.BtnLockManager.SetIsUsedUGUIBtnAll(false);
					this.PushPopupYesNo(UODef.SelectedPopUpBtn.No);
					this.loadStep = LoadStep.GetData;
					return false;
				}
				this.purgationJSONData = JsonUtil.Deserialize<PurgationInfo>(this.netManager.GetReponsJSON());
				this.loadStep = LoadStep.End;
			}
			break;
		case LoadStep.End:
			// Reset before returning true, so the cycle can run again from GetData.
			this.loadStep = LoadStep.GetData;
			return true;
		}
		return false;
	}
}
