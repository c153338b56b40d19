/*
 * Rebuilds a vertical list of ability rows from server data, stretches a background image to fit
 * them, and shows or hides the panel through two animator bools. Start has to run before
 * UpdateAbility, because the background size captured there is the base that the height grows
 * from. Each rebuild destroys the rows from the previous call and creates new ones from a prefab
 * in Resources, so holdAbilityList only ever holds the rows on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using System.Collections.Generic;

public class PlayerAbilityPanel : MonoBehaviour {

	/// <summary>
	/// Used both as the gap between rows and as the background height added per extra row, so rows
	/// and background stay in step.
	/// </summary>
	private const float AdjustAbilityPosY = 35f;

	protected Animator refAnimator = null;

	[SerializeField]
	protected RectTransform rectTransBG = null;
	[SerializeField]
	protected Transform transAbilities = null;
	[SerializeField]
	protected Text lblNoAcquisition = null;

	protected Vector2 baseImgSize = Vector2.zero;
	protected List<AbilityContent> holdAbilityList = new List<AbilityContent>();


	//出現時に左右にどける
	protected readonly int HashIsShow = Animator.StringToHash("isShow");
	protected readonly int HashIsStart = Animator.StringToHash("isStart");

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

	protected virtual void Start()
	{
		baseImgSize = rectTransBG.sizeDelta;
	}

	public virtual void UpdateAbility(List<PlayerAbility> abilityData, PVPDef.PVPColorIndex colorIndex = PVPDef.PVPColorIndex.None)
	{
		//ダメなのでとりあえずDestroy
		foreach (AbilityContent content in holdAbilityList)
		{
			Destroy(content.gameObject);
		}
		holdAbilityList.Clear();

		//描画位置
		Vector3 workPos = Vector3.zero;

		// With null or empty data the old rows are already destroyed, but the background keeps the
		// size set by the last non-empty update.
		if (abilityData == null || abilityData.Count < 1)
		{
			lblNoAcquisition.enabled = true;
			return;
		}

		lblNoAcquisition.enabled = false;

		// The background then grows by (count − 1) × 35, because its base size already fits one
		// row; three abilities add 70.
		for (int i = 0; i < abilityData.Count; i++)
		{
			AbilityContent workContent = Instantiate(Resources.Load<AbilityContent>("Prefabs/CombatView/abilityContet"));
			workContent.transform.SetParent(transAbilities);
			workContent.transform.localScale = Vector3.one;
			// Rows stack downward from the container origin: row i sits at y = −35 × i, so the
			// third row is at −70.
			workContent.transform.localPosition = workPos;

			//描画位置調整
			workPos.y -= AdjustAbilityPosY;

			//セットアップ
			workContent.SetAbl(abilityData[i]);
			workContent.ChangeColor(colorIndex);

			//リストに突っ込む
			holdAbilityList.Add(workContent);

		}


		//背景のサイズを調整
		Vector2 workImgSize = baseImgSize;

		//テキスト、アイコンがどの程度あるか
		workImgSize.y += (abilityData.Count - 1) * AdjustAbilityPosY;

		//サイズを反映
		rectTransBG.sizeDelta = workImgSize;
	}

	public virtual void ShowPanel()
	{
		// isStart is set together with isShow, while HidePanel clears only isShow, so isStart
		// stays true after the first show.
		animator.SetBool(HashIsStart, true);
		animator.SetBool(HashIsShow, true);
	}

	public virtual void HidePanel()
	{
		animator.SetBool(HashIsShow, false);
	}

}
