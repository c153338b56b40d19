/*
 * Shows a damage number or a miss label above a unit, then over animTime seconds floats it up by
 * moveLength while fading it out, and finally deactivates itself. StartAnim sets the text, color,
 * position and scale and restarts the timer that Update advances each frame.
 */
using UnityEngine;

/// <summary>
/// ユニットSDの上に出るダメージ数値
/// 表示すると上に浮かびながら消えていく
/// </summary>
public class SDDamageText : MonoBehaviour
{
	private const string MissText = "MISS";

	[SerializeField]
	private Color normalColor = Color.white;		//通常ダメージの色
	[SerializeField]
	private Color criticalColor = Color.yellow;		//クリティカルの色
	[SerializeField]
	private Color missColor = Color.gray;			//ミスの色
	[SerializeField]
	private float animTime = 1.0f;					//表示している時間
	[SerializeField]
	private float moveLength = 0.3f;				//浮かび上がる距離
	[SerializeField]
	private float criticalScale = 1.5f;				//クリティカル時の拡大率

	private TextMesh textMesh;
	private TextMesh LabelDamage {
		get {
			if (textMesh == null)
				textMesh = GetComponent<TextMesh>();
			return textMesh;
		}
	}

	private bool isInitialized;
	private bool isAnimating;
	private float animTimeCount;
	private Vector3 basePosition;
	private Vector3 baseScale;
	private Color baseColor;

	//ダメージ表示開始
	public void StartAnim(int damage, bool isCritical, bool isHit)
	{
		//表示前の位置と大きさを基準にする
		if (!isInitialized) {
			// Only the first call captures the resting position and scale. Later calls reuse them,
			// so a text reused mid-float restarts from the same spot and a critical hit's enlarged
			// scale never compounds.
			basePosition = transform.localPosition;
			baseScale = transform.localScale;
			isInitialized = true;
		}

		if (!isHit) {
			LabelDamage.text = MissText;
			baseColor = missColor;
		} else {
			LabelDamage.text = damage.ToString();
			baseColor = isCritical ? criticalColor : normalColor;
		}
		LabelDamage.color = baseColor;
		transform.localPosition = basePosition;
		transform.localScale = (isHit && isCritical) ? baseScale * criticalScale : baseScale;

		animTimeCount = 0f;
		isAnimating = true;
		gameObject.SetActive(true);
	}

	private void Update()
	{
		if (!isAnimating)
			return;

		animTimeCount += Time.deltaTime;
		// Progress runs from 0 to 1; with the defaults, 0.5 s elapsed puts the text 0.15 above its
		// base at alpha 0.5.
		float ratio = Mathf.Clamp01(animTimeCount / animTime);

		//浮かび上がりながら消える
		transform.localPosition = basePosition + Vector3.up * (moveLength * ratio);
		Color color = baseColor;
		color.a = 1f - ratio;
		LabelDamage.color = color;

		if (animTimeCount >= animTime) {
			isAnimating = false;
			gameObject.SetActive(false);
		}
	}
}
