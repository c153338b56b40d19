/*
 * Holds one weapon's shot timing and SD recoil settings, read through the public getters, and
 * starts or stops all particle systems under it, which are found once and cached.
 */
using UnityEngine;

/// <summary>
/// 武器の発射エフェクト
/// 発射時のSDの前後移動のパラメータと、発射から着弾までの時間も持つ
/// </summary>
public class ShotEffect : MonoBehaviour
{
	/// <summary>
	/// A flat default curve with zero offset at both ends, so an unedited effect moves the SD
	/// nowhere.
	/// </summary>
	private static readonly Keyframe[] defaultFrame = new Keyframe[] {
		new Keyframe( 0f, 0f ),
		new Keyframe( 1f, 0f )
	};

	[SerializeField]
	private float delayTime = 0.5f;									//発射から着弾までの時間
	[SerializeField]
	private float sdShiftTime = 0.3f;								//発射時のSDの前後移動の時間
	[SerializeField]
	private AnimationCurve sdShiftCurve = new AnimationCurve(defaultFrame);	//発射時のSDの前後移動のカーブ
	[SerializeField]
	private float sdShiftLength = 0.2f;								//発射時のSDの前後移動の距離

	public float DelayTime { get { return delayTime; } }
	public float SDShiftTime { get { return sdShiftTime; } }
	public AnimationCurve SDShiftCureve { get { return sdShiftCurve; } }
	public float SDShiftLength { get { return sdShiftLength; } }

	private ParticleSystem[] particles;
	private ParticleSystem[] Particles
	{
		get
		{
			// includeInactive is true, so systems under disabled children are gathered too; the
			// cached array is not refreshed if children change later.
			if (particles == null)
				particles = GetComponentsInChildren<ParticleSystem>(true);
			return particles;
		}
	}

	//発射エフェクトの再生
	public void Play()
	{
		foreach (var ps in Particles) {
			ps.Play();
		}
	}

	//停止(武器ごとに使い回すので破棄はしない)
	public void Stop()
	{
		foreach (var ps in Particles) {
			ps.Stop();
		}
	}
}
