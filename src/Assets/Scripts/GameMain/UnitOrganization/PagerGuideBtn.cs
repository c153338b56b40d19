using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ページャーのボタンです
/// </summary>
public class PagerGuideBtn : UGUIMenuButton
{
  private int pageNo;
  private Color32 pagerColor;

  public int PageNo
  {
    get { return pageNo; }
    set
    {
      pageNo = value;
      transform.FindChild("Text").gameObject.GetComponent<Text>().text = (pageNo + 1).ToString();
    }
  }

  public Color32 PagerColor
  {
    get { return pagerColor; }
    set
    {
      pagerColor = value;
      transform.FindChild("Text").gameObject.GetComponent<Text>().color = pagerColor;
    }
  }

  // Use this for initialization
  protected override void Awake()
  {
    base.Awake();
  }

  // Use this for initialization
  protected override void Start()
  {
    // SerializeFieldから呼び出す場合はStartでは呼ばれない
    base.Start();
  }

  // Update is called once per frame
  protected override void Update()
  {
    base.Update();
  }

  /// <summary>
  /// ボタンクリック時の処理
  /// </summary>
  protected override void ActionDone()
  {

  }
}
