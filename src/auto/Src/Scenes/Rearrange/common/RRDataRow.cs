/*
 * Shows one furniture item in a list row: its name, its price with the coin name, and a background
 * and status that depend on whether the item is placed in the home setting, already bought, or
 * neither. SetValue fills the row and enables its menu button. A null item, or Clear, blanks the
 * row and disables the button.
 */
using Quarotor.Common;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class RRDataRow : MonoBehaviour {

	public RearrangeRoomView main;

	// 色フラグ定義
	private const int StatUnFocus		= 0;
	private const int StatFocus			= 1;
	private const int StatEmpty			= -1;

	// ステータス定義
	private const int StatNormal		= 0;			// 購入可能/購入中
	private const int StatEquip			= 2;			// 装備中
	private const int StatOwn			= 3;			// JDB未取得商品（購入済み）

	[SerializeField]
	Sprite		sprForcus;
	[SerializeField]
	Sprite		sprNormal;
	[SerializeField]
	Sprite		sprEquip;
	[SerializeField]
	Sprite		sprOwn;
    [SerializeField]
    Text		txtName;
	[SerializeField]
	Text		txtValue;

	private int dataIndex;
	private int rowIndex;

	// 状態管理
	public int			status;

	public RRHome HomeSetting
	{
		get
		{
			// Finds the view on the main camera only when main is unset, then reuses the stored
			// reference.
			main = main ?? Camera.main.gameObject.GetComponent<RearrangeRoomView>();
			return main.RearrangeInfo.home;
		}
	}

	void Start () {

		// Replaces the serialized Text references with lookups of the children named Caption and
		// Stat, so the row must have both children.
		txtName		= transform.Find("Caption").GetComponent<Text>();
		txtValue	= transform.Find("Stat").GetComponent<Text>();

		// ボタンコントロール初期化
		GetComponent<UGUIMenuButton>().IsEnable = false;

	}

	/// <summary>
	/// Only swaps the background to the owned sprite; the text and status stay as they are.
	/// </summary>
	public void SetOwn( RRFurniture fur )
	{
		if(fur != null)
		{
			if( IsOwn(fur) )
			{
				// 背景変更
				GetComponent<Image>().sprite = sprOwn;
			}
		}
		else
		{
			DebugEx.Log("家具がない");
		}
	}

	// 家具参照
	public void SetValue( RRFurniture fur ) {

		if(fur != null)
		{

			txtName.text	= fur.name;
			txtValue.text	= fur.price.ToString() + RRUtil.DefCoinName;
			txtValue.color	= Color.black;

			// Starts from the purchasable state, which the checks below override. Placement is
			// tested before ownership, so an item that is both placed and paid for shows as
			// equipped.
			status			= StatNormal;
			GetComponent<Image>().sprite = sprNormal;

			// ホーム設定から設置済みの場合
			if( IsHome(fur, HomeSetting) )
			{
				// テキスト変更：なし
				txtValue.text	= ""	;
				// 背景変更
				GetComponent<Image>().sprite = sprEquip;
				// ステータス変更
				status			= StatEquip;
			}
			// 既に所持している場合
			else if( IsOwn(fur) )
			{
				// テキスト変更
				txtValue.text	= "獲得済み"	;
				txtValue.color	= Color.white;	
				// 背景変更
				GetComponent<Image>().sprite = sprOwn;
				// ステータス変更
				status			= StatOwn;
			}

			// ボタンコントロール：有効
			GetComponent<UGUIMenuButton>().IsEnable = true;

		}
		else
		{
			// The empty branch leaves the previous background sprite in place, unlike Clear.
			txtName.text	= "";
			txtValue.text	= "";
			status			= StatEmpty;
			
			// ボタンコントロール：無効
			GetComponent<UGUIMenuButton>().IsEnable = false;
		}

	}

	bool IsOwn(RRFurniture fur)
	{
		// Any non-null payment date counts as bought.
		return (fur.date_pay != null);
	}

	bool IsHome(RRFurniture fur, RRHome home)
	{
		if(fur == null)
		{
			DebugEx.LogError("選択中の家具無し");
			return false;
		}
		if(home == null)
		{
			DebugEx.LogError("ホーム設定取得エラー");
			return false;
		}

		// Compares the item number with each of the six home slots. For example, fur.no 12 with
		// home.desk 12 gives true.
		if( ((fur.no == home.wall) || (fur.no == home.floor) || (fur.no == home.window) || (fur.no == home.desk) || (fur.no == home.deco) || (fur.no == home.chest)))
			return true;
		
		return false;
	}

	public void Clear()
	{
		txtName.text	= "";
		txtValue.text	= "";
		status			= StatEmpty;
		GetComponent<Image>().sprite = sprNormal;

		// ボタンコントロール：無効
		GetComponent<UGUIMenuButton>().IsEnable = false;		
	}

}
