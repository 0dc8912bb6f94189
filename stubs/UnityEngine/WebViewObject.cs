// Stand-in for the unity-webview plug-in's WebViewObject: no page is shown; it keeps the url,
// margins and visibility for StandIn.Show.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int[] margins { get; private set; } = new int[4];

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "") { }
	public void LoadURL(string url) { this.url = url; }
	public void SetMargins(int left, int top, int right, int bottom) { margins = new[] { left, top, right, bottom }; }
	public void SetVisibility(bool v) { visibility = v; }
}
