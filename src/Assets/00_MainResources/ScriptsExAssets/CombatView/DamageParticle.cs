/*
 * Plays or stops together every ParticleSystem found under this object, including inactive ones;
 * the lookup runs once on first use and the array is cached for all later calls.
 */
using UnityEngine;

/// <summary>
/// 被弾時のダメージエフェクト
/// ユニットごとに武器の種類の数だけ生成しておき、被弾するたびに再生する
/// </summary>
public class DamageParticle : MonoBehaviour
{
	private ParticleSystem[] particles;
	private ParticleSystem[] Particles
	{
		get
		{
			if (particles == null)
				particles = GetComponentsInChildren<ParticleSystem>(true);
			return particles;
		}
	}

	//再生
	public void Play()
	{
		foreach (var ps in Particles) {
			ps.Play();
		}
	}

	//停止(使い回すので破棄はしない)
	public void Stop()
	{
		foreach (var ps in Particles) {
			ps.Stop();
		}
	}
}
