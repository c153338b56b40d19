/*
 * Runs the splash-screen preload of asset bundles as a step machine that the caller advances by
 * calling UpdateLoaderStep until it returns true. StartPreloader finds the progress bar and
 * labels, then starts a manifest request whose callback fills assetBundlesPathList. When the list
 * arrives, CheckCachedResources filters it, looks up each candidate in the cache and collects the
 * misses in needLoadBundleList. The misses go to the bundle manager for caching, and the bar and
 * percentage label track its progress. Call StartPreloader before the first UpdateLoaderStep,
 * because every step uses the fields it sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Quarotor.Common.Resource;
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;

public class AssetBundlePreloader : MonoBehaviour {

	private enum LoaderStep
	{
		None,
		WaitAssetList,
		ResourceCheckStart,
		ResourceChecking,
		LoadCacheData,
		FinishPreload
	}

	/// <summary>
	/// CheckCachedResources yields one frame after every 51 cache lookups, because the counter must
	/// exceed this value. For example, 120 candidates take three frames.
	/// </summary>
	private const int CheckCount = 50;

	[SerializeField]
	private float tipsBlinkTime = 2.0f;

	private LoaderStep loaderStep;
	private string[] assetBundlesPathList;
	private List<string> needLoadBundleList = new List<string>();
	private bool isCachedResourcesChecked;

	private UnityEngine.UI.Image imgProgressBar;
	/// <summary>
	/// Full width of the fill image, captured at start. SetProgressWidth scales it by a ratio from
	/// 0 to 1.
	/// </summary>
	private float bassProgressWidth;
	private UnityEngine.UI.Text lblMessage;
	private UnityEngine.UI.Text lblLoadingTips;
	
	private AssetBundlesManager bundleManager;
	private float tipsBlinkTimeCount;
	private float loadTotalTime;
	
	public void StartPreloader()
	{

		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		
		imgProgressBar = transform.FindChild("LoadIndicator").transform.FindChild("imgProgressFill")
			.GetComponent<UnityEngine.UI.Image>();
		bassProgressWidth = imgProgressBar.rectTransform.sizeDelta.x;
		SetProgressWidth(0f);
		
		lblMessage = transform.FindChild("lblMessage").GetComponent<UnityEngine.UI.Text>();
		lblMessage.text = string.Empty;
		lblLoadingTips = transform.FindChild("lblLoadingTips").GetComponent<UnityEngine.UI.Text>();
		lblLoadingTips.enabled = false;
		
		LoadCircleUGUI loadCircle = transform.FindChild("LoadCircle").GetComponent<LoadCircleUGUI>();
		loadCircle.ShowUp(0f);
		
		loaderStep = LoaderStep.WaitAssetList;
		// Cleared so that WaitAssetList advances only after the manifest callback has supplied the
		// list.
		assetBundlesPathList = null;

		StartCoroutine(
			bundleManager.GetBundleManifest((string[] act) => 
			{
				assetBundlesPathList = act;
			})
		);

		// Holds the start timestamp here. FinishPreload turns it into an elapsed duration.
		loadTotalTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Advances at most one step per call. It returns true only from FinishPreload, so the caller
	/// keeps calling until then.
	/// </summary>
	public bool UpdateLoaderStep()
	{
		switch (loaderStep)
		{
			case LoaderStep.None:
				break;

			case LoaderStep.WaitAssetList:
				if (assetBundlesPathList != null)
				{
					isCachedResourcesChecked = false;
					loaderStep = LoaderStep.ResourceCheckStart;						
				}
				break;			

			case LoaderStep.ResourceCheckStart:
				// Runs once, because the step changes right away. Later calls wait in
				// ResourceChecking for the callback.
				StartCoroutine(CheckCachedResources((bool act) => 
				{
					isCachedResourcesChecked = act;
				}));
				loaderStep = LoaderStep.ResourceChecking;			
				break;	

			case LoaderStep.ResourceChecking:
				if (isCachedResourcesChecked)
				{
					// If every candidate bundle was already cached, the download step is skipped.
					if (needLoadBundleList.Count > 0)
					{
						bundleManager.RequestLoadBundlesForCache(needLoadBundleList.ToArray());
						lblLoadingTips.enabled = true;
						StartCoroutine(TipsBlinkRoutin());
						loaderStep = LoaderStep.LoadCacheData;
					}
					else
					{
						loaderStep = LoaderStep.FinishPreload;
					}
				}
				break;

			case LoaderStep.LoadCacheData:
				SetProgressWidth(bundleManager.GetCacheLoadProgress());
				lblMessage.text = string.Format("データDL:{0}%", (int)(bundleManager.GetCacheLoadProgress() * 100f));				
		
				if (bundleManager.UpdateLoadBundleForCache() == AssetBundlesManager.CacheLoadState.Finish)
				{
					loaderStep = LoaderStep.FinishPreload;
				}
				break;

			case LoaderStep.FinishPreload:
				
				// The load time is sent only when AppData holds no player ID.
				if (string.IsNullOrEmpty(SingletonMonoBehaviour<AppData>.Instance.PlayerID))
				{
					loadTotalTime = Time.realtimeSinceStartup - loadTotalTime;
					GoogleAnalyticsEventSender.SendLoadTime(loadTotalTime);
				}
				
				return true;
		}

		return false;
	}
	
	/// <summary>
	/// A candidate is a bundle whose path starts with the first FirstDLTargetBundles prefix. It is
	/// also a candidate if its path starts with the second prefix and contains the string form of
	/// any FirstLoadVoices entry.
	/// </summary>
	private IEnumerator CheckCachedResources(System.Action<bool> Checked)
	{
		// チェック対象にするファイルのみ抽出
		int count = 0;
		List<string> checkResourceList = new List<string>();
		for (int i = 0; i < assetBundlesPathList.Length; i++)
		{
			bool isNeedCheck = false;
			if (assetBundlesPathList[i].StartsWith(ABDef.FirstDLTargetBundles[0]))
			{
				isNeedCheck = true;
			}

			if (assetBundlesPathList[i].StartsWith(ABDef.FirstDLTargetBundles[1]))
			{
				for (int vi = 0; vi < ABDef.FirstLoadVoices.Length; vi++ )
				{
					if (assetBundlesPathList[i].Contains(ABDef.FirstLoadVoices[vi].ToString()))
					{
						isNeedCheck = true;
					}
				}
			}

			if (isNeedCheck)
			{
				checkResourceList.Add(assetBundlesPathList[i]);
			}
		}

		// チェック実行
		for(int i = 0; i < checkResourceList.Count; i++)
		{
			// Progress is i divided by the total, so the bar never shows 100 here. With 4
			// candidates it shows 0, 25, 50 and 75 percent.
			float progress = (float)i / (float)checkResourceList.Count;
			SetProgressWidth(progress);
			lblMessage.text = string.Format("リソースチェック{0}%", (int)(progress * 100f));
			
			// The cache lookup expects the path with a leading slash.
			if (!bundleManager.CheckCacheHit("/" + checkResourceList[i]))
			{
				needLoadBundleList.Add(checkResourceList[i]);
			}
			
			count++;
			if (count > CheckCount)
			{
				count = 0;
				yield return null;
			}
		}
		
		// With no candidates this is reached at once, and needLoadBundleList stays empty.
		Checked(true);
	}
	
	private void SetProgressWidth(float ratio)
	{
		Vector3 delt = imgProgressBar.rectTransform.sizeDelta;
		// With a base width of 400, a ratio of 0.25 sets the fill width to 100.
		delt.x = bassProgressWidth * ratio;
		imgProgressBar.rectTransform.sizeDelta = delt;
	}

	private IEnumerator TipsBlinkRoutin()
	{		
		while (true)
		{
			// The counter advances at half real speed and wraps at tipsBlinkTime. With the default
			// of 2, one counter cycle takes 4 seconds.
			tipsBlinkTimeCount += Time.deltaTime / 2.0f;
			if (tipsBlinkTimeCount >= tipsBlinkTime)
			{
				tipsBlinkTimeCount = 0f;
			}
			
			// The absolute sine over one full 360-degree cycle gives two rise-and-fall pulses per
			// counter cycle, with alpha between 0 and 1.
			float alpha = Mathf.Sin(Mathf.Deg2Rad * (360f * (tipsBlinkTimeCount / tipsBlinkTime)));
			if (alpha < 0f)
			{
				alpha *= -1f;
			}
			lblLoadingTips.SetAlpha(alpha);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
}
