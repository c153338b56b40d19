/// <summary>
/// ＰＶＰアイテム交換 完了報告ポップアップ
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Quarotor.Common.GUI;

/// <summary>
/// Shows the exchanged item and count, plays an item get effect, and lets the player close the
/// popup once the effect ends. Start locks clicks and keeps the close button disabled while
/// WaitForEffect waits for the effect animation to finish, then destroys the effect and enables
/// closing. Closing fades the popup out, and FinishHideAnimationPopup then reports 0 to the
/// callback, stops the effect coroutine, removes any leftover effect and destroys the popup.
/// </summary>
public class PVPItemExDonePopup : BasePopup {

	/// <summary>
	/// View Ｎx/Ｖx Animator Hash ID
	/// </summary>
	private static readonly int HashIDPopupFadeOut = Animator.StringToHash("FadeOut");

	#region components

	/// <summary>
	/// 交換したアイテムアイコン
	/// </summary>
	[SerializeField]
	private PVPItemExPanel pnlItem = null;

	/// <summary>
	/// 交換したアイテム数
	/// </summary>
	[SerializeField]
	private Text lblItemNum = null;

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnClose = null;

	#endregion

	/// <summary>
	/// 交換した際のエフェクト
	/// </summary>
	private Animator effAnimator = null;

	void Start()
	{
		if (btnClose != null)
		{
			btnClose.onClick = OnClickClose;
		}
		// Stays disabled until the effect finishes.
		btnClose.IsEnable = false;
		FindLockClick();
		LockClick();
		// The coroutine is kept in routine so FinishHideAnimationPopup can stop it.
		StartCoroutine(routine = WaitForEffect());
	}

	private IEnumerator routine = null;
	private IEnumerator WaitForEffect()
	{
		effAnimator = Instantiate(Resources.Load<Animator>("Prefabs/ShopView/Popup/Eff_Item_Get"));
		// Placed at a fixed world position, with its depth flattened by the z scale.
		effAnimator.transform.position = new Vector3(0f, 0f, -7f);
		effAnimator.transform.localScale = new Vector3(1f, 1f, 0.01f);
		while (true)
		{
			// If the effect object is gone, input is unlocked and the wait ends without enabling
			// the close button.
			if (effAnimator == null)
			{
				UnlockClick();
				yield break;
			}
			yield return null;
			// The state is read after a frame has passed; normalizedTime reaching 1 on layer 0
			// means the current state has played through once.
			var state = effAnimator.GetCurrentAnimatorStateInfo(0);
			if (state.normalizedTime >= 1f)
			{
				// エフェクトの終了
				break;
			}
		}
		if (effAnimator != null)
		{
			Destroy(effAnimator.gameObject);
			effAnimator = null;
		}
		btnClose.IsEnable = true;
		UnlockClick();
	}

	protected override void GetComponentInsts()
	{
		viewAnimator = GetComponentInChildren<Animator>();
	}

	[System.Obsolete("use Show(param, callBack)", true)]
	public new void Show(PopupActCallBack callBack)
	{
	}

	/// <summary>
	/// 非表示の時は必ず閉じる
	/// callBack : int
	/// </summary>
	/// <param name="param">交換されたアイテムの情報</param>
	/// <param name="callBack">閉じた際のコールバック</param>
	public void Show(
		PVPItemExConfirmPopup.ParamItemExchange param,
		PopupActCallBack callBack)
	{
		// アイテムの情報設定
		pnlItem.SetExchangeItem(param.item, param.sprite);
		lblItemNum.text = string.Format("×{0}", param.num);
		// The ×N label appears only for more than one unit, e.g. it is hidden for 1 and shows "×3"
		// for 3.
		lblItemNum.gameObject.SetActive(param.num > 1);
		base.Show(callBack);
	}

	/// <summary>
	/// 自身のポップアップを消します
	/// </summary>
	public override void Hide()
	{
		// 閉じるアニメーション再生後に消す
		viewAnimator.Play(HashIDPopupFadeOut);
	}

	/// <summary>
	/// 閉じるボタンを押した際の処理内容
	/// </summary>
	private void OnClickClose(ClickableObj sender)
	{
		Hide();
	}

	/// <summary>
	/// アニメーションを終える時の処理内容
	/// </summary>
	public void FinishHideAnimationPopup()
	{
		base.FinishHideAnimation();
		if (PopUpActCallBack != null)
		{
			// Always reports 0, and the confirm popup's OnCloseDonePopup does not read this value.
			PopUpActCallBack(0);
		}
		StopCoroutine(routine);
		if (effAnimator != null)
		{
			Destroy(effAnimator.gameObject);
			effAnimator = null;
		}
		Destroy(this.gameObject);
	}
}
