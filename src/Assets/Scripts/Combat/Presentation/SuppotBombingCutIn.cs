/*
 * Support-bombing cut-in that advances its Animator through three voice stages. Update runs a
 * small state machine. In each state, a touch release, or the voice source holding that state's
 * clip and no longer playing, sets the matching Animator bool. StartAnimation enters the
 * operator-voice stage, and the friendly-fire animation name enters the accident stage. The Play
 * methods start the sound effect or voices through the shared sound manager. testType lets Start
 * launch a cut-in on its own.
 */
using UnityEngine;
using Quarotor.Foundation;

//支援落下攻撃演出管理
public class SuppotBombingCutIn : CutInAnimManager
{
  /// <summary>
  /// Animator bool parameter names; they must match the parameters in the Animator controller.
  /// </summary>
  private const string TransKeyOperatorVoiceFinish = "OperatorVoiceFinish";
  private const string TransKeyF2AppearVoiceFinish = "F2AppearVoiceFinish";
  private const string TransKeyAccidentVoiceFinish = "AccidentVoiceFinish";

  [SerializeField]
  private AudioClip f2ComeSound;
  [SerializeField]
  private AudioClip operatorVoice;
  [SerializeField]
  private AudioClip appearVoice;
  [SerializeField]
  private AudioClip accidentVoice;
  /// <summary>
  /// Defaults to OperatorVoice, the first enum value, so Update polls that stage even before
  /// StartAnimation is called.
  /// </summary>
  private State animState;

  /// <summary>
  /// In Start, None does nothing, CutIN runs StartAnimation, and FriendlyFire plays the
  /// friendly-fire cut-in by name.
  /// </summary>
  public UseTest testType = UseTest.None;
  public enum UseTest {
    None,
    CutIN,
    FriendlyFire,
  }

  protected override void Start ()
  {
    base.Start ();
    switch (testType) {
      case UseTest.None:
        break;
      case UseTest.CutIN:
        StartAnimation();
        break;
      case UseTest.FriendlyFire:
        StartAnimationWithName ("FriendlyFiredCutIn");
        break;
    }
  }

  private enum State {
    OperatorVoice,
    Appear,
    Accident
  }
  public override void StartAnimation ()
  {
    base.StartAnimation ();
    animState = State.OperatorVoice;
  }

  public override void StartAnimationWithName (string animName)
  {
    // The state is set before the base call plays the state; any other name leaves animState
    // unchanged.
    if (animName == "FriendlyFiredCutIn") {
      animState = State.Accident;
    }

    base.StartAnimationWithName (animName);
  }

  protected override void Update ()
  {
    base.Update ();
    switch (animState) {
      case State.OperatorVoice:
        if (CustomInputManager.Instance.GetSingleTouchUp ()) {	//入力を受け取ったら(早送りスキップ)
          AnimatorInst.SetBool (TransKeyOperatorVoiceFinish, true);
          animState = State.Appear;
        }
        // Compares the clip itself, so the transition fires only after this exact voice has been
        // loaded into the voice source and has stopped.
        if (soundManager.SourceVoice.clip == operatorVoice
          && !soundManager.SourceVoice.isPlaying) {
          AnimatorInst.SetBool (TransKeyOperatorVoiceFinish, true);
          animState = State.Appear;
        }
        break;
      
      // Stays in Appear, so the bool is set again on every frame where either condition holds.
      case State.Appear:
        if (CustomInputManager.Instance.GetSingleTouchUp ()) {	//入力を受け取ったら(早送りスキップ)
          AnimatorInst.SetBool (TransKeyF2AppearVoiceFinish, true);
          animState = State.Appear;
        }
        if (soundManager.SourceVoice.clip == appearVoice
          && !soundManager.SourceVoice.isPlaying) {
          AnimatorInst.SetBool (TransKeyF2AppearVoiceFinish, true);
          animState = State.Appear;
        }

        break;

      // Both a tap and the end of the accident voice move the machine to Appear after setting the
      // accident bool.
      case State.Accident:
        if (CustomInputManager.Instance.GetSingleTouchUp ()) {	//入力を受け取ったら(早送りスキップ)
          AnimatorInst.SetBool (TransKeyAccidentVoiceFinish, true);
          animState = State.Appear;
        }
        if (soundManager.SourceVoice.clip == accidentVoice
          && !soundManager.SourceVoice.isPlaying) {
          AnimatorInst.SetBool (TransKeyAccidentVoiceFinish, true);
          animState = State.Appear;
        }
        break;
    }
  }

  //支援機の到来音を鳴らす
  public void PlayF2ComeSound()
  {
    soundManager.PlaySE (f2ComeSound);
  }

  //オペレーターの声を鳴らす
  public void PlayOperatorVoice()
  {
    soundManager.PlayVoice (operatorVoice);
  }

  public void PlayAppearVoice()
  {
    soundManager.PlayVoice (appearVoice);
  }

  public void PlayAccidentVoice()
  {
    soundManager.PlayVoice (accidentVoice);
  }
}
