/*
 * Extends the tutorial flow for the home screen: ShowAndInit places a focus arrow under a
 * section-specific root, and DecodeCommand looks up the current textIndex in cmdBuffer to open or
 * close a life-cycle banner popup. Opening the banner instantiates the popup, hides the operator
 * and message, and parks showStep in PanelShowWait. SetLifeCycleMode(Close) undoes that, returns
 * showStep to TextMessage and moves on with ShowNext. HideLifeCycleBanner relies on lifeCyclePopup
 * having been created by ShowLifeCycleBanner.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialHome : TutorialBase
{
  public enum LifeCycleMode
  {
    None,
    Open,
    Close,
  }

  public LifeCycleMode lifeCycleMode;


  /// <summary>
  /// フォーカス矢印
  /// </summary>
  Transform focusArrow;

  /// <summary>
  /// ライフサイクルバナーのイメージ
  /// </summary>
  Transform lifeCycleImage;

  /// <summary>
  /// チュートリアルシナリオから、行番号とコマンドを管理する辞書
  /// </summary>
  static Dictionary<string, int> tv;

  public override void ShowAndInit(TutorialDef.Section section, Sprite standSprite = null)
  {
    base.ShowAndInit(section, standSprite);

    focusArrow = transform.FindChild("FocusArrow");

    switch (section)
    {
      case TutorialDef.Section.HomeToSally:
        focusArrow.SetParent(transform.FindChild("FocusRootSally"));
        break;
      // The arrow is hidden here, so the scale and position reset below is skipped; its position
      // is zeroed explicitly instead.
      case TutorialDef.Section.OrderList:
        focusArrow.SetParent(transform.FindChild("FocusRootOrder"));
        focusArrow.transform.localPosition = Vector3.zero;
        focusArrow.gameObject.SetActive(false);
        break;
      case TutorialDef.Section.Repair:
        focusArrow.SetParent(transform.FindChild("FocusRootRepair"));
        break;
      default:
        focusArrow.gameObject.SetActive(false);
        break;

    }

    // フォーカス矢印が利用される場合はスケールをクリアし、位置をクリア
    if (focusArrow.gameObject.activeSelf)
    {
      focusArrow.transform.localScale = Vector3.one;
      focusArrow.transform.localPosition = Vector3.zero;
    }
  }

  /// <summary>
  /// フォーカス矢印のアクティブ状態を一括で処理する
  /// </summary>
  /// <param name="isActive"></param>
  public void SetFoucusAllowActive(bool isActive = true)
  {
    if (focusArrow != null)
    {
      focusArrow.gameObject.SetActive(isActive);
    }
  }

  // ライフサイクルバナー表示
  public void SetLifeCycleImageActive()
  {
    if (lifeCycleImage != null)
    {

      lifeCycleImage.gameObject.SetActive(true);
    }
  }

  public void DecodeCommand()
  {
    DebugEx.Log("textIndex: " + textIndex);
    // Text indexes with no entry, and command strings other than the two below, leave the scene
    // unchanged.
    if (cmdBuffer.ContainsKey(textIndex))
    {
      switch (cmdBuffer[textIndex])
      {
        case "ShowLifeCycle":
          DebugEx.Log("ShowLifeCycle");
          ShowLifeCycleBanner();
          break;
        case "HideLifeCycle":
          DebugEx.Log("HideLifeCycle");
          HideLifeCycleBanner();
          break;
      }
    }
  }

  protected void ShowLifeCycleBanner()
  {
    SetFoucusAllowActive(false);
    lifeCyclePopup = Instantiate(Resources.Load<GameObject>("Prefabs/HomeView/Popup/PopupLifeCycle"));
    lifeCyclePopup.transform.SetParent(transform);
    // Index 0 makes the banner the first child, so in UGUI it is drawn behind the tutorial's other
    // children.
    lifeCyclePopup.transform.SetSiblingIndex(0);
    lifeCyclePopup.transform.localPosition = Vector3.zero;
    lifeCyclePopup.transform.localScale = Vector3.one;
    lifeCyclePopup.name = "LifeCycleBanner";
    Anim.Play("HomeOperatorHide");
    Message.gameObject.SetActive(false);
    SetLifeCycleMode(LifeCycleMode.Open);
  }

  protected void HideLifeCycleBanner()
  {
    lifeCyclePopup.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    Anim.Play("HomeOperatorShow");
    Message.gameObject.SetActive(true);
  }

  /// <summary>
  /// None changes nothing; Open only parks the text in PanelShowWait, while Close also hides the
  /// banner and shows the next text.
  /// </summary>
  public void SetLifeCycleMode(LifeCycleMode mode)
  {
    if (mode == LifeCycleMode.Open)
    {
      showStep = ShowStep.PanelShowWait;
    }

    if (mode == LifeCycleMode.Close)
    {
      showStep = ShowStep.TextMessage;
      HideLifeCycleBanner();
      ShowNext();
    }
  }

}
