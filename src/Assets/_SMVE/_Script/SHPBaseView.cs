using UnityEngine;

//
//
//  ショップ画面のパネルの基底
//  画面から開く・閉じるの指示を受ける
//
//

public class SHPBaseView : MonoBehaviour {

    /// <summary>
    /// パネルを開く
    /// </summary>
    public virtual void Open()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// パネルを閉じる
    /// </summary>
    public virtual void Close()
    {
        this.gameObject.SetActive(false);
    }
}
