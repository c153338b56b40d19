using UnityEngine;

/**
* キャラ図鑑画面のウィンドウの基底.
* 画面から開く・閉じるの指示を受ける.
*/
public class CDBaseView : MonoBehaviour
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
