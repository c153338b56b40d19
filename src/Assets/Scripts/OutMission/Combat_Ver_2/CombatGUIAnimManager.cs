using UnityEngine;

/// <summary>
/// 戦闘UIアニメーション管理クラス
/// 作成日：2015/12/14
/// </summary>
public class CombatGUIAnimManager : MonoBehaviour {
  //========================================================================
  // フィールド
  //========================================================================
  //========================================
  // private
  //========================================
  bool isEndAnimation; // アニメーションの終了通知用
  Animator animatorInstance; // アニメーターインスタンス保持変数
  bool isAnimating; // アニメーション中判定

  /// <summary>
  /// アニメーター取得プロパティ
  /// コンポーネントを返す
  /// </summary>
  public Animator AnimatorInst {
    get {
      // アニメーターのインスタンスがnullだったらアニメーターコンポーネントを取得して返す
      if (animatorInstance == null) { animatorInstance = GetComponent<Animator>(); }
      return animatorInstance;
    }
  }

  /// <summary>
  /// アニメーション中かどうか取得プロパティ
  /// </summary>
  public bool IsAnimating { get { return isAnimating; } }

  //========================================================================
  // MonoBehaviour関数群
  //========================================================================
  /// <summary>
  /// 起動時に1度だけ呼ばれる
  /// </summary>
  void Awake () {

  }

  /// <summary>
  /// Updateが始まる前に1度だけ呼ばれる
  /// </summary>
	void Start () {
    isAnimating = false;
	}

  /// <summary>
  /// 毎フレーム通過
  /// </summary>
  void Update () {

  }

  /// <summary>
  /// パラメータのリセット
  /// 他の関数から頻繁に使用する場合のリセット用
  /// </summary>
  public void ResetParams() {
    isEndAnimation = false;
    isAnimating = false;
  }

  /// <summary>
  /// アニメーター開始
  /// </summary>
  public void StartAnimation() {
    isEndAnimation = false;
    isAnimating = true;
  }

  /// <summary>
  /// アニメーター開始
  /// 再生されるアニメーションも変更する
  /// </summary>
  /// <param name="animName">再生するアニメーション名</param>
  public void StartAnimationWithName(string animName) {
    AnimatorInst.Play(animName);
    isEndAnimation = false;
    isAnimating = true;
  }

  /// <summary>
  /// アニメーション終了時にAnimEventから呼ばれる
  /// </summary>
  public void FinishAnimation() {
    isEndAnimation = true;
    isAnimating = false;
  }

  /// <summary>
  /// アニメーター終了の確認
  /// アニメーションが終了してたらtrueを返す
  /// </summary>
  /// <returns></returns>
  public bool CheckEndAnimation() {
    return isEndAnimation;
  }
}
