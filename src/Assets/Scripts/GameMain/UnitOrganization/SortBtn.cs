/*
 * A sort button view holding a sort type and a done flag; marking it as the button in use hides
 * its background image and shows its "sortBtnActive" child.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// ソートボタンのビュー
/// </summary>
public class SortBtn : UGUIMenuButton
{
  /// <summary>
  /// ソートボタンのテキストプロパティ
  /// </summary>
  public string BtnName
  {
    set
    {
      // Writes through to the base button's Text; there is no getter.
      Text = value;
    }
  }

  /// <summary>
  /// ソートタイププロパティ
  /// </summary>
  private int sortType;
  public int SortType
  {
    get
    {
      return sortType;
    }
    set
    {
      sortType = value;
    }
  }

  /// <summary>
  /// ソートが完了したかどうかフラグ
  /// </summary>
  private bool isDone;
  public bool IsDone
  {
    get
    {
      return isDone;
    }
    set
    {
      isDone = value;
    }
  }

  /// <summary>
  /// 使用中のソートボタンかどうかのフラグ
  /// </summary>
  private bool isUsedSortBtn;
  public bool IsUsedSortBtn
  {
    get
    {
      return isUsedSortBtn;
    }
    set
    {
      isUsedSortBtn = value;
      // Keeps the base IsUsed in step with this flag.
      IsUsed = isUsedSortBtn;

      // 使用中のボタンになった場合は背景画像を透明に、テキストをActiveにする
      if (isUsedSortBtn)
      {
        // ソートボタン背景を無効にする
        gameObject.GetComponent<Image>().enabled = false;

        // ソートボタンテキストをActiveに
        transform.FindChild("sortBtnActive").gameObject.SetActive(true);
      }
      else
      {
        // ソートボタン背景を有効にする
        gameObject.GetComponent<Image>().enabled = true;

        // ソートボタンテキストを非Activeに
        transform.FindChild("sortBtnActive").gameObject.SetActive(false);
      }
    }
  }
}
