/*
 * Shows the turn-start banner. StartAnimation picks the text from the turn side and combat mode,
 * loads the matching banner sprite, then shows the panel and plays the player or enemy animation.
 * StartAnimCutin shows the player banner with custom text. Callers poll IsFinishAnimation: the
 * first tap jumps the current clip to 90%, but the result turns true only after FinishAnimation is
 * called. Awake layers the trails above the banner canvas and hides everything.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

public class TurnNoticeCutIn : MonoBehaviour
{
  //ターン開始を伝えるアニメーション名
  private const string AnimNamePlayerTurnNotice = "PlayerTurnNoticeCutIn";
  private const string AnimNameEnemyTurnNotice = "EnemyTurnNoticeCutIn";
  /// <summary>
  /// The trailing space separates the turn number, so turn 3 reads "プレイヤーターン 3"; the maneuver text
  /// has no space, and the number follows it directly.
  /// </summary>
  private const string PlayerTurnText = "プレイヤーターン ";
  private const string EnemyTurnText = "マグマ軍ターン ";
  private const string MaeneuverEnemyTurnText = "相手軍ターン";

  //アニメーター　キャッシュ用
  private Animator cutInAnimator;
  private Animator CutInAnimator {
    get {
      if (cutInAnimator == null) {
        cutInAnimator = GetComponent<Animator> ();
      }
      return cutInAnimator;
    }
  }

  //帯部分のキャンバス(ルートキャンバス)
  private Canvas rootCanvas;
  private Canvas RootCanvas {
    get {
      if (rootCanvas == null) {
        // If the named child is missing, GetComponent is called on null and throws.
        rootCanvas = transform.FindChild ("NoticeCutinCanvas").GetComponent<Canvas> ();
      }
      return rootCanvas;
    }
  }

  //パネル
  private Image imgPanel;
  private Image ImagePanel {
    get {
      if (imgPanel == null) {
        imgPanel = RootCanvas.transform.FindChild ("imgPanel").GetComponent<Image> ();
      }
      return imgPanel;
    }
  }

  //ターンを通知するText
  private Text lblTurnNotice;
  private Text LabelTurnNotice {
    get {
      if (lblTurnNotice == null) {
        // Panel, then mask, then label; every level must exist under the panel.
        lblTurnNotice = ImagePanel.transform.FindChild ("mask").FindChild ("labelTurnNotice").GetComponent<Text> ();
      }
      return lblTurnNotice;
    }
  }

//再生中かのフラグ
  private bool isPlayAnimation;

  private TrailRenderer[] trails = null;

  //早送り済みかのフラグ
  private bool isFastForwardFlag = false;

  /// <summary>
  /// Collects all TrailRenderers under this object once and caches them.
  /// </summary>
  private TrailRenderer[] Trails {
    get {
      if (trails == null) {
        trails = transform.GetComponentsInChildren<TrailRenderer> ();
      }
      return trails;
    }
  }

  // Use this for initialization
  void Awake ()
  {
    foreach (TrailRenderer trail in Trails) {
      // One above the banner canvas, so the trails draw over the banner. The value is read only
      // once, in Awake.
      trail.sortingOrder = RootCanvas.sortingOrder + 1;
    }

    // Hides the banner until a start call. This also fills the cached cutInAnimator field that
    // IsFinishAnimation reads directly.
    Stop ();
  }

  //ターン通知アニメーションを開始する
  public void StartAnimation (
    bool isPlayerTurn,
    int TurnCount,
    CombatDef.CombatMode combatType)
  {
    string animation = isPlayerTurn ? AnimNamePlayerTurnNotice : AnimNameEnemyTurnNotice;
    //テキスト設定
    if (isPlayerTurn) {
      LabelTurnNotice.text = PlayerTurnText + TurnCount.ToString ();
    }
    else {
      // Maneuver and pvp share the neutral opponent text; raid and every other mode use the
      // enemy-army text.
      switch (combatType) {
        case CombatDef.CombatMode.maneuver:
        case CombatDef.CombatMode.pvp:
          LabelTurnNotice.text = MaeneuverEnemyTurnText + TurnCount.ToString ();
          break;
        case CombatDef.CombatMode.raid:
        default:
          LabelTurnNotice.text = EnemyTurnText + TurnCount.ToString ();
          break;
      }
    }

    //帯の画像を指定する
    ImagePanel.sprite = Resources.Load<Sprite> (
      isPlayerTurn ? "Images/CombatView/battle_obi_p" : "Images/CombatView/battle_obi_e"
    );

    ImagePanel.gameObject.SetActive (true);
    CutInAnimator.Play (animation);
    CutInAnimator.enabled = true;
    isPlayAnimation = true;
    // Cleared on each start, so every banner can be skipped once.
    isFastForwardFlag = false;
  }

  //自軍ターンカットイン
  public void StartAnimCutin( string msg )
  {
    // Always uses the player animation and sprite; only the text differs.
    string animation = AnimNamePlayerTurnNotice;
    //テキスト設定
    LabelTurnNotice.text = msg;

    //帯の画像を指定する
    ImagePanel.sprite = Resources.Load<Sprite> (
      "Images/CombatView/battle_obi_p" 
    );

    ImagePanel.gameObject.SetActive (true);
    CutInAnimator.Play (animation);
    CutInAnimator.enabled = true;
    isPlayAnimation = true;
    isFastForwardFlag = false;
  }

  //演出を終了する
  public void FinishAnimation ()
  {
    isPlayAnimation = false;
    Stop ();
  }

  //演出が終了しているかを取得する
  public bool IsFinishAnimation ()
  {
    //ここで早送り実装
    if (cutInAnimator.enabled) {
      if (isFastForwardFlag == false) {	//早送りしてなければ
        if (CustomInputManager.Instance.GetSingleTouchUp ()) {	//入力を受け取ったら
          isFastForwardFlag = true;
          // Reads layer 0 and takes the first clip; indexing [0] throws if no clip is active.
          // Restarting at normalized time 0.9 means a 2-second clip resumes at 1.8 s.
          AnimatorClipInfo[] animClips = cutInAnimator.GetCurrentAnimatorClipInfo (0);
          cutInAnimator.Play (animClips [0].clip.name, 0, 0.9f);	//再生位置を指定して再生
        }
      }
    }
    // Skipping only shortens the clip; the result changes only after FinishAnimation clears the
    // flag.
    return (!isPlayAnimation);
  }

  public void Stop ()
  {
    // Leaves isPlayAnimation unchanged, so calling Stop alone does not make IsFinishAnimation
    // return true.
    CutInAnimator.enabled = false;
    ImagePanel.gameObject.SetActive (false);
  }
}
