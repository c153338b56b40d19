using UnityEngine;
using Quarotor.Foundation;


namespace Quarotor.Common.Network
{
	/// <summary>
	/// プラットフォームJS呼び出しクラス
	/// </summary>
	public class YahooMobageJSCaller : SingletonMonoBehaviour<YahooMobageJSCaller>
	{
		/// <summary>
		/// 結果型
		/// </summary>
		public enum ResponseResult
		{
			Success = 0,
			Error = 1,
		}

//		----以下、JS空実装のコールバック指定用。

		/// <summary>
		/// JSコールバック用デリゲート
		/// </summary>
		public delegate void PFReqDelegate(string resStr, ResponseResult resResult);


		/// <summary>
		/// JSコールバック用デリゲートの参照
		/// </summary>
		private PFReqDelegate delegateOnReqResult = null;
		
		public PFReqDelegate DelegateOnReqResult
		{
			get{ return delegateOnReqResult;}
			set{ delegateOnReqResult = value;}
		}


		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		void Awake()
		{
			if(this != Instance)
			{
				Destroy(this.gameObject);
				return;
			}
			
			//シーン切替をまたいでインスタンスを保持したい
			DontDestroyOnLoad(this.gameObject);
			return;
		}

		/// <summary>
		/// Y!JS経由のユーザID取得
		/// </summary>
		/// <returns></returns>
		public void RequestUserID(PFReqDelegate callback)
		{
			//コールバックセット
			delegateOnReqResult = callback;
			
			//ブラウザのJSを直接呼ぶ。今回はWebプレイヤーを使わないのでダミー内部クラス参照

			var userData = AppData.Instance.PlayerID;
			ReceiveUserID (userData);
		}


		/// <summary>
		/// Y!JS経由のニックネーム取得
		/// </summary>
		/// <returns></returns>
		public void RequestNickName(PFReqDelegate callback)
		{
			//コールバックセット
			delegateOnReqResult = callback;
		}
		#region Callback from Device
		/// <summary>
		/// ユーザID取得 - JS返却時
		/// </summary>
		/// <param name="userID">ユーザID</param>
		public void ReceiveUserID(string userID)
		{
			//受け取った結果を返す
			DebugEx.Log(" userID:" + userID);
			
			if (delegateOnReqResult != null)
			{
				delegateOnReqResult(userID, ResponseResult.Success);
			}
		}
		
		
		/// <summary>
		/// ニックネーム取得 - JS返却時
		/// </summary>
		/// <param name="nickName">ニックネーム</param>
		public void ReceiveNickName(string nickName)
		{
			//受け取った結果を返す
			DebugEx.Log("NickName:" + nickName);
			
			if (delegateOnReqResult != null)
			{
				delegateOnReqResult(nickName, ResponseResult.Success);
			}
		}
		
		
		/// <summary>
		/// 通信エラー - JS返却時
		/// </summary>
		public void ResponceError()
		{
			//エラーの返却
			DebugEx.Log("Received ResponceError");
			
			if (delegateOnReqResult != null)
			{
				delegateOnReqResult(string.Empty, ResponseResult.Error);
			}
		}
		
		
		/// <summary>
		/// Viewerエラー - JS返却時
		/// </summary>
		public void ViewerError()
		{
			//エラーの返却
			DebugEx.Log("Received ViewerError");
			
			if (delegateOnReqResult != null)
			{
				delegateOnReqResult(string.Empty, ResponseResult.Error);
			}
		}
		
		#endregion
	}
}
