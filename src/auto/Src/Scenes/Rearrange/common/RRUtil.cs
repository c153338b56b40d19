/*
 * Holds the coin display name as a writable static, not a constant.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class RRUtil {

	// コイン名称
	public static string	DefCoinName	= "Ｒコイン";

}
