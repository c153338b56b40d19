using UnityEngine;

/**
* エリア選択画面のウィンドウの基底.
* 画面から開く・閉じるの指示を受ける.
*/
public class ASBaseView : MonoBehaviour
{
	/**
	 * <p> オープン処理 </p>
	 */
	public virtual void Open()
	{
		this.gameObject.SetActive(true);
	}

	/**
	 * <p> クローズ処理 </p>
	 */
	public virtual void Close()
	{
		this.gameObject.SetActive(false);
	}
}
