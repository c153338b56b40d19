/*
 * A Unity component for one debug-menu row that shows a title, a description text and a number,
 * and offers a run button plus add and subtract buttons. Each UI piece is found by child name
 * under this object's transform, and the button and text getters cache what they find on first
 * access. Setting DispValue clamps the number into valueMin..valueMax before writing it to the
 * "ValueStr" child, so the bounds should be assigned before the value. OnDestroy asks Unity to
 * unload assets that nothing references anymore.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;

public class DebugContentBase : MonoBehaviour
{
	public bool isOpenOtherWindow;	// 別ウインドウが開かれていたらtrueになる
	public int debugFunctionId;		// デバッグ機能の識別子を入れる

	/// <summary>
	/// 表示用数字(-1だと表示しない)
	/// </summary>
	public int dispValue = -1;

	// 中身
	private int sendValue;			// 数値をボタンで増減させるのであれば使っても良い
	public int valueMax;			// 最大値
	public int valueMin;			// 最小値
	private string titleStr;
	private UGUIMenuButton doBtn;		// 機能実行ボタン
	private UGUIMenuButton subBtn_1;	// 減算ボタンx1
	private UGUIMenuButton subBtn_10;	// 減算ボタンx10
	private UGUIMenuButton subBtn_100;	// 減算ボタンx100
	private UGUIMenuButton addBtn_1;	// 加算ボタンx1
	private UGUIMenuButton addBtn_10;	// 加算ボタンx10
	private UGUIMenuButton addBtn_100;	// 加算ボタンx100
	private Text modeStr;
	private Text valueStr;
	private bool isRelease;


	/// <summary>
	/// The min bound is applied first and the max bound second, so if valueMin is above valueMax
	/// the result is valueMax. With min 0 and max 99, setting 150 stores 99 and setting -5 stores
	/// 0. With both bounds left at 0, every value becomes 0.
	/// </summary>
	public int DispValue{
		set{
			dispValue = value;

			if(dispValue < valueMin){
				dispValue = valueMin;
			}
			if(dispValue > valueMax){
				dispValue = valueMax;
			}

			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// after destruction the clamped value is still stored but the child text is not
			// touched.
			if(this != null){
				base.transform.FindChild("ValueStr").GetComponent<Text>().text = dispValue.ToString();
			}
		}
		get{
			return dispValue;
		}
	}
	/// <summary>
	/// 設定した数字を送信したい場合は取得して使用
	/// </summary>
	public int SendValue{
		set{
			sendValue = value;
		}
		get{
			return sendValue;
		}
	}
	/// <summary>
	/// 機能の見出し
	/// </summary>
	public string TitleStr{
		set{
			titleStr = value;
			base.transform.FindChild("TitleStr").GetComponent<Text>().text = value.ToString();
		}
		get{
			return titleStr;
		}
	}
	/// <summary>
	/// 機能実行ボタン
	/// </summary>
	public UGUIMenuButton DoBtn{
		get{
			// The lookup repeats only while the cached field is null, and once it succeeds the
			// cached reference is returned; the other button and text getters below follow the
			// same pattern.
			if(doBtn == null){
				doBtn = base.transform.FindChild("doBtn").GetComponent<UGUIMenuButton>();
			}
			return doBtn;
		}
	}
	/// <summary>
	/// 減算ボタンx1
	/// </summary>
	private UGUIMenuButton SubBtn_1{
		get{
			if(subBtn_1 == null){
				subBtn_1 = base.transform.FindChild("SubBtn_1").GetComponent<UGUIMenuButton>();
			}
			return subBtn_1;
		}
	}
	/// <summary>
	/// 減算ボタンx10
	/// </summary>
	private UGUIMenuButton SubBtn_10{
		get{
			if(subBtn_10 == null){
				subBtn_10 = base.transform.FindChild("SubBtn_10").GetComponent<UGUIMenuButton>();
			}
			return subBtn_10;
		}
	}
	/// <summary>
	/// 減算ボタンx100
	/// </summary>
	private UGUIMenuButton SubBtn_100{
		get{
			if(subBtn_100 == null){
				subBtn_100 = base.transform.FindChild("SubBtn_100").GetComponent<UGUIMenuButton>();
			}
			return subBtn_100;
		}
	}
	/// <summary>
	/// 加算ボタンx1
	/// </summary>
	private UGUIMenuButton AddBtn_1{
		get{
			if(addBtn_1 == null){
				addBtn_1 = base.transform.FindChild("AddBtn_1").GetComponent<UGUIMenuButton>();
			}
			return addBtn_1;
		}
	}
	/// <summary>
	/// 加算ボタンx10
	/// </summary>
	private UGUIMenuButton AddBtn_10{
		get{
			if(addBtn_10 == null){
				addBtn_10 = base.transform.FindChild("AddBtn_10").GetComponent<UGUIMenuButton>();
			}
			return addBtn_10;
		}
	}
	/// <summary>
	/// 加算ボタンx100
	/// </summary>
	private UGUIMenuButton AddBtn_100{
		get{
			if(addBtn_100 == null){
				addBtn_100 = base.transform.FindChild("AddBtn_100").GetComponent<UGUIMenuButton>();
			}
			return addBtn_100;
		}
	}
	/// <summary>
	/// 説明文
	/// </summary>
	public Text ModeStr{
		get{
			if(modeStr == null){
				modeStr = base.transform.FindChild("ModeStr").GetComponent<Text>();
			}
			return modeStr;
		}
		set{
			modeStr.text = value.ToString();
		}
	}
	/// <summary>
	/// 表示用数字
	/// </summary>
	private Text ValueStr{
		get{
			if(valueStr == null){
				valueStr = base.transform.FindChild("ValueStr").GetComponent<Text>();
			}
			return valueStr;
		}
		set{
			valueStr.text = value.ToString();
		}
	}
	/// <summary>
	/// 削除確認用(外部から参照させているので、書き換えてはいかん)
	/// </summary>
	public bool IsRelease{
		get{
			return isRelease;
		}
		set{
			isRelease = false;
		}
	}

	void Awake(){
		isRelease = false;
	}
	void OnDestroy(){
		// Runs when this row is destroyed, so that assets no longer referenced once it is gone can
		// be released.
		Resources.UnloadUnusedAssets();
	}
}
