/*
 * Popup announcing a PVP class reset: Start shows the class emblem, builds the message and fills
 * the medal count and optional reward item from PvPView.resPVPBase.info. The close button plays
 * PopupOut; the PopupIn callback plays the class-down jingle, and the PopupOut callback returns
 * the view with DoBackView.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Local;
using Quarotor.Common.Audio;

/// <summary>
/// クラスリセットポップアップ
/// </summary>
public class PVPClassResetPopup : MonoBehaviour
{
    #region プロパティ群
    /// <summary>
    /// PVPView
    /// </summary>
    private PVPView refPvPView;
	/// <summary>
	/// PVPView
	/// </summary>
	public PVPView PvPView
	{
		get
		{
			if(refPvPView == null)
			{
				refPvPView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PVPView>();
			}
			return refPvPView;
		}
	}
	/// <summary>
	/// My Animator
	/// </summary>
	private Animator refAnimator;
	/// <summary>
	/// My Animator
	/// </summary>
	public Animator animator
	{
		get
		{
            if (refAnimator == null)
			{
                refAnimator = GetComponent<Animator>();
			}
            return refAnimator;
		}
	}
    /// <summary>
    /// 戻るボタン
    /// </summary>
    [SerializeField]
    private UGUIMenuButton btnClose;
    /// <summary>
    /// クラス
    /// </summary>
    [SerializeField]
    private Image imgClass;
    /// <summary>
    /// メッセージ
    /// </summary>
    [SerializeField]
    private Text lblMsg;
    /// <summary>
    /// コインアイコン
    /// </summary>
    [SerializeField]
    private RectTransform rtransCoin;
    /// <summary>
    /// コイン数
    /// </summary>
    [SerializeField]
    private Text lblCoinNum;
    /// <summary>
    /// アイテムアイコン
    /// </summary>
    [SerializeField]
    private Image imgItem;
    /// <summary>
    /// アイテム数
    /// </summary>
    [SerializeField]
    private Text lblItemNum;
    #endregion

    #region 定数
    /// <summary>
    /// PopupOut hash
    /// </summary>
    private readonly int HashIDPopupOut = Animator.StringToHash("PopupOut");
    #endregion

    #region 初期化
    void Start()
    {
        Init();
    }
    #endregion

    #region 初期化処理
    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Init()
    {
        btnClose.onClick = OnClickClose;

        imgClass.enabled = true;
        // info.idx indexes ClassImgPathList: 1 to 7 map to classes a to g, e.g. 3 loads
        // pvp_class_c; 0 gives an empty path, and an index below 0 or above 7 throws.
        imgClass.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[PvPView.resPVPBase.info.idx]);
        lblMsg.text = PVPDef.ClassResetMsg1;
        // Only the first reward item is shown. With one, the coin icon and count move to
        // PVPDef.PosCoin and PosCoinNum; without one, they keep their prefab positions and the
        // item image and count are left as the prefab set them.
        if(PvPView.resPVPBase.info.get_item != null && PvPView.resPVPBase.info.get_item.Count > 0)
        {
            lblMsg.text += PvPView.resPVPBase.info.get_item[0].name+PvPView.resPVPBase.info.get_item[0].num+"個、\n";
            lblItemNum.enabled = true;
            lblItemNum.text = "×" + PvPView.resPVPBase.info.get_item[0].num.ToString ();
            imgItem.enabled = true;
            imgItem.sprite = SHPUtil.GetDetailIconSprite(PvPView.resPVPBase.info.get_item[0].iid);
            rtransCoin.localPosition = PVPDef.PosCoin;
            lblCoinNum.transform.localPosition = PVPDef.PosCoinNum;
        }
        // The medal count is appended raw, so a get_coin of 1500 reads 1500 in the message but
        // ×1,500 in lblCoinNum, because the n0 format adds group separators.
        lblMsg.text += "チャレンジメダル" + PvPView.resPVPBase.info.get_coin + PVPDef.ClassResetMsg2 + PvPView.resPVPBase.info.name + PVPDef.ClassResetMsg4;
        lblCoinNum.text = "×" + PvPView.resPVPBase.info.get_coin.ToString ("n0");
    }
    #endregion

    #region 閉じる
    /// <summary>
    /// 閉じるボタン押下
    /// </summary>
    private void OnClickClose(ClickableObj sender)
    {
        animator.Play(HashIDPopupOut);
    }
    #endregion

    #region Called by Animation Events
    /// <summary>
    /// PopupIn終了時
    /// </summary>
    public void CallBackPopupIn()
    {
        // Runs when the entry animation reports its end, so the jingle starts once the popup is
        // fully shown.
        SoundManager.Instance.PlayJingle(GenAudioRes.JingleClip.ClassDown);
    }

    /// <summary>
    /// PopupOut終了時
    /// </summary>
    public void CallBackPopupOut()
    {
        PvPView.DoBackView();
    }
    #endregion
}
