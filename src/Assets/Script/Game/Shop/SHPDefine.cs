/*
 * Shared integer codes for the shop's state machine, plus resource paths for its buy popups.
 * SHPGM_ values name main modes and SHPGS_ values name sub-states grouped under them; the class
 * only holds constants.
 */
using UnityEngine;


public class SHPDefine : MonoBehaviour
{
	//ステータス
	public const int SHPGM_INIT						= 0;//初期化
	public const int SHPGS_INIT						= 0;
	
	public const int SHPGM_SHOP_LIST				= 1;//ショップ表示
	public const int SHPGS_SHP_LIST_INIT			= 10;
	/// <summary>
	/// The resource, WWW and icon setup steps use codes in the 1000 range, set apart from the 10 to
	/// 21 shop-list sub-states.
	/// </summary>
	public const int SHPGS_SHP_RESOURCE_INIT		= 1000;
	public const int SHPGS_SHP_WWW_INIT				= 1001;
	public const int SHPGS_SHP_ICON_INIT			= 1002;
	public const int SHPGS_SHP_SHOPGIRL_EFF 		= 11;
	public const int SHPGS_SHP_LIST_DISP 			= 12;
	public const int SHPGS_SHP_LIST_CHANGE 			= 13;
	public const int SHPGS_SHP_BUY_CONF 			= 14;
	public const int SHPGS_SHP_BUY 					= 15;
	public const int SHPGS_SHP_BUY_DONE 			= 16;
	public const int SHPGS_SHP_BUY_EQUIPMENT_EFF 	= 17;
	public const int SHPGS_SHP_BUY_UNIT_EFF 		= 18;
	public const int SHPGS_SHP_BUY_SHOPGIRL_EFF 	= 19;
	public const int SHPGS_SHP_BUY_DONE_EFFECT 		= 20;
	public const int SHPGS_SHP_BUY_WAIT				= 21;
	
	public const int SHPGM_HAVING_ITEM_DISP			= 2;//所有アイテム表示
	/// <summary>
	/// Values 20 and 21 are also used by SHPGS_SHP_BUY_DONE_EFFECT and SHPGS_SHP_BUY_WAIT, so the
	/// main mode code is needed to tell these sub-states apart.
	/// </summary>
	public const int SHPGS_ITM_LIST_INIT 			= 20;
	public const int SHPGS_ITM_LIST_DISP 			= 21;
	
	public const int SHPGM_TUTORIAL			        = 3;//チュートリアル
	
	public const int SHPGM_VM_LIST					= 4;//高速移動ポイント購入
	public const int SHPGS_VM_LIST_DISP 			= 41;
	public const int SHPGS_VM_LIST_WAIT 			= 42;
	
	public const int SHPGM_CHANGE_SCENE_HOME 		= 5;//ホームシーンへ移動
	
	
	public const int SHP_MENU_OWNITEM 				= 5;//指南書
	
	/// <summary>
	/// Prefab paths for the confirm and done popups of item purchases and of the VM list.
	/// </summary>
	public const string ConfirmPopupPrefab			= "Prefabs/ShopView/Popup/popupItemBuyConf";
	public const string DonePopupPrefab 			= "Prefabs/ShopView/Popup/popupItemBuyDone";
	
	public const string VMConfirmPopupPrefab		= "Prefabs/ShopView/Popup/PopupVMList";
	public const string VMDonePopupPrefab			= "Prefabs/ShopView/Popup/PopupVMDone";
}
