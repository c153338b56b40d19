using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// ホームの演習(マニューバ)ボタン.
/// 押せない間に出す、押せない理由の案内(吹き出し baloon)を切り替えられる.
/// </summary>
public class HomeManeuversButton : UGUIMenuButton
{
    /// <summary>押せない理由の案内</summary>
    public enum LockInfo
    {
        None,   // 案内なし
    }

    private GameObject goLockInfo = null;

    /// <summary>押せない理由の案内の吹き出し</summary>
    private GameObject LockInfoObject
    {
        get { return goLockInfo ?? (goLockInfo = transform.FindChild("baloon").gameObject); }
    }

    /// <summary>
    /// 押せない理由の案内を設定する. None なら案内を消す
    /// </summary>
    public void SetLockInfo(LockInfo info)
    {
        LockInfoObject.SetActive(info != LockInfo.None);
    }
}
