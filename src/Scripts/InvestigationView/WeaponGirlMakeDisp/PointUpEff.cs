/*
 * Shows a gained point count as "+N Pt" on a label, plays the PointUp animation, then destroys its
 * own object once dispTime seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

// 限定製造ポイント獲得の演出
// 獲得ポイントを表示してアニメを再生し、再生が終わったら消える
public class PointUpEff : MonoBehaviour {

	[SerializeField] Text lblPoint;

	// 演出の表示時間
	[SerializeField] float dispTime = 1.5f;

	int pointNum;
	public int PointNum {
		get { return pointNum; }
		set {
			pointNum = value;
			// The label is rewritten as soon as the value is set, so setting it before
			// PlayAnimation shows the right text from the first frame.
			lblPoint.text = "+" + pointNum + "Pt";
		}
	}

	public void PlayAnimation() {
		GetComponent<Animator>().Play("PointUp");
		Destroy(gameObject, dispTime);
	}
}
