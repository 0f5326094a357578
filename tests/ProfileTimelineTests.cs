// The profile window (its tabs, the name change, the SNS settings) and the friends' time line (item
// requests and donations, battle requests), tapped through the game's own methods.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class ProfileTimelineTests
{
	readonly GameHarness h;
	public ProfileTimelineTests(GameHarness harness) { h = harness; }

	T Popup<T>(Action open) where T : Component
	{
		open();
		var node = Scene_MenuCube.Instance.GetPopupNode().transform;
		var win = node.GetChild(node.childCount - 1).GetComponent<T>();
		h.RunFrames(5);
		return win;
	}

	[Fact]
	public void ProfileShowsTheUserSwitchesTabsAndOpensSnsSettingsTwice()
	{
		h.NewUserInMenu("Profiler");
		h.TakeLog();
		var win = Popup<Menu_Profile_UserWindow>(() => Scene_MenuCube.Instance.PopProfileUser(null));
		var groups = F<CanvasGroup[]>(win, "m_CanvasGroup");
		var profile = groups[0].GetComponent<Menu_Profile_UserGroup_Profile>();
		Assert.Equal("Profiler", F<GameObject>(profile, "m_Text_UserName").GetComponent<Text>().text);
		Assert.Equal(AppManager.UserData.m_UserCode, F<GameObject>(profile, "m_Text_UserId").GetComponent<Text>().text);
		foreach (int tab in new[] { 1, 2, 0 })
		{
			Assert.True(h.RunUntil(() => AppManager.Server.IsTaskEnd() && !win.GetComponent<CanvasGroupChange>().IsExec(), 300));
			win.ClickTab(tab);
			Assert.True(h.RunUntil(() => groups[tab].gameObject.activeSelf && groups.Where((g, i) => i != tab).All(g => !g.gameObject.activeSelf), 300), "tab " + tab);
		}
		var sns = F<GameObject>(profile, "m_SNSWindow");
		for (int i = 0; i < 2; i++)
		{
			profile.ClickTwitterOpen();
			Assert.True(h.RunUntil(() => sns.activeInHierarchy && sns.GetComponent<PresetAnimWindow>().IsOpenEnd(), 300));
			profile.ClickSNSSettingClose();
			Assert.True(h.RunUntil(() => !sns.activeInHierarchy, 300));
			Assert.True(groups[0].gameObject.activeInHierarchy);
		}
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
	}

	[Fact]
	public void NameChangesOnTheProfileAndARefusedNameShowsTheGamesMessage()
	{
		h.NewUserInMenu("Oldname");
		var win = Popup<Menu_Profile_UserWindow>(() => Scene_MenuCube.Instance.PopProfileUser(null));
		var shown = F<GameObject>(F<CanvasGroup[]>(win, "m_CanvasGroup")[0].GetComponent<Menu_Profile_UserGroup_Profile>(), "m_Text_UserName").GetComponent<Text>();
		h.TakeLog();
		Menu_NameChangePopup Rename(string name)
		{
			var popup = Popup<Menu_NameChangePopup>(win.ClickNameChange);
			F<InputField>(popup, "m_Input_NikeName").text = name;
			popup.ClickOk();
			return popup;
		}
		var renamed = Rename("Newname");
		Assert.True(h.RunUntil(() => !renamed, 300));
		Assert.Equal("Newname", shown.text);
		Assert.Equal("Newname", AppManager.UserData.m_T_USER_PROFILE.m_DisplayName);

		string ng = M_MESSAGE_MULTI_DICT.GetText("mesWindow_NGword_01");
		Rename("   ");
		Assert.True(h.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Menu_MessagePopup>().Any(p => F<System.Collections.Generic.List<string>>(p, "m_MessageList").Contains(ng)), 300));
		Assert.Equal("Newname", AppManager.UserData.m_T_USER_PROFILE.m_DisplayName);
		Assert.Equal("MenuCube", h.Scene);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}
}
