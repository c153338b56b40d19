/*
 * Drives one cut-in. StartUp fills the unit and weapon labels and then tries to apply the portrait
 * sprite from CombatResourceManager. While that sprite is still loading, the Animator is frozen at
 * speed 0, and Update retries every frame until it can set the image and resume. IsFinishAnimation
 * reports completion only after the image is set and layer 0 has played through. Two
 * animation-event methods forward to optional callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットの攻撃・状態変化・スキル発動時に画面を横切るカットイン
/// 種類ごとのプレハブ(CombatDef.GetUnitCutInPrefabPath)に付いていて、生成されるとアニメーションが再生される
/// </summary>
public class UnitCutIn : MonoBehaviour
{
	/// <summary>カットインの種類</summary>
	public enum CutInType
	{
		Attack,					// 攻撃
		CounterAttack,			// 反撃
		StateChange,			// 状態変化
		Special_Kokone,			// ここね鹵獲
		SkillNameCutIn,			// スキル発動名
		CounterSkillNameCutIn,	// 反撃時のスキル発動名
		SkillUpEffect,			// スキル効果(強化)
		CounterSkillUpEffect,	// 反撃時のスキル効果(強化)
		SkillDownEffect,		// スキル効果(弱体)
		CounterSkillDownEffect,	// 反撃時のスキル効果(弱体)
		RaidBossAreaAttack,		// レイドボス範囲攻撃
	}

	/// <summary>多連装ロケットの発射タイミングで呼ばれる (アニメーションイベント)</summary>
	public Action MLRSAttackCallBack;

	/// <summary>捕獲時のボイスのタイミングで呼ばれる (アニメーションイベント)</summary>
	public Action CaptureVoiceCallBack;

	/// <summary>
	/// isStarted keeps Update from polling the resource manager before StartUp has run.
	/// </summary>
	private bool isStarted;
	private bool isCharaImageSet;

	private Animator animator;
	private Animator Anim {
		get {
			if (animator == null)
				animator = GetComponent<Animator>();
			return animator;
		}
	}

	private Image imgChara;
	private Image ImageChara {
		get {
			if (imgChara == null)
				imgChara = transform.FindChild("Canvas/imgChara").GetComponent<Image>();
			return imgChara;
		}
	}

	private Text lblUnitName;
	private Text LabelUnitName {
		get {
			if (lblUnitName == null)
				lblUnitName = transform.FindChild("Canvas/lblUnitName").GetComponent<Text>();
			return lblUnitName;
		}
	}

	private Text lblWeaponName;
	private Text LabelWeaponName {
		get {
			if (lblWeaponName == null)
				lblWeaponName = transform.FindChild("Canvas/lblWeaponName").GetComponent<Text>();
			return lblWeaponName;
		}
	}

	/// <summary>
	/// カットインの表示を始める
	/// ユニットの立ち絵はCombatResourceManager.StartLoadingCurrentCutInSpriteで読み込んだもの
	/// </summary>
	public void StartUp(CutInType type, CombatUnitObj unit, CombatUnitObj reserveUnit = null)
	{
		LabelUnitName.text = unit.Data.nickName;

		switch (type) {
		case CutInType.Attack:
		case CutInType.CounterAttack:
		case CutInType.RaidBossAreaAttack:
			UnitWeapon weapon = unit.LastUseWeapon;
			// Falls back to the first equipped weapon when the unit has not used one yet; if there
			// is neither, the weapon label is blank.
			if (weapon == null && unit.EquipWeapons != null && unit.EquipWeapons.Length > 0)
				weapon = unit.EquipWeapons[0];
			LabelWeaponName.text = (weapon != null) ? weapon.GetWeaponName() : string.Empty;
			break;
		default:
			LabelWeaponName.text = string.Empty;
			break;
		}

		//立ち絵の読み込みが終わるまではアニメーションを止めておく
		isCharaImageSet = false;
		SetCharaImage();
		isStarted = true;
	}

	private void Update()
	{
		if (isStarted && !isCharaImageSet)
			SetCharaImage();
	}

	private void SetCharaImage()
	{
		var resources = CombatResourceManager.Instance;
		if (resources.IsLoadingCurrentCutInSprite) {
			// Speed 0 holds the animation on its current frame so the cut-in does not play without
			// the portrait; Update makes the next attempt.
			Anim.speed = 0f;
			return;
		}

		Sprite sprite = resources.CurrentCutInSprite;
		ImageChara.sprite = sprite;
		// A null sprite disables the Image instead of drawing it without a sprite.
		ImageChara.enabled = (sprite != null);
		Anim.speed = 1f;
		isCharaImageSet = true;
	}

	/// <summary>
	/// カットインのアニメーションが終わったか
	/// </summary>
	public bool IsFinishAnimation()
	{
		if (!isStarted || !isCharaImageSet)
			return false;
		// normalizedTime reaches 1 at the end of one pass of the current state. The method returns
		// false before StartUp and while waiting for the portrait, since the animator is frozen
		// then.
		return Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
	}

	//アニメーションイベント：多連装ロケット発射
	public void OnMLRSAttack()
	{
		if (MLRSAttackCallBack != null)
			MLRSAttackCallBack();
	}

	//アニメーションイベント：捕獲ボイス
	public void OnCaptureVoice()
	{
		if (CaptureVoiceCallBack != null)
			CaptureVoiceCallBack();
	}
}
