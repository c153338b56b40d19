using UnityEngine;

/**
* 出撃ユニット選択画面のパネルの基底.
* 画面から開く・閉じるの指示を受ける.
*/
public class SUSBaseView : MonoBehaviour
{
	/**
	 * <p> オープン処理 </p>
	 */
	public virtual void Open()
	{
		this.gameObject.SetActive(true);
	}

	/**
	 * <p> 切る処理 </p>
	 */
	public virtual void Close()
	{
		this.gameObject.SetActive(false);
	}
}
