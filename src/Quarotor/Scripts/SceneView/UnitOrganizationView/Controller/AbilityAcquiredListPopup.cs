/*
 * Shows a scrolling list of the abilities the player has acquired, and notifies the parent
 * PlayerAbilityPopup when it closes. Init gathers component references and, for a non-null array,
 * clones a hidden template row once per ability whose lv is above zero, stacking the clones down
 * the scroll area. Update waits for the close button, locks the screen and plays the exit
 * animation. The end event of that animation calls BattalionDissolveAnimationEnd to notify the
 * parent.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using UnityEngine.UI;

public class AbilityAcquiredListPopup : BasePopup
{
	private PlayerAbilityPopup parentPopup;

	private PlayerAbilityPopup ParentPopup
	{
		get
		{
			if (parentPopup == null)
			{
				// Resolved on first use by searching the parent's children, then cached.
				parentPopup = this.transform.parent.GetComponentInChildren<PlayerAbilityPopup>();
			}
			return parentPopup;
		}
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnClose;
	/// <summary>
	/// ScrollView
	/// </summary>
	[SerializeField]
	private ScrollRect scrollRect;
	/// <summary>
	/// スキル一覧の表示エリア
	/// ScrollRect.contentの中のオブジェクトに割り当て
	/// </summary>
	[SerializeField]
	private RectTransform scrollArea;
	/// <summary>
	/// 一つめのスキルのPosition
	/// </summary>
	[SerializeField]
	private AbilityDataRow firstRowPos;

	private void Update()
	{
		//アニメーション中などの暗転が必要な場合
		if (isLockScreen)
		{
			return;
		}

		//閉じるボタン
		if (btnClose.ClickAction())
		{
			isLockScreen = true;
			base.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
			return;
		}
	}

	/// <summary>
	/// 習得済スキルリストを作る
	/// </summary>
	private void CreateDataRows(PlayerAbilityPopup.AbilityInfo[] skillParam)
	{
		DebugEx.Log("CREATE_DATAROWS");
		if (skillParam == null)
		{
			return;
		}

		// Abilities at level 0 or below are dropped, so an array with none above zero gives no
		// rows and a content height of 0.
		List<PlayerAbilityPopup.AbilityInfo> poolSkill = skillParam.Where(ss => ss.lv > 0).ToList();

		List<AbilityDataRow> rows = new List<AbilityDataRow>();

		Vector3 localPos = firstRowPos.transform.localPosition;
		float totalHeight = 0;

		// The template stays hidden and serves only as the clone source. Its position is where the
		// first row goes.
		firstRowPos.gameObject.SetActive(false);
		for (int i = 0; i < poolSkill.Count; i++)
		{
			AbilityDataRow row = UnityEngine.Object.Instantiate<AbilityDataRow>(firstRowPos);
			row.gameObject.SetActive(true);
			row.gameObject.name = "SkillDataRow" + i;
			row.transform.SetParent(scrollArea);
			row.transform.localScale = Vector3.one;
			row.transform.localPosition = localPos;

			row.SetDispOnlyData(poolSkill[i]);

			rows.Add(row);

			// Each row is placed its height plus 20 below the previous one, while the content
			// height grows by height plus 25. For example, three rows 100 high sit at y, y-120 and
			// y-240, and the content height is 375.
			localPos.y -= row.GetComponent<RectTransform>().sizeDelta.y + 20;
			totalHeight += row.GetComponent<RectTransform>().sizeDelta.y + 25;//最後の余白分5足しておく
		}

		//ScrollRectの中身のRectTransformのサイズ変更
		Vector2 contentSize = scrollRect.content.sizeDelta;
		contentSize.y = totalHeight;
		scrollRect.content.sizeDelta = contentSize;

		//リストをスクロールさせるとき最上部に配置
		scrollRect.verticalNormalizedPosition = 1;
	}

	public void Init(PlayerAbilityPopup.AbilityInfo[] skillData)
	{
		GetComponentInsts();
		if (skillData == null)
		{
			return;
		}

		CreateDataRows(skillData);
	}

	/// <summary>
	/// 拡大消去アニメーションが終了したタイミングで実行
	/// </summary>
	public void BattalionDissolveAnimationEnd()
	{
		ParentPopup.NotifyAbilityListAcquiredPopupClose();
	}
}
