/*
 * Shows what a discharged unit yields (fuel, steel, ammunition and up to two weapons) and runs a
 * per-frame phase machine until the popup may close. Init fills the panel from the chosen
 * BattalionMember. Update moves from PopupIn straight to waiting on the Yes button, which sets
 * Select and starts the out animation. The animation-end callback then moves to FinishWait, where
 * IsClose turns true for the owner to poll.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;

#pragma warning disable 0168	//	未使用変数の警告

/// <summary>
/// 除隊処理結果ポップアップスクリプト
/// </summary>
public class DischargeResultPopup : MonoBehaviour {
    [SerializeField]
    UGUIMenuButton btnPopupYes;
    [SerializeField]
    UGUIMenuButton btnPopupNo;

    [SerializeField]
    Text fuelVal;
    [SerializeField]
    Text SteelVal;
    [SerializeField]
    Text AmmunitionVal;
    [SerializeField]
    Image weponIcon1;
    [SerializeField]
    Image weponIcon2;
    [SerializeField]
    Text weponName1;
    [SerializeField]
    Text weponName2;

    /// <summary>
    /// ポップアップの表示フェーズの役割
    /// </summary>
    public enum ViewPhase {
        None = -1,
        PopupIn = 0,
        DischargeResultPopup,
        Finish,
        FinishWait
    }

    /// <summary>
    /// Changed by Update, PushPopupYesNo and the animation-end callback; Start sets it to PopupIn.
    /// </summary>
    ViewPhase currentViewPhase;
    /// <summary>
    /// ポップアップでの選択結果
    /// </summary>
    UODef.SelectedPopUpBtn select;

    bool isClose = false;
    Animator animator;

    BattalionMember selectedUnit;

    /// <summary>
    /// 現在のビューフェーズを取得する
    /// </summary>
    public ViewPhase CurrentViewPhase { get { return currentViewPhase; } }
    
    /// <summary>
    /// ポップアップでの選択結果を取得する
    /// </summary>
    public UODef.SelectedPopUpBtn Select {
        get { return select; }
    }

    /// <summary>
    /// ポップアップを閉じるかどうかをチェックする
    /// </summary>
    public bool IsClose {
        get { return isClose; }
        set { isClose = value; }
    }

	// Use this for initialization
	void Start () {
        UAEventSender.SendViewCallEvent(GetType().FullName);
        // Start resets the phase and IsClose but not selectedUnit, so Init may run before or after
        // it.
        currentViewPhase = ViewPhase.PopupIn;
        animator = GetComponent<Animator>();
        IsClose = false;
	}

    //  シーン移行時にリソース開放を行う
    private void OnDestroy() {
        // Releases assets no longer referenced, which can include the weapon icons loaded through
        // Resources.Load in ReloadResultArea.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 初期化処理を行います
    /// </summary>
    /// <param name="selUnit">選択中の除隊ユニット</param>
    public void Init(BattalionMember selUnit) {
        // ReloadResultArea reads selectedUnit, so it must be assigned first; a null unit fails
        // there on add_fel.
        selectedUnit = selUnit;
        ReloadResultArea();
    }

    // Update is called once per frame
    void Update () {
        switch (currentViewPhase) {
            case ViewPhase.None:
                break;

            case ViewPhase.PopupIn:
                // 演出破棄
                currentViewPhase = ViewPhase.DischargeResultPopup;
                break;

            case ViewPhase.DischargeResultPopup:
                // ポップアップ入力チェック
                if(btnPopupYes.ClickAction()) {
                    PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
                    return;
                }
                break;

            case ViewPhase.Finish:
                // Play is called on each frame spent in Finish. The phase leaves Finish only when
                // AnimationEnd_DischargeResultPopupOut is called.
                animator.Play("DischargeResultPopupOut");
                break;

            case ViewPhase.FinishWait:
                // ポップアップを閉じる
                IsClose = true;
                break;
        }
	}

    /// <summary>
    /// ポップアップのButtonクリックを検出しタグを返す
    /// </summary>
    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel) {
        select = sel;
        currentViewPhase = ViewPhase.Finish;
    }

    /// <summary>
    /// 除隊処理結果ポップアップ解放アニメーション終了通知
    /// </summary>
    public void AnimationEnd_DischargeResultPopupOut() {
        // Must be invoked when the out animation ends. Without it the phase stays at Finish and
        // IsClose never becomes true.
        currentViewPhase = ViewPhase.FinishWait;
    }

    /// <summary>
    /// 戦力外通告ポップアップ
    /// </summary>
    public void ReloadResultArea() {
        fuelVal.text = selectedUnit.add_fel.ToString();
        SteelVal.text = selectedUnit.add_stl.ToString();
        AmmunitionVal.text = selectedUnit.add_amn.ToString();

        // Both weapon slots start hidden, so a unit with fewer weapons leaves no icon or name
        // behind from an earlier call.
        weponIcon1.enabled = false;
        weponName1.enabled = false;
        weponIcon2.enabled = false;
        weponName2.enabled = false;

        int idx = 0;
        if (selectedUnit.add_arms != null) {
            foreach (Add_Arms armInfo in selectedUnit.add_arms) {
                // The first weapon fills slot 1 and every later one writes slot 2, so for weapons
                // A, B and C slot 1 shows A and slot 2 ends with C. A null or empty add_arms
                // leaves both slots hidden.
                if (idx == 0) {
                    weponIcon1.enabled = true;
                    // The icon path comes from the weapon's type and kind; Resources.Load gives
                    // null when nothing is at that path.
                    weponIcon1.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(armInfo.type, armInfo.kind));
                    weponName1.text = armInfo.name;
                    weponName1.enabled = true;
                }
                else {
                    weponIcon2.enabled = true;
                    weponIcon2.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(armInfo.type, armInfo.kind));
                    weponName2.text = armInfo.name;
                    weponName2.enabled = true;
                }
                idx++;
            }
        }

        // Swaps the panel from its NotSelect child to materialInfo. Both paths must exist under
        // this transform, or FindChild returns null and the call fails.
        transform.FindChild("popup/getMaterialPanel/NotSelect").gameObject.SetActive(false);
        transform.FindChild("popup/getMaterialPanel/materialInfo").gameObject.SetActive(true);
    }
}
