using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

[Collection("Game")]
public class MenuR4ScratchTests
{
	readonly GameHarness h;
	readonly ITestOutputHelper o;
	public MenuR4ScratchTests(GameHarness harness, ITestOutputHelper output) { h = harness; o = output; }
	static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	static object Get(object x, string f) { return x.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(x); }

	void ToMenu()
	{
		if (h.Scene == "MenuCube") return;
		Assert.True(h.RunUntil(() => Find<Login_RegistPopup>() != null, 5000), "scene " + h.Scene);
		var p = Find<Login_RegistPopup>();
		((InputField)Get(p, "m_Input_NikeName")).text = "Tester";
		p.ClickRegist();
		h.RunUntil(() => Get(Find<Scene_LoginTitle>(), "m_Step").ToString() == "TAP_WAIT", 5000);
		Find<Scene_LoginTitle>().TapStart();
		Assert.True(h.RunUntil(() => h.Scene == "MenuCube", 5000));
		h.RunFrames(200);
		o.WriteLine("==== menu reached, log lines " + h.ServerLog.Length);
	}

	[Fact]
	public void Faces()
	{
		ToMenu();
		var list = (GameObject[])Get(Scene_MenuCube.Instance, "m_CameraMenuList");
		for (int i = 0; i < 5; i++)
			o.WriteLine(i + ": " + string.Join(",", ((System.Collections.Generic.List<Component>)list[i].GetType().GetField("m_Components", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list[i])).Select(c => c.GetType().Name)));
		o.WriteLine("team " + Scene_MenuCube.Instance.GetMenuTeam());
	}

	[Fact]
	public void Story()
	{
		ToMenu();
		Scene_MenuCube.Instance.PopEpisodeWindow_TW(1, 1);
		h.RunFrames(30);
		var w = Find<Menu_EpisodeWindow>();
		o.WriteLine("window " + (w != null));
		w.Click_Coin();
		h.RunFrames(100);
		o.WriteLine("scene " + h.Scene + " room " + AppManager.GameData.GetBattleRoom().m_BattleType);
		foreach (var l in h.ServerLog) o.WriteLine(l);
	}
}
