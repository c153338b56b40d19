/*
 * Shows the character-obtained effect. CreateGetDeliEff instantiates the effect prefab under this
 * view, puts the sprite preloaded by GetDeliResManager on both the character and silhouette
 * renderers, and writes the obtained character's name into the message text. CreateNextBtn adds
 * the tap-to-continue object separately, ActionSelBtn passes a button value straight into the main
 * view's ivstat, and Close removes both objects. The preload must have finished first, or both
 * renderers get a null sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲットデリバラブルズ エフェクト クラス
/// </summary>
public class GetDeliverablesEffect : IVBaseView {

    public const int IV_GET_DELI_BTN_NONE = 0;
    public const int IV_GET_DELI_BTN_NEXT = 1;

    public GameObject getDeliEffPrefab;            //  ゲットデリバラブルズ 獲得キャラ
    public GameObject getDeliEffNextBtnPrefab;     //  ゲットデリバラブルズ 次へ進む

    private InvestigationView main;
    InvestigationView Main
    {
        get {
            if( main == null )
            {
                // Looked up by GameObject name on first use and then cached; if no object named
                // MainCamera exists, GetComponent is called on null and throws.
                main = GameObject.Find("MainCamera").GetComponent<InvestigationView>();
            }
            return main;
        }
    }

    GameObject getDeliEffObj;
    GameObject getDeliEffNextBtnObj;        //  ゲットデリバラブルズ 次へ進む

    /// <summary>
    /// ゲットデリバラブルズ 獲得エフェクトの生成
    /// </summary>
    public void CreateGetDeliEff()
    {
        getDeliEffObj = Instantiate<GameObject>(getDeliEffPrefab);           //     配布アイテムエフェクト
        getDeliEffObj.transform.SetParent(this.transform);

        // キャラクター画像のセット
        getDeliEffObj.transform.FindChild("images").FindChild("chara").FindChild("charaImg").GetComponent<SpriteRenderer>().sprite = GetDeliResManager.Instance.GetObtainCharaSprite();
        getDeliEffObj.transform.FindChild("images").FindChild("chara").FindChild("silhouetteImg").GetComponent<SpriteRenderer>().sprite = GetDeliResManager.Instance.GetObtainCharaSprite();

        //メッセージウィンドウを生成
        CreateMsgWindow();
    }

    public void DeleteGetDeliEff()
    {
        if (getDeliEffObj != null) { Destroy(getDeliEffObj); }
    }

    /// <summary>
    /// メッセージウィンドウの生成
    /// </summary>
    public void CreateMsgWindow()
    {
        // Does nothing until CreateGetDeliEff has made the effect object.
        if (getDeliEffObj != null)
        {
            getDeliEffObj.transform.FindChild("images").FindChild("messageCanvas").FindChild("imgPanelBack").FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = Main.wgMakeGetCharaData.name + "を獲得しました！";
        }
    }

    /// <summary>
    /// 画面タップの作成
    /// </summary>
    public void CreateNextBtn()
    {
        // Removing the old object first means repeated calls leave at most one tap object
        // referenced.
        DeleteNextBtn();
        getDeliEffNextBtnObj = Instantiate<GameObject>(getDeliEffNextBtnPrefab);
        getDeliEffNextBtnObj.transform.SetParent(this.transform);
    }

    public void DeleteNextBtn()
    {
        if (getDeliEffNextBtnObj != null) { Destroy(getDeliEffNextBtnObj); };
    }

    /// <summary>
    /// 押下されたボタンの処理
    /// </summary>
    /// <param name="selBtn"></param>
    public void ActionSelBtn(int selBtn)
    {
        // Written as given, with no check against the IV_GET_DELI_BTN constants.
        Main.ivstat = selBtn;
    }

    //クローズ
    public override void Close()
    {
        base.Close();

        DeleteGetDeliEff();
        DeleteNextBtn();
    }

}
