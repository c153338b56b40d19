// Stands in for the Lobi community plugin (LobiCommunityBridge): plain, opening the community only logs itself.
using UnityEngine;

public static class LobiCommunityBridge
{
	public static void OpenCommunity() { Debug.Log("LobiCommunityBridge.OpenCommunity"); }
}
