// Stands in for the WebViewObject plugin (unity-webview): plain, keeps the URL it is told to load, its visibility and its margins; nothing is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	/// <summary>The last URL it was told to load.</summary>
	public string URL { get; private set; }

	public bool Visibility { get; private set; }

	public int MarginLeft { get; private set; }

	public int MarginTop { get; private set; }

	public int MarginRight { get; private set; }

	public int MarginBottom { get; private set; }

	public void Init(Action<string> cb = null)
	{
	}

	public void LoadURL(string url)
	{
		URL = url;
		Debug.Log("WebViewObject.LoadURL " + url);
	}

	public void SetVisibility(bool v) { Visibility = v; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		MarginLeft = left;
		MarginTop = top;
		MarginRight = right;
		MarginBottom = bottom;
	}
}
