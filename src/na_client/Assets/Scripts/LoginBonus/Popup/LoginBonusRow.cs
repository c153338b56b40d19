/*
 * Drives one reward cell on a login bonus card through Inspector-assigned references. SetRewardImg
 * sets the icon and count, and SetBlinkEffect adds a star effect for one reward type. The
 * remaining methods switch the frame animator, the stamp image and the stamp animator on or off to
 * show the unreceived, received, being-stamped and next states.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナス1字分のクラス
/// </summary>
public class LoginBonusRow : MonoBehaviour
{
	//--------------------------------------
	//クラス：定数
	//--------------------------------------

	//光演出を出す報酬タイプ
	private const string TypeGoldenBox = "12_3";


	//--------------------------------------
	//クラス：変数
	//--------------------------------------

	//アニメーター（報酬フレーム）
	[SerializeField]
	private Animator animatorFrame = null;

	//画像（報酬アイコン）
	[SerializeField]
	private Image imgReward = null;

	//画像（スタンプ）
	[SerializeField]
	private Image imgStamp = null;

	//画像（スタンプアニメーション）
	[SerializeField]
	private Animator animatorStamp = null;

	//テキスト（報酬数）
	[SerializeField]
	private Text lblNum = null;

	//テキスト（報酬数(ベース)）
	[SerializeField]
	private Text lblBaseNum = null;


	/// <summary>
	/// アイコン画像の設定
	/// </summary>
	public void SetRewardImg(Sprite img, int num = 0)
	{
		imgReward.sprite = img;
		// The count is shown only above 1: num 3 writes "×3" to both labels, while the default 0
		// or 1 clears them.
		if(num > 1)
		{
			lblNum.text = "×" + num;
			lblBaseNum.text = "×" + num;
		}
		else
		{
			lblNum.text = string.Empty;
			lblBaseNum.text = string.Empty;
		}
	}

	/// <summary>
	/// 光演出の設定
	/// </summary>
	public void SetBlinkEffect(string type)
	{
		//報酬タイプが比較用文字列と一致したらエフェクト生成
		switch(type)
		{
		// Only an exact match of TypeGoldenBox spawns the effect, and any other string (null
		// included) does nothing. Each matching call adds another effect instance under this row
		// at local zero with unit scale.
		case TypeGoldenBox:
			Transform blinkStarEff = (Transform)Instantiate(Resources.Load<Transform>("Prefabs/Common/Effect/BlinkStarEff"));
			blinkStarEff.SetParent(transform);
			blinkStarEff.localPosition = Vector3.zero;
			blinkStarEff.localScale = Vector3.one;
			break;
		}
	}

	/// <summary>
	/// スタンプ押操作
	/// </summary>
	public void PlayGetReward()
	{
		// Turning the animators on starts the frame and stamp animations. The stamp image is also
		// enabled so the animated stamp is visible.
		animatorFrame.enabled = true;
		imgStamp.enabled = true;
		animatorStamp.enabled = true;
	}

	/// <summary>
	/// 次の報酬へ
	/// </summary>
	public void PlayNextReward()
	{
		animatorFrame.enabled = true;
	}

	/// <summary>
	/// スタンプ押操作停止
	/// </summary>
	public void StopGetReward()
	{
		// Only the frame animator stops here; the stamp image and stamp animator keep their
		// current state.
		animatorFrame.enabled = false;
	}

	/// <summary>
	/// 未受取状態
	/// </summary>
	public void UnreceivedReward()
	{
		//スタンプアニメーション、スタンプ画像を停止、非表示にする
		animatorFrame.enabled = false;
		// Hiding the stamp image marks the cell as not yet received.
		imgStamp.enabled = false;
	}

	/// <summary>
	/// 受取済み状態
	/// </summary>
	public void RecievedReward()
	{
		//スタンプ画像を表示、スタンプアニメーションを停止する
		animatorFrame.enabled = false;
		// The stamp image stays visible with its frame animation stopped, which is the settled
		// look for a day already claimed.
		imgStamp.enabled = true;
	}
}
