/*
 * Holds one unit's combat state as plain serializable fields. These cover master identity and
 * display names, level and experience, combat stats, capture settings, skills, slot lists and the
 * unit's current hex coordinate. The parameterless constructor fills placeholder values. The other
 * copies a UnitMember, using flags to choose controllability and maximum HP. The coordinate is
 * kept as two ints and converted to and from IntVector2 by the chip coordinate methods.
 */
using System.Collections.Generic;

/// <summary>
/// 戦闘時のユニットデータ
/// </summary>
[System.Serializable]
public class CombatUnitData
{
	//Master
	public int uniqueID;
	public int characterID;

	public string unitName;
	public string nickName;
	public string imgName;
	public string voiceName;

	public UnitDef.UnitKind girlType;
	public UnitDef.UnitClass unitClass;
	public UnitDef.UnitProp unitProp;
	public int lv;
	public int exp;
	public int addExp;
	public int getExp;
	public bool isLock;

	// Save除く
	public UnitDef.UnitType unitType;
	public UnitDef.UnitState state;
	public int striker;
	public int mrg;
	public int idx;
	public int maxHp;
	public int startHp;
	public int currentHp;
	public int totalDamage;
	public int def;
	public int atk_Infantry;
	public int atk_Armor;
	public int atk_Aviation;
	public int dexterity;
	public int evasion;
	public int search;
	public int luck;
	public int agility;
	public int moveAmount;
	public UnitDef.UnitAI unitAI;

	// MapEdit
	public bool isCapturable;
	public bool isBadSide;
	public UnitDef.StepSEType stepSE;
	public int index;

	// ゲリラ追加要素
	public bool isCaptureAndRetrieve;	// 敵の捕虜か
	public int captureRateToEnemy;		// 敵の捕獲率
	public int captureRateToBadSide;	// 自軍の捕獲率

	public List<PvPSkill_Prm> skill;

	// スキル情報
	public bool IsSkillJudge;
	public int attackCount;
	public string extraArmsName;
	public List<int> extraAtackAtk;
	public List<int> extraAtackTurn;

	// ユニットスロット情報
	public List<CombatWeaponData> weapons;
	public List<CombatItemData> items;
	public List<CombatEquipArmorData> armors;
	public List<CombatEquipVehicleData> vehicles;

	public CombatDef.ActionState actionState;
	public int coordinate_x;
	public int coordinate_y;
	public bool isUsedAidKitTurn;		// 救急措置した時のコマンドキャンセル不可用

	/// <summary>
	/// Leaves currentHp, addExp and index at 0, and the weapon, item, armor and vehicle lists null;
	/// only skill gets an empty list.
	/// </summary>
	public CombatUnitData()
	{
		idx							= 1;
		characterID					= 0;
		uniqueID					= 0;
		unitName					= string.Empty;
		nickName					= string.Empty;
		imgName						= string.Empty;
		voiceName					= string.Empty;
		girlType					= UnitDef.UnitKind.Garrison;
		unitClass					= UnitDef.UnitClass.Infantry;
		unitProp					= UnitDef.UnitProp.None;
		lv							= 1;
		exp							= 0;
		getExp						= 0;
		isLock						= false;
		unitType					= UnitDef.UnitType.Controllable;
		state						= UnitDef.UnitState.None;
		striker						= 0;
		mrg							= 0;
		maxHp						= 0;
		startHp						= 0;
		totalDamage					= 0;
		def							= 0;
		atk_Infantry				= 0;
		atk_Armor					= 0;
		atk_Aviation				= 0;
		dexterity					= 0;
		evasion						= 0;
		search						= 0;
		luck						= 0;
		agility						= 0;
		moveAmount					= 0;
		unitAI						= UnitDef.UnitAI.DamageDealer;
		isCapturable				= false;
		isBadSide					= false;
		stepSE						= UnitDef.StepSEType.Crawler;

		coordinate_x				= 0;
		coordinate_y				= 0;
		isCaptureAndRetrieve		= false;
		captureRateToEnemy			= 0;
		captureRateToBadSide		= 0;
		skill						= new List<PvPSkill_Prm>();
	}

	/// <summary>
	/// isTeachingOwnPos picks Controllable or Uncontrollable, and isUsePersonalAbl picks hp_max or
	/// hp for maxHp. startHp and currentHp always take hp: with hp_max 120 and hp 80, the flag true
	/// gives maxHp 120 and currentHp 80, while false gives 80 for both.
	/// </summary>
	public CombatUnitData(UnitMember unit, bool isUsePersonalAbl, bool isTeachingOwnPos, int index)
	{
		this.index					= index;
		idx							= unit.idx;
		characterID					= unit.cid;
		uniqueID					= unit.uid;
		unitName					= unit.name;
		nickName					= unit.nickname;
		imgName						= unit.img;
		voiceName					= unit.voice;
		girlType					= (UnitDef.UnitKind)unit.kind;
		unitClass					= (UnitDef.UnitClass)unit.cls;
		unitProp					= (UnitDef.UnitProp)unit.prop;
		lv							= unit.lv;
		exp							= unit.exp;
		getExp						= 0;
		isLock						= false;
		unitType					= isTeachingOwnPos ? UnitDef.UnitType.Controllable : UnitDef.UnitType.Uncontrollable;
		state						= (UnitDef.UnitState)unit.state;
		striker						= unit.striker;
		mrg							= unit.mrg;
		stepSE						= (UnitDef.StepSEType)unit.se;
		maxHp						= isUsePersonalAbl ? unit.hp_max : unit.hp;
		startHp						= unit.hp;
		currentHp					= startHp;
		totalDamage					= 0;
		def							= unit.def;
		atk_Infantry				= unit.atk_sol;
		atk_Armor					= unit.atk_amr;
		atk_Aviation				= unit.atk_fly;
		dexterity					= unit.hit;
		evasion						= unit.avo;
		search						= unit.search;
		luck						= unit.luck;
		agility						= unit.quick;
		moveAmount					= unit.move;
		// Writes back to the passed UnitMember, so a non-positive act becomes 1 on the source
		// object as well, before the cast.
		if (unit.act <= 0) { unit.act = 1; }	// ゲストガールには無いので
		unitAI						= (UnitDef.UnitAI)unit.act;
		// Any nonzero cap or dep counts as true.
		isCapturable				= unit.cap != 0;
		isBadSide					= unit.dep != 0;
		captureRateToEnemy			= unit.cr_e;
		captureRateToBadSide		= unit.cr_b;
		// Assigns the list reference, so this unit and the UnitMember share one skill list.
		skill						= unit.skill;

		// テンポラリデータ
		coordinate_x				= 0;
		coordinate_y				= 0;
		isCaptureAndRetrieve		= false;
		isUsedAidKitTurn			= false;
	}


	// メソッド
	public void SetChipCoordinate(IntVector2 coordinate)
	{
		coordinate_x				= coordinate.x;
		coordinate_y				= coordinate.y;
	}


	public IntVector2 GetChipCoordinate()
	{
		return new IntVector2(coordinate_x, coordinate_y);
	}

	/// <summary>
	/// Slot values start at 1, so 0 matches no slot.
	/// </summary>
	public enum IndexType
	{
		MainWeapon = 1,
		SubWeapon1 = 2,
		SubWeapon2 = 3,
		ArmorOrVehicle = 4,
		SubArmorOrVehicleWeapon = 5,
		Accessory = 6,
	}
}
