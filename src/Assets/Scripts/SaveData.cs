/*
 * Holds locally saved player settings and state: sound volumes, display and tutorial flags,
 * pending purchase receipts, and the player ID, takeover code and icd strings. The trailing
 * comments name the member each field mirrors.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The attribute lets serializers that honor it include the public fields below.
/// </summary>
[System.Serializable]
public class SaveData
{
	public int saveVersion;
	public int versionCode;					// PlayerData.CONFIG_VEL
	public string playerID;					// PlayerData.S_ID
	public float volumeBGM;					// PlayerData.BGMVolume
	public float volumeSE;					// PlayerData.SEVolume
	public float volumeVoice;				// PlayerData.voiceCustomVol
	public bool isLeftVoicePlay;			// PlayerData.LEFT_BTN
	public bool isMariageHomeEff;			// PlayerData.ANIME
	public bool isCombatSuspendFlag;		// PlayerData.suspendFlag
	public bool isPostSelected;				// PlayerData.isPostSelected
	public bool isCombatTutorialFinished;	// PlayerData.isCombatTutorialFinished

	public List<Quarotor.Common.Purchase.StoreReceipt> receiptList;	// PlayerData.receiptList清算待機所参照	// 2.7.0 : 処理無し・not 2014.09.29
	public bool isNeedCheckReceipt;				// PlayerData.isNeedCheckReceipt清算待機所参照				// 2.7.0 : 処理無し・not 2014.09.29
	public List<Quarotor.Common.Purchase.QooAppReceipt> qooAppReceiptList;			// Qoo10決済対応		// 3.0.0 : 2015.05.01
	public bool isNeedCheckQooAppReceipt;		// Qoo10決済対応		// 3.0.0 : 2015.05.01

	public string takeoverCode;				// TakeOverData.takeoverCode
	public string icd;						// NetConnection.icd

	/// <summary>
	/// versionCode, qooAppReceiptList, isNeedCheckQooAppReceipt and icd are not assigned here, so
	/// they keep the language defaults of 0, null, false and null.
	/// </summary>
	public SaveData()
	{
		saveVersion = 0;
		playerID = string.Empty;
		volumeBGM = 0.15f;
		volumeSE = 0.3f;
		volumeVoice = 0.5f;
		isLeftVoicePlay = true;
		isMariageHomeEff = true;
		isCombatSuspendFlag = false;
		isPostSelected = false;
		isCombatTutorialFinished = false;

		receiptList = null;										// 2.7.0 : 処理無し・not 2014.09.29
		isNeedCheckReceipt = false;								// 2.7.0 : 処理無し・not 2014.09.29

		takeoverCode = string.Empty;
	}
}
