using UnityEngine;

/// <summary>
/// パーティクルのコントロールクラス
/// </summary>
public class ParticleLifeTimeControll : MonoBehaviour
{
	/// <summary>
	/// LifeTimeの取得
	/// </summary>
	public float LifeTime
	{
		get {return lifeTime; }	
	}


	/// <summary>
	/// パーティクルの寿命[Sec]
	/// </summary>
	[SerializeField]
	protected float lifeTime = 2.0f;


	/// <summary>
	/// 寿命カウント
	/// </summary>
	protected float countTime = 0.0f;

	/// <summary>
	/// 再生有無
	/// </summary>
	protected bool isStarted = false;


	/// <summary>
	/// 含まれているParticle群の取得
	/// </summary>
	protected ParticleSystem[] Particles
	{
		get
		{
			if (particles == null)
			{
				particles = GetComponentsInChildren<ParticleSystem>();
			}
			return particles;
		}
	}

	/// <summary>
	/// Particle群
	/// </summary>
	protected ParticleSystem[] particles = null;

	/* ============================================ */


	// Use this for initialization
	protected virtual void Start ()
	{
		//再生中ならスルー
		if (isStarted)
		{
			return;
		}
		// 1つでもawake時にPlayするものがあったら、他でe再生処理することなし
		bool started = false;
		foreach(var ps in Particles)
		{
			if(ps.playOnAwake)
			{
				started = true;
			}
		}

		isStarted = started;
		countTime = 0.0f;
	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{
		if(isStarted)
		{
			countTime += Time.deltaTime;

			if(countTime >= lifeTime)
			{
				Destroy(gameObject);
			}
		}
	}


	/// <summary>
	/// 再生開始
	/// </summary>
	public virtual void Play()
	{
		foreach(var ps in Particles)
		{
			ps.Play();
		}
		isStarted = true;
		countTime = 0.0f;
	}
	public virtual void Play(float scale)
	{
		foreach(var ps in Particles)
		{
			ps.startSize *= scale;
			ps.Play();
		}
		isStarted = true;
		countTime = 0.0f;
	}

	/// <summary>
	/// 再生終了
	/// </summary>
	public virtual void Stop()
	{
		Stop(true);
	}
	public virtual void Stop(bool isDestroy)
	{
		if(isDestroy)
		{
			Destroy(gameObject);
		}
		else
		{
			foreach(var ps in Particles)
			{
				ps.Stop();
			}
			isStarted = false;
		}
	}
}
