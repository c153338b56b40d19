using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using PolyServer;

/// <summary>
/// 所持品枠拡張のポップアップ
/// </summary>
public class UnlockBaggageSlotPopup : MonoBehaviour {


}
