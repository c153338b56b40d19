/*
 * Thin static wrappers that pass messages and pause requests straight to Unity's Debug class.
 */
using UnityEngine;

/// <summary>
/// デバッグ出力
/// </summary>
public static class DebugEx
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	public static void Break()
	{
		Debug.Break();
	}
}
