/*
 * Runs the base reconnaissance cut-in animation, and for the success animation also tilts the
 * child "Heri" object to a fixed z angle.
 */
using UnityEngine;

public class ReconnaissanceHeriCutin : ReconnaissanceCutin
{
	//偵察成功時のヘリの角度
	private const float HeriRotSuccess = 8f;

	public override void StartAnimationWithName (string animName)
	{
		base.StartAnimationWithName (animName);
		//成功時はヘリの角度を傾ける
		if (animName == "ReconnaissanceSucces") {		
			Transform heriTrans = transform.FindChild("Heri");
			// Only z is overwritten; the current local x and y angles are kept.
			Vector3 rot = heriTrans.localEulerAngles;
			rot.z = HeriRotSuccess;
			heriTrans.localEulerAngles = rot;
		}
	}
}
