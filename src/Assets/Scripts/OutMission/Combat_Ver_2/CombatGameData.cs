/*
 * Holds the state of one battle in settable properties and fields: map and mode settings,
 * participant and enemy unit lists with their HQ data, reconnaissance and support bombing flags,
 * and the current step, turn and view phase. The constructor assigns nothing, so reference members
 * start as null and the others start at their type defaults. Clear resets most members to fixed
 * starting values so one instance can be reused between battles. Other code reads and writes the
 * members directly, and no member here checks or updates any other.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;

/// <summary>
/// 戦闘情報クラス
/// マップ情報や出撃・敵の情報を保有するクラス
/// 作成日：2015/11/09
/// </summary>
public class CombatGameData {
  //========================================
  // プロパティ
  //========================================
  public CombatDef.MapType mapType {  // 戦闘マップの種類
    set; get;
  }
  public int token {  // トークン
    set; get;
  }
  public int token_rbid {
    set; get;
  }
  public int token_rbdid {
    set; get;
  }
  public int raid_trg {
    set; get;
  }
  public string playerUnitName {  // プレイヤーってか、参加者のお名前
    set; get;
  }
  public string enemyUnitName {  // ターゲットのお名前
    set; get;
  }
  /// <summary>
  /// The ability lists and unit lists stay null after construction because the constructor assigns
  /// nothing, so callers must supply them before use.
  /// </summary>
  public List<PlayerAbility> abl {
    set; get;
  }
  public List<PlayerAbility> enemyAbl {
    set; get;
  }
  public bool isEvent {  // イベント戦闘かどうかの判定
    set; get;
  }
  public CombatDef.CombatMode combatType {  // 戦闘タイプ
    set; get;
  }
  public int randomMapID {  // イベント時等のランダム戦、霧の戦などで使用する
    set; get;
  }
  public int enemyHinding {  // 敵陣営の隠蔽表初期値
    set; get;
  }
  public int captureLevel {  // 敵陣容の隠蔽補正
    set; get;
  }
  /// <summary>
  /// Unlike most members, enemyLeader is a plain public field, as are currentViewPhase and the
  /// extra-attack fields below; Clear sets them all back too.
  /// </summary>
  public int enemyLeader;  // 敵のリーダーID
  public int sortieid {
    set; get;
  }
  public int bossLife {  // 団体戦のボスのライフ
    set; get;
  }
  public int gridChipType {   // グリッドチップのタイプ
    set; get;
  }
  public int f2Count {
    set; get;
  }

  /// <summary>
  /// Clear empties this list in place rather than replacing it, so a list that was never assigned
  /// stays null, and any other reference to the same list also sees it emptied.
  /// </summary>
  public List<CombatUnitData> playerUnitList {  // 全参加PCのCombatUnitDataが入る
    set; get;
  }
  public CombatUnitData playerHQData {  // 味方側のHQのデータ
    set; get;
  }
  public List<CombatUnitData> enemyUnitList {  // 全敵NPCのCombatUnitDataが入る
    set; get;
  }
  public CombatUnitData enemyHQData {  // 敵側のHQのデータ
    set; get;
  }
  public bool useReconnaissanceItem {  // 偵察機を使ってきたかどうか
    set; get;
  }
  public bool isUsedReconnaissance {  // 偵察阻止されたかどうか
    set; get;
  }
  public int scout_type {
    set; get;
  }
  public bool isSuccessReconnaissance {  // 偵察成功したかどうか
    set; get;
  }
  public bool isCoingTable {
    set; get;
  }
  public bool isUsedSupportBombing {
    set; get;
  }
  public int supportBombingUseCount {
    set; get;
  }
  public CombatDef.CombatStep combatStep {  // 現在の戦闘の段階
    set; get;
  }
  public CombatDef.TurnStep currentTurnStep {  // ターンの動作内容保持用
    set; get;
  }
  public CombatDef.TurnStep reserveTurnStep {  // さらにダメージ＆回避動作後のステップ
    set; get;
  }
  public int turnCount {  // ターン数
    set; get;
  }
  public CombatDef.ViewPhase currentViewPhase;  // 画面の状態
  public int exAtkIdx;  // 斬艦奥義発動中の相手ユニットのIDX
  public int exAtkTurnCount;  // 斬艦奥義発動中のターン数
  public bool isExtraAttacked;  // 斬艦奥義の使用状況
  public bool isExtraTurnCounted;  // 斬艦奥義のターン数を数えているかの状況
  public bool isRaidLastTurnBuffed;
  //========================================================================
  // 関数
  //========================================================================

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CombatGameData() {

  }

  /// <summary>
  /// 戦闘情報をクリアする
  /// </summary>
  public void Clear() {
    // Clear leaves token, playerUnitName, enemyUnitName, abl, enemyAbl, f2Count and isCoingTable
    // untouched, so they keep the previous battle's values until assigned again.
    mapType = CombatDef.MapType.city;
    randomMapID = 0;

    isEvent = false;

    combatType = CombatDef.CombatMode.normal;

    enemyHinding = 0;
    captureLevel = 0;
    enemyLeader = 0;

    sortieid = 0;

    bossLife = 0;

    gridChipType = 0;

    // パーティのデータをクリア
    if (playerUnitList != null) {
      playerUnitList.Clear();
    }

    // HQのデータをクリア
    if (playerHQData != null) {
      // After Clear this reference is null either way; the check only skips the assignment when it
      // is already null.
      playerHQData = null;
    }

    // 敵ユニットのデータ (Bossを含む) をクリア
    if (enemyUnitList != null) {
      enemyUnitList.Clear();
    }

    // 敵HQのデータをクリア
    if (enemyHQData != null) {
      enemyHQData = null;
    }

    // 偵察機
    useReconnaissanceItem = false;
    isUsedReconnaissance = false;
    scout_type = 0;
    isSuccessReconnaissance = false;

    // 演習場支援砲撃
    isUsedSupportBombing = false;
    supportBombingUseCount = 0;

    currentViewPhase = CombatDef.ViewPhase.None;

    combatStep = CombatDef.CombatStep.None;

    // Both turn steps restart at UnitSelect, while combatStep and currentViewPhase go to None.
    currentTurnStep = CombatDef.TurnStep.UnitSelect;

    reserveTurnStep = CombatDef.TurnStep.UnitSelect;

    turnCount = 0;

    exAtkIdx = 0;

    exAtkTurnCount = 0;

    // 斬艦奥義の使用時に使用する
    isExtraAttacked = false;

    // 斬艦奥義の使用時に使用する
    isExtraTurnCounted = false;

    isRaidLastTurnBuffed = false;

    // token_rbdid, token_rbid and raid_trg are zeroed here, but token is not.
    token_rbdid = 0;
    token_rbid = 0;
    raid_trg = 0;
  }
}
