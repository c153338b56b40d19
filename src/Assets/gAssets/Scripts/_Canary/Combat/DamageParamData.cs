/*
 * Holds five damage-calculation multipliers as a ScriptableObject asset, each defaulting to a
 * CombatDef constant and exposed read-only, so values can be tuned in the asset without changing
 * the constants.
 */
using UnityEngine;

/// <summary>
/// ダメージ計算に使うパラメータ
/// CombatManagerにアセットとしてセットして調整する
/// </summary>
public class DamageParamData : ScriptableObject
{
	/// <summary>
	/// Field initialisers only seed newly created assets; values serialized in an existing asset
	/// take precedence.
	/// </summary>
	[SerializeField]
	private float powBaseAttak = CombatDef.PowOfBaseAtk;		// 攻撃力の基本倍率
	[SerializeField]
	private float powMLRSAttack = CombatDef.PowOfMLRSAttack;	// 多連装ロケット攻撃の倍率
	[SerializeField]
	private float powDefaultDef = CombatDef.PowOfDefaultDef;	// 防御力の基本倍率
	[SerializeField]
	private float powRandomDef = CombatDef.PowRandomForDef;		// 防御力のランダム部分の倍率
	[SerializeField]
	private float ratioRandomDef = CombatDef.RatioRandomForDef;	// 防御力のランダム幅の最小値の割合(防御力 / この値)

	public float PowBaseAttak { get { return powBaseAttak; } }
	public float PowMLRSAttack { get { return powMLRSAttack; } }
	public float PowDefaultDef { get { return powDefaultDef; } }
	public float PowRandomDef { get { return powRandomDef; } }
	public float RatioRandomDef { get { return ratioRandomDef; } }
}
