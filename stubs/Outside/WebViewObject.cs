// Stands in for the WebViewObject plugin (unity-webview): plain, keeps the URL it is told to load, its visibility and its margins; nothing is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	string url;
	bool visibility;
	int marginLeft, marginTop, marginRight, marginBottom;

	public void Init(Action<string> cb = null)
	{
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("WebViewObject.LoadURL " + url);
	}

	public void SetVisibility(bool v) { visibility = v; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}
}
