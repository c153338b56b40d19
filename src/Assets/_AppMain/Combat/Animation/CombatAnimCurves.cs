/*
 * Stores editor-set hit and destroy animation curves, each with a duration, as a ScriptableObject
 * asset. A caller first calls SetDamagedAnimWithWeaponKind or SetAnim_Destroy, which copies one
 * serialized pair into curve and animTime, and then reads Curve and AnimTime. Until one of these
 * is called, Curve is null and AnimTime is 0.
 */
using UnityEngine;

[System.Serializable]
public class CombatAnimCurves : ScriptableObject {


	/// <summary>
	/// A flat curve with value 0 at times 0 and 1, used as the starting value of each serialized
	/// curve until it is edited in the inspector.
	/// </summary>
	private static readonly Keyframe[] defaultFrame = new Keyframe[] {
		new Keyframe( 0f, 0f ),
		new Keyframe( 1f, 0f )
	};
	
	[SerializeField]
	private AnimationCurve	damagedCurve_Bullet	= new AnimationCurve(defaultFrame);
	[SerializeField]
	private float			animTime_BulletDamage = 0.5f;
	[SerializeField]
	private AnimationCurve	damagedCurve_Rifle	= new AnimationCurve(defaultFrame);
	[SerializeField]
	private float			animTime_RifleDamage = 0.5f;
	[SerializeField]
	private AnimationCurve	damagedCurve_Cannon	= new AnimationCurve(defaultFrame);
	[SerializeField]
	private float			animTime_CanonDamage = 0.5f;
	[SerializeField]
	private AnimationCurve	damagedCurve_Missile= new AnimationCurve(defaultFrame);
	[SerializeField]
	private float			animTime_MissileDamage = 0.5f;
	[SerializeField]
	private AnimationCurve	damagedCurve_Rocket	= new AnimationCurve(defaultFrame);
	[SerializeField]
	private float			animTime_RocketDamage = 0.5f;
	[SerializeField]
	private AnimationCurve	curve_Destroy		= new AnimationCurve(defaultFrame);
	[SerializeField]
	private float			animTime_Destroy = 0.5f;

	/// <summary>
	/// The selected pair, replaced on every Set call and seen by every reader of this asset.
	/// </summary>
	AnimationCurve	curve;
	float			animTime;


	public AnimationCurve Curve {
		get { return curve;	}
	}


	public float AnimTime {
		get { return animTime; }
	}


	/// <summary>
	/// 武器属性に合わせたダメージアニメカーブを設定し返す
	/// </summary>
	public void SetDamagedAnimWithWeaponKind( CombatWeaponData.EffectType effType )
	{

		// An effect type with no case leaves the previous curve and time in place.
		switch( effType )
		{
		case CombatWeaponData.EffectType.Bullet:
			curve = damagedCurve_Bullet;
			animTime = animTime_BulletDamage;
			break;
		case CombatWeaponData.EffectType.Rifle:
			curve = damagedCurve_Rifle;
			animTime = animTime_RifleDamage;
			break;
		case CombatWeaponData.EffectType.Cannon:
			curve = damagedCurve_Cannon;
			animTime = animTime_CanonDamage;
			break;
		case CombatWeaponData.EffectType.Missile:
			curve = damagedCurve_Missile;
			animTime = animTime_MissileDamage;
			break;
		case CombatWeaponData.EffectType.Rocket:
			curve = damagedCurve_Rocket;
			animTime = animTime_RocketDamage;
			break;
		// Maser and TaikuuLaser reuse the Rocket curve and time.
		case CombatWeaponData.EffectType.Maser:
			curve = damagedCurve_Rocket;
			animTime = animTime_RocketDamage;
			break;
		case CombatWeaponData.EffectType.TaikuuLaser:
			curve = damagedCurve_Rocket;
			animTime = animTime_RocketDamage;
			break;
		}
	}


	/// <summary>
	/// 破壊時のアニメカーブを設定する
	/// </summary>
	public void SetAnim_Destroy()
	{
		curve = curve_Destroy;
		animTime = animTime_Destroy;
	}
}
