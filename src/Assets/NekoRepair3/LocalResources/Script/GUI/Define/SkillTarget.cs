/*
 * Skill targets: None, then nine player-side kinds followed by the same nine enemy-side kinds in
 * matching order.
 */
using UnityEngine;


/// <summary>
/// スキルの対象
/// </summary>
public enum SkillTarget
{
    None,
    PlayerAll,
    PlayerLeader,
    PlayerSelf,
    PlayerBase,
    PlayerWeapon,
    PlayerSol,
    PlayerAmr,
    PlayerFly,
    PlayerHQ,
    EnemyAll,
    EnemyLeader,
    EnemySelf,
    EnemyBase,
    EnemyWeapon,
    EnemySol,
    EnemyAmr,
    EnemyFly,
    EnemyHQ,
}
