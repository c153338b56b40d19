/*
 * Shows a character image with a message, and keeps the close button hidden until ActiveBtn is
 * called. A press on the button calls the delegate last given to CallBackCharaEff and passes this
 * instance, so the caller can tell which effect was closed. With no delegate set, a press does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// キャラクターの演出（立ち絵とメッセージ）
/// 閉じるボタンはActiveBtnで出し、押されたらCallBackCharaEffで渡された処理を呼ぶ
/// </summary>
public class CharaEff : MonoBehaviour
{
    public delegate void CharaEffCallBack(CharaEff eff);

    [SerializeField] private Image imgChara;
    [SerializeField] private Text lblMsg;
    [SerializeField] private UGUIMenuButton btnClose;

    private CharaEffCallBack callBack;

    private void Awake()
    {
        // Assigns rather than adds, so this replaces any onClick handler already set on the
        // button.
        btnClose.onClick = OnClickClose;
        btnClose.gameObject.SetActive(false);
    }

    /// <summary>
    /// キャラクターの立ち絵
    /// </summary>
    public void SetCharaImg(Sprite charaSprite)
    {
        imgChara.sprite = charaSprite;
    }

    /// <summary>
    /// メッセージ
    /// </summary>
    public void SetMsg(string msg)
    {
        lblMsg.text = msg;
    }

    /// <summary>
    /// 閉じるボタンを出す
    /// </summary>
    public void ActiveBtn()
    {
        btnClose.gameObject.SetActive(true);
    }

    /// <summary>
    /// 閉じた時の処理
    /// </summary>
    public void CallBackCharaEff(CharaEffCallBack charaEffCallBack)
    {
        // A later call replaces the earlier delegate.
        callBack = charaEffCallBack;
    }

    private void OnClickClose(ClickableObj sender)
    {
        if (callBack != null)
        {
            callBack(this);
        }
    }
}
