/*
 * Holds the combat skill rules: it reads a unit's PvPSkill_Prm list, decides when attack-time and
 * turn-start skills fire, computes the attack and hit multipliers they add, picks the units a buff
 * or debuff reaches, and spawns the cut-in prefabs and icon sprites that show them. Most lookups
 * call IsUnitOwnAnySkills first and then read skill[0], so a unit's kind, type, target and values
 * all come from that first entry. Skills fire only in pvp or raid mode and never in the tutorial.
 * The val3 field of skill[0] doubles as a fire-once counter for Konjou, KouhanKyouka and
 * KouhanKyoukaZentai, so those checks change the skill data itself. Each cut-in is placed by the
 * unit's idx into seven-slot tables per side and is destroyed after three seconds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every member apart from the nested SPSkillFactor is static, and the position tables are public
/// arrays shared by all the cut-in methods.
/// </summary>
public class CombatSkillDef {
    
    /// <summary>
    /// スキルの種類
    /// </summary>
    public enum Kind {
        /// <summary>
        /// スキル所持なし
        /// </summary>
        None = 0,
        /// <summary>
        /// 全体攻撃力UP
        /// </summary>
        AtkAll = 1,
        /// <summary>
        /// 対歩兵攻撃力UP
        /// </summary>
        AtkSol = 2,
        /// <summary>
        /// 対戦車攻撃力UP
        /// </summary>
        AtkAmr = 3,
        /// <summary>
        /// 対航空攻撃力UP
        /// </summary>
        AtkFly = 4,
        /// <summary>
        /// HPUP
        /// </summary>
        Hp = 5,
        /// <summary>
        /// 防御力UP
        /// </summary>
        Def = 6,
        /// <summary>
        /// 占領力UP
        /// </summary>
        Cpt = 7,
        /// <summary>
        /// 回避UP
        /// </summary>
        Avo = 8,
        /// <summary>
        /// 命中UP
        /// </summary>
        Hit = 9,
        /// <summary>
        /// 幸運UP
        /// </summary>
        Luk = 10,
        /// <summary>
        /// 見切り
        /// </summary>
        Mikiri = 51,
        /// <summary>
        /// HPが少なくなると攻撃力UP
        /// </summary>
        Saisei = 52,
        /// <summary>
        /// 一定ターンまで命中率UP
        /// </summary>
        Shuuchuu = 53,

        /// <summary>
        /// ターン開始時に自分に攻撃力強化効果が入る
        /// </summary>
        KouhanKyouka = 54,
        /// <summary>
        /// 一定ターンまで攻撃力UP
        /// </summary>
        Konjou = 55,
        /// <summary>
        /// ターン開始時に味方全体に攻撃力強化効果が入る
        /// </summary>
        KouhanKyoukaZentai = 56,
        /// <summary>
        /// ターン開始時に味方全体に装甲素材強化効果が入る
        /// </summary>
        ZoukaSoukouKyouka = 57,
        /// <summary>
        /// 移動増加
        /// </summary>
        Move = 58
    }

    /// <summary>
    /// スキル効果対象
    /// </summary>
    public enum Target {
        /// <summary>
        /// なし
        /// </summary>
        None = 0,

        /// <summary>
        /// 自軍全体
        /// </summary>
        PlayerAll = 1,
        /// <summary>
        /// 自軍リーダー
        /// </summary>
        PlayerLeader = 2,
        /// <summary>
        /// 自分自身
        /// </summary>
        PlayerSelf = 3,
        /// <summary>
        /// 自軍拠点防衛
        /// </summary>
        PlayerBase = 4,
        /// <summary>
        /// 自軍撃破
        /// </summary>
        PlayerWeapon = 5,
        /// <summary>
        /// 自軍歩兵（兵士）のみ
        /// </summary>
        PlayerSol = 6,
        /// <summary>
        /// 自軍戦車（アーマー）のみ
        /// </summary>
        PlayerAmr = 7,
        /// <summary>
        /// 自軍航空（フライ）
        /// </summary>
        PlayerFly = 8,
        /// <summary>
        /// 自軍戦艦（HQ）
        /// </summary>
        PlayerHQ = 9,
        
        /// <summary>
        /// 敵全体
        /// </summary>
        EnemyAll = 11,
        /// <summary>
        /// 敵リーダー
        /// </summary>
        EnemyLeader = 12,
        /// <summary>
        /// 自分自身（敵のみ）
        /// </summary>
        EnemySelf = 13,
        /// <summary>
        /// 敵拠点防衛
        /// </summary>
        EnemyBase = 14,
        /// <summary>
        /// 敵撃破
        /// </summary>
        EnemyWeapon = 15,
        /// <summary>
        /// 敵歩兵（兵士）のみ
        /// </summary>
        EnemySol = 16,
        /// <summary>
        /// 敵戦車（アーマー）のみ
        /// </summary>
        EnemyAmr = 17,
        /// <summary>
        /// 敵航空（フライ）
        /// </summary>
        EnemyFly = 18,
        /// <summary>
        /// 敵戦艦（HQ）
        /// </summary>
        EnemyHQ = 19,

        /// <summary>
        /// 味方航空部隊全員
        /// </summary>
        PlayerFlyAll = 21,
        /// <summary>
        /// 敵航空部隊全員
        /// </summary>
        EnemyFlyAll = 20,

        /// <summary>
        /// GetBuffTargetUnits returns the side's whole array exactly as it was passed in, with no
        /// unit-type filter.
        /// </summary>
        PlayerAndHQAll = 22,

        /// <summary>
        /// Resolves to a two-element array: the skill user, then the first headquarters unit of its
        /// side; a side with no headquarters makes indexing the empty filtered array throw.
        /// </summary>
        PlayerSelfAndHQ = 23,

        /// <summary>
        /// プレイヤー、重歩兵の戦闘員
        /// </summary>
        PlayerGarrisonWithoutFlying = 24,


        /// <summary>
        /// Selects units of the Control girl type plus Weapon-type units of the Armar class,
        /// without checking unitType.
        /// </summary>
        PlayerGarrisonAndArmorWG = 25

    }

    /// <summary>
    /// スキルのタイプ
    /// </summary>
    public enum Type {
        /// <summary>
        /// スキル所持なし
        /// </summary>
        None = 0,
        /// <summary>
        /// 味方支援
        /// </summary>
        Buff = 1,
        /// <summary>
        /// 敵支援
        /// </summary>
        Debuff = 2,
        /// <summary>
        /// 戦闘系
        /// </summary>
        Battle = 3

    }

    /// <summary>
    /// Multipliers for a single exchange. Each starts at 1.0, which leaves a stat unchanged, and is
    /// then raised according to the attacker's skill kind.
    /// </summary>
    public class SPSkillFactor
    {
        /// <summary>
        /// Attack multiplier for the attacker; Konjou, KouhanKyouka and KouhanKyoukaZentai add val2
        /// to it as a percentage.
        /// </summary>
        public float attackerAtkWeight;
        /// <summary>
        /// Hit multiplier for the attacker; Shuuchuu adds val3 to it without scaling.
        /// </summary>
        public float attackerHitWeight;

        /// <summary>
        /// The target-side multipliers keep their 1.0 start value; the constructor never raises
        /// them.
        /// </summary>
        public float targetHitWeight;
        public float targetAtkWeight;

        /// <summary>
        /// Either unit may be null; IsTurnSkillJudgeAndEnchant passes null for the target, so only
        /// the attacker's kind is read.
        /// </summary>
        public SPSkillFactor(CombatUnitObj attackUnit, CombatUnitObj targetUnit) {
            attackerAtkWeight = 1.0f;
            attackerHitWeight = 1.0f;

            targetAtkWeight = 1.0f;
            targetHitWeight = 1.0f;

            // GetUnitSkillKind returns None for a unit without a common skill, so that attacker
            // matches no case and keeps every weight at 1.0.
            if(attackUnit != null)
            {
                switch (CombatSkillDef.GetUnitSkillKind(attackUnit))
                {
                    case CombatSkillDef.Kind.Shuuchuu:
                        // Unlike the attack cases, val3 is added without the 0.01 scale: val3 = 1
                        // gives a hit weight of 2.0.
                        attackerHitWeight += CombatSkillDef.GetUnitSkillVal(attackUnit, 3);
                        break;
                    case CombatSkillDef.Kind.Konjou:
                        // val2 is read as a percent bonus: val2 = 20 gives 1.0 + 0.01 × 20 = 1.2.
                        attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal(attackUnit, 2);
                        break;
                    case CombatSkillDef.Kind.KouhanKyouka:
                        // Same percent rule as Konjou; IsTurnSkillJudgeAndEnchant multiplies this
                        // unit's three attack stats by the weight once the start turn is reached.
                        attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal(attackUnit, 2);
                        break;
                    case CombatSkillDef.Kind.KouhanKyoukaZentai:
                        // Same percent rule; IsTurnSkillJudgeAndEnchant applies this single weight
                        // to every unit in the skill user's side list.
                        attackerAtkWeight += 0.01f * CombatSkillDef.GetUnitSkillVal(attackUnit, 2);
                        break;
                }
            }

            if(targetUnit != null)
            {
                switch (CombatSkillDef.GetUnitSkillKind(targetUnit))
                {
                    case CombatSkillDef.Kind.Mikiri:
                        attackerAtkWeight = attackerAtkWeight;
                        break;
                }
            }
        }

    }

    //プレイヤー側
    public static Vector2[] PlayerSkillNamePos = new Vector2[]{
        new Vector2(-440, 200),
        new Vector2(-400, 100),
        new Vector2(-440, 0),
        new Vector2(-400, -100),
        new Vector2(-440, -200),
        new Vector2(-400, -300),
        new Vector2(-400,-30),
    };

    /// <summary>
    /// Effect-object positions indexed by idx - 1. The name cut-in assigns them as world positions;
    /// the buff and debuff cut-ins assign them as local positions. Slot seven sits apart from the
    /// six alternating rows.
    /// </summary>
    public static Vector3[] PlayerIconEffectPos = new Vector3[]{
        new Vector3(-5.8f, 1.9f, 0f),
        new Vector3(-4.9f, 1, 0f),
        new Vector3(-5.8f, -0.1f, 0f),
        new Vector3(-4.9f, -1, 0f),
        new Vector3(-5.8f, -2.1f, 0f),
        new Vector3(-4.9f, -3, 0f),
        new Vector3(-2.92f, -0.6f, 0f)
    };

    /// <summary>
    /// Local position of the Skill_Icon sprite in the buff and debuff cut-ins, indexed by idx - 1.
    /// </summary>
    public static Vector3[] PlayerSkillIconPos = new Vector3[]{
        new Vector3(-3.8f, 1.9f, 0f),
        new Vector3(-3, 1, 0f),
        new Vector3(-3.8f, -0.1f, 0f),
        new Vector3(-3, -1, 0f),
        new Vector3(-3.8f, -2.1f, 0f),
        new Vector3(-3, -3, 0f),
        new Vector3(-2f, 0, 0f)
    };

    /// <summary>
    /// Local position of the Anim child in the buff and debuff cut-ins; close to the effect table,
    /// but with slightly different y values on some rows.
    /// </summary>
    public static Vector3[] PlayerSkillIconAnimPos = new Vector3[]{
        new Vector3(-5.8f, 1.9f, 0f),
        new Vector3(-4.9f, 1, 0f),
        new Vector3(-5.8f, 0f, 0f),
        new Vector3(-4.9f, -1, 0f),
        new Vector3(-5.8f, -2, 0f),
        new Vector3(-4.9f, -2.95f, 0f),
        new Vector3(-2.92f, -0.6f, 0f)
    };


    //敵側
    public static Vector2[] EnemySkillNamePos = new Vector2[]{
        new Vector2(40, 200),
        new Vector2(0, 100),
        new Vector2(40, 0),
        new Vector2(0, -100),
        new Vector2(40, -200),
        new Vector2(0, -300),
        new Vector2(0, -30)
    };

    /// <summary>
    /// This table and the two below are the player tables with x negated, so the same idx slot
    /// lands at the mirrored spot on the enemy side.
    /// </summary>
    public static Vector3[] EnemyIconEffectPos = new Vector3[]{
        new Vector3(5.8f, 1.9f, 0f),
        new Vector3(4.9f, 1, 0f),
        new Vector3(5.8f, -0.1f, 0f),
        new Vector3(4.9f, -1, 0f),
        new Vector3(5.8f, -2.1f, 0f),
        new Vector3(4.9f, -3, 0f),
        new Vector3(2.92f, -0.6f, 0f)
    };

    public static Vector3[] EnemySkillIconPos = new Vector3[]{
        new Vector3(3.8f, 1.9f, 0f),
        new Vector3(3, 1, 0f),
        new Vector3(3.8f, -0.1f, 0f),
        new Vector3(3, -1, 0f),
        new Vector3(3.8f, -2.1f, 0f),
        new Vector3(3, -3, 0f),
        new Vector3(2f, 0, 0f)
    };

    public static Vector3[] EnemySkillIconAnimPos = new Vector3[]{
        new Vector3(5.8f, 1.9f, 0f),
        new Vector3(4.9f, 1, 0f),
        new Vector3(5.8f, 0f, 0f),
        new Vector3(4.9f, -1, 0f),
        new Vector3(5.8f, -2, 0f),
        new Vector3(4.9f, -2.95f, 0f),
        new Vector3(2.92f, -0.6f, 0f)
    };

    //スキルを持っているか
    public static bool IsUnitOwnAnySkills(CombatUnitObj unit)
    {
        // A null or empty skill list means no skill. unit and unit.Data must be non-null, or this
        // line throws.
        if (unit.Data.skill == null || unit.Data.skill.Count <= 0)
            return false;

        // Only the first entry's category is checked, so a unit whose skill[0] is not CommonSkill
        // counts as having no skill, whatever later entries hold. Every accessor that reads
        // skill[0] relies on this gate.
        if (unit.Data.skill[0].cls != (int)PvPSkill_Prm.Category.CommonSkill)
            return false;

        return true;
    }

    //スキルデータを得る
    public static PvPSkill_Prm GetUnitSkill(CombatUnitObj unit)
    {
        // Reads skill[0] without any check, so callers call IsUnitOwnAnySkills first; on an empty
        // list the index throws.
        return unit.Data.skill[0];
    }
    
    //指定スキル種類を持っているか
    public static bool IsUnitOwnSpecialSkill(CombatUnitObj unit, CombatSkillDef.Kind kind)
    {
        // The gate still looks only at skill[0]'s category, but the loop below then accepts a
        // matching kind in any entry of the list.
        if (!IsUnitOwnAnySkills(unit))
            return false;

        foreach(PvPSkill_Prm skill in unit.Data.skill)
        {
            if (skill.kind == (int)kind)
                return true;
        }

        return false;
    }

    public static bool IsOwnSkillInUnits(List<CombatUnitObj> unitList, CombatSkillDef.Kind kind)
    {
        // Stops at the first unit that owns the kind; an empty list gives false, and a null list
        // throws in foreach.
        foreach (CombatUnitObj unit in unitList)
        {
            if (IsUnitOwnSpecialSkill(unit, kind))
                return true;
        }

        return false;
    }

    public static PvPSkill_Prm GetOwnSkillInUnits(List<CombatUnitObj> unitList, CombatSkillDef.Kind kind)
    {
        foreach (CombatUnitObj unit in unitList)
        {
            // Returns the matching unit's skill[0], which is the first entry even when the
            // matching kind sits in a later one.
            if(IsUnitOwnSpecialSkill(unit, kind))
                return GetUnitSkill(unit);
        }

        // null when no unit in the list owns the kind, an empty list included.
        return null;
    }

    //ユニットスキル名を得る
    public static string GetUnitSkillName(CombatUnitObj unit)
    {
        // Units without a common first skill get this fixed label instead of a title.
        if(!IsUnitOwnAnySkills(unit))
            return "スキル所持なし";

        return GetUnitSkill(unit).title;
    }

    //ユニットスキル説明文を得る.
    public static string GetUnitSkillInfo(CombatUnitObj unit)
    {
        // Fixed fallback description, parallel to the label in GetUnitSkillName.
        if (!IsUnitOwnAnySkills(unit))
            return "スキル所持なしの効果";

        return GetUnitSkill(unit).info;
    }

    //スキル種類を得る.
    public static CombatSkillDef.Kind GetUnitSkillKind(CombatUnitObj unit)
    {
        // SPSkillFactor and GetSkillIcon depend on this None to treat skill-less units as having
        // no effect.
        if(!IsUnitOwnAnySkills(unit))
            return CombatSkillDef.Kind.None;

        // The raw int is cast without validation, so a kind value outside the enum passes through
        // and lands in the default branch of switches such as GetSkillIcon.
        return (CombatSkillDef.Kind)(GetUnitSkill(unit).kind);
    }

    //スキルタイプを得る
    public static CombatSkillDef.Type GetUnitSkillType(CombatUnitObj unit)
    {
        if (!IsUnitOwnAnySkills(unit))
            return CombatSkillDef.Type.None;

        // Raw int cast to Type; IsOwnBuffSkill and IsOwnDebuffSkill compare against the result.
        return (CombatSkillDef.Type)(GetUnitSkill(unit).type);
    }

    //スキル効果対象を得る
    public static CombatSkillDef.Target GetUnitSkillTarget(CombatUnitObj unit)
    {
        if (!IsUnitOwnAnySkills(unit))
            return CombatSkillDef.Target.None;

        // Raw int cast to Target; GetBuffTargetUnits switches on the result.
        return (CombatSkillDef.Target)(GetUnitSkill(unit).target);
    }
    
    //スキル/val1/val2/val3を得る.
    public static int GetUnitSkillVal(CombatUnitObj unit, int no)
    {
        // -1 marks a unit without a common skill, which sets it apart from the 0 returned for an
        // unknown slot number.
        if (!IsUnitOwnAnySkills(unit))
            return -1;

        // no picks val1, val2 or val3 of skill[0]; for example, no = 2 on a skill with val2 = 30
        // returns 30.
        switch(no)
        {
            // Val1
            case 1:
                return GetUnitSkill(unit).val1;
            // Val2
            case 2:
                return GetUnitSkill(unit).val2;
            // Val3
            case 3:
                return GetUnitSkill(unit).val3;
            // Any slot number other than 1 to 3 yields 0.
            default:
                return 0;
        }
    }

    //味方支援スキルを持っているか
    public static bool IsOwnBuffSkill(CombatUnitObj unit)
    {
        // True only for Type.Buff; a skill-less unit reads as Type.None and gets false.
        if (GetUnitSkillType(unit) == CombatSkillDef.Type.Buff)
            return true;

        return false;
    }

    //敵支援タイプオンかどうか
    public static bool IsOwnDebuffSkill(CombatUnitObj unit)
    {
        // True only for Type.Debuff, by the same rule as IsOwnBuffSkill.
        if (GetUnitSkillType(unit) == CombatSkillDef.Type.Debuff)
            return true;

        return false;
    }

    /// <summary>
    /// 拠点を除いたユニットを得る
    /// </summary>
    /// <param name="units"></param>
    /// <returns></returns>
    public static CombatUnitObj[] GetUnitsWithoutBase(CombatUnitObj[] units)
    {
        // Null or empty input returns null rather than an empty array, so callers must check the
        // result.
        if (units == null || units.Length <= 0)
            return null;

        // Keeps only Controllable units, in their original order, and drops every other unit type.
        return units.Where(cu => cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
    }

    public static List<CombatUnitObj> GetUnitsWithoutBase(List<CombatUnitObj> units)
    {
        // List overload with the same null-for-empty rule.
        if (units == null || units.Count <= 0)
            return null;

        return units.Where(cu => cu.Data.unitType == UnitDef.UnitType.Controllable).ToList();
    }
    
    /// <summary>
    /// idx順にならぶ
    /// </summary>
    /// <param name="units"></param>
    /// <returns></returns>
    public static List<CombatUnitObj> GetOrderedControlUnits(List<CombatUnitObj> units)
    {
        // Filters to Controllable units and sorts them ascending by idx. OrderBy is stable, so
        // units with equal idx keep their list order. A null list throws ArgumentNullException
        // from Where.
        var resultList = units.Where(unit => unit.Data.unitType == UnitDef.UnitType.Controllable).OrderBy(unit => unit.Data.idx);

        return resultList.ToList<CombatUnitObj>();
    }

    /// <summary>
    /// 使用可能かどうか.
    /// </summary>
    public static bool IsAvailableSkill
    {
        get {
            // Read from the AppData singleton on every access, so the result follows the current
            // combatGameData.
            AppData appData = SingletonMonoBehaviour<AppData>.Instance;
            // Skills apply only in pvp and raid modes; every other combat mode turns them off.
            return
                appData.combatGameData.combatType == CombatDef.CombatMode.pvp ||
                appData.combatGameData.combatType == CombatDef.CombatMode.raid;
        }
    }

    /// <summary>
    /// 常時スキル、攻撃時スキルが発動したか判定する
    /// </summary>
    /// <param name="combatView"></param>
    /// <param name="attackUnit"></param>
    /// <param name="targetUnit"></param>
    /// <returns></returns>
    public static bool IsAttackSkillJudge(CombatView combatView, CombatUnitObj attackUnit, CombatUnitObj targetUnit)
    {
        // The checks run in a fixed order and the first one that fires returns true, so a target's
        // Mikiri wins over the attacker's Konjou or Shuuchuu in the same exchange. The unit whose
        // skill fired gets IsSkillJudge set.
        AppData appData = SingletonMonoBehaviour<AppData>.Instance;

        // Tutorial battles never trigger skills, and this is tested before the mode.
        if (combatView.TutorialFlag)
            return false;
        
        if (!IsAvailableSkill)
            return false;

        //見切りの処理
        if (IsUnitOwnSpecialSkill(targetUnit, CombatSkillDef.Kind.Mikiri))
        {
            // Range with int arguments excludes the upper bound, so rnd runs from 0 to 100
            // inclusive.
            int rnd = UnityEngine.Random.Range(0, 101);
            // Fires while turnCount <= val1 and rnd <= val2; with val2 = 30, 31 of the 101
            // possible rolls pass, about 30.7%.
            if (appData.combatGameData.turnCount <= GetUnitSkillVal(targetUnit, 1) && rnd <= GetUnitSkillVal(targetUnit, 2))
            {
                // The flag goes on the target, since the target's skill fired, not the attacker's.
                targetUnit.Data.IsSkillJudge = true;
                return true;
            }
        }

        //前線にいれば発動の処理
        if (IsUnitOwnSpecialSkill(attackUnit, CombatSkillDef.Kind.Konjou))
        {
            // Needs val3 == 0 and the attacker's state, as an int, equal to val1; val3 serves as a
            // fire-once counter here.
            if (attackUnit.Data.skill[0].val3 == 0 && (int)attackUnit.Data.state == GetUnitSkillVal(attackUnit, 1))
            {
                // Raising val3 on the shared skill entry blocks every later Konjou activation for
                // this unit, because the test above needs val3 == 0.
                attackUnit.Data.skill[0].val3++;

                attackUnit.Data.IsSkillJudge = true;
                return true;
            }
        }

        //終盤スキルの処理
        if (IsUnitOwnSpecialSkill(attackUnit, CombatSkillDef.Kind.Shuuchuu) && GetUnitSkillVal(attackUnit, 1) <= appData.combatGameData.turnCount && appData.combatGameData.turnCount <= GetUnitSkillVal(attackUnit, 2))
        {
            // Shuuchuu has no counter: it fires on every attack while val1 <= turnCount <= val2,
            // both ends inclusive; val1 = 5 and val2 = 8 cover turns 5 through 8.
            attackUnit.Data.IsSkillJudge = true;
            return true;
        }


        // No skill fired, and IsSkillJudge is left unchanged.
        return false;
    }

    //ターン開始時スキルが発動し、攻撃力が強化されるなのかを検査する。
    public static bool IsTurnSkillJudgeAndEnchant(CombatUnitObj unit, CombatView combatView)
    {
        AppData appData = SingletonMonoBehaviour<AppData>.Instance;

        // Skill-less units, and after them crushed or evacuated units, never trigger turn-start
        // skills.
        if (!IsUnitOwnAnySkills(unit))
            return false;

        // 破壊と撤退の状態除外
        if (unit.Data.state == UnitDef.UnitState.Crushed || unit.Data.state == UnitDef.UnitState.Evacuated)
            return false;

        //ターン1度のみ発動
        //個別攻撃力強化の処理
        if (unit.Data.skill[0].val3 == 0 && IsUnitOwnSpecialSkill(unit, CombatSkillDef.Kind.KouhanKyouka))
        {
            // Fires on the first call at or after turn val1, not only on that exact turn, since
            // val3 stays 0 until it fires. val3 is raised before SPSkillFactor is built, and that
            // factor reads only val2 for this kind, so the weight is not affected.
            int turnNow = appData.combatGameData.turnCount;

            //開始ターンなら
            if (turnNow >= GetUnitSkillVal(unit, 1))
            {
                //1度のみ発動.
                unit.Data.skill[0].val3++;

                //先にスキル効果パラメータを知りたい
                CombatSkillDef.SPSkillFactor spSkillFactor = new CombatSkillDef.SPSkillFactor(unit, null);

                //自分の攻撃力を強化
                unit.Data.atk_Armor = (int)(unit.Data.atk_Armor * spSkillFactor.attackerAtkWeight);
                // Each stat is multiplied and cast back to int, which truncates toward zero: 101
                // with weight 1.2 gives 121.2, stored as 121.
                unit.Data.atk_Aviation = (int)(unit.Data.atk_Aviation * spSkillFactor.attackerAtkWeight);
                unit.Data.atk_Infantry = (int)(unit.Data.atk_Infantry * spSkillFactor.attackerAtkWeight);

                // Returning here skips the team-wide check below for this call.
                return true;             
            }
        }

        //全体攻撃力強化の処理
        List<CombatUnitObj> ownUnits = (int)unit.position == (int)CombatUnitObj.Position.Player
            ? combatView.PlayerUnits
            : combatView.EnemyUnits;

        // Same val3 gate and start-turn rule as the individual path. ownUnits above comes from the
        // user's position: Player picks PlayerUnits, any other position picks EnemyUnits.
        if (unit.Data.skill[0].val3 == 0 && IsUnitOwnSpecialSkill(unit, CombatSkillDef.Kind.KouhanKyoukaZentai))
        {
            int turnNow = appData.combatGameData.turnCount;

            if (turnNow >= GetUnitSkillVal(unit, 1))
            {
                //1度のみ発動.
                unit.Data.skill[0].val3++;

                //先にスキル効果パラメータを知りたい
                CombatSkillDef.SPSkillFactor spSkillFactor = new CombatSkillDef.SPSkillFactor(unit, null);

                // Every unit in that list is buffed, the skill user included, with no unit-type
                // filter. Stats change in place, so a later firing on the same side multiplies the
                // already raised values again.
                foreach(CombatUnitObj ownUnit in ownUnits)
                {
                    //味方側陣営の攻撃力を強化
                    ownUnit.Data.atk_Armor = (int)(ownUnit.Data.atk_Armor * spSkillFactor.attackerAtkWeight);
                    ownUnit.Data.atk_Aviation = (int)(ownUnit.Data.atk_Aviation * spSkillFactor.attackerAtkWeight);
                    ownUnit.Data.atk_Infantry = (int)(ownUnit.Data.atk_Infantry * spSkillFactor.attackerAtkWeight);
                }

                // Reports that the team-wide buff fired this call.
                return true;
            }
        }

        // False when no turn-start skill fired this call, including calls before the start turn.
        return false;
    }

    //ターン開始時スキル範囲を得る
    public static CombatUnitObj[] GetTurnSkillBuffTarget(CombatUnitObj unit, CombatView combatView)
    {
        // Returns null for skill-less units and for kinds other than the two turn-start attack
        // buffs, so callers must handle null.
        if (!IsUnitOwnAnySkills(unit))
            return null;

        switch ((CombatSkillDef.Kind)(unit.Data.skill[0].kind))
        {

            case CombatSkillDef.Kind.KouhanKyouka:

                     // The individual buff shows on the user alone.
                     return new CombatUnitObj[] { unit };

            case CombatSkillDef.Kind.KouhanKyoukaZentai:

                {
                    // Both lists hold only Controllable units sorted by idx, so the units shown
                    // can be fewer than the unfiltered list that IsTurnSkillJudgeAndEnchant buffs.
                    List<CombatUnitObj> playerUnits = CombatSkillDef.GetOrderedControlUnits(combatView.PlayerUnits);
                    List<CombatUnitObj> enemyUnits = CombatSkillDef.GetOrderedControlUnits(combatView.EnemyUnits);

                    // Player position picks the player list; any other position picks the enemy
                    // list.
                    List<CombatUnitObj> result = (int)unit.position == (int)CombatUnitObj.Position.Player
                        ? playerUnits
                        : enemyUnits;

                    CombatUnitObj[] units = new CombatUnitObj[result.Count()];
                    units = result.ToArray();

                    return units;
                }



            default:
                break;
        }

        return null;
    }

    //バフ、デバフプレイ範囲をエフェクトで再生する
    public static void PlayBuffTargetsEffect(CombatUnitObj skillUnit, CombatUnitObj[] players, CombatUnitObj[] enemies, CombatView combatView)
    {
        // Skill-less units return early, and only the Buff and Debuff types go on to show target
        // effects.
        if (!IsUnitOwnAnySkills(skillUnit))
            return;

        if (!IsOwnBuffSkill(skillUnit) && !IsOwnDebuffSkill(skillUnit))
            return;

        //スキル効果範囲をすべて求める
        CombatUnitObj[] buffRangeUnits = GetBuffTargetUnits(skillUnit, players, enemies);

        //エフェクト再生
        PlayUnitSkillBuffAnim(skillUnit, buffRangeUnits, combatView);            
    }
    
    //ユニットのスキル効果範囲を得る
    private static CombatUnitObj[] GetBuffTargetUnits(CombatUnitObj skillUnit, CombatUnitObj[] players, CombatUnitObj[] enemies)
    {
        //味方支援タイプのスキル
        if (IsOwnBuffSkill(skillUnit))
        {
            // Buff targets use Player* values from the user's own side's point of view, so a
            // Player-side user picks from players and an Enemy-side user picks the same shapes
            // from enemies.
            CombatSkillDef.Target target = GetUnitSkillTarget(skillUnit);

            //プレイヤー側
            if ((int)skillUnit.position == (int)CombatUnitObj.Position.Player)
            {
                // A target with no case here, such as any Enemy* value, leaves the switch and
                // reaches the null return at the bottom.
                switch (target)
                {
                    case CombatSkillDef.Target.PlayerAll:
                        return players.Where(cu => cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerLeader:
                        // The leader is the unit whose idx is 1; no unitType filter is applied.
                        return players.Where(cu => cu.Data.idx == 1).ToArray();
                    case CombatSkillDef.Target.PlayerSelf:
                        return new CombatUnitObj[] { skillUnit };
                    case CombatSkillDef.Target.PlayerBase:
                        return players.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Control && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerWeapon:
                        return players.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Weapon && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerSol:
                        return players.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Infantry || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround ||cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerAmr:
                        return players.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerFly:
                        return players.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerHQ:
                        return players.Where(cu => cu.Data.unitType == UnitDef.UnitType.Headquarters).ToArray();
                    case CombatSkillDef.Target.PlayerAndHQAll:
                        // The caller's array itself is returned, not a filtered copy.
                        return players;
                    case CombatSkillDef.Target.PlayerSelfAndHQ:
                        CombatUnitObj[] hqss = new CombatUnitObj[2];
                        hqss[0] = skillUnit;
                        // Takes the first headquarters unit; with none, indexing the empty array
                        // throws IndexOutOfRangeException.
                        hqss[1] = players.Where(cu => cu.Data.unitType == UnitDef.UnitType.Headquarters).ToArray()[0];
                        return hqss;
                    case CombatSkillDef.Target.PlayerFlyAll:
                        return players.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Aviation || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerGarrisonAndArmorWG:
                        // This case and the next filter by girlType and unitClass only, not by
                        // unitType.
                        return players.Where(cu => ((int)cu.Data.girlType == (int)GirlDef.GirlType.Control) || ((int)cu.Data.girlType == (int)GirlDef.GirlType.Weapon && cu.Data.unitClass == UnitDef.UnitClass.Armar)).ToArray();
                        
                    case CombatSkillDef.Target.PlayerGarrisonWithoutFlying:
                        return players.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Control && !(cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying)).ToArray();
                }
            }

            //DefenseModeの敵は、player == 敵
            if (skillUnit.position == CombatUnitObj.Position.Enemy)
            {
                // Mirror of the player block, with enemies as the user's own side.
                switch (target)
                {
                    case CombatSkillDef.Target.PlayerAll:
                        return enemies.Where(cu => cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerLeader:
                        return enemies.Where(cu => cu.Data.idx == 1).ToArray();
                    case CombatSkillDef.Target.PlayerSelf:
                        return new CombatUnitObj[] { skillUnit };
                    case CombatSkillDef.Target.PlayerBase:
                        return enemies.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Control && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerWeapon:
                        return enemies.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Weapon && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerSol:
                        return enemies.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Infantry || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerAmr:
                        return enemies.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerFly:
                        return enemies.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerHQ:
                        return enemies.Where(cu => cu.Data.unitType == UnitDef.UnitType.Headquarters).ToArray();
                    case CombatSkillDef.Target.PlayerAndHQAll:
                        return enemies;
                    case CombatSkillDef.Target.PlayerSelfAndHQ:
                        CombatUnitObj[] hqes = new CombatUnitObj[2];
                        hqes[0] = skillUnit;
                        hqes[1] = enemies.Where(cu => cu.Data.unitType == UnitDef.UnitType.Headquarters).ToArray()[0];
                        return hqes;
                    case CombatSkillDef.Target.PlayerFlyAll:
                        return enemies.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Aviation || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.PlayerGarrisonAndArmorWG:
                        return enemies.Where(cu => ((int)cu.Data.girlType == (int)GirlDef.GirlType.Control) || ((int)cu.Data.girlType == (int)GirlDef.GirlType.Weapon && cu.Data.unitClass == UnitDef.UnitClass.Armar)).ToArray();

                    case CombatSkillDef.Target.PlayerGarrisonWithoutFlying:
                        return enemies.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Control && !(cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying)).ToArray();
                }
            }
        }

        //敵支援タイプのスキル
        if (IsOwnDebuffSkill(skillUnit))
        {
            // Debuff targets use Enemy* values, which always mean the side opposing the user:
            // enemies for a Player-side user, players for an Enemy-side user.
            CombatSkillDef.Target target = GetUnitSkillTarget(skillUnit);

            //プレイヤー側
            if ((int)skillUnit.position == (int)CombatUnitObj.Position.Player)
            {
                // Player* targets have no case here, so a Debuff skill with such a target yields
                // null.
                switch (target)
                {
                    case CombatSkillDef.Target.EnemyAll:
                        return enemies.Where(cu => cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyLeader:
                        return enemies.Where(cu => cu.Data.idx == 1).ToArray();
                    case CombatSkillDef.Target.EnemySelf:
                        // EnemySelf returns the user itself, not a unit of the opposing side.
                        return new CombatUnitObj[] { skillUnit };
                    case CombatSkillDef.Target.EnemyBase:
                        return enemies.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Control && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyWeapon:
                        return enemies.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Weapon && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemySol:
                        return enemies.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Infantry || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyAmr:
                        return enemies.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyFly:
                        return enemies.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyHQ:
                        return enemies.Where(cu => cu.Data.unitType == UnitDef.UnitType.Headquarters).ToArray();
                    case CombatSkillDef.Target.EnemyFlyAll:
                        return enemies.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Aviation || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                }
            }

            //DefenseModeの敵は、player == 敵
            if (skillUnit.position == CombatUnitObj.Position.Enemy)
            {
                switch (target)
                {
                    // Same target shapes as the block above, drawn from players.
                    case CombatSkillDef.Target.EnemyAll:
                        return players.Where(cu => cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyLeader:
                        return players.Where(cu => cu.Data.idx == 1).ToArray();
                    case CombatSkillDef.Target.EnemySelf:
                        return new CombatUnitObj[] { skillUnit };
                    case CombatSkillDef.Target.EnemyBase:
                        return players.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Control && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyWeapon:
                        return players.Where(cu => (int)cu.Data.girlType == (int)GirlDef.GirlType.Weapon && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemySol:
                        return players.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Infantry || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryGround || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyAmr:
                        return players.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Armar && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyFly:
                        return players.Where(cu => cu.Data.unitClass == UnitDef.UnitClass.Aviation && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                    case CombatSkillDef.Target.EnemyHQ:
                        return players.Where(cu => cu.Data.unitType == UnitDef.UnitType.Headquarters).ToArray();
                    case CombatSkillDef.Target.EnemyFlyAll:
                        return players.Where(cu => (cu.Data.unitClass == UnitDef.UnitClass.Aviation || cu.Data.unitClass == UnitDef.UnitClass.MechanizedInfantryFlying) && cu.Data.unitType == UnitDef.UnitType.Controllable).ToArray();
                }
            }

        }
        // Reached for None or Battle types, for unmatched targets, and for a position that is
        // neither Player nor Enemy; PlayUnitSkillBuffAnim treats null as nothing to show.
        return null;
    }


    //csvをint[]にする
    static int[] ConvertCSV(string csv)
    {
        // Splits on commas and parses each piece as an int, so 3,5,7 gives [3, 5, 7]. An empty or
        // non-numeric piece, as in 1,,2, makes int.Parse throw FormatException, and a null csv
        // throws before the split.
        string[] words = csv.Split(',');

        if (words == null || words.Length <= 0)
            return null;

        List<int> result = new List<int>();
        foreach (string word in words)
        {
            int inVal = int.Parse(word);
            result.Add(inVal);
        }

        return result.ToArray();
    }

    //味方側スキル名表示アニメ
    public static void PlayUnitSkillNameAnim(CombatUnitObj unit, CombatView combatView)
    {
        // Skill-less units show no name cut-in; CreateUnitSkillNameAnim reads skill[0] without
        // this check of its own.
        if(!IsUnitOwnAnySkills(unit))
            return;

        CreateUnitSkillNameAnim(unit, combatView);
    }

    //味方への効果アニメ
    private static void PlayUnitSkillBuffAnim(CombatUnitObj skillUnit, CombatUnitObj[] targetUnits, CombatView combatView)
    {

        // A null target list from GetBuffTargetUnits ends here with no effects.
        if (targetUnits == null)
            return;

        // Buff and Debuff each use their own prefab; any other type matches neither check and
        // plays nothing.
        CombatSkillDef.Type skillType = (CombatSkillDef.Type)GetUnitSkillType(skillUnit);

        //1支援タイプスキル
        if (skillType == CombatSkillDef.Type.Buff)
        {
            foreach(CombatUnitObj targetUnit in targetUnits)
            {
                // One cut-in per target, placed by the target's idx and showing the user's icon.
                CreateUnitBuffAnim(skillUnit, targetUnit, combatView);
            }

            return;
        }

        //2弱体タイプスキル
        if (skillType == CombatSkillDef.Type.Debuff)
        {
            foreach(CombatUnitObj targetUnit in targetUnits)
            {
                CreateUnitDebuffAnim(skillUnit, targetUnit, combatView);
            }

            return;
        }
    }

    //名前演出
    public static void CreateUnitSkillNameAnim(CombatUnitObj unit, CombatView combatView)
    {
        // Headquarters units never show a name cut-in.
        if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            return;

        GameObject nameAnim = null;

        if ((int)unit.position == (int)CombatUnitObj.Position.Player)
        {
            // The prefab is chosen by side; a position other than Player or Enemy leaves nameAnim
            // null.
            nameAnim = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/CharacterCutIn/PlayerSkillActivate"));
        }
        if (unit.position == CombatUnitObj.Position.Enemy)
        {
            nameAnim = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/CharacterCutIn/EnemySkillActivate"));
        }

        // Destruction is scheduled before setup, so the cut-in disappears after 3 seconds even
        // when combatView is null and it is never parented or placed.
        GameObject.Destroy(nameAnim, 3f);
        if (combatView != null)
        {
            // SetParent keeps the world position by default, which is why scale and local position
            // are reset right after.
            nameAnim.transform.SetParent(combatView.transform);

            nameAnim.transform.localScale = Vector3.one;
            nameAnim.transform.localPosition = Vector3.zero;

            RectTransform canvasObjData_BasePanel = (nameAnim.transform.Find("Canvas/basePanel")).GetComponent<RectTransform>();

            Text skillName = (nameAnim.transform.Find("Canvas/basePanel/lblSkillName")).GetComponent<Text>();
            // The title is read straight from skill[0].
            skillName.text = GetUnitSkill(unit).title;

            if ((int)unit.position == (int)CombatUnitObj.Position.Player)
            {
                // idx 1 to 7 maps to the seven table slots; idx 3 puts the label at
                // PlayerSkillNamePos[2] = (-440, 0), and idx 0 or above 7 throws
                // IndexOutOfRangeException. The Effect child is placed in world space here, unlike
                // the local placement in the buff cut-ins.
                canvasObjData_BasePanel.anchoredPosition = PlayerSkillNamePos[unit.Data.idx - 1];
                (nameAnim.transform.Find("Effect")).transform.position = PlayerIconEffectPos[unit.Data.idx - 1];
            }

            if (unit.position == CombatUnitObj.Position.Enemy)
            {
                canvasObjData_BasePanel.anchoredPosition = EnemySkillNamePos[unit.Data.idx - 1];
                (nameAnim.transform.Find("Effect")).transform.position = EnemyIconEffectPos[unit.Data.idx - 1];
            }
        }
    }
    
    //バフタイプスキルを受取るユニットが再生するアニメ
    public static void CreateUnitBuffAnim(CombatUnitObj skillUnit, CombatUnitObj targetUnit, CombatView combatView)
    {
        // Null targets are skipped, and a headquarters user shows no buff cut-in for any target.
        if (targetUnit == null)
            return;

        if (skillUnit.Data.unitType == UnitDef.UnitType.Headquarters)
            return;

        //スキル詳細アニメを配置する
        GameObject buffAnim = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/CharacterCutIn/SkillDetailUp"));

        // Same 3-second lifetime as the name cut-in, whether or not it gets placed.
        GameObject.Destroy(buffAnim, 3f);
        if (combatView != null)
        {
            buffAnim.transform.SetParent(combatView.transform);

            buffAnim.transform.localScale = Vector3.one;
            buffAnim.transform.localPosition = Vector3.zero;

            RectTransform canvasObjData_BasePanel = (buffAnim.transform.Find("Canvas/basePanel")).GetComponent<RectTransform>();
            // The Skill_Icon, Effect and Anim children and the Canvas/basePanel path must exist in
            // the prefab; otherwise Find returns null and the next member access throws.
            SpriteRenderer skillIconImage = (buffAnim.transform.Find("Skill_Icon")).GetComponent<SpriteRenderer>();
            ParticleSystem effect = (buffAnim.transform.Find("Effect")).GetComponent<ParticleSystem>();
            GameObject anim = (buffAnim.transform.Find("Anim")).gameObject;

            Text skillDetail = (buffAnim.transform.Find("Canvas/basePanel/lblSkillDetail")).GetComponent<Text>();
            skillDetail.text = GetUnitSkillInfo(skillUnit);

            skillDetail.text = String.Empty;

            // The icon comes from the user's skill kind, while every position below comes from the
            // target's side and idx.
            skillIconImage.sprite = GetSkillIcon(skillUnit);

            if ((int)targetUnit.position == (int)CombatUnitObj.Position.Player)
            {
                canvasObjData_BasePanel.anchoredPosition = PlayerSkillNamePos[targetUnit.Data.idx - 1];
                effect.transform.localPosition = PlayerIconEffectPos[targetUnit.Data.idx - 1];

                anim.transform.localPosition = PlayerSkillIconAnimPos[targetUnit.Data.idx - 1];
                skillIconImage.transform.localPosition = PlayerSkillIconPos[targetUnit.Data.idx - 1];
            }

            if (targetUnit.position == CombatUnitObj.Position.Enemy)
            {
                canvasObjData_BasePanel.anchoredPosition = EnemySkillNamePos[targetUnit.Data.idx - 1];
                effect.transform.localPosition = EnemyIconEffectPos[targetUnit.Data.idx - 1];

                anim.transform.localPosition = EnemySkillIconAnimPos[targetUnit.Data.idx - 1];
                skillIconImage.transform.localPosition = EnemySkillIconPos[targetUnit.Data.idx - 1];
            }

        }
    }

    //味方の 総火力 を再生する.
    public static void CreateRaidFinalTurnBuffAnim(CombatUnitObj targetUnit, CombatView combatView)
    {
        // Same layout as CreateUnitBuffAnim, but with no skill user: there is no headquarters
        // check, and the icon is always the sprite from GetZenKaryokuIcon.
        if (targetUnit == null)
            return;

        //スキル詳細アニメを配置する
        GameObject buffAnim = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/CharacterCutIn/SkillDetailUp"));

        GameObject.Destroy(buffAnim, 3f);
        if (combatView != null)
        {
            buffAnim.transform.SetParent(combatView.transform);

            buffAnim.transform.localScale = Vector3.one;
            buffAnim.transform.localPosition = Vector3.zero;

            RectTransform canvasObjData_BasePanel = (buffAnim.transform.Find("Canvas/basePanel")).GetComponent<RectTransform>();
            SpriteRenderer skillIconImage = (buffAnim.transform.Find("Skill_Icon")).GetComponent<SpriteRenderer>();
            ParticleSystem effect = (buffAnim.transform.Find("Effect")).GetComponent<ParticleSystem>();
            GameObject anim = (buffAnim.transform.Find("Anim")).gameObject;

            Text skillDetail = (buffAnim.transform.Find("Canvas/basePanel/lblSkillDetail")).GetComponent<Text>();
            skillDetail.text = String.Empty;

            skillIconImage.sprite = GetZenKaryokuIcon();

            if ((int)targetUnit.position == (int)CombatUnitObj.Position.Player)
            {
                canvasObjData_BasePanel.anchoredPosition = PlayerSkillNamePos[targetUnit.Data.idx - 1];
                effect.transform.localPosition = PlayerIconEffectPos[targetUnit.Data.idx - 1];

                anim.transform.localPosition = PlayerSkillIconAnimPos[targetUnit.Data.idx - 1];
                skillIconImage.transform.localPosition = PlayerSkillIconPos[targetUnit.Data.idx - 1];
            }

            if (targetUnit.position == CombatUnitObj.Position.Enemy)
            {
                canvasObjData_BasePanel.anchoredPosition = EnemySkillNamePos[targetUnit.Data.idx - 1];
                effect.transform.localPosition = EnemyIconEffectPos[targetUnit.Data.idx - 1];

                anim.transform.localPosition = EnemySkillIconAnimPos[targetUnit.Data.idx - 1];
                skillIconImage.transform.localPosition = EnemySkillIconPos[targetUnit.Data.idx - 1];
            }

        }

    }

    //敵への効果アニメ
    public static void CreateUnitDebuffAnim(CombatUnitObj skillUnit, CombatUnitObj targetUnit, CombatView combatView = null)
    {
        // combatView defaults to null; without it the cut-in is created unparented and unplaced,
        // and is still destroyed after 3 seconds.
        if (targetUnit == null)
            return;

        if (skillUnit.Data.unitType == UnitDef.UnitType.Headquarters)
            return;

        // Same layout steps as CreateUnitBuffAnim, using the SkillDetailDown prefab.
        GameObject debuffAnim = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/CharacterCutIn/SkillDetailDown"));

        GameObject.Destroy(debuffAnim, 3f);
        if (combatView != null)
        {
            debuffAnim.transform.SetParent(combatView.transform);

            debuffAnim.transform.localScale = Vector3.one;
            debuffAnim.transform.localPosition = Vector3.zero;

            RectTransform canvasObjData_BasePanel = (debuffAnim.transform.Find("Canvas/basePanel")).GetComponent<RectTransform>();
            SpriteRenderer skillIconImage = (debuffAnim.transform.Find("Skill_Icon")).GetComponent<SpriteRenderer>();
            ParticleSystem effect = (debuffAnim.transform.Find("Effect")).GetComponent<ParticleSystem>();
            GameObject anim = (debuffAnim.transform.Find("Anim")).gameObject;

            Text skillDetail = (debuffAnim.transform.Find("Canvas/basePanel/lblSkillDetail")).GetComponent<Text>();
            skillDetail.text = GetUnitSkillInfo(skillUnit);

            skillDetail.text = String.Empty;

            skillIconImage.sprite = GetSkillIcon(skillUnit);

            if ((int)targetUnit.position == (int)CombatUnitObj.Position.Player)
            {
                canvasObjData_BasePanel.anchoredPosition = PlayerSkillNamePos[targetUnit.Data.idx - 1];
                effect.transform.localPosition = PlayerIconEffectPos[targetUnit.Data.idx - 1];

                anim.transform.localPosition = PlayerSkillIconAnimPos[targetUnit.Data.idx - 1];
                skillIconImage.transform.localPosition = PlayerSkillIconPos[targetUnit.Data.idx - 1];
            }

            if (targetUnit.position == CombatUnitObj.Position.Enemy)
            {
                canvasObjData_BasePanel.anchoredPosition = EnemySkillNamePos[targetUnit.Data.idx - 1];
                effect.transform.localPosition = EnemyIconEffectPos[targetUnit.Data.idx - 1];

                anim.transform.localPosition = EnemySkillIconAnimPos[targetUnit.Data.idx - 1];
                skillIconImage.transform.localPosition = EnemySkillIconPos[targetUnit.Data.idx - 1];
            }
        }
    }

    /// <summary>
    /// 討伐レイドにおけるボスの全火力デバフ演出
    /// </summary>
    /// <param name="combatView"></param>
    public static void CreateRaidBossDebuffAnim(CombatView combatView)
    {
        // Not tied to any unit: the cut-in is placed at a fixed local offset of (6, 3, 0) under
        // combatView.
        GameObject debuffAnim = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/CharacterCutIn/SkillDetailDown"));

        GameObject.Destroy(debuffAnim, 3f);

        // Unity's implicit bool conversion makes this false both for null and for a destroyed
        // combatView.
        if (combatView)
        {
            debuffAnim.transform.SetParent(combatView.transform);

            debuffAnim.transform.localScale = Vector3.one;
            debuffAnim.transform.localPosition = new Vector3(6f, 3f, 0f);

            SpriteRenderer skillIconImage = (debuffAnim.transform.Find("Skill_Icon")).GetComponent<SpriteRenderer>();

            Text skillDetail = (debuffAnim.transform.Find("Canvas/basePanel/lblSkillDetail")).GetComponent<Text>();
            skillDetail.text = String.Empty;

            skillIconImage.sprite = GetZenKaryokuIcon();
            // The icon sits one unit to the left of the cut-in root.
            skillIconImage.transform.localPosition = Vector3.left;
        }
    }

    public static Sprite GetZenKaryokuIcon()
    {
        // Resources.Load returns null if no sprite exists at the path.
        return Resources.Load<Sprite>("Images/CombatView/Skill/zenkaryoku");
    }

    //スキルIconゲット
    public static Sprite GetSkillIcon(CombatUnitObj unit)
    {
        // Skill-less units resolve to None and get a null sprite.
        CombatSkillDef.Kind kind = GetUnitSkillKind(unit);

        switch (kind)
        {
            case CombatSkillDef.Kind.None:
                return null;
            case CombatSkillDef.Kind.AtkAll:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.AtkSol:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taihoheikaryoku");
            case CombatSkillDef.Kind.AtkAmr:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taisoukoukaryoku");
            case CombatSkillDef.Kind.AtkFly:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taikoukuukaryoku");
            case CombatSkillDef.Kind.Hp:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taikyuu");
            case CombatSkillDef.Kind.Def:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/soukou");
            case CombatSkillDef.Kind.Cpt:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/rokaku");
            case CombatSkillDef.Kind.Avo:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/kaihi");
            case CombatSkillDef.Kind.Hit:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/meichuu");
            case CombatSkillDef.Kind.Luk:
                // Several kinds share one sprite; Luk reuses the Avo image, and Mikiri the Def
                // image.
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/kaihi");
            case CombatSkillDef.Kind.Mikiri:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/soukou");
            case CombatSkillDef.Kind.Saisei:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taikyuu");
            case CombatSkillDef.Kind.Shuuchuu:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/meichuu");
            case CombatSkillDef.Kind.KouhanKyouka:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.Konjou:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.KouhanKyoukaZentai:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.ZoukaSoukouKyouka:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/soukou");
            case CombatSkillDef.Kind.Move:
                // Move has its own sprite here, and kinds outside the enum fall to the default.
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/tosyou");
            default:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
        }
    }

    //スキルのアイコン画像.
    public static Sprite GetSkillListIcon(CombatSkillDef.Kind kind, CombatSkillDef.Target target)
    {
        // Matches GetSkillIcon except for Hp with a PlayerHQ target, Luk and ZoukaSoukouKyouka,
        // which load from the skill tree icon folder; Move has no case and gets the default
        // sprite.
        switch (kind)
        {
            case CombatSkillDef.Kind.None:
                return null;
            case CombatSkillDef.Kind.AtkAll:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.AtkSol:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taihoheikaryoku");
            case CombatSkillDef.Kind.AtkAmr:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taisoukoukaryoku");
            case CombatSkillDef.Kind.AtkFly:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taikoukuukaryoku");
            case CombatSkillDef.Kind.Hp:
                // This is the only case where target matters: an Hp skill aimed at PlayerHQ uses a
                // different icon.
                if (target == CombatSkillDef.Target.PlayerHQ)
                {
                    return Resources.Load<Sprite>("Images/UnitOrganizationView/PvP/SkillTree/icon/icon_07");
                }
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taikyuu");
            case CombatSkillDef.Kind.Def:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/soukou");
            case CombatSkillDef.Kind.Cpt:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/rokaku");
            case CombatSkillDef.Kind.Avo:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/kaihi");
            case CombatSkillDef.Kind.Hit:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/meichuu");
            case CombatSkillDef.Kind.Luk:
                return Resources.Load<Sprite>("Images/UnitOrganizationView/PvP/SkillTree/icon/icon_12");
            case CombatSkillDef.Kind.Mikiri:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/soukou");
            case CombatSkillDef.Kind.Saisei:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/taikyuu");
            case CombatSkillDef.Kind.Shuuchuu:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/meichuu");
            case CombatSkillDef.Kind.KouhanKyouka:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.Konjou:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.KouhanKyoukaZentai:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
            case CombatSkillDef.Kind.ZoukaSoukouKyouka:
                return Resources.Load<Sprite>("Images/UnitOrganizationView/PvP/SkillTree/icon/icon_08");
            default:
                return Resources.Load<Sprite>(@"Images/CombatView/Skill/zenkaryoku");
        }
    }


}
