/*
 * Drives a tutorial message panel: Show activates it and stores a completion callback, ShowMessage
 * hands text to the AutoMessage child, and the caller then polls UpdateMessage and ActionNext each
 * frame. UpdateMessage advances the text, fast-forwarding while touch 0 reports done, and reveals
 * the next icon once the line has ended. ActionNext reports an advance only for a press that
 * starts and releases after that point. Child parts under "imgPanelBack" are looked up on first
 * use and cached. Hide needs Show to have run first, because Show is what fetches the Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

public class MessageBox : MonoBehaviour
{
  public enum AnimType
  {
    Show,
    Hide,
    /// <summary>
    /// Alias of Show, so both share one value and a callback that compares against Show also
    /// matches Open.
    /// </summary>
    Open = Show,
  }

  public delegate void FinishAnimCallBack(AnimType type);
  protected FinishAnimCallBack AnimEventCallBack;

  private Animator viewAnimation;
  private Text lblSpeaker;
  private AutoMessage message;
  private Text messageText;
  private Image imgNext;
  private CustomInputManager refInputManager;
  /// <summary>
  /// Set only by a touch-down after the line has finished and cleared by ShowMessage, so a press
  /// begun before the line ended cannot advance it.
  /// </summary>
  private bool isNextFlag = false;

  public Text LabelSpeaker
  {
    get
    {
      if (lblSpeaker == null)
      {
        lblSpeaker = transform.FindChild("imgPanelBack").FindChild("lblSpeaker").GetComponent<Text>();
      }
      return lblSpeaker;
    }
  }

  public AutoMessage Message
  {
    get
    {
      if (message == null)
      {
        message = transform.FindChild("imgPanelBack").FindChild("lblMessage").GetComponent<AutoMessage>();
      }
      return message;
    }
  }

  public Text MessageText
  {
    get
    {
      if (messageText == null)
      {
        messageText = transform.FindChild("imgPanelBack").FindChild("lblMessage").GetComponent<Text>();
      }
      return messageText;
    }
  }

  /// <summary>
  /// Returns null when the panel has no "imgNext" child, so callers check for null before touching
  /// it.
  /// </summary>
  private Image ImageNext
  {
    get
    {
      if (imgNext == null)
      {
        Transform imgTran = transform.FindChild("imgPanelBack").FindChild("imgNext");

        if (imgTran != null)
        {
          imgNext = imgTran.GetComponent<Image>();
        }
      }
      return imgNext;
    }
  }

  private CustomInputManager inputManager
  {
    get
    {
      if (refInputManager == null)
      {
        refInputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
      }
      return refInputManager;
    }
  }


  public void ShowMessage(string msg)
  {
    isNextFlag = false;

    if (ImageNext != null)
    {
      ImageNext.enabled = false;
    }
    Message.ShowMessage(msg);
  }

  public void Show(FinishAnimCallBack callBack)
  {
    if (ImageNext != null)
    {
      ImageNext.enabled = false;
    }
    gameObject.SetActive(true);
    viewAnimation = GetComponent<Animator>();
    AnimEventCallBack = callBack;
  }

  public void Hide()
  {
    viewAnimation.Play("HidePanel");
  }

  public void CallBackPopupAct(FinishAnimCallBack callback)
  {
    AnimEventCallBack = callback;
  }

  public void FinishShowAnimation()
  {
    if (AnimEventCallBack != null)
    {
      AnimEventCallBack(AnimType.Show);
    }
  }

  public void FinishHideAnimation()
  {
    if (AnimEventCallBack != null)
    {
      AnimEventCallBack(AnimType.Hide);
    }
    gameObject.SetActive(false);
  }

  public bool UpdateMessage()
  {
    // ここからメッセージボックス表示関連の処理
    Message.IsFastForward = inputManager.GetTouchDone(0);
    Message.UpdateMessage();

    if (Message.ShowStep == AutoMessage.MessageStep.EndOfLine)
    {
      // 行表示が完了したら次へ送るアイコンを表示
      if (ImageNext != null && ImageNext.enabled == false)
      {
        ImageNext.enabled = true;
      }
      return true;
    }
    return false;
  }

  public bool ActionNext()
  {
    // 行表示が完了していなければ何もしない
    if (Message.ShowStep != AutoMessage.MessageStep.EndOfLine)
    {
      return false;
    }

    // Advancing needs the down-then-up order: a release counts only after a down seen while the
    // line was already complete.
    if (inputManager.GetTouchUp(0) == true && isNextFlag == true)
    {
      return true;
    }
    else if (inputManager.GetTouchDown(0) == true)
    {
      isNextFlag = true;
    }
    return false;
  }
}
