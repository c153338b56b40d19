/*
 * Shows a banner popup whose image is loaded from an asset bundle at runtime. Start hides the
 * banner, shows the loading panel and starts a coroutine that polls the bundle manager each frame.
 * The polling stops when the load leaves the connecting state or thirty seconds pass, and only on
 * success is the sprite set and the banner shown. Update watches the close button, and OnDestroy
 * unloads the sprite's texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class HMPopupLifeCyclePopup : BasePopup {

    private HomeView home;

    private TutorialHome tutorialHome;

    [SerializeField]
    private UGUIMenuButton btnClose;

    [SerializeField]
    private Image imgBanner;

    private const string LifeCycleBundleName = "/images/tutorial/lifecycle";
    private const string LifeCycleAssetName = "lifecycle";

    private const float LoadTimeoutTime = 30.0f;
    private float loadTime;

    // ======================プロパティ=======================

    private HomeView Home
    {
        get { return home ?? (home = GameObject.Find("HomeView").GetComponent<HomeView>()); }
    }

    private TutorialHome TutorialHome
    {
        // Resolved by full scene path on first use, so the tutorial box clone must exist whenever
        // Home.TutorialFlag is true, because Update reaches this property only then.
        get { return tutorialHome ?? (tutorialHome = GameObject.Find("HomeView/Canvas/basePanel/HomeTutorialBox(Clone)").GetComponent<TutorialHome>()); }
    }

    // ======================メソッド=======================

    void Start(){
        imgBanner.gameObject.SetActive(false);
        loadPanel.ShowUp();
        StartCoroutine(WaitForLoadCycleImg());
    }

    void Update()
    {
        if (btnClose.ClickAction())
        {
            loadPanel.Hide();
            if (Home.TutorialFlag)
            {
                TutorialHome.SetLifeCycleMode(TutorialHome.LifeCycleMode.Close);
            }
            else
            {
                Home.hmstat = 6;
            }
        }
    }

    void OnDestroy(){
        if(imgBanner.sprite != null){
            Resources.UnloadAsset(imgBanner.sprite.texture);
            imgBanner.sprite = null;
        }
    }

    IEnumerator WaitForLoadCycleImg()
    {
        List<string> bundles = new List<string>();
        // The same string is both the bundle to load and the key into LoaderList below, so the two
        // must stay identical.
        string bundlePath = LifeCycleBundleName;
        bundles.Add(bundlePath);
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // 成功まで待つ
        loadTime = 0f;
        ABDef.LoadState state;
        do
        {
            // Yielding before the first check gives the load at least one frame. A timeout leaves
            // state as Connecting, which the Success test below treats as failure.
            yield return null;
            loadTime += Time.deltaTime;
            state = bundleManager.UpdateLoadState();
        } while (state == ABDef.LoadState.Connecting && loadTime < LoadTimeoutTime);
        if (state != ABDef.LoadState.Success)
        {
            loadPanel.Hide();
            bundleManager.ReleaseLoaderList();
            yield break;
        }
        imgBanner.sprite = bundleManager.LoaderList[bundlePath].GetAsset<Sprite>(LifeCycleAssetName);
        imgBanner.gameObject.SetActive(true);
        loadPanel.Hide();
        bundleManager.ReleaseLoaderList();//ロードしたリストからすべてのデータを削除する
    }

    public void BattalionDissolveAnimationEnd()
    {
        Destroy(gameObject);
    }

}
