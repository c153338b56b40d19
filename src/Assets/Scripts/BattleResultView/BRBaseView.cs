using UnityEngine;

/**
* 戦闘結果画面の演出表示の基底.
* 画面から開く・閉じるの指示を受ける.
*/
public class BRBaseView : MonoBehaviour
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
