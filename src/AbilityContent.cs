/*
 * Displays one ability row: the name with its level, the description text, and an icon chosen by
 * kind and target. ChangeColor tints the name, info and icon with the same colour from
 * PVPDef.PVPSkillColor, picked by the side index.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.Network;

//****************************************************************************
// クラス名    ： AbilityContent
// 概  要      ： 能力表示クラス
// 注意事項    ： なし
// 作成日時    ： 2016/10/XX
//============================================================================
// システム名  ： GenesisWars
// サブシステム名： AbilityContent
//****************************************************************************

public class AbilityContent : MonoBehaviour
{
	#region インスペクター設定用変数
	[Header("Ability")]
	[SerializeField]
	private Image imgAblIcon;		// 能力アイコン
	[SerializeField]
	private Text lblAblName;		// 能力名
	[SerializeField]
	private Text lblAblInfo;		// 能力情報
	#endregion

	#region 公開メソッド
	/// <summary>
	/// 能力表示をセット
	/// </summary>
	/// <param name="ablData">能力データ参照</param>
	public void SetAbl(PlayerAbility ablData)
	{
		// Example: name "Guard" with lv 3 shows as "Guard(Lv.3)".
		lblAblName.text = string.Format ("{0}(Lv.{1})", ablData.name, ablData.lv);
		lblAblInfo.text = ablData.info;
		// The integer kind and target from PlayerAbility are cast to CombatSkillDef enums to pick
		// the sprite.
		imgAblIcon.sprite = CombatSkillDef.GetSkillListIcon ((CombatSkillDef.Kind)ablData.kind, (CombatSkillDef.Target)ablData.target);
	}

	/// <summary>
	/// 能力色変更
	/// </summary>
	/// <param name="colorIndex">ロット色(左/右)</param>
	public void ChangeColor(PVPDef.PVPColorIndex colorIndex)
	{
		// The side enum is cast to int and used as an index into the colour array.
		lblAblName.color = PVPDef.PVPSkillColor [(int)colorIndex];
		lblAblInfo.color = PVPDef.PVPSkillColor [(int)colorIndex];
		imgAblIcon.color = PVPDef.PVPSkillColor [(int)colorIndex];
	}
	#endregion
}
