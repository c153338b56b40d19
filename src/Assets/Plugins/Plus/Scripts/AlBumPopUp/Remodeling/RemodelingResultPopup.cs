/*
 * Shows the result of a remodel: a card image, the unit's stats colored by their increments, an
 * effect prefab, a sound effect, an animation and a voice line, and then it waits for the confirm
 * button. Update runs a phase machine from PopupIn to FinishWait. The card sprite and voice are
 * loaded through RemodelingResultResourceManager on the same GameObject before the panel is
 * filled. Init must supply the unit and its increments before the second Update, which starts the
 * load that reads SelectedUnit. The out animation calls AnimationEnd_RemodelingResultPopupOut, and
 * IsClose then turns true for the owner to read.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

public class RemodelingResultPopup : BaseView
{
	/// <summary>
	/// These match the literals passed to stepTimer.Set: 2.5 seconds of effect before the sound and
	/// animation, then 0.5 seconds before the voice.
	/// </summary>
	public const float TIME_REMODELING_EFF = 2.5f;
	public const float TIME_REMODELING_SE = 0.5f;

	[SerializeField]
	private UGUIMenuButton btnPopupYes;

	[SerializeField]
	private Text prmNewLifeStr;

	[SerializeField]
	private Text prmNewVsSolStr;

	[SerializeField]
	private Text prmNewVsArmorStr;

	[SerializeField]
	private Text prmNewVsFlyStr;

	[SerializeField]
	private Text prmNewArmorStr;

	[SerializeField]
	private Text prmNewHitStr;

	[SerializeField]
	private Text prmNewEvaStr;

	[SerializeField]
	private Text prmNewSearchStr;

	[SerializeField]
	private Text prmNewLuckStr;

	[SerializeField]
	private Text prmNewMoveStr;

	[SerializeField]
	private Text prmNewSkillTitle;

	[SerializeField]
	private Text prmNewSkillStr;

	[SerializeField]
	private Image prmNewSkillFrame;

	[SerializeField]
	private Text prmNewLv;

	[SerializeField]
	private Image prmNewLvFrame;

	[SerializeField]
	private Image cardImage;

	private GameObject remodelingEffectsObj;

	public GameObject remodelingEffectsPrefab;

	private RemodelingResultPopup.ViewPhase currentViewPhase;

	private UODef.SelectedPopUpBtn select;

	private bool isClose;

	private BattalionMember selectedUnit;

	private Rank_Prm remodelingedData;

	private SkillLvUpStatus remodelingSkillData;

	private Animator animator;

	public TimeTrigger stepTimer;

	private RemodelingResultResourceManager remodelingResultResources;

	private RemodelingResultPopup.ResourceLoadStep resourceLoadStep;

	/// <summary>
	/// MakeRemodelingedParram uses paramPlusColor for a positive increment and paramNotEnableColor
	/// for a negative one. A zero increment leaves the Text color unchanged.
	/// </summary>
	private Color32 paramPlusColor = new Color32(50, byte.MaxValue, 248, byte.MaxValue);

	private Color32 paramNotEnableColor = new Color32(byte.MaxValue, 112, 68, byte.MaxValue);

	public RemodelingResultPopup.ViewPhase CurrentViewPhase
	{
		get { return this.currentViewPhase; }
	}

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

	public RemodelingResultResourceManager RemodelingResultResources
	{
		get
		{
			// Fetched lazily with GetComponent, so the resource manager must sit on the same
			// GameObject as this popup.
			if (this.remodelingResultResources == null)
			{
				this.remodelingResultResources = base.GetComponent<RemodelingResultResourceManager>();
			}
			return this.remodelingResultResources;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.currentViewPhase = RemodelingResultPopup.ViewPhase.PopupIn;
		this.animator = base.GetComponent<Animator>();
		this.IsClose = false;
		this.stepTimer = new TimeTrigger();
	}

	private void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	public void Init(BattalionMember selUnit, Rank_Prm rnkPrm, SkillLvUpStatus skillPrm)
	{
		UAEventSender.SendViewCallEvent(base.GetType().FullName);
		this.selectedUnit = selUnit;
		this.remodelingedData = rnkPrm;
		this.remodelingSkillData = skillPrm;
	}

	private void Update()
	{
		switch (this.currentViewPhase)
		{
		case RemodelingResultPopup.ViewPhase.None:
			break;
		case RemodelingResultPopup.ViewPhase.PopupIn:
			this.currentViewPhase = RemodelingResultPopup.ViewPhase.PreLoadImageData;
			break;
		// UpdateResourceLoadingPhase reports true one frame after the bundles finish, and the
		// panel is then filled on the following Update.
		case RemodelingResultPopup.ViewPhase.PreLoadImageData:
			if (this.UpdateResourceLoadingPhase())
			{
				this.currentViewPhase = RemodelingResultPopup.ViewPhase.PrepareData;
			}
			break;
		case RemodelingResultPopup.ViewPhase.PrepareData:
			// Hides the load circle that UpdateResourceLoadingPhase showed, found through the
			// object named "UnitOrganizationView".
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			this.MakeRemodelingInfoPanel();
			this.currentViewPhase = RemodelingResultPopup.ViewPhase.RemodelingEffectStart;
			break;
		case RemodelingResultPopup.ViewPhase.RemodelingEffectStart:
		{
			this.remodelingEffectsObj = UnityEngine.Object.Instantiate<GameObject>(this.remodelingEffectsPrefab);
			this.remodelingEffectsObj.transform.SetParent(base.transform);
			this.stepTimer.Set(2.5f);
			this.currentViewPhase = RemodelingResultPopup.ViewPhase.RemodelingEffectWait;
			break;
		}
		case RemodelingResultPopup.ViewPhase.RemodelingEffectWait:
			if (this.stepTimer.IsEnd())
			{
				UnitOrganizationSoundManager component = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
				AudioClip clip = component.SEClips[4];
				this.soundManager.PlaySE(clip);
				this.animator = base.GetComponent<Animator>();
				// Units with at least one skill play the PvP animation. Others play the arms
				// animation and switch to a layout without the skill row: the skill frame is
				// hidden, the level frame takes its position, and the level text's parent moves to
				// (0, 183) with z set to 0.
				if (!CommonDef.IsNullOrEmpty<Skill_Prm>(this.selectedUnit.skill))
				{
					this.animator.Play("PvPRemodelingEffect");
				}
				else
				{
					this.animator.Play("ArmsRemodelingEffect");
					this.prmNewSkillFrame.gameObject.SetActive(false);
					this.prmNewLvFrame.transform.localPosition = this.prmNewSkillFrame.transform.localPosition;
					Transform parent = this.prmNewLv.transform.parent;
					parent.transform.localPosition = new Vector2(0f, 183f);
				}
				this.stepTimer.Set(0.5f);
				this.currentViewPhase = RemodelingResultPopup.ViewPhase.RemodelingSEWait;
			}
			break;
		case RemodelingResultPopup.ViewPhase.RemodelingSEWait:
			if (this.stepTimer.IsEnd())
			{
				// Plays the remodeling clip from the loaded voice bundle, which is null if no
				// voice manager was built.
				this.soundManager.PlayVoice(RemodelingResultResourceManager.Instance.GetUnitVoice());
				this.currentViewPhase = RemodelingResultPopup.ViewPhase.RemodelingResultPopup;
			}
			break;
		case RemodelingResultPopup.ViewPhase.RemodelingResultPopup:
			if (this.btnPopupYes.ClickAction())
			{
				this.PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
				return;
			}
			break;
		case RemodelingResultPopup.ViewPhase.Finish:
			// Play is called on every Update while in Finish. The phase advances only when the
			// animation event calls AnimationEnd_RemodelingResultPopupOut.
			this.animator.Play("PvPRemodelingResultPopupOut");
			break;
		case RemodelingResultPopup.ViewPhase.FinishWait:
			// Nothing in this class leaves FinishWait, so IsClose is set again on every frame.
			this.IsClose = true;
			break;
		}
	}

	private void MakeRemodelingInfoPanel()
	{
		// Each stat shows the unit's current value, not the value plus the increment, and the
		// increment only picks the color. For example, hp_max 120 with up_life 5 shows "120" in
		// paramPlusColor, and with up_life -3 it shows "120" in paramNotEnableColor.
		this.cardImage.sprite = RemodelingResultResourceManager.Instance.GetCardSprite();
		this.cardImage.GetComponent<Image>().enabled = true;
		this.prmNewLifeStr = this.MakeRemodelingedParram(this.prmNewLifeStr, this.selectedUnit.hp_max, this.remodelingedData.up_life);
		this.prmNewVsSolStr = this.MakeRemodelingedParram(this.prmNewVsSolStr, this.selectedUnit.atk_sol, this.remodelingedData.up_sol);
		this.prmNewVsArmorStr = this.MakeRemodelingedParram(this.prmNewVsArmorStr, this.selectedUnit.atk_amr, this.remodelingedData.up_amr);
		this.prmNewVsFlyStr = this.MakeRemodelingedParram(this.prmNewVsFlyStr, this.selectedUnit.atk_fly, this.remodelingedData.up_fly);
		this.prmNewArmorStr = this.MakeRemodelingedParram(this.prmNewArmorStr, this.selectedUnit.def, this.remodelingedData.up_def);
		this.prmNewHitStr = this.MakeRemodelingedParram(this.prmNewHitStr, this.selectedUnit.hit, this.remodelingedData.up_hit);
		this.prmNewEvaStr = this.MakeRemodelingedParram(this.prmNewEvaStr, this.selectedUnit.avo, this.remodelingedData.up_avo);
		this.prmNewSearchStr = this.MakeRemodelingedParram(this.prmNewSearchStr, this.selectedUnit.search, this.remodelingedData.up_srch);
		this.prmNewLuckStr = this.MakeRemodelingedParram(this.prmNewLuckStr, this.selectedUnit.luck, this.remodelingedData.up_luck);
		this.prmNewMoveStr = this.MakeRemodelingedParram(this.prmNewMoveStr, this.selectedUnit.move, this.remodelingedData.up_move);
		this.prmNewLv = this.MakeRemodelingedParram(this.prmNewLv, this.selectedUnit.lv, this.remodelingedData.up_lv);
		// The skill row is filled only for units that have skills. It shows the first skill's
		// level colored by up_skill_lv. It shows "-" when no skill data was passed or its lv is
		// zero or below.
		if (!CommonDef.IsNullOrEmpty<Skill_Prm>(this.selectedUnit.skill))
		{
			if (this.remodelingSkillData != null)
			{
				this.prmNewSkillStr = this.MakeRemodelingedParram(this.prmNewSkillStr, this.selectedUnit.skill[0].lv, this.remodelingedData.up_skill_lv);
				if (this.remodelingSkillData.lv <= 0)
				{
					this.prmNewSkillStr.text = "-";
				}
			}
			else
			{
				this.prmNewSkillStr.text = "-";
			}
			// kind is lowered by one before the cast to UnitKind. Only Garrison and Weapon set a
			// title, and any other kind keeps the existing title text.
			switch ((UnitDef.UnitKind)(this.selectedUnit.kind - 1))
			{
			case UnitDef.UnitKind.Garrison:
				this.prmNewSkillTitle.text = "職種Lv. ：";
				break;
			case UnitDef.UnitKind.Weapon:
				this.prmNewSkillTitle.text = "合成強化Lv. ：";
				break;
			}
		}
	}

	/// <summary>
	/// Writes prmBase as text, colors it by the sign of prmAdd, and returns the same Text so
	/// callers can assign it back.
	/// </summary>
	private Text MakeRemodelingedParram(Text text, int prmBase, int prmAdd)
	{
		text.text = prmBase.ToString();
		if (prmAdd > 0)
		{
			text.color = this.paramPlusColor;
		}
		if (prmAdd < 0)
		{
			text.color = this.paramNotEnableColor;
		}
		return text;
	}

	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		this.select = sel;
		this.currentViewPhase = RemodelingResultPopup.ViewPhase.Finish;
	}

	public void AnimationEnd_RemodelingResultPopupOut()
	{
		this.currentViewPhase = RemodelingResultPopup.ViewPhase.FinishWait;
	}

	/// <summary>
	/// GetData shows the load circle and starts the preload, and WaitResponce polls
	/// IsPreloadFinished. End resets to GetData and returns true, so completion is reported on the
	/// frame after loading, and a later call would start a new load.
	/// </summary>
	private bool UpdateResourceLoadingPhase()
	{
		switch (this.resourceLoadStep)
		{
		case RemodelingResultPopup.ResourceLoadStep.GetData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
			this.RemodelingResultResources.StartPreloadAssetBundles();
			this.resourceLoadStep = RemodelingResultPopup.ResourceLoadStep.WaitResponce;
			break;
		case RemodelingResultPopup.ResourceLoadStep.WaitResponce:
			if (this.RemodelingResultResources.IsPreloadFinished())
			{
				this.resourceLoadStep = RemodelingResultPopup.ResourceLoadStep.End;
			}
			break;
		case RemodelingResultPopup.ResourceLoadStep.End:
			this.resourceLoadStep = RemodelingResultPopup.ResourceLoadStep.GetData;
			return true;
		}
		return false;
	}

	public enum ViewPhase
	{

		/// <summary>
		/// With None at -1, PopupIn becomes 0, the default value of the field. Update does nothing
		/// while in None.
		/// </summary>
		None = -1,

		PopupIn,

		PreLoadImageData,

		PrepareData,

		RemodelingEffectStart,

		RemodelingEffectWait,

		RemodelingSEWait,

		RemodelingResultPopup,

		Finish,

		FinishWait
	}

	private enum ResourceLoadStep
	{

		GetData,

		WaitResponce,

		End
	}
}
