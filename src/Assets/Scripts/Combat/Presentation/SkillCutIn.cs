using UnityEngine;

/// <summary>
/// スキル発動時の演出(スキル名・スキル効果のカットイン)
/// 一定時間で自動で破棄されるが、タッチで早送りされた時はすぐに終わらせる
/// </summary>
public class SkillCutIn : MonoBehaviour
{
	//演出を終了する
	public void FinishCutIn()
	{
		Destroy(gameObject);
	}
}
