// Stand-in for the unity-webview plug-in's WebViewObject: there is no browser here. It fetches the URL
// over HTTP and calls the load callback when the page has come, or the error callback when it fails;
// nothing is drawn and no script runs. It keeps the URL and its visibility.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class WebViewObject : MonoBehaviour
{
	bool m_Visible;
	Action<string> m_OnError, m_OnLoaded;
	public string Url { get; private set; }

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView) { m_OnError = err; m_OnLoaded = ld; }
	public void LoadURL(string url) { Url = url; StartCoroutine(Load(url)); }
	IEnumerator Load(string url)
	{
		var www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();
		bool failed = www.isNetworkError || www.isHttpError;
		Debug.Log("[WebViewObject] " + (failed ? "failed: " : "loaded: ") + url);
		(failed ? m_OnError : m_OnLoaded)?.Invoke(url);
	}
	public void EvaluateJS(string js) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { m_Visible = v; }
	public bool GetVisibility() { return m_Visible; }
	public bool CanGoBack() { return false; }
	public void GoBack() { }
}
