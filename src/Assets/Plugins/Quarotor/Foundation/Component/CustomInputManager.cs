/*
 * Keeps a single persistent input object that copies Unity's touch list into five TouchInfo slots
 * each frame and answers touch, back-key and pinch queries from them. Update runs GetTouches, then
 * spawns touchUpParticle wherever a slot has just reached Release. Slot i mirrors position i in
 * Input.touches rather than a finger, and slots past the touch count are reset. When
 * CommonDef.IsSmartPhoneApp() is false, the index-taking queries ignore their index.
 */
using UnityEngine;

namespace Quarotor.Foundation
{
		/// <summary>
		/// タッチ情報格納クラス
		/// </summary>
		public class TouchInfo
		{
				// 検知したタッチのID
				public int touchID;
				// フリック判定用移動量
				public Vector2 deltaPosition;
				// フリック判定用移動時間
				public float deltaTime;
				// タッチ位置
				public Vector2 touchPosition;
				// 現在のタッチ状熊
				public CustomInputManager.TouchState currentEvent;
				// 直前のタッチ位置
				public Vector2 prevTouchPosition;
				// スクリプト内で使用したかを判断する
				public bool isUsed;
		}

		/// <summary>
		/// タッチ入力管理クラス
		/// </summary>
		public class CustomInputManager : SingletonMonoBehaviour<CustomInputManager>
		{
				#region Constants定義
				// タッチ検知なし
				public const int TouchIDNone = -1;
				// マルチタッチでの最大受付数
				public const int MaxOfMultiTouchCount = 5;
				#endregion

				#region 変数
				/// <summary>
				/// Prefab set in the Inspector; Update instantiates one copy per released touch,
				/// parented to this object.
				/// </summary>
				[SerializeField]
				private ParticleLifeTimeControll touchUpParticle;
				#endregion

				#region タッチ状態
				public enum TouchState
				{
					// 未入力
					None = -1,	
					// お触り始め
					Begin,
					// 長押し
					Touch,
					// 離れ
					Release,
				};
				#endregion

				#region インスタンス変数
				// タッチ情報履歴
				TouchInfo[] touches;
				// ピンチ操作開始
				private bool isPinchStart;
				#endregion
				#region プロパティ
				/// <summary>
				/// タッチ情報を返す
				/// </summary>
				public TouchInfo[] Touches {
						// Returns the live array, so a flag a caller sets, such as isUsed, stays
						// on an active slot until that slot is reset.
						get{ return touches;}
				}
				#endregion

				/// <summary>
				/// 初期化
				/// </summary>
				void Awake()
				{
						// Any copy other than the registered instance destroys its GameObject and
						// returns before touches is allocated.
						if (this != SingletonMonoBehaviour<CustomInputManager>.Instance)
						{
								Destroy(this.gameObject);
								return;
						}
						DontDestroyOnLoad(this.gameObject);
						// Slots start as null; Start fills them, so GetTouches or any query before
						// Start throws.
						touches = new TouchInfo [MaxOfMultiTouchCount];
				}

				/// <summary>
				/// 初期化
				/// </summary>
				void Start()
				{
						for (int n = 0; n < touches.Length; n++)
						{
							touches [n] = new TouchInfo ();
							touches [n].currentEvent = TouchState.None;
							touches [n].touchPosition = Vector2.zero;
							touches [n].isUsed = false;
							touches [n].touchID = TouchIDNone;
							touches [n].prevTouchPosition = Vector2.zero;
						}
						isPinchStart = false;
				}

				/// <summary>
				/// 更新
				/// </summary>
				void Update()
				{
						GetTouches ();

						int touchCnt = Input.touchCount;
						for( int i = 0; i < touchCnt; i++ )
						{
							if( touches[i].currentEvent == TouchState.Release)
							{
								var particle = Instantiate(touchUpParticle);
								particle.transform.SetParent(this.transform);
								// Converts the stored screen position, then forces z to 0 so the
								// particle sits on that plane.
								Vector3 worldPos = Camera.main.ScreenToWorldPoint( touches[i].touchPosition );
								worldPos.z = 0;
								particle.transform.position = worldPos;
							}
						}
				}

				/// <summary>
				/// タッチ情報
				/// </summary>
				public void GetTouches()
				{
						// TouchPhase.Canceled matches no branch below, so such a slot gets its
						// position updated but keeps its earlier event and finger id.
						int nowTouchCount = Input.touchCount;
						for (int i = 0; i < nowTouchCount; i++)
						{
							// 座標は記録.
							touches [i].prevTouchPosition = touches [i].touchPosition;
							// Saved before overwriting so GetWheelScroll can compare frames; on
							// Began it holds the slot's earlier value, often Vector2.zero.
							touches [i].touchPosition = Input.touches[i].position;
							// タッチ の開始時.
							if (Input.touches[i].phase == TouchPhase.Began)
							{
								touches[i].currentEvent = TouchState.Begin;
								touches[i].touchID = Input.touches[i].fingerId;
								touches [i].deltaPosition = Vector2.zero;
							}
							// 移動中
							else if(Input.touches[i].phase == TouchPhase.Moved || Input.touches [i].phase == TouchPhase.Stationary)
							{
								touches[i].currentEvent = TouchState.Touch;
								// A slot is tied to list position, not a finger, so a different
								// finger can move into it without passing through Begin; the id is
								// refreshed to match.
								if( touches[i].touchID != Input.touches[i].fingerId )
								{
									touches[i].touchID = Input.touches[i].fingerId;
								}
								touches [i].deltaPosition = Input.touches [i].deltaPosition;
							}
							// 離れた瞬間.
							else if (Input.touches[i].phase == TouchPhase.Ended)
							{
								if( touches[i].touchID != Input.touches[i].fingerId )
								{
									touches[i].touchID = Input.touches[i].fingerId;
								}
								touches[i].currentEvent = TouchState.Release;
								touches [i].deltaPosition = Input.touches [i].deltaPosition;
							}
						}
						// nowTouchCount以降のindex情報は未使用扱いでデータは削除.
						for (int i = nowTouchCount; i < MaxOfMultiTouchCount; i++)
						{
							// Slots past the live count are reset, but deltaPosition and deltaTime
							// keep their old values.
							touches [i].touchPosition = Vector2.zero;
							touches[i].currentEvent = TouchState.None;
							touches[i].isUsed = false;
							touches[i].touchID = TouchIDNone;
							touches [i].prevTouchPosition = Vector2.zero;
						}
				}

				/// <summary>
				/// Backキーを押した一瞬を返す
				/// </summary>
				public bool GetbackButtonDown()
				{
						// Unity reports the Android back button as KeyCode.Escape, so these three
						// read it as a back key.
						return Input.GetKeyDown(KeyCode.Escape);
				}
				public bool GetBackButton()
				{
						return Input.GetKey(KeyCode.Escape);
				}
				public bool GetBackButtonUp()
				{
						return Input.GetKeyUp(KeyCode.Escape);
				}

				/// <summary>
				/// シングルタッチの離すタイミングを返す
				/// </summary>
				public bool GetSingleTouchUp()
				{
						// Always reads slot 0, with none of the index redirection the other
						// queries apply.
						if( touches[0].currentEvent == TouchState.Release)
						{
								return true;
						}
						return false;
				}

				/// <summary>
				/// タッチ状態を取得
				/// @param index mono端末の場合はタッチ配列要素数、スマートフォンの場合はインデックスを入れる
				/// </summary>
				public TouchState GetCurrentState(int index = 0)
				{
					// Off smartphone builds this reads slot 0, unlike the queries below, which
					// read the last active touch.
					if (!CommonDef.IsSmartPhoneApp())
					{
						index = 0;
					}
					// Too large an index is clamped to slot 4; a negative index is not clamped and
					// throws.
					if (index >= touches.Length)
					{
						index = touches.Length - 1;
					}
					return touches[index].currentEvent;
				}
			
				/// <summary>
				/// タッチの開始
				/// @param index mono端末の場合はタッチ配列要素数、スマートフォンの場合はインデックスを入れる
				/// </summary>
				public bool GetTouchDown(int index = 0)
				{
					if (!CommonDef.IsSmartPhoneApp())
					{
						// Off smartphone builds the argument is ignored: three touches read slot
						// 2, and none reads slot 0, which GetTouches has reset to None.
						index = Input.touchCount - 1;
						if( index < 0 )
							index = 0;
					}
					if (index >= touches.Length)
					{
						index = touches.Length - 1;
					}
					return touches[index].currentEvent == TouchState.Begin;
				}
				/// <summary>
			/// タッチ中
				/// @param index mono端末の場合はタッチ配列要素数、スマートフォンの場合はインデックスを入れる
				/// </summary>
				public bool GetTouchDone(int index = 0)
				{
						if (!CommonDef.IsSmartPhoneApp())
				{
						index = Input.touchCount - 1;
						if( index < 0 )
							index = 0;
				}
				if (index >= touches.Length)
				{
						index = touches.Length - 1;
				}
						return touches[index].currentEvent == TouchState.Touch;
			}
				/// <summary>
				/// タッチの終了
				/// @param index mono端末の場合はタッチ配列要素数、スマートフォンの場合はインデックスを入れる
				/// </summary>
			public bool GetTouchUp(int index = 0)
				{
						if (!CommonDef.IsSmartPhoneApp())
				{
						index = Input.touchCount - 1;
						if( index < 0 )
							index = 0;
				}
				if (index >= touches.Length)
				{
						index = touches.Length - 1;
				}
						return touches[index].currentEvent == TouchState.Release;
				}
				/// <summary>
				/// タッチ位置を取得
				/// @param index mono端末の場合はタッチ配列要素数、スマートフォンの場合はインデックスを入れる
				/// </summary>
				public Vector2 GetTouchPos(int index = 0)
				{
					if (!CommonDef.IsSmartPhoneApp())
					{
						index = Input.touchCount - 1;
						if( index < 0 )
							index = 0;
					}
					if (index >= touches.Length)
					{
							index = touches.Length - 1;
					}
					return touches[index].touchPosition;
				}

				/// <summary>
				/// Turns a two-finger pinch into a per-frame change in world-space distance between
				/// slots 0 and 1.
				/// </summary>
				public float GetWheelScroll()
				{
						float wheelSpeed = 0;
						// 未操作時.
						if (!isPinchStart && Input.touchCount >= 2)
						{
								// The first frame with two or more touches only arms the pinch and
								// returns 0.
								isPinchStart = true;
								return 0;
						}

						if (isPinchStart)
						{
							if (Input.touchCount >= 2)
							{
								float prev = Vector2.Distance(Camera.main.ScreenToWorldPoint(touches[0].prevTouchPosition),
									Camera.main.ScreenToWorldPoint(touches[1].prevTouchPosition));
								float now = Vector2.Distance(Camera.main.ScreenToWorldPoint(touches[0].touchPosition),
									Camera.main.ScreenToWorldPoint(touches[1].touchPosition));
								// Positive when the fingers close: a previous distance of 3.0 and
								// a current one of 2.5 give 0.5, and spreading the fingers gives a
								// negative value.
								wheelSpeed =  prev - now;
								return wheelSpeed;
							}
							else
							{
								// Dropping below two touches disarms the pinch; this frame still
								// returns 0.
								isPinchStart = false;
							}
						}
						return 0;
				}

		}
}
