using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アプリ全体で使う共通定義
/// </summary>
public static class CommonDef
{
	/// <summary>
	/// 出撃できない理由
	/// </summary>
	public enum SallyError
	{
		None,			// 出撃可能
		UnitOver,		// 所持隊員数オーバー
		EquipOver,		// 所持装備数オーバー
		LeaderAbsence,	// リーダー不在
	}

	/// <summary>
	/// Webアプリ(WebGL)として動いているか.
	/// </summary>
	/// <param name="includeEditor">trueならEditor上もWebアプリ扱い(ネイティブストレージを使わない)</param>
	public static bool IsWebApp(bool includeEditor = false)
	{
		if (Application.platform == RuntimePlatform.WebGLPlayer)
		{
			return true;
		}
		return includeEditor && Application.isEditor;
	}

	/// <summary>
	/// スマートフォンアプリ(Android/iOS)として動いているか.
	/// </summary>
	public static bool IsSmartPhoneApp()
	{
		return Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// 子階層のパスからコンポーネントを取得する. 見つからなければnull.
	/// </summary>
	public static T FindComponent<T>(Transform parent, string path) where T : Component
	{
		Transform child = parent.Find(path);
		if (child == null)
		{
			return null;
		}
		return child.GetComponent<T>();
	}

	/// <summary>
	/// 配列・リストがnullまたは空か
	/// </summary>
	public static bool IsNullOrEmpty<T>(ICollection<T> collection)
	{
		return collection == null || collection.Count == 0;
	}
}
