using UnityEngine;

/// <summary>
/// 演習画面のウィンドウの基底.
/// 画面から開く・閉じるの指示を受ける.
/// </summary>
public class MNVBaseView : MonoBehaviour {

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public virtual void Open()
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public virtual void Close()
	{
		this.gameObject.SetActive(false);
	}
}
