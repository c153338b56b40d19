/*
 * Runs the game's HTTP exchanges with the server through one object that persists across scenes,
 * and turns failures into popups and scene changes. Callers start a GET or a POST. The POST
 * overloads wrap the payload in a shared envelope of player, platform, version and session fields,
 * serialize it to JSON, and pass the bytes to one coroutine. The coroutine waits for completion or
 * the timeout, then SetResponseData stores the text and parsed response and sets the shared state
 * and result. A new request is refused unless the state is Ready or Finish, and an error state
 * lasts until its popup has been handled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Quarotor.Common.Network
{
	/// <summary>
	/// WWW通信のマネージャー
	/// </summary>
	public class WWWManager : Quarotor.Foundation.SingletonMonoBehaviour<WWWManager>
	{
		/// <summary>
		/// Invoked only from ErrorPopupClosedCallBack when the closed popup's next action is
		/// ErrorHandledAct.None. A request started without a callback stores null, so an earlier
		/// request's callback never fires for a later one.
		/// </summary>
		public delegate void ErrorPopClosedCallBack();


		/// <summary>
		/// 通信タイムアウトする時間
		/// </summary>
		[SerializeField]
		private float timeOutSec = 5.0f;


		/// <summary>
		/// AESキー
		/// </summary>
		[SerializeField]
		private string AesKey;


		/// <summary>
		/// 取得したレスポンスコード
		/// </summary>
		private WWWDef.Result result = WWWDef.Result.None;


		/// <summary>
		/// エラーポップ解除後のコールバック
		/// </summary>
		private ErrorPopClosedCallBack errorPopClosed;


		/// <summary>
		/// 取得したレスポンスJSON文字列
		/// </summary>
		private string responsJsonStr = string.Empty;


		/// <summary>
		/// メッセージパネルのコンポーネント
		/// </summary>
		private Transform baseTransform;

		/// <summary>
		/// 通信状態
		/// </summary>
		private WWWDef.WWWState state;

		/// <summary>
		/// 一般情報ポップ 
		/// </summary>
		private GeneralInfoPopup genInfoPop;

		/// <summary>
		/// エラー処理後の次のアクション
		/// </summary>
		private WWWDef.ErrorHandledAct nextAction;

		/// <summary>
		/// 直前に発行されたAPI
		/// </summary>
		private WWWDef.APIType lastApi = WWWDef.APIType.None;


		/// <summary>
		/// 取得したレスポンスON文字列
		/// </summary>
		private GeneralResponsParam genResponseParam;


		/* ============================================ */

		/// <summary>
		/// メッセージパネル等のトランスフォーム
		/// </summary>
		private Transform BaseTransform
		{
			get
			{
				if (baseTransform == null) 
				{
					//初めて参照する場合に遅延初期化する(DontDestroyの実装にAwakeを使うから)
					baseTransform = transform.FindChild("MsgPannelCanvas").FindChild("BasePanel");
				}
				return baseTransform;
			}
		}


		/// <summary>
		/// 現在の通信状態を取得する
		/// </summary>
		public WWWDef.WWWState WWWState
		{
			get { return state; }
		}


		/// <summary>
		/// 最後の通信結果を取得する
		/// </summary>
		public WWWDef.Result Result
		{
			get { return result; }
		}


		/// <summary>
		/// レスポンスParamを取得する
		/// </summary>
		public GeneralResponsParam GeneralResponseParam
		{
			get { return genResponseParam; }
		}

		/// <summary>
		/// 直前に発行されたAPI種別を取得する。
		/// </summary>
		public WWWDef.APIType LastAPI
		{
			get { return lastApi; }
		}

		/* ============================================ */

		void Awake()
		{
			//DontDestroyしたいので複数生成させない
			if (this != Instance)
			{
				// A copy loaded with a later scene destroys its whole GameObject, so the instance
				// kept across scene loads stays the only one and keeps its state and running
				// coroutines.
				Destroy(this.gameObject);
				return;
			}

			//シーン切替をまたいでインスタンスを保持したい
			DontDestroyOnLoad(this.gameObject);
		}


		/// <summary>
		/// パラメータ初期化
		/// </summary>
		public void InitParams()
		{
			// Resets the per-request fields before each request. genResponseParam is not cleared,
			// so GeneralResponseParam keeps the previous parsed response until the next body is
			// parsed.
			state = WWWDef.WWWState.Ready;
			result = WWWDef.Result.None;
			responsJsonStr = string.Empty;
		}


		/// <summary>
		/// 取得したレスポンスJSON文字列を返す
		/// </summary>
		public string GetReponsJSON()
		{
			//レスポンスが読み出された場合は。Readyにします
			if (state == WWWDef.WWWState.Finish)
			{
				// Finish and Ready both allow a new request, so this only changes what WWWState
				// reports. While Connecting, the state is kept and the string is still the empty
				// value set by InitParams.
				state = WWWDef.WWWState.Ready;
			}
			return responsJsonStr;
		}

		/// <summary>
		/// GET通信
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool GetRequest(WWWDef.APIType apiType)
		{
			return GetRequest(apiType, null);
		}

		/// <summary>
		/// GET通信
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool GetRequest(WWWDef.APIType apiType, ErrorPopClosedCallBack callback)
		{
			//通信可能か判別する
			if (!IsEnableStartRequest())
			{
				// Refused while a request is Connecting or while an error popup is unhandled. The
				// caller gets false, and the stored callback and API type stay as they were.
				return false;
			}

			// Stored before the coroutine starts, because the response handling and the
			// popup-close handlers read them once the response arrives.
			errorPopClosed = callback;
			lastApi = apiType;

			//フィールド変数初期化
			InitParams();

			//通信先URLの設定
			string url = "https://game-api.example/api_qap/" + WWWDef.GetAPIPath(apiType);

			// エラーテスト
			if(apiType == WWWDef.APIType.ErrorApi)
				url = "http://www.hogehoge.test.jp";

			//通信開始
			StartCoroutine(WaitForRequest(url, null));

			// true only means the request was started. The outcome arrives later through WWWState,
			// Result and GetReponsJSON.
			return true;
		}

		/// <summary>
		/// 空のPostにある共通フォーマットでPOST通信
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <param name='callback'> ポップアップが閉じた時のコールバックメソッド </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool PostRequest(WWWDef.APIType apiType, ErrorPopClosedCallBack callback = null)
		{
			// Builds the shared envelope with no param payload. hcd is filled only when a takeover
			// code is held; with an empty code the field keeps its default.
			GeneralPostParam<EmptyPostParam> gp = new GeneralPostParam<EmptyPostParam>();
			gp.pid = AppData.Instance.PlayerID;
			gp.pf = WWWDef.GetPlatformCode();
			gp.ver = AppData.GetVersion();
			gp.gsid = AppData.Instance.SessionID;
			gp.sp = CommonDef.IsSmartPhoneApp();
			if(!AppData.Instance.TakeoverCode.Equals(string.Empty))
				gp.hcd = AppData.Instance.TakeoverCode;
			string gens = JsonUtil.Serialize(gp);
			// POST通信
			return PostRequest(apiType, gens, callback);
		}


		/// <summary>
		/// POST通信汎用メソッド（引数自由）
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <param name='param'> Postするパラメータ </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool PostRequest<T>(WWWDef.APIType apiType, T param)
		{
			return PostRequest<T>(apiType, param, null);
		}

		/// <summary>
		/// POST通信汎用メソッド（引数自由,コールバック指定）
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <param name='param'> Postするパラメータ </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool PostRequest<T>(WWWDef.APIType apiType, T param, ErrorPopClosedCallBack callback)
		{
			// Same envelope as the parameterless overload plus the caller's object, so the server
			// receives one JSON object whose param field holds the API-specific data.
			var gp = new GeneralPostParam<T>();
			gp.pid = AppData.Instance.PlayerID;
			gp.pf = WWWDef.GetPlatformCode();
			gp.ver = AppData.GetVersion();
			gp.gsid = AppData.Instance.SessionID;
			gp.sp = CommonDef.IsSmartPhoneApp();
			if(!AppData.Instance.TakeoverCode.Equals(string.Empty))
				gp.hcd = AppData.Instance.TakeoverCode;
			gp.param = param;
			string gens = JsonUtil.Serialize(gp);
			DebugEx.Log("genParams:"+gens);
			// POST通信
			return PostRequest(apiType, gens, callback);
		}

		/// <summary>
		/// POST通信汎用メソッド（引数自由,プレイヤーID指定）
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <param name='param'> Postするパラメータ </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool PostRequestTakeover<T>(WWWDef.APIType apiType, T param, string pid, ErrorPopClosedCallBack callback = null)
		{
			// Differs from the generic PostRequest only in sending the given pid instead of the
			// stored player ID. The session ID and takeover code still come from AppData.
			var gp = new GeneralPostParam<T>();
			gp.pid = pid;
			gp.pf = WWWDef.GetPlatformCode();
			gp.ver = AppData.GetVersion();
			gp.gsid = AppData.Instance.SessionID;
			gp.sp = CommonDef.IsSmartPhoneApp();
			if(!AppData.Instance.TakeoverCode.Equals(string.Empty))
				gp.hcd = AppData.Instance.TakeoverCode;
			gp.param = param;
			string gens = JsonUtil.Serialize(gp);
			// POST通信
			return PostRequest(apiType, gens, callback);
		}


		/// <summary>
		/// POST通信
		/// </summary>
		/// <param name='apiType'> URLパス名 </param>
		/// <param name='jsonStr'> Postするパラメータ </param>
		/// <returns>
		/// リクエスト処理が正常に処理できる場合true, エラーの場合はfalse
		/// </returns>
		public bool PostRequest(WWWDef.APIType apiType, string jsonStr, ErrorPopClosedCallBack callback)
		{
			//通信可能か判別する
			if (!IsEnableStartRequest())
			{
				return false;
			}

			// The JSON becomes bytes in the platform's default encoding. Passing a non-null body
			// makes the WWW request a POST, while GetRequest passes null.
			errorPopClosed = callback;
			lastApi = apiType;

			//フィールド変数初期化
			InitParams();

			//通信先URLの設定
			string url = "https://game-api.example/api_qap/" + WWWDef.GetAPIPath(apiType);

			//Wウェイをバイト配列に変換
			byte[] postBytes = Encoding.Default.GetBytes(jsonStr);

			// エラーテスト
			if(apiType == WWWDef.APIType.ErrorApi)
				url = "http://www.hogehoge.test.jp";

			//通信開始
			StartCoroutine(WaitForRequest(url, postBytes));

			return true;
		}

		/// <summary>
		/// 通信コルーチン
		/// </summary>
		/// <param name="url">URL</param>
		/// <param name="postBytes">The Postデータ</param>
		/// <returns></returns>
		private IEnumerator WaitForRequest(string url, byte[] postBytes)
		{
			//通信中に設定
			state = WWWDef.WWWState.Connecting;

			//WWWのインスタンスの生成と通信開始
			var www = new WWW(url, postBytes);

			//WWWの通信が終了するまで待つ
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(www));

			//レスポンスをリストにセット
			SetResponseData(www);
		}

		/// <summary>
		/// WWWの通信状況を判定する
		/// </summary>
		/// <param name='www'>
		/// 通信中のWWWインスタンス
		/// </param>
		private IEnumerator ResponceCheckForTimeOutWWW(WWW www)
		{
			//通信開始時間取得
			float requestTime = Time.time;

			//■ここでタイムアウトを判定する
			while (!www.isDone)
			{
				//タイムアウトか判定
				if (!((Time.time - requestTime) < timeOutSec))
				{
					//タイムアウトエラー
					break;
				}
				//WWWの通信が終了するまで待つ
				yield return null;
			}

			// The loop ends when the download is done or once elapsed Time.time reaches
			// timeOutSec. With the default 5 and a start at 12.0, the first frame at or after 17.0
			// ends it. The WWW is not aborted here; SetResponseData recognizes a timeout by isDone
			// still being false.
			yield return null;
		}


		/// <summary>
		/// レスポンスデータをresultリストにセットする
		/// </summary>
		/// <param name='www'>
		/// WWWインスタンス
		/// </param>
		private void SetResponseData(WWW www)
		{
			//エラー判定
			if (www.error != null)
			{
				//エラー発生
				DebugEx.LogError(www.error);
				DebugEx.Log(www.url);
				state = WWWDef.WWWState.ErrorEvent;
				// A transport error gets no popup in this branch. It falls through to the
				// ErrorEvent check after Dispose, which shows one with SceneLoad.
				result = WWWDef.Result.GenericError;
			}
			else if (www.isDone)
			{
				//通信成功
				responsJsonStr = www.text;
				// Text, Finish and Success are set before the server code is inspected. They
				// remain in place when the body does not parse or has no api_res, and on a server
				// error the raw JSON stays readable.
				state = WWWDef.WWWState.Finish;
				result = WWWDef.Result.Success;
				DebugEx.Log(www.text);

				// jsonパース
				genResponseParam = JsonUtil.Deserialize<GeneralResponsParam>(www.text);

				// サーバからのエラー判定
				if( genResponseParam != null && genResponseParam.api_res != null)
				{
					// Any code other than 1 is a server error. Every case below ends with a
					// dispose and return, so the final ErrorEvent check cannot show a second
					// popup.
					if (genResponseParam.api_res.code != 1)
					{
						state = WWWDef.WWWState.ErrorEvent;
						result = WWWDef.Result.SurverError;

						// コードに応じて、エラー時の挙動変更
						switch((WWWDef.ResponseCode)(genResponseParam.api_res.code))
						{
							// The update popup cannot be closed, and ErrorPopupClosedCallBack
							// returns early for AppUpdate. The state therefore stays ErrorEvent,
							// and no later request can start.
							case WWWDef.ResponseCode.NeedUpdate:
								//メッセージを表示後、当アプリのストア画面へ遷移
								ShowErrorPopup(genResponseParam.api_res.msg, WWWDef.ErrorHandledAct.AppUpdate);
								break;
							case WWWDef.ResponseCode.EmergencyMaintenance:
							case WWWDef.ResponseCode.Maintenance:
								//メッセージを表示後、メンテナンス画面へ遷移
								state = WWWDef.WWWState.Finish;
								SceneLoader.Instance.ForceCloseLoader();
								SceneLoader.Instance.LoadNextScene("MaintenanceView", SceneLoader.SwitchType.AsyncNoWait, 0f);
								www.Dispose();
								return;

							case WWWDef.ResponseCode.NGWord:
								//エラーポップはしません
								state = WWWDef.WWWState.Finish;
								break;

							case WWWDef.ResponseCode.OtherSessionDetection:
								{
									// The server text is followed by a line telling the user to
									// reload the page (web build) or the app. ForceReload later
									// adds the NoAct popup option.
									string msg = genResponseParam.api_res.msg + "\n";
									if(CommonDef.IsWebApp())
									{
										msg += AppData.GetStr(CommonRes.GenInfoText.ReloadPage);
									}
									else
									{
										msg += AppData.GetStr(CommonRes.GenInfoText.ReloadApp);
									}
									ShowErrorPopup(msg,WWWDef.ErrorHandledAct.ForceReload);
								}
								break;
							case WWWDef.ResponseCode.SerialCodeError:
								{
									// Serial code errors prefix a fixed tag to the server message
									// and otherwise close like the default case, which invokes the
									// stored callback.
									string msg = "<SerialCodeError>"+ genResponseParam.api_res.msg;
									ShowErrorPopup(msg, WWWDef.ErrorHandledAct.None);
								}
								break;
							case WWWDef.ResponseCode.SerialCodeLocked:
								{
									string msg = "<SerialCodeLocked>"+ genResponseParam.api_res.msg;
									ShowErrorPopup(msg, WWWDef.ErrorHandledAct.None);
								}
								break;

							default:
								//メッセージを表示後、何もしない(コールバックの判別あり)
								ShowErrorPopup(genResponseParam.api_res.msg, WWWDef.ErrorHandledAct.None);
								break;
						}
						www.Dispose();
						return;
					}
				}
			}
			else
			{
				//タイムアウトエラー
				state = WWWDef.WWWState.ErrorEvent;
				// Reached when there is no error and isDone is still false, which happens only
				// after the timeout loop gave up. The empty message selects the timeout text, and
				// None keeps the current scene and invokes the callback.
				result = WWWDef.Result.TimeOut;
				ShowErrorPopup(string.Empty, WWWDef.ErrorHandledAct.None);
				www.Dispose();
				return;
			}

			// httpセッションをクローズする(ここまで来たら通信エラー状態しかないはず)
			www.Dispose();

			//最後にまだステートがエラーのままだったら何かしらの通信エラーなので、ダイアログで通知
			if (state == WWWDef.WWWState.ErrorEvent)
			{
				// Only the transport-error branch reaches here still in ErrorEvent, because every
				// server-error branch returned. SceneLoad sends the user back to the title or home
				// screen when the popup closes.
				ShowErrorPopup(string.Empty, WWWDef.ErrorHandledAct.SceneLoad);
			}
		}


		/// <summary>
		/// エラーポップアップ
		/// </summary>
		public void ErrorPopupClosedCallBack()
		{
			// Runs after the popup closes, using the nextAction that ShowErrorPopup stored when it
			// opened the popup.
			switch (nextAction)
			{
				case WWWDef.ErrorHandledAct.None:
					{
						// Finish lets the next request start before the caller's callback runs, so
						// the callback may issue a retry. The menu lock set in ShowErrorPopup is
						// released afterward.
						state = WWWDef.WWWState.Finish;
						//オリジナルのエラー処理ならコールバック発行
						if (errorPopClosed != null)
						{
							errorPopClosed();
						}
						MainFunction.Instance.LockMenuBtn(false);
					}
					break;

				case WWWDef.ErrorHandledAct.AppUpdate:
					{
						//Close時にまた呼ばれない様に
						return;
					}
				case WWWDef.ErrorHandledAct.SceneLoad:
				default:
					{
						// SceneLoad and any other value reaching here, such as ForceReload, set
						// Ready and release the loader. The four early scenes then return
						// immediately to TitleView; any other scene goes to HomeView. This scene
						// list matches the one ShowErrorPopup uses to choose the BackToTitle or
						// BackToHome text.
						state = WWWDef.WWWState.Ready;
						MainFunction.Instance.LockMenuBtn(false);

						//ローダ開放
						if (SceneLoader.Instance.IsLoaderActive())
						{
							SceneLoader.Instance.CloseLoader();
						}

						//画面別の補正
						switch (SceneManager.GetActiveScene().name)
						{
							case "TitleView":
							case "OpeningView":
							case "HomeView":
							case "PostSelectionView":
								{
									SceneLoader.Instance.ForceCloseLoader();
									SceneLoader.Instance.LoadNextScene("TitleView", SceneLoader.SwitchType.AsyncNoWait, 0f);
								}
								break;
							default:
								{
									//通信エラー処理
									SceneLoader.Instance.LoadNextScene("HomeView", SceneLoader.SwitchType.AsyncWait, 0.1f);
								}
								break;
						}
					}
					break;
			}
		}


		/// <summary>
		/// エラー情報ポップアップの生成
		/// </summary>
		/// <param name="msg"> サーバから渡されたメッセージをそのまま安易に表示しないこと</param>
		/// <param name="nextAct"> エラー処理後の動作指定</param>
		private void ShowErrorPopup(string msg, WWWDef.ErrorHandledAct nextAct)
		{
			// タップ等による、ブロック処理を掛けて、挙動変更
			MainFunction.Instance.LockMenuBtn(true);

			// アプリアップデートかどうか
			bool isAppUpdate = false;

			//プレハブからポップをインスタンス化
			nextAction = nextAct;
			// Stored before the popup is shown, because GenInfoPopCloased and
			// ErrorPopupClosedCallBack read it when the popup closes.
			if (nextAct == WWWDef.ErrorHandledAct.AppUpdate)
			{
				isAppUpdate = true;
				genInfoPop = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/UpdatePopup"));
			}
			else
			{
				genInfoPop = Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
			}

			//アクティブなシーンのメッセージパネルにポップを追加
			genInfoPop.transform.SetParent(GlobalBox.Instance.GlobalCanvas);
			genInfoPop.transform.localPosition = Vector3.zero;
			genInfoPop.transform.localScale = new Vector3(1, 1, 1);

			//OKボタンを押した時のイベント設定
			GeneralInfoPopup.ShowOption opt = GeneralInfoPopup.ShowOption.Default;
			switch (nextAct)
			{
				case WWWDef.ErrorHandledAct.None:
					break;
				case WWWDef.ErrorHandledAct.SceneLoad:
					break;
				case WWWDef.ErrorHandledAct.ForceReload:
					opt |= GeneralInfoPopup.ShowOption.NoAct;
					break;
				case WWWDef.ErrorHandledAct.AppUpdate:
					opt |= GeneralInfoPopup.ShowOption.NotClose;
					break;
				default:
					break;
			}
			genInfoPop.Show(GenInfoPopCloased, opt);

			//通信エラー内容に応じたタイトルとメッセージを取得
			string title = string.Empty;
			// The title depends on the current result, so callers must set result before calling.
			// Under SurverError, the update popup uses the new-version title instead of the
			// server-error title.
			switch (result)
			{
				case WWWDef.Result.None:
					break;
				case WWWDef.Result.Success:
					break;
				case WWWDef.Result.GenericError:
				case WWWDef.Result.TimeOut:
					title = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorTitle);
					break;
				case WWWDef.Result.Maintenance:
					title = AppData.GetStr(CommonRes.GenInfoText.ServerMaintenanceTitle);
					break;
				case WWWDef.Result.SurverError:
					if (isAppUpdate)
					{
						title = AppData.GetStr(CommonRes.GenInfoText.NewVersion);
					}
					else
					{
						title = AppData.GetStr(CommonRes.GenInfoText.ServerErrorTitle);
					}
					break;
			}

			// Non-empty server text is shown as is, and callers pass string.Empty to get the
			// default text for the result. For example, a timeout gets the timeout message with no
			// suffix, while a transport error gets the connection error message plus BackToTitle
			// or BackToHome.
			string message = string.Empty;
			//サーバからのメッセージがあれば、表示を優先
			if (msg.Length > 0)
			{
				message = msg;
			}
			else
			{
				switch (result)
				{
					case WWWDef.Result.None:
						break;
					case WWWDef.Result.Success:
						break;
					case WWWDef.Result.GenericError:
						message = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorMessage);
						break;
					case WWWDef.Result.TimeOut:
						message = AppData.GetStr(CommonRes.GenInfoText.ConnectionTimeOutMessage);
						break;
					case WWWDef.Result.Maintenance:
						message = AppData.GetStr(CommonRes.GenInfoText.ServerMaintenanceMessage);
						break;
					case WWWDef.Result.SurverError:
						message = AppData.GetStr(CommonRes.GenInfoText.ConnectionErrorMessage);
						break;
				}

				// 一般エラーの時は、「タイトルorビューへ戻ります。」を追加する。
				if (result == WWWDef.Result.GenericError)
				{
					switch (SceneManager.GetActiveScene().name)
					{
						case "TitleView":
						case "OpeningView":
						case "HomeView":
						case "PostSelectionView":
							message = message + AppData.GetStr(CommonRes.GenInfoText.BackToTitle);
							break;
						default:
							message = message + AppData.GetStr(CommonRes.GenInfoText.BackToHome);
							break;
					}
				}
			}

			//メッセージとタイトルをセット
			genInfoPop.SetTitleAndMessage(title, message);
		}

		/// <summary>
		/// 情報ポップ閉じた後のコールバック
		/// </summary>
		public void GenInfoPopCloased(int act)
		{
			// アプリアップデートの時は、次の処理はアプリ移動する
			if (nextAction != WWWDef.ErrorHandledAct.AppUpdate)
			{
				//開放
				Destroy(genInfoPop.gameObject);
				// The update popup is kept because it cannot be closed. Every other popup is
				// destroyed and its reference cleared before the next action runs.
				genInfoPop = null;
			}

			// 次の処理
			ErrorPopupClosedCallBack();
		}


		/// <summary>
		/// 通信開始可能か確認する 
		/// </summary>
		/// <returns></returns>
		private bool IsEnableStartRequest()
		{
			// Only Ready and Finish allow a new request. Connecting and ErrorEvent block it.
			return (state == WWWDef.WWWState.Ready || state == WWWDef.WWWState.Finish) ? true : false;
		}


		/// <summary>
		/// 非応答型でPostリクエストを飛ばす
		/// ・生成済のコルーチンに追加するのでGameObjectの非アクティブは避けたい
		/// ・エラー処理は行わない（ゲーム継続可能なこと）
		/// ・ページ遷移してしまうと、サーバ側で処理するまで何度もセッションエラーになる為、使いどころがない
		/// （セッション済処理だったので処理見送ました）
		/// </summary>
		/// <param name="apiType"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public IEnumerator IrresponsiblePostRequest<T>(WWWDef.APIType apiType, T param)
		{
			//GeneralPostParam型に整形して、API先に送信。整形はDictionaryを使わない。サーバ側の処理で想定外の挙動にな
			//りやすいため、明確した処理に変更している。
			var genPostParam = new GeneralPostParam<T>();
			// This variant builds the envelope without sp and never reads or changes the state,
			// result, callback or popup. It can therefore run alongside a normal request, but the
			// caller must run it as a coroutine on an active object.
			genPostParam.pid = AppData.Instance.PlayerID;
			genPostParam.pf = WWWDef.GetPlatformCode();
			genPostParam.ver = AppData.GetVersion();
			genPostParam.gsid = AppData.Instance.SessionID;
			if(!AppData.Instance.TakeoverCode.Equals(string.Empty))
				genPostParam.hcd = AppData.Instance.TakeoverCode;
			genPostParam.param = param;
			string jsonStr = JsonUtil.Serialize(genPostParam);

			//通信先URLの設定
			string url = "https://game-api.example/api_qap/" + WWWDef.GetAPIPath(apiType);

			//Wウェイをバイト配列に変換
			byte[] postBytes = Encoding.Default.GetBytes(jsonStr);

			//通信と応答確認（エラー応答がきても何もしない）
			using (var www = new WWW(url, postBytes)) 
			{
				// Uses the same timeout wait. The using block disposes the WWW whether it
				// finished, failed or timed out, and the outcome is only logged.
				yield return StartCoroutine(ResponceCheckForTimeOutWWW(www));

				// エラー判定
				// Nullチェック, 空文字チェック
				if(!string.IsNullOrEmpty(www.error))
				{
					DebugEx.Log("IrresponsiblePostRequest ResponsError:"+ www.error);
					DebugEx.Log("URL = :"+ www.url);
				}
				else
				{
					DebugEx.Log("IrresponsiblePostRequest Respons:" + www.text);
				}
			}

		}
	}
}
