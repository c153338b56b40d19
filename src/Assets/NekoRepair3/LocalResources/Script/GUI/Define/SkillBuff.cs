using UnityEngine;


/// <summary>
/// スキルの効果区分
/// </summary>
public enum SkillBuff
{
    None,
    Buff,
    Debuff,
    Battle,
}
