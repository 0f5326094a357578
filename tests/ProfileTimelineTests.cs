// The profile window (its tabs, the name change, the SNS settings) and the friends' time line (item
// requests and donations, battle requests), tapped through the game's own methods.
using System;
using System.Collections.Generic;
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


	[Fact]
	public void ProfileShowsTheUserSwitchesTabsAndOpensSnsSettingsTwice()
	{
		h.NewUserInMenu("Profiler");
		h.TakeLog();
		var win = h.Popup<Menu_Profile_UserWindow>(() => Scene_MenuCube.Instance.PopProfileUser(null));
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
		var win = h.Popup<Menu_Profile_UserWindow>(() => Scene_MenuCube.Instance.PopProfileUser(null));
		var shown = F<GameObject>(F<CanvasGroup[]>(win, "m_CanvasGroup")[0].GetComponent<Menu_Profile_UserGroup_Profile>(), "m_Text_UserName").GetComponent<Text>();
		h.TakeLog();
		Menu_NameChangePopup Rename(string name)
		{
			var popup = h.Popup<Menu_NameChangePopup>(win.ClickNameChange);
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
		Assert.True(h.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Menu_MessagePopup>().Any(p => F<List<string>>(p, "m_MessageList").Contains(ng)), 300));
		Assert.Equal("Newname", AppManager.UserData.m_T_USER_PROFILE.m_DisplayName);
		Assert.Equal("MenuCube", h.Scene);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	bool Asked(string api, int from) { return h.ServerLog.Skip(from).Any(l => l.StartsWith(api + " ") && l.Contains("-> 0 ")); }

	// The device's saved login, as a second phone keeps its own.
	static (int, string) SavedLogin() { return (AppPlayerPrefs.UserID, AppPlayerPrefs.ConnectionID); }

	void LogIn((int id, string cnet) login)
	{
		AppPlayerPrefs.UserID = login.id;
		AppPlayerPrefs.ConnectionID = login.cnet;
		AppPlayerPrefs.SaveData();
		h.LogIn();
	}


	// The time line's shown row for the first entry that matches, once the time line is loaded.
	Menu_FriendTimelineContent Row(Menu_FriendWindow win, Func<T_TIME_LINE, bool> match)
	{
		var tl = win.GetComponentGroup_TimeLine();
		Menu_FriendTimelineContent row = null;
		Assert.True(h.RunUntil(() => F<object>(tl, "m_Task_TimeLine") == null
			&& (row = tl.GetComponentsInChildren<Menu_FriendTimelineContent>().FirstOrDefault(c => match(F<T_TIME_LINE>(c, "m_TimeLine")))) != null, 300));
		return row;
	}

	void TapYes()
	{
		Menu_MessagePopup popup = null;
		Assert.True(h.RunUntil(() => (popup = Find<Menu_MessagePopup>()) != null && popup.IsOpenEnd(), 120));
		popup.ClickOk();
	}

	// Asker asks Giver to be friends by his user code, and Giver accepts on his time line (he stays logged in).
	((int id, string) giver, (int id, string) asker) Friends()
	{
		h.NewUserInMenu("Giver");
		var giver = SavedLogin();
		string code = AppManager.UserData.m_UserCode;
		h.NewUserInMenu("Asker");
		var asker = SavedLogin();
		var win = h.FriendWindow();
		int from = h.ServerLog.Length;
		h.FindByCode(win, code).Click_Standby_Applying();
		Assert.True(h.RunUntil(() => Asked("Friend Push", from), 300));

		LogIn(giver);
		win = h.FriendWindow();
		from = h.ServerLog.Length;
		Row(win, t => t.m_Action == T_TIME_LINE.eAction.FRIEND_APPLYING && t.m_UserID == asker.Item1).Click_Button(0);
		Assert.True(h.RunUntil(() => Asked("Friend Push", from), 300));
		return (giver, asker);
	}

	[Fact]
	public void AFriendsDonationToAnItemRequestReachesTheRequester()
	{
		var (giver, asker) = Friends();
		// Giver asks his friends for DNA, the item the request window offers every day.
		var win = h.FriendWindow();
		var req = h.Popup<Menu_RequestWindow>(win.Click_RequestItem);
		Menu_RequestContent dna = null;
		Assert.True(h.RunUntil(() => (dna = req.GetComponentsInChildren<Menu_RequestContent>().FirstOrDefault(c => c.GetItemParam().m_ItemID == (int)ITEM_ID.UNIT_DNA)) != null, 300));
		dna.Click_Request();
		int from = h.ServerLog.Length;
		F<Menu_RequestPop>(req, "m_PopWindow").Click_Ok();
		Assert.True(h.RunUntil(() => Asked("Friend RequestItem", from), 300));
		int had = AppManager.UserData.GetHaveItemNum(ITEM_ID.UNIT_DNA);

		LogIn(asker);
		win = h.FriendWindow();
		var row = Row(win, t => t.m_Action == T_TIME_LINE.eAction.ITEM_REQUEST_START && t.m_UserID == giver.id);
		Assert.True(F<TIME_LINE_BUTTON>(row, "m_ButtonR").m_Enable);
		int dnaHeld = AppManager.UserData.GetHaveItemNum(ITEM_ID.UNIT_DNA), coins = AppManager.UserData.GetCoin();
		row.Click_Button(0);
		from = h.ServerLog.Length;
		TapYes();
		Assert.True(h.RunUntil(() => Asked("Friend Donation", from), 300));
		Assert.True(h.RunUntil(() => AppManager.UserData.GetHaveItemNum(ITEM_ID.UNIT_DNA) == dnaHeld - 1, 300));
		Assert.True(AppManager.UserData.GetCoin() > coins);

		// Giver's own row now carries the donation; receiving it adds the donated DNA to his.
		LogIn(giver);
		win = h.FriendWindow();
		row = Row(win, t => t.m_Action == T_TIME_LINE.eAction.ITEM_REQUEST_START && t.m_UserID == giver.id);
		Assert.Equal(1, F<T_TIME_LINE>(row, "m_TimeLine").m_Value);
		row.Click_Button(0);
		from = h.ServerLog.Length;
		TapYes();
		Assert.True(h.RunUntil(() => Asked("Friend ReceiveItem", from), 300));
		Assert.True(h.RunUntil(() => AppManager.UserData.GetHaveItemNum(ITEM_ID.UNIT_DNA) == had + 1, 300));
	}

	// Asker stays away 30 days on the server's clock: only then does Giver's list offer the call back
	// (the sub menu's button 8, COMEBACK_REQ). Asker's return then shows on Giver's time line, and its
	// reward is received once: the row then reads as received.
	[Fact]
	public void AFriendCalledBackAfterThirtyDaysPaysTheCallerOnceOnReturn()
	{
		var (giver, asker) = Friends();
		// The sub menu Giver opens on Asker's row of his friend list.
		Menu_FriendPop_SubMenu SubMenu()
		{
			var win = h.FriendWindow();
			win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.LIST);
			Menu_FriendListContent friend = null;
			Assert.True(h.RunUntil(() => (friend = UnityEngine.Object.FindObjectsOfType<Menu_FriendListContent>().FirstOrDefault(c => c.GetFriendData()?.m_T_USER_PROFILE.m_UserID == asker.id)) != null, 300));
			friend.Click_SubMenu();
			return win.GetComponentPopSubMenu();
		}
		// Its buttons are named by their eSubMenu value, 8 COMEBACK_REQ; one not offered takes no tap.
		bool Offered(Menu_FriendPop_SubMenu sub) { return F<GameObject>(sub, "m_BtnTemplate").transform.parent.Find("8").GetComponentInChildren<Image>(true).raycastTarget; }
		Assert.False(Offered(SubMenu()));
		// 30 days go by on the server's clock.
		new System.Net.Http.HttpClient().Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, "http://127.0.0.1:" + h.Port + "/clock?days=30")).EnsureSuccessStatusCode();
		LogIn(giver);
		var sub = SubMenu();
		Assert.True(Offered(sub));
		int from = h.ServerLog.Length;
		sub.Click_Btn(new UnityEngine.EventSystems.PointerEventData { pointerPress = new GameObject("8") });
		Find<Menu_FriendPop_OkCancel>().Click_Ok();
		Assert.True(h.RunUntil(() => Asked("Friend ComebackRequest", from), 300));

		LogIn(asker);
		LogIn(giver);
		var win = h.FriendWindow();
		var row = Row(win, t => t.m_Action == T_TIME_LINE.eAction.COMEBACK_LOGIN && t.m_UserID == asker.id);
		Assert.True(F<TIME_LINE_BUTTON>(row, "m_ButtonR").m_Enable);
		int energy = AppManager.UserData.GetEnergyFree();
		from = h.ServerLog.Length;
		row.Click_Button(0);
		Assert.True(h.RunUntil(() => Asked("Friend ComebackReceive", from) && Find<Battle_ResultRewardWindow>() != null, 300));
		row = Row(win, t => t.m_Action == T_TIME_LINE.eAction.COMEBACK_RECEIVE && t.m_UserID == asker.id);
		Assert.False(F<TIME_LINE_BUTTON>(row, "m_ButtonR").m_Enable);
		Assert.Equal("btnCom_AlreadyRecived", F<TIME_LINE_BUTTON>(row, "m_ButtonR").m_Label);
		Assert.Equal(energy + 5, AppManager.UserData.GetEnergyFree());
		Assert.Single(h.ServerSince(from), l => l.StartsWith("Friend ComebackReceive "));
	}

	// Cancel is taken once the search runs; the menu comes back.
	void CancelMatching()
	{
		Assert.True(h.RunUntil(() => { Find<Scene_Matching>()?.OnClickCancel(); return h.Scene == "MenuCube"; }, 900), "scene " + h.Scene);
	}

	// Each side reads the battle type from the request's time line entry: the sender from the server's answer,
	// the friend from the row it taps.
	[Fact]
	public void AFriendBattleRequestTakesBothToMatchingAsAFriendBattle()
	{
		var (_, asker) = Friends();
		var win = h.FriendWindow();
		win.Click_RequestBattle();
		h.RunFrames(5);
		F<Menu_FriendPop_Battle>(win, "m_PopBattle").Click_BattleSingle();
		Assert.True(h.RunUntil(() => h.Scene == "Matching", 600), "scene " + h.Scene);
		var room = AppManager.GameData.GetBattleRoom();
		Assert.Equal(eBattleType.FRIEND_SINGLE, room.m_BattleType);
		int request = room.m_GeneralID;
		CancelMatching();

		LogIn(asker);
		win = h.FriendWindow();
		Row(win, t => t.m_Action == T_TIME_LINE.eAction.BATTLE_REQUEST && t.m_AutoID == request).Click_Button(0);
		Assert.True(h.RunUntil(() => h.Scene == "Matching", 600), "scene " + h.Scene);
		Assert.Equal(eBattleType.FRIEND_SINGLE, AppManager.GameData.GetBattleRoom().m_BattleType);
		Assert.Equal(request, AppManager.GameData.GetBattleRoom().m_GeneralID);
		CancelMatching();
	}
}
