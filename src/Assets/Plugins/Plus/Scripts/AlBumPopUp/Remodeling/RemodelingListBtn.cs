using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

public class RemodelingListBtn : UGUIMenuButton
{

	/// <summary>When the button is pressed, it plays an SE.</summary>
	public GenAudioRes.SEClips ActPlaySound
	{
		set { this.actPlaySound = value; }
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
}
