/*
 * Reads one section of a tutorial scenario from a text asset and shows its messages one at a time
 * in a child message box, with an operator image and a speaker label. ShowAndInit clears the old
 * state and parses the section into textList, speakerName and cmdBuffer. The panel then stays in
 * PanelShowWait until FinishShowAnimation shows the message at textIndex. UpdateMessage and
 * ClickAction forward to the message box, and ShowNext advances through the messages until
 * EndLine. Hide plays the hide animation, and FinishHideAnimation deactivates the object and may
 * destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialBase : MonoBehaviour
{
  /// <summary>
  /// UpdateMessage does nothing in PanelShowWait; FinishShowAnimation moves to TextMessage, and
  /// ShowNext sets EndLine after the last entry.
  /// </summary>
  public enum ShowStep
  {
    PanelShowWait,
    TextMessage,
    EndLine,
  }

  // テキスト参照
  [SerializeField]
  protected TextAsset textDat;

  // ライフサイクルバナー
  protected GameObject lifeCyclePopup;

  protected int textIndex;
  protected int lineCount;

  protected MessageBox messageBox;
  protected Image imgOperator;
  protected Text lblSpeaker;

  protected List<string> textList = new List<string>();
  /// <summary>
  /// Maps a message index to a command name; ReadStrings fills it and ShowAndInit clears it.
  /// </summary>
  protected Dictionary<int, string> cmdBuffer = new Dictionary<int, string>();

  protected Animator anim;
  protected ShowStep showStep;

  protected string speakerName = string.Empty;

  bool isNeedDestroy;

  public int TextIndex
  {
    get { return textIndex; }
  }

  public int LineCount
  {
    get { return lineCount; }
  }

  public MessageBox Message
  {
    get
    {
      if (messageBox == null)
      {
        messageBox = transform.FindChild("MessageBox").GetComponent<MessageBox>();
      }
      return messageBox;
    }
  }

  public Image ImageOperator
  {
    get
    {
      if (imgOperator == null)
      {
        imgOperator = transform.FindChild("imgOperator").GetComponent<Image>();
      }
      return imgOperator;
    }
  }

  public Text LabelSpeaker
  {
    get
    {
      if (lblSpeaker == null)
      {
        lblSpeaker = Message.transform.FindChild("imgPanelBack").FindChild("lblSpeaker").GetComponent<Text>();
      }
      return lblSpeaker;
    }
  }

  public Animator Anim
  {
    get
    {
      if (anim == null)
      {
        anim = GetComponent<Animator>();
      }
      return anim;
    }
  }

  public ShowStep CurrentStep
  {
    get { return showStep; }
  }


  public virtual void Show(int idx)
  {
    Show(idx, null);
  }

  /// <summary>
  /// Keeps the already parsed textList and only restarts display at idx; the old operator texture
  /// is unloaded before the new sprite is set.
  /// </summary>
  public virtual void Show(int idx, Sprite standSprite)
  {
    if (standSprite != null)
    {
      Resources.UnloadAsset(ImageOperator.sprite.texture);
      ImageOperator.sprite = standSprite;
    }
    showStep = ShowStep.PanelShowWait;
    gameObject.SetActive(true);
    ResetText();
    textIndex = idx;
  }

  public virtual void ShowAndInit(TutorialDef.Section section, Sprite standSprite = null)
  {
    if (standSprite != null)
    {
      ImageOperator.sprite = standSprite;
      ImageOperator.SetNativeSize();
    }
    showStep = ShowStep.PanelShowWait;
    textIndex = 0;
    gameObject.SetActive(true);
    ResetText();
    textList.Clear();
    cmdBuffer.Clear();
    ReadStrings(section);
  }

  protected void ReadStrings(TutorialDef.Section section)
  {
    string[] lines = textDat.text.Split('\n');
    bool isValid = false;
    for (int i = 0; i < lines.Length; i++)
    {

      string line = lines[i];
      if (line.Length <= 0)
        continue;
      line = line.Trim();

      // Takes the text between the first and last double quote: Text "Hello" gives idx 6, last 11
      // and Hello; with fewer than two quotes lineString stays empty.
      var idx = line.IndexOf('"') + 1;
      var last = line.LastIndexOf('"');
      string lineString = string.Empty;
      if (idx >= 0 && last >= 0 && idx < last)
      {
        lineString = line.Substring(idx, last - idx);
      }
      // Lines are skipped until a Section line whose quoted name equals the enum name of section.
      if (line.StartsWith("Section") && lineString == section.ToString())
      {
        isValid = true;
        continue;
      }
      if (!isValid)
        continue;

      // A later Speaker line replaces the earlier one, so one name applies to the whole section.
      if (line.StartsWith("Speaker"))
      {
        speakerName = lineString;
      }
      else if (line.StartsWith("Text"))  // Text指定
      {
        textList.Add(lineString);
      }
      else if (line.StartsWith("ShowLifeCycle"))
      {
        DebugEx.Log("interpret tuto scenario: ShowLifeCycle, messageIndex=" + 2);
        textList.Add(lineString);
        cmdBuffer.Add(2, "ShowLifeCycle");
      }
      else if (line.StartsWith("HideLifeCycle"))
      {
        DebugEx.Log("interpret tuto scenario: HideLifeCycle, messageIndex=" + 3);
        textList.Add(lineString);
        cmdBuffer.Add(3, "HideLifeCycle");
      }
      else if (line.StartsWith("End"))	 // 終端
      {
        lineCount = textList.Count;
        isValid = false;
        break;
      }
    }
  }

  public virtual bool UpdateMessage()
  {
    if (showStep == ShowStep.PanelShowWait)
    {
      return false;
    }

    return Message.UpdateMessage();
  }

  public virtual bool ClickAction()
  {
    return Message.ActionNext();
  }

  /// <summary>
  /// On reaching textList.Count the shown message stays as it was and only the step becomes
  /// EndLine.
  /// </summary>
  public virtual void ShowNext()
  {
    textIndex++;

    // 最後のメッセージを読み終えていない場合は次のメッセージを読み込む
    if (textIndex < textList.Count)
    {
      Message.ShowMessage(textList[textIndex]);
      showStep = ShowStep.TextMessage;
    }
    else
    {
      showStep = ShowStep.EndLine;
    }
  }

  /// <summary>
  /// With three messages, index 2 gives 2 &gt;= 2, true; an empty list gives -1, so it is true at
  /// once.
  /// </summary>
  public virtual bool IsLastLine()
  {
    return textIndex >= textList.Count - 1;
  }

  public virtual void Hide(bool destroyFlag = false)
  {
    isNeedDestroy = destroyFlag;
    Anim.Play("TutorialHide");
  }

  public void FinishShowAnimation()
  {
    Message.LabelSpeaker.enabled = true;
    Message.MessageText.enabled = true;
    Message.LabelSpeaker.text = speakerName;
    Message.ShowMessage(textList[textIndex]);
    showStep = ShowStep.TextMessage;
  }

  public virtual void FinishHideAnimation()
  {
    ResetText();
    gameObject.SetActive(false);
    if (isNeedDestroy)
    {
      if (imgOperator != null && imgOperator.sprite.texture != null)
      {
        Resources.UnloadAsset(imgOperator.sprite.texture);
      }
      Destroy(gameObject);
    }
  }

  protected virtual void ResetText()
  {
    Message.LabelSpeaker.text = string.Empty;
    Message.MessageText.text = string.Empty;
    Message.LabelSpeaker.enabled = false;
    Message.MessageText.enabled = false;
  }
}
