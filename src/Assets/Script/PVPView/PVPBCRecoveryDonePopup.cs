using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

/// <summary>
/// 戦競コスト購入完了ポップアップ
/// </summary>
public class PVPBCRecoveryDonePopup : BasePopup {

    #region プロパティ群
    /// <summary>
    /// PVPView
    /// </summary>
    private PVPView pvpView;
    /// <summary>
    /// PVPView
    /// </summary>
    public PVPView PvPView
    {
        get
        {
            if (pvpView == null)
            {
                pvpView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>();
            }
            return pvpView;
        }
    }
    /// <summary>
    /// My Animator
    /// </summary>
    private Animator refMyAnimator;
    /// <summary>
    /// My Animator
    /// </summary>
    public Animator MyAnimator
	{
		get
		{
			if(refMyAnimator == null)
			{
				refMyAnimator = GetComponent<Animator>();
			}
			return refMyAnimator;
		}
	}
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField]
    private UGUIMenuButton CloseBtn;
	#endregion

	#region 定数
	private readonly int HashIDPopupOut = Animator.StringToHash("PopupOut");
	#endregion

    void Start()
    {
        CloseBtn.onClick = OnClickClose;
    }

    /// <summary>
    /// 閉じるボタンを押された時
    /// </summary>
    private void OnClickClose(ClickableObj sender)
    {
        MyAnimator.Play(HashIDPopupOut);
    }

    /// <summary>
    /// コールバック PopupIn
    /// </summary>
    public void CallBackPopupIn()
    {

    }

    /// <summary>
    /// コールバック PopupOut
    /// </summary>
    public void CallBackPopupOut()
    {
        PvPView.DoBackView();
    }
}
