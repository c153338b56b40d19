/*
 * Popup that asks whether to discard a member directly, run by a phase state machine in Update.
 * Start sets PopupIn, and the next frame moves to DischargeCheckPopup, where the Yes and No
 * buttons are polled each frame. A click stores the choice through PushPopupYesNo and moves to
 * Finish, which plays the out animation. The animation callback
 * AnimationEnd_DischargeCheckPopupOut then moves to FinishWait, where IsClose becomes true so that
 * the owner can read Select. Init must be given a non-null member, because it fills the material
 * area from that member immediately.
 */
using UnityEngine;

/// <summary>
/// 保有超過：ダイレクトに廃棄しますか、ポップアップ.
/// </summary>
public class DischargeCheckPopup : MonoBehaviour
{

	// Button
	[SerializeField] Quarotor.Common.GUI.UGUIMenuButton btnPopupYes;  // ダイレクトに廃棄します
	[SerializeField] Quarotor.Common.GUI.UGUIMenuButton btnPopupNo;   // キャンセル

	// ボタン制御Manager
	UnitOrganizationBtnLockManager btnLockManager;
	/// <summary>
	/// Fetched lazily from the same GameObject on first use and cached after that.
	/// </summary>
	UnitOrganizationBtnLockManager BtnLockManager
	{
		get
		{
			if( btnLockManager == null )
			{
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			
			return btnLockManager;
        }
    }


    [SerializeField] UnityEngine.UI.Text fuelVal;

    [SerializeField] UnityEngine.UI.Text SteelVal;

    [SerializeField] UnityEngine.UI.Text AmmunitionVal;

    [SerializeField] UnityEngine.UI.Image weponIcon1;
    [SerializeField] UnityEngine.UI.Image weponIcon2;

    [SerializeField] UnityEngine.UI.Text weponName1;
    [SerializeField] UnityEngine.UI.Text weponName2;

    /// <summary>
    /// 演出段階
    /// </summary>
    public enum ViewPhase
    {
        /// <summary>
        /// No shown code sets None; Update does nothing in that phase.
        /// </summary>
        None = -1,                  // 未設定
        PopupIn,                    // ポップアップIN
        DischargeCheckPopup,        // 廃棄確認ポップアップ操作
        Finish,                     // ポップアップ終了指示
        FinishWait,                 // ポップアップ終了指示を待つ
    }

    // 演出段階
    ViewPhase currentViewPhase;

    public ViewPhase CurrentViewPhase
    {
        get { return currentViewPhase; }
    }

    /// <summary>
	/// 選択されたボタン
	/// </summary>
	UODef.SelectedPopUpBtn select;

    public UODef.SelectedPopUpBtn Select
    {
        get { return select; }
    }

    /// <summary>
    /// フェードアウト完了フラグ
    /// </summary>
    bool isClose;

    public bool IsClose
    {
        get { return isClose; }
        set { isClose = value; }
    }

    // Animator
    Animator animator;

    // 選択した副隊員
    BattalionMember selectedUnit;

    void Start()
    {
		UAEventSender.SendViewCallEvent( GetType().FullName );

        // Set here in Start, so the popup waits until its first frame before taking input.
        currentViewPhase = ViewPhase.PopupIn;

        animator = GetComponent<Animator>();

        IsClose = false;
    }

    void OnDestroy()
    {
		Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init(BattalionMember selUnit)
    {
        this.selectedUnit = selUnit;

        ReloadResultArea();
    }

    void Update()
    {

        switch (currentViewPhase)
        {
            case ViewPhase.None:
                break;

            case ViewPhase.PopupIn:
                // PopupIn lasts exactly one frame.
                this.currentViewPhase = ViewPhase.DischargeCheckPopup;
                break;

            case ViewPhase.DischargeCheckPopup:
                {
                    this.BtnLockManager.CheckIsBlink();
                    // Yes is polled first; when it reports a click, No is not polled in that
                    // frame.
                    if (btnPopupYes.ClickAction())
                    {
                        PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
                    }
                    else if (btnPopupNo.ClickAction())
                    {
                        PushPopupYesNo(UODef.SelectedPopUpBtn.No);
                    }
                }
                break;

            case ViewPhase.Finish:
                // Called on every frame spent in Finish; the phase leaves Finish only through the
                // animation end callback.
                animator.Play("DischargeCheckPopupOut");
                break;

            case ViewPhase.FinishWait:
                // The owner watches IsClose to know when it may read Select and remove the popup.
                IsClose = true;
                break;
        }

    }

    /// <summary>
    /// ポップアップのボタン選択時の演出開始.
    /// </summary>
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        this.select = sel;

        // Moving to Finish stops any further button polling, so only the first choice is recorded.
        currentViewPhase = ViewPhase.Finish;
    }

    //ポップアップフェードアウト演出終了コールバック
    public void AnimationEnd_DischargeCheckPopupOut()
    {
        // The next Update in FinishWait sets IsClose.
        currentViewPhase = ViewPhase.FinishWait;
    }


    /// <summary>
    /// 獲得素材エリアの更新.
    /// </summary>
    public void ReloadResultArea()
    {
        // Each amount is shown as plain text, for example 250 becomes "250".
        fuelVal.text = selectedUnit.add_fel.ToString();
        SteelVal.text = selectedUnit.add_stl.ToString();
        AmmunitionVal.text = selectedUnit.add_amn.ToString();


        // Both weapon slots are hidden first, so a member with fewer arms leaves the unused slot
        // hidden.
        weponIcon1.enabled = false;
        weponName1.enabled = false;

        weponIcon2.enabled = false;
        weponName2.enabled = false;

        // The first arm fills slot 1 and every later arm overwrites slot 2, so with three arms
        // slot 2 shows the third.
        var index = 0;
        if (selectedUnit.add_arms != null)
        {
            foreach (var arm in selectedUnit.add_arms)
            {
                if (index == 0)
                {
                    weponIcon1.enabled = true;
                    weponIcon1.sprite = Resources.Load<Sprite>( WeaponDef.GetEquipIconPath(arm.type, arm.kind));
                    weponName1.text = arm.name;
                    weponName1.enabled = true;
                }
                else
                {
                    weponIcon2.enabled = true;
                    weponIcon2.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(arm.type, arm.kind));
                    weponName2.text = arm.name;
                    weponName2.enabled = true;
                }

                index++;
            }
        }

        //ポップアップパネル表示
        transform.FindChild("popup/getMaterialPanel/NotSelect").gameObject.SetActive(false);
        transform.FindChild("popup/getMaterialPanel/materialInfo").gameObject.SetActive(true);
    }
}
