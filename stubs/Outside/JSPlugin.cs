// Stands in for the web market's JavaScript bridge (JSPlugin): plain, a purchase only logs itself; nothing is paid and no answer comes back.
using UnityEngine;

public static class JSPlugin
{
	public static void Purchase(string json) { Debug.Log("JSPlugin.Purchase " + json); }
}
