/*
 * Shows the result of an item exchange. Show fills in the icon, name, point total, period and
 * count text, then calls base.Show to display the popup. Start plays a one-shot effect through the
 * WaitForEffect coroutine and keeps clicks locked and the close button disabled until the effect's
 * animation ends. Closing plays the FadeOut state. FinishHideAnimationPopup then invokes the
 * callback with 0, stops the coroutine, destroys any leftover effect and destroys the popup
 * itself.
 */
using UnityEngine;
using System.Collections;
using System;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using UnityEngine.UI;

public class IVExDonePopup : BasePopup
{
    #region Animator hash
    static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");
    #endregion

    /// <summary>
    /// 交換対象アイテム画像
    /// </summary>
    [SerializeField, Header("ItemInfo")]
    Image imgItemIcon;

    /// <summary>
    /// 交換対象アイテム名称
    /// </summary>
    [SerializeField]
    Text lblItemName;

    /// <summary>
    /// 交換数
    /// </summary>
    [SerializeField]
    Text lblNeedPoint;

    /// <summary>
    /// 期限
    /// </summary>
    [SerializeField]
    Text lblPeriod;

    /// <summary>
    /// 交換説明文
    /// </summary>
    [SerializeField]
    Text lblExNum;

    //クリックイベントはUGUIMenuButtonで
    //主にOnClickCloseを通じて行われる
    [SerializeField, Header("Button")]
    UGUIMenuButton btnClose;

    Animator effAnimator;
    IEnumerator routine;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        if (btnClose != null)
        {
            // Close clicks reach Hide through this handler, but the button stays disabled until
            // WaitForEffect enables it again.
            btnClose.onClick = OnClickClose;
        }
        //エフェクト終了までボタン無効
        btnClose.IsEnable = false;

        FindLockClick();
        LockClick();
        // The coroutine is kept in routine so that FinishHideAnimationPopup can stop it if the
        // popup closes before the effect ends.
        StartCoroutine(routine = WaitForEffect());
    }

    IEnumerator WaitForEffect()
    {
        //エフェクト再生
        effAnimator = (Animator)MonoBehaviour.Instantiate(Resources.Load<Animator>("Prefabs/ShopView/Popup/Eff_Item_Get"));
        effAnimator.transform.position = new Vector3(0f, 0f, -7f);
        effAnimator.transform.localScale = new Vector3(1f, 1f, 0.01f);

        AnimatorStateInfo animState;
        // Polls layer 0 once per frame until normalizedTime reaches 1. If the effect object is
        // destroyed first, clicks are unlocked but the close button stays disabled.
        do
        {
            //エフェクトの終了待ち
            if (effAnimator == null)
            {
                UnlockClick();
                yield break;
            }
            yield return null;
            animState = effAnimator.GetCurrentAnimatorStateInfo(0);
        } while (animState.normalizedTime < 1f);

        //エフェクト削除
        if (effAnimator != null)
        {
            Destroy(effAnimator.gameObject);
            effAnimator = null;
        }

        //ボタン有効化
        btnClose.IsEnable = true;
        UnlockClick();
    }

    protected override void GetComponentInsts()
    {
        // viewAnimator is the first Animator found among the children, and Hide plays FadeOut on
        // it.
        viewAnimator = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Marked obsolete with the error flag, so the compiler rejects calls to the base Show that
    /// lack the exchange data.
    /// </summary>
    [Obsolete("use Show(param, callBack)", true)]
    public new void Show(BasePopup.PopupActCallBack callBack) { }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="param"></param>
    /// <param name="callBack"></param>
    public void Show(IVExchangeConfPopup.ParamItemExchange param, BasePopup.PopupActCallBack callBack)
    {
        imgItemIcon.sprite = param.sprite;
        lblItemName.text = param.item.name;
        // The point total is the count times the unit points; for example, num 3 and pt 50 give
        // "150Pt".
        int needPt = param.num * param.item.pt;
        lblNeedPoint.text = needPt + "Pt";
        lblPeriod.text = param.item.end;
        lblExNum.text = param.num + "個交換しました。";

        base.Show(callBack);
    }

    public override void Hide()
    {
        viewAnimator.Play(HashIDPopupFadeOut);
    }

    void OnClickClose(ClickableObj sender)
    {
        Hide();
    }

    public void FinishHideAnimationPopup()
    {
        base.FinishHideAnimation();
        if (PopUpActCallBack != null)
        {
            // The callback receives 0 here, because closing is the only outcome this popup
            // reports.
            PopUpActCallBack(0);
        }
        //エフェクト停止
        StopCoroutine(routine);
        if (effAnimator != null)
        {
            Destroy(effAnimator.gameObject);
            effAnimator = null;
        }
        Destroy(this.gameObject);
    }

}
