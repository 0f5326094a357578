using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

[Collection("Game")]
public class MenuShopEventsTests
{
	readonly GameHarness h;
	readonly ITestOutputHelper o;
	public MenuShopEventsTests(GameHarness harness, ITestOutputHelper output) { h = harness; o = output; }

	static object F(object x, string name)
	{
		for (var t = x.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(x);
		}
		return null;
	}

	void ToMenu(string name)
	{
		AppPlayerPrefs.UserID = 0;
		AppPlayerPrefs.ConnectionID = "";
		AppPlayerPrefs.SaveData();
		h.Reboot();
		Login_RegistPopup popup = null;
		Assert.True(h.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType(typeof(Login_RegistPopup)) as Login_RegistPopup) != null), "no regist popup in " + h.Scene);
		h.RunFrames(1);
		popup.ClickNewGame();
		popup.ClickAgreement(0);
		popup.ClickAgreement(1);
		((InputField)F(popup, "m_Input_NikeName")).text = name;
		popup.ClickRegist();
		Assert.True(h.RunUntil(() => { (UnityEngine.Object.FindObjectOfType(typeof(Scene_LoginTitle)) as Scene_LoginTitle)?.TapStart(); return UnityEngine.Object.FindObjectOfType(typeof(Scene_MenuCube)) is Scene_MenuCube m && m.IsStepExec(); }), "scene " + h.Scene);
	}

	[Fact]
	public void Explore()
	{
		ToMenu("Tester");
		h.RunFrames(100);
		var m = Scene_MenuCube.Instance;
		var cams = (GameObject[])F(m, "m_CameraMenuList");
		foreach (var c in cams) o.WriteLine("cam " + c + " " + string.Join(",", ((System.Collections.Generic.List<Component>)F(c, "m_Components")).ConvertAll(x => x.GetType().Name)));
		foreach (var l in h.TakeLog()) o.WriteLine(l);
		foreach (var l in h.ServerLog) o.WriteLine(l);
	}
}
