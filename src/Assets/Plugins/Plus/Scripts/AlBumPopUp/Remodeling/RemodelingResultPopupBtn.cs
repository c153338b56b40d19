using UnityEngine;
using Quarotor.Common.GUI;

public class RemodelingResultBtn : SpriteMenuButton
{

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
		this.isSelect = true;
	}
}
