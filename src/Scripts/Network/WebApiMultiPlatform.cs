/*
 * A singleton that survives scene loads and records the host platform, the market and the player's
 * user id on that platform. OnReceivePlatform receives the platform code as a string, and
 * OnReceiveUserID receives the user id as a string. A caller first stores a callback with
 * RequestPlatformType or RequestPlatformUserID, and the matching receive method later reports
 * success or failure through it. A recognized platform code sets both platform and market and
 * refreshes market paths and tracking ids before the callback fires; until then the initial
 * defaults stay in place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
	public class MultiPlatformWebAPI : Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>
	{
		public delegate void OnEventReceivePlatform(bool isSuccess);

		/// <summary>
		/// Each slot holds one callback; a new Request call replaces the old one, and none of them
		/// is cleared after it fires.
		/// </summary>
		private OnEventReceivePlatform delegateReceivePlatformCode = null;
		private OnEventReceivePlatform delegateReceivePlatformUserID = null;

		private WWWDef.Platform currentPlatform = WWWDef.Platform.Nijiyome;
		private WWWDef.MarketType currentMarket = WWWDef.MarketType.Nijiyome;
		private string platformUserID = string.Empty;

		// webapi用
		private static Dictionary<string, int> pl = null;


		#region PROPERTY
		/// <summary>
		/// Looks for an existing component in the scene before creating one; a newly created object
		/// is parented under GlobalBox's transform.
		/// </summary>
		public static MultiPlatformWebAPI Instance
		{
			get
			{
				if (Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance == null)
				{
					Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance = (MultiPlatformWebAPI)FindObjectOfType(typeof(MultiPlatformWebAPI));

					if (Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance == null)
					{
						GameObject obj = new GameObject(typeof(MultiPlatformWebAPI).Name);
						Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance = obj.AddComponent<MultiPlatformWebAPI>();
						Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance.transform.SetParent(GlobalBox.Instance.transform);
					}
				}
				return Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance;
			}
		}

		public static WWWDef.Platform CurrentPlatform
		{
			// Reading any of these static properties can create the singleton object as a side
			// effect.
			get { return Instance.currentPlatform; }
		}

		public static WWWDef.MarketType CurrentMarket
		{
			get { return Instance.currentMarket; }
		}

		public static string PlatformUserID
		{
			get { return Instance.platformUserID; }
		}
		#endregion //PROPERTY


		#region PUBLIC FUNCTIONS
		void Awake()
		{
			// A second copy destroys its own GameObject; a first copy is kept but becomes the
			// instance only once the Instance getter finds it.
			if ((Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance != null) &&
				(Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance != this))
			{
				Destroy(this.gameObject);
				return;
			}
			DontDestroyOnLoad(this.gameObject);
		}
		void OnDestroy()
		{
			// The static slot is cleared only when it points at this object, so destroying a
			// duplicate leaves the registered instance in place.
			if (Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance == this)
			{
				Quarotor.Foundation.SingletonMonoBehaviour<MultiPlatformWebAPI>.instance = null;
			}
		}

		public void RequestPlatformType(OnEventReceivePlatform callback = null)
		{
			// Only stores the callback and sends nothing, so it must be set before
			// OnReceivePlatform runs or the result goes unreported.
			this.delegateReceivePlatformCode = callback;	//コールバック
		}

		// プラットフォーム受信結果：受信成功
		public void OnReceivePlatform(string platformCode)
		{
			//文字空の場合
			if (string.IsNullOrEmpty(platformCode))
			{
				// A null or empty code reports failure and leaves platform and market unchanged.
				if (this.delegateReceivePlatformCode != null)
				{
					this.delegateReceivePlatformCode(false);
				}
				return;
			}
			
			// ToLower makes the match case-insensitive, so an upper-case code selects the same
			// case.
			switch (platformCode.ToLower())
			{
				case "gstn":	// ゲソ
					this.currentPlatform = WWWDef.Platform.Gesoten;
					this.currentMarket = WWWDef.MarketType.Gesoten;
					// Every recognized case sets market before RefreshMarketPath and refreshes
					// tracking ids for the new platform, in this same order.
					WWWDef.RefreshMarketPath();
					GADef.RefreshTrackingIDs(this.currentPlatform);
					break;

				case "gcity":	// ゲームシティ
					this.currentPlatform = WWWDef.Platform.GameCity;
					this.currentMarket = WWWDef.MarketType.GameCity;
					WWWDef.RefreshMarketPath();
					GADef.RefreshTrackingIDs(this.currentPlatform);
					break;

				case "mixi":	// mixiゲーム
					this.currentPlatform = WWWDef.Platform.Mixi;
					this.currentMarket = WWWDef.MarketType.Mixi;
					WWWDef.RefreshMarketPath();
					GADef.RefreshTrackingIDs(this.currentPlatform);
					break;

				case "niji":	// ニジヨメ
					this.currentPlatform = WWWDef.Platform.Nijiyome;
					this.currentMarket = WWWDef.MarketType.Nijiyome;
					WWWDef.RefreshMarketPath();
					GADef.RefreshTrackingIDs(this.currentPlatform);
					break;

				case "hang":	// HangameJP
					this.currentPlatform = WWWDef.Platform.Hangame;
					this.currentMarket = WWWDef.MarketType.Hangame;
					WWWDef.RefreshMarketPath();
					GADef.RefreshTrackingIDs(this.currentPlatform);
					break;
				// An unknown code reports failure and returns before the success call, keeping the
				// previous platform.
				default:
					if (this.delegateReceivePlatformCode != null)
					{
						this.delegateReceivePlatformCode(false);
					}
					return;
			}

			//変更した内容を問い合わせ元にお知らせする
			if (this.delegateReceivePlatformCode != null) this.delegateReceivePlatformCode(true);
		}

		public void RequestPlatformUserID(OnEventReceivePlatform callback = null)
		{
			//コールバック設定
			this.delegateReceivePlatformUserID = callback;
		}

		// プラットフォーム受信結果：受信失敗
		public void OnErrorUserID(string error)
		{
			if (this.delegateReceivePlatformUserID != null) this.delegateReceivePlatformUserID(false);
		}

		// プラットフォーム受信結果：受信成功
		public void OnReceiveUserID(string userID)
		{
			DebugEx.Log("platformUserID:" + userID);
			// string.Copy throws on null, so userID must not be null; an empty id is still stored.
			this.platformUserID = string.Copy(userID);

			//コールバック実行
			if (this.delegateReceivePlatformUserID != null)
			{
				//ニジヨメログイン用の特殊処理
				bool result = (string.IsNullOrEmpty(userID) == false) || (this.currentPlatform == WWWDef.Platform.Nijiyome);
				
				// True for a non-empty id, or for any id while the platform is still the startup
				// default; an empty id on any other platform gives false.
				this.delegateReceivePlatformUserID(result);
			}
		}
		#endregion //PUBLIC FUNCTIONS
	}
}
