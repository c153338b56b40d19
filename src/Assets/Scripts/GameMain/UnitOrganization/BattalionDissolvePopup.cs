/*
 * Runs a yes/no confirmation popup as a per-frame phase machine. PopupIn advances on the first
 * Update, the button phase polls both buttons, and a choice stored by PushDissolvePopup moves to
 * Finish, which plays the closing animation. BattalionDissolveAnimationEnd then moves to
 * FinishWait, where IsClose becomes true, so an owner can read IsClose and Select to learn the
 * outcome.
 */
using UnityEngine;
using Quarotor.Common.GUI;
public class BattalionDissolvePopup : MonoBehaviour
{
  //ビューのフェーズ
  public enum ViewPhase
  {
    None = -1,
    PopupIn,
    BattlationDissolvePopup,
    Finish,
    FinishWait
  }

  #region SerializeField

  [SerializeField]
  private UGUIMenuButton btnPopupYes;
  [SerializeField]
  private UGUIMenuButton btnPopupNo;

  #endregion SerializeField

  private UnitOrganizationBtnLockManager btnLockManager;
  private UnitOrganizationBtnLockManager BtnLockManager
  {
    get
    {
      if (btnLockManager == null)
      {
        btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
      }
      return btnLockManager;
    }
  }

  private ViewPhase currentViewPhase;
  private UODef.SelectedPopUpBtn select;
  public UODef.SelectedPopUpBtn Select
  {
    get { return select; }
  }

  private Animator animator;


  /// <summary>
  /// ポップアップを閉じたかどうか
  /// </summary>
  private bool isClose;
  public bool IsClose
  {
    get { return isClose; }
    set { isClose = value; }
  }

  // Use this for initialization
  void Start()
  {
    UAEventSender.SendViewCallEvent(GetType().FullName);
    currentViewPhase = ViewPhase.PopupIn;
    animator = GetComponent<Animator>();
    IsClose = false;
  }
  void OnDestroy()
  {
    Resources.UnloadUnusedAssets();
  }
  // Update is called once per frame
  void Update()
  {
    switch (currentViewPhase)
    {
      case ViewPhase.None:
        break;

      case ViewPhase.PopupIn:
        currentViewPhase = ViewPhase.BattlationDissolvePopup;
        break;

      case ViewPhase.BattlationDissolvePopup:
        // Yes is checked first and each branch breaks, so when both buttons report a click in one
        // frame, Yes wins.
        BtnLockManager.CheckIsBlink();
        if (btnPopupYes.ClickAction())
        {
          PushDissolvePopup(UODef.SelectedPopUpBtn.Yes);
          break;
        }
        if (btnPopupNo.ClickAction())
        {
          PushDissolvePopup(UODef.SelectedPopUpBtn.No);
          break;
        }
        break;

      case ViewPhase.Finish:
        // Play is called on every Update while in Finish; only BattalionDissolveAnimationEnd
        // leaves this phase.
        animator.Play("BattalionDissolvePopupOut");
        break;
      case ViewPhase.FinishWait:
        IsClose = true;
        break;
    }
  }

  /// <summary>
  /// Public so button components can end the popup directly; a second call before closing
  /// overwrites the stored choice.
  /// </summary>
  public void PushDissolvePopup(UODef.SelectedPopUpBtn sel)
  {
    select = sel;
    currentViewPhase = ViewPhase.Finish;
  }

  /// <summary>
  /// ポップアップのアニメーションが終わったときの処理
  /// </summary>
  public void BattalionDissolveAnimationEnd()
  {
    currentViewPhase = ViewPhase.FinishWait;
  }
}
