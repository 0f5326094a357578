using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

[Collection("Game")]
public class MenuSocialTests
{
	readonly GameHarness h;
	readonly ITestOutputHelper o;
	public MenuSocialTests(GameHarness harness, ITestOutputHelper output) { h = harness; o = output; }
	static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	static object Get(object x, string f)
	{
		for (var t = x.GetType(); t != null; t = t.BaseType)
		{
			var fi = t.GetField(f, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (fi != null) return fi.GetValue(x);
		}
		throw new MissingFieldException(f);
	}

	void ToMenu(string name)
	{
		AppPlayerPrefs.UserID = 0;
		AppPlayerPrefs.ConnectionID = "";
		AppPlayerPrefs.SaveData();
		h.Reboot();
		Login_RegistPopup p = null;
		Assert.True(h.RunUntil(() => (p = Find<Login_RegistPopup>()) != null), "scene " + h.Scene);
		h.RunFrames(1);
		p.ClickNewGame();
		p.ClickAgreement(0);
		p.ClickAgreement(1);
		((InputField)Get(p, "m_Input_NikeName")).text = name;
		p.ClickRegist();
		Assert.True(h.RunUntil(() => { Find<Scene_LoginTitle>()?.TapStart(); return Find<Scene_MenuCube>() is Scene_MenuCube m && m.IsStepExec(); }), "scene " + h.Scene);
		h.RunFrames(30);
	}

	[Fact]
	public void Scratch()
	{
		ToMenu("Alice");
		o.WriteLine("alice " + AppManager.UserData.m_UserID + " code " + AppManager.UserData.m_UserCode);
		foreach (var l in h.TakeLog()) o.WriteLine(l);
		Scene_MenuCube.Instance.PopFriendWindow();
		var node = Scene_MenuCube.Instance.GetPopupNode();
		var win = node.transform.GetChild(node.transform.childCount - 1).gameObject.GetComponent<Menu_FriendWindow>();
		h.RunFrames(60);
		foreach (var l in h.TakeLog()) o.WriteLine(l);
		foreach (var l in h.ServerLog) o.WriteLine(l);
	}
}
