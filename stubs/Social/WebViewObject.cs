// Stand-in for the unity-webview plug-in's WebViewObject: there is no browser here. It keeps the
// URL and its visibility and logs; no page ever loads, so no page callback is made.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	bool m_Visible;
	public string Url { get; private set; }

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView) { }
	public void LoadURL(string url) { Url = url; Debug.Log("[WebViewObject] no web view here: " + url); }
	public void EvaluateJS(string js) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { m_Visible = v; }
	public bool GetVisibility() { return m_Visible; }
	public bool CanGoBack() { return false; }
	public void GoBack() { }
}
