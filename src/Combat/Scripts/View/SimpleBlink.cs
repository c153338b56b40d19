/*
 * Pulses an Image's alpha in a triangle wave between 0 and maxAlpha until told to finish, then
 * fades out linearly from its current alpha and destroys its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面を点滅させる演出(レイドボス出現の警告など)
/// Init()で画面に合わせて点滅を始め、SetTriggerFinishState()で終わりに入る: フェードアウトして自分を破棄する
/// </summary>
public class SimpleBlink : MonoBehaviour
{
	[SerializeField]
	private float blinkInterval = 0.5f;		//点滅の間隔(明るくなって暗くなるまで)
	[SerializeField]
	private float maxAlpha = 0.6f;			//一番明るい時のアルファ
	[SerializeField]
	private float fadeOutTime = 0.5f;		//終わりのフェードアウトの時間

	private Image imgBlink;
	private Image ImageBlink
	{
		get { return imgBlink ?? (imgBlink = GetComponent<Image>()); }
	}

	private float timeCount = 0f;
	private bool isFinish = false;

	/// <summary>
	/// 親に合わせて置き、点滅を始める
	/// </summary>
	public void Init()
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		timeCount = 0f;
		isFinish = false;
		// Starts fully transparent, matching timeCount 0 in the wave.
		ImageBlink.SetAlpha(0f);
	}

	/// <summary>
	/// 点滅を終わらせる. 今の明るさからフェードアウトする
	/// </summary>
	public void SetTriggerFinishState()
	{
		if (isFinish)
		{
			return;
		}
		isFinish = true;
		// Current alpha is converted into remaining fade time so the fade continues from the
		// current brightness: alpha 0.3 with maxAlpha 0.6 and fadeOutTime 0.5 leaves 0.25 seconds.
		timeCount = ImageBlink.color.a / maxAlpha * fadeOutTime;
	}

	void Update()
	{
		if (isFinish)
		{
			timeCount -= Time.deltaTime;
			if (timeCount <= 0f)
			{
				Destroy(gameObject);
				return;
			}
			ImageBlink.SetAlpha(timeCount / fadeOutTime * maxAlpha);
			return;
		}

		timeCount += Time.deltaTime;
		if (timeCount >= blinkInterval)
		{
			// Subtracting rather than zeroing keeps the overshoot, so cycles do not drift with
			// frame time.
			timeCount -= blinkInterval;
		}
		//間隔の前半で明るく、後半で暗くする
		float rate = timeCount / blinkInterval;
		// With interval 0.5, timeCount 0.125 gives rate 0.25 and alpha 0.5 × 0.6 = 0.3; the peak
		// of 0.6 comes at rate 0.5.
		ImageBlink.SetAlpha((rate < 0.5f ? rate * 2f : (1f - rate) * 2f) * maxAlpha);
	}
}
