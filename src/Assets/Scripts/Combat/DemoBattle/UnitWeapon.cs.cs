/*
 * Wraps one weapon's data record for a combat unit, and Init must supply the record before any
 * other call, since every method reads or writes it directly. Fire spends a round and starts the
 * cooldown, WeaponCooldown counts that cooldown down by one per call, and IsCanUse reports whether
 * both ammo and cooldown allow firing. MakeShotEffect separately creates the weapon's shot effect
 * and parks it under a given transform.
 */
using UnityEngine;

public class UnitWeapon : MonoBehaviour
{	
	CombatWeaponData weaponData = null;
	ShotEffect shotEffect = null;

	public CombatWeaponData Data{
		get{ return this.weaponData; }
	}

	public ShotEffect ShotEffect{
		get{ return this.shotEffect; }
	}

	/// <summary>
	/// 必要な武器Dataを持ってくる
	/// </summary>
	public void Init( CombatWeaponData data ) {
		this.weaponData = data;
	}

	/// <summary>
	/// 武器が使用可能かを確認する
	/// </summary>
	public bool IsCanUse()
    {
		bool isCanUse = true;
		if (this.Data.bulletCount <= 0)
        {
			isCanUse = false;
		}
		if (this.Data.coolDownTime > 0)
        {
			isCanUse = false;
		}	
		return isCanUse;
	}

	/// <summary>
	/// 使用後の計算
	/// </summary>
	public void Fire() {
		// Counts of 999 or more are never decremented, so firing never empties such a weapon.
		if (this.Data.bulletCount < 999) {
			this.Data.bulletCount--;
		}
		// For example, a reloadTime of 3 keeps IsCanUse false until WeaponCooldown has been called
		// three times.
		this.Data.coolDownTime = weaponData.reloadTime;
	}

	/// <summary>
	/// 武器クールタイムの経過
	/// </summary>
	public void WeaponCooldown() {
		if (this.Data.coolDownTime > 0) {
			this.Data.coolDownTime --;
		}
	}

	/// <summary>
	/// 使用する武器の名前を戻す
	/// </summary>
	public string GetWeaponName() {
		return this.weaponData.weaponName;
	}

	/// <summary>
	/// 武器の反応速度を戻す
	/// </summary>
	public int GetDexterity() {
		return this.weaponData.dexterity;
	}

	/// <summary>
	/// 武器の最大射程を戻す
	/// </summary>
	public int GetMaxRange() {
		return this.weaponData.longestRange;
	}

	/// <summary>
	/// 武器の弾の角度を戻す
	/// </summary>
	public int GetAmmmoDegree() {
		return this.weaponData.ammmoDegree;
	}

	/// <summary>
	/// 射程ごとのダメージ量を計算する
	/// </summary>
	public int GetDamageWithRangeTable( UnitDef.UnitClass type , int distance ){
		int atk = 0;
		switch (type) {
		case UnitDef.UnitClass.Infantry:
			// distance is used directly as the table index and must lie within the table; a class
			// with no case yields 0.
			atk = weaponData.atk_InfactryWithRangeTable[distance];
			break;
			
		case UnitDef.UnitClass.Armar:
			atk = weaponData.atk_ArmoredWithRangeTable[distance];
			break;
			
		case UnitDef.UnitClass.Aviation:
			atk = weaponData.atk_AviationWithRangeTable[distance];
			break;
		}
		return atk;
	}

	/// <summary>
	/// ShoeEffectをロードして保持する
	/// </summary>
	public void MakeShotEffect( Transform rootTransform ) {
		string path = "Prefabs/CombatView/Effect/SD/ShotEffect_None";
		switch (weaponData.effType) {
		case CombatWeaponData.EffectType.Bullet:
			path = "Prefabs/CombatView/Effect/SD/ShotEffect_Bullet";
			break;
		case CombatWeaponData.EffectType.Rifle:
			path = "Prefabs/CombatView/Effect/SD/ShotEffect_Rifle";
			break;
		case CombatWeaponData.EffectType.Cannon:
			path = "Prefabs/CombatView/Effect/SD/ShotEffect_CanonFire";
			break;
		case CombatWeaponData.EffectType.Missile:
			// Missile shares the cannon prefab, and any other effect type keeps the
			// ShotEffect_None path.
			path = "Prefabs/CombatView/Effect/SD/ShotEffect_CanonFire";
			break;
		case CombatWeaponData.EffectType.Rocket:
			path = "Prefabs/CombatView/Effect/SD/ShotEffect_MLRS";
			break;
		default:
			break;
		}
		this.shotEffect = Instantiate(Resources.Load<ShotEffect>(path)) as ShotEffect;
		this.shotEffect.transform.SetParent( rootTransform );
        this.shotEffect.transform.localPosition = Vector3.zero;
		// Stopped right after creation so the loaded effect is left idle.
		this.shotEffect.Stop();
	}
}
