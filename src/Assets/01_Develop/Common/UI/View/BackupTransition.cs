/*
 * Holds a mode, a step count and an event-selection flag as settable properties; BK_MODE_NONE is
 * 0.
 */
using UnityEngine;

public class BackupTransition : MonoBehaviour {
	// ========== 定数定義 ==========
	public const int BK_MODE_NONE = 0;
	
	// ========== プロパティ定義 ==========
	public int backupMode{get;set;}	// モード
	public int backupStep{get;set;}		// ステップ数
	public bool backupIsSelEvent{get;set;}	// どのイベントにチェックがかかってるか
	
	
}
