/*
 * Tab button for the repair screen that carries its tab number and toggles a child Dummy image
 * alongside the base button's IsUsed flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class RLTabSwitchBtn : UGUIMenuButton {
    [SerializeField]
    private int myTabNum;                           // 自分のメニューの番号
    private Image refDummyImg;                        // ダミー画像

    // 自身のメニュー番号を返す
    public int TabNum {
        get {
            return myTabNum;
        }
        set {
            myTabNum = value;
        }
    }

    //ダミー画像を参照する
    public Image DummyImg {
        get {
            if(refDummyImg == null) {
                refDummyImg = transform.FindChild("Dummy").GetComponent<Image>();
            }
            return refDummyImg;
        }
    }

    /// <summary>
    /// タブボタンの状態設定と、ダミー画像の表示を変更する
    /// </summary>
    /// <param name="possibleInput">有効/無効：true/false</param>
    public void ChangeEnable(bool possibleInput) {
        // IsUsed is set opposite to the input while Dummy follows the input, so enabling gives
        // IsUsed false and shows Dummy.
        IsUsed = !possibleInput;
        DummyImg.enabled = possibleInput;
    }
    /// <summary>
    /// タブボタンの表示をクリック不可状態に変更する
    /// </summary>
    public void ClickDisable() {
        // Sets IsUsed the same way as ChangeEnable(false), but shows Dummy instead of hiding it.
        IsUsed = true;
        DummyImg.enabled = true;
    }
}
