using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

public class BtnLock : UGUIMenuButton
{

	private bool isLock;

	/// <summary>
	/// Whether it is lock or unlocked.
	/// </summary>
	public bool IsLock
	{
		get { return this.isLock; }
		set { this.isLock = value; }
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Start
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Update
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// When it decides it to become ON, it does this action.
	/// </summary>
	protected override void ActionDone()
	{
		this.isLock = !this.isLock;
	}
}

public class BtnReplacementPopupYes : UGUIMenuButton
{

	private AudioClip clickSE;

	/// <summary>Awake</summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>Start</summary>
	protected override void Start()
	{
		UnitOrganizationSoundManager component = GameObject.Find("UnitOrganizationSoundManager").gameObject.GetComponent<UnitOrganizationSoundManager>();
		this.clickSE = component.SEClips[1];
		base.Start();
	}

	/// <summary>Update</summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// When it decides it to become ON, it does this action.
	/// </summary>
	protected override void ActionDone()
	{
	}

	/// <summary>
	/// Click
	/// </summary>
	/// <returns>True if it clicks. False is not</returns>
	public override bool ClickAction()
	{
		if (this.IsUsed || !this.isEnable)
		{
			return false;
		}
		if (this.isBlink)
		{
			if (this.blinkLeftTime <= 0f)
			{
				this.isBlink = false;
				return true;
			}
			return false;
		}
		else
		{
			if (this.ActionClickUp())
			{
				this.isFocuce = false;
				this.isSelect = false;
				this.ChangeColorWithState();
				this.isBlink = true;
				this.blinkLeftTime = this.blinkTime;
				this.nextBlinkTime = this.blinkTime - this.blinkInterval;
				Quarotor.Foundation.SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(this.clickSE);
				if (this.blinkLeftTime <= 0f)
				{
					return true;
				}
				return false;
			}
			else if (!this.isSelect && this.ActionClickOn())
			{
				this.isSelect = true;
				this.ChangeColorWithState();
				return false;
			}
			else
			{
				if (this.isSelect && !this.ActionClickOn())
				{
					this.isSelect = false;
					this.ChangeColorWithState();
					return false;
				}
				return false;
			}
		}
	}
}
