/*
 * Carries the player unit results, win flag and close reason out of combat on a singleton
 * GameObject that Awake marks DontDestroyOnLoad, so the next scene can read them.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;

/// <summary>
/// 戦闘結果を次の画面に渡すためのデータ
/// 戦闘画面で"ResultData"オブジェクトに付けられ、シーンをまたいで残る
/// </summary>
public class CombatResultData : SingletonMonoBehaviour<CombatResultData>
{
    public List<CombatUnitData> unitDataList = new List<CombatUnitData>();    // 自軍ユニットの結果
    public bool isWin;                                                            // 勝利したか
    public CombatDef.CombatCloseReason closeReason;                                // 戦闘終了の理由

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
