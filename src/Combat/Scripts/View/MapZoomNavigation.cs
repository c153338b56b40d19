/*
 * Shows or hides a tutorial zoom hint by toggling its GameObject, or destroys it when Hide says it
 * is no longer needed.
 */
using UnityEngine;

/// <summary>
/// チュートリアルでマップの拡大・縮小の操作を案内する表示
/// </summary>
public class MapZoomNavigation : MonoBehaviour
{
    //案内を表示する
    public void Show()
    {
        gameObject.SetActive(true);
    }

    //案内を消す(destroyFlagがtrueならもう使わないので破棄する)
    public void Hide(bool destroyFlag)
    {
        if (destroyFlag)
        {
            Destroy(gameObject);
            return;
        }
        gameObject.SetActive(false);
    }
}
