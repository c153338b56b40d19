/*
 * Holds integer state codes for the rearrange flow: RRGM_ names main states and RRGS_ names
 * sub-states.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class RRDefine : MonoBehaviour {

	// リアレンジ処理：メインステート定義
	public const int RRGM_INIT					= 0;
	/// <summary>
	/// RRGS_INIT shares 0 with RRGM_INIT. The list sub-states use 10 to 13, and the resource and
	/// download steps use 1000 and 1001.
	/// </summary>
	public const int RRGS_INIT = 0;
	public const int RRGM_FURNITURE_LIST		= 1;
	public const int RRGS_LIST_INIT = 10;
	public const int 	RRGS_RESOURCE_INIT		= 1000;
	public const int 	RRGS_WWW_INIT			= 1001;
	public const int 	RRGS_LIST_DISP			= 11;
	public const int 	RRGS_FURNITURE_BUY_CONF	= 12;
	public const int 	RRGS_OVERLOOK_ROOM		= 13;

	public const int RRGM_CHANGE_SCENE_HOME		= 5;

}
