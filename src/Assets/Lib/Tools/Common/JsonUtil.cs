/*
 * Thin wrapper over Json.NET's JsonConvert, using its default settings for both directions.
 */
using Newtonsoft.Json;

/// <summary>
/// JSONの変換
/// </summary>
public static class JsonUtil
{
	public static string Serialize(object obj)
	{
		return JsonConvert.SerializeObject(obj);
	}

	public static T Deserialize<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json);
	}
}
