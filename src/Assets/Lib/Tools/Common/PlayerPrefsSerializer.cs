/*
 * Stores objects as JSON strings in PlayerPrefs under a key chosen by the caller, using JsonUtil.
 */
using UnityEngine;

/// <summary>
/// オブジェクトをJSONにしてPlayerPrefsに保存・復元する
/// </summary>
public static class PlayerPrefsSerializer
{
	/// <summary>
	/// オブジェクトを保存する
	/// </summary>
	public static void SaveObj<T>(T obj, string key)
	{
		PlayerPrefs.SetString(key, JsonUtil.Serialize(obj));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 保存したオブジェクトを復元する. 保存されていなければ既定値(null).
	/// </summary>
	public static T LoadObj<T>(string key)
	{
		// A missing key yields default(T), so a value type comes back as zero, not null.
		if (!PlayerPrefs.HasKey(key))
		{
			return default(T);
		}
		return JsonUtil.Deserialize<T>(PlayerPrefs.GetString(key));
	}
}
