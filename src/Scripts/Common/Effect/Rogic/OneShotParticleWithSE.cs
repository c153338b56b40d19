using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;


/// <summary>
/// SE付きパーティクルLifeTimeコントロール派生クラス
/// </summary>
public class OneShotParticleWithSE : ParticleLifeTimeControll
{

	/// <summary>
	/// 音源
	/// </summary>
	[SerializeField]
	private AudioClip seClip = null;


	/// <summary>
	/// Use this for initialization
	/// </summary>
	protected override void Start()
	{
		base.Start();

		//Awakeで再生しない指定の場合は再生しない
		if (isStarted)
		{
			SoundManager.Instance.PlaySE(seClip);
		}
	}


	/// <summary>
	/// エフェクトを開始する
	/// </summary>
	public override void Play()
	{
		//エフェクト開始
		base.Play();

		//SEを再生する
		SoundManager.Instance.PlaySE(seClip);
	}
}
