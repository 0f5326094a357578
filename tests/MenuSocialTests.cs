// The menu's friend and option windows and the battle against other players through Photon, each
// opened and tapped through the game's own methods, against the game server and Photon stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class MenuSocialTests
{
	readonly GameHarness h;
	public MenuSocialTests(GameHarness harness) { h = harness; }

	bool Asked(string api, int from) { return h.ServerLog.Skip(from).Any(l => l.StartsWith(api + " ") && l.Contains("-> 0 ")); }

	// Alice looks Bob up by his user code in the friend window's search tab; returns the result row.
	Menu_FriendListContent AliceFindsBob(out Menu_FriendWindow win, out int bobId)
	{
		h.NewUserInMenu("Bob");
		string code = AppManager.UserData.m_UserCode;
		bobId = AppManager.UserData.m_UserID;
		h.NewUserInMenu("Alice");
		win = h.FriendWindow();
		return h.FindByCode(win, code);
	}

	[Fact]
	public void FriendFoundByCodeIsRequestedAndListedAsApplying()
	{
		var row = AliceFindsBob(out var win, out int bobId);
		Assert.Equal("Bob", row.GetFriendData().m_T_USER_PROFILE.m_DisplayName);
		Assert.Equal(T_FRIEND.eStatus.NONE, row.GetFriendData().m_T_FRIEND.m_Status);
		int from = h.ServerLog.Length;
		row.Click_Standby_Applying();
		Assert.True(h.RunUntil(() => Asked("Friend Push", from), 300));
		// The list tab asks the server again: Bob comes back in the list of Alice's own requests, which take her slots.
		from = h.ServerLog.Length;
		win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.LIST);
		var list = win.GetComponentGroup_List();
		Assert.True(h.RunUntil(() => Asked("Friend List", from) && F<object>(list, "m_Task") == null, 300));
		Assert.Equal(T_FRIEND.eStatus.APPLYING, list.FindFriendData(bobId).m_T_FRIEND.m_Status);
		Assert.Equal(1, AppManager.UserData.m_FRIEND_INFO.m_NumApplying);
	}

	[Fact]
	public void FullFriendSlotsSendNoRequest()
	{
		var row = AliceFindsBob(out _, out _);
		var info = AppManager.UserData.m_FRIEND_INFO;
		info.m_NumFrined = info.m_MaxFriend;
		int from = h.ServerLog.Length;
		row.Click_Standby_Applying();
		h.RunFrames(30);
		Assert.False(Asked("Friend Push", from));
		Assert.Equal(T_FRIEND.eStatus.NONE, row.GetFriendData().m_T_FRIEND.m_Status);
	}

	[Fact]
	public void OptionIsSavedToPlayerPrefsAndReadBack()
	{
		h.NewUserInMenu("Listener");
		var win = h.Popup<Menu_OptionWindow>(Scene_MenuCube.Instance.PopOptionWindow);
		bool muted = AppManager.Audio.IsMute(eVolGroup.VOL_BGM);
		win.ClickBtn_Option(1);
		Assert.Equal(!muted, AppManager.Audio.IsMute(eVolGroup.VOL_BGM));
		// Read back from PlayerPrefs as the title does at the next start.
		AppPlayerPrefs.LoadData();
		Assert.Equal(!muted, AppPlayerPrefs.Data.m_Option_MuteBGM);
		win.ClickBtn_Option(1);
	}

	[Fact]
	public void ShareSendsTheServersLink()
	{
		h.NewUserInMenu("Sharer");
		var friends = h.Popup<Menu_FriendWindow>(Scene_MenuCube.Instance.PopFriendWindow);
		int from = h.ServerLog.Length;
		h.TakeLog();
		var log = new List<string>();
		friends.Click_Share();
		Assert.True(h.RunUntil(() => { log.AddRange(h.TakeLog()); return log.Any(l => l.StartsWith("[Log] [SocialConnector] share:")); }, 300));
		Assert.True(Asked("UserProfile m_DynamicLink", from));
		string link = AppManager.UserData.m_DynamicLink;
		Assert.False(string.IsNullOrEmpty(link));
		Assert.Contains(log, l => l.EndsWith(" " + link));
	}

	// The battle itself is not these tests' part: leave Photon as the battle does, so the next test starts
	// unconnected, and drop the single-play mark the next matching would drop (SimpleSync reads it).
	static void LeaveBattle()
	{
		PhotonNetwork.isMessageQueueRunning = true;
		AppManager.Instance.GetConnectManager().Disconnect();
		AppGlobalParam.m_SinglePlay = false;
	}

	[Fact]
	public void ArenaAtFirstRankGoesOnAloneAgainstTheCpu()
	{
		var menu = h.NewUserInMenu("Gladiator");
		Assert.Equal(1, AppManager.UserData.m_T_ARENA_RANK.m_RankID);
		menu.ClickBattleStart((int)eBattleType.ARENA);
		Assert.True(h.RunUntil(() => h.Scene == "Battle", 600), "scene " + h.Scene);
		Assert.True(AppGlobalParam.m_SinglePlay);
		Assert.Equal(1, PhotonNetwork.room.PlayerCount);
		Assert.Equal("1", PhotonNetwork.room.CustomProperties["SinglePlay"]);
		Assert.Equal("init", PhotonNetwork.room.CustomProperties["Acceptance"]);
		LeaveBattle();
	}

	[Fact]
	public void FreeMatchAloneTimesOutIntoANewRoomAndCancelReturnsToMenu()
	{
		var menu = h.NewUserInMenu("Loner");
		menu.ClickBattleStart((int)eBattleType.FREE_MULTI);
		Assert.True(h.RunUntil(() => PhotonNetwork.inRoom, 300));
		string first = PhotonNetwork.room.Name;
		Assert.Equal("open", PhotonNetwork.room.CustomProperties["Acceptance"]);
		Assert.Equal("0", PhotonNetwork.room.CustomProperties["RetryCount"]);
		// Nobody joins: the time-out closes and leaves the room, and the search starts over in a new one.
		Assert.True(h.RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.Name != first, 600));
		Assert.Equal("1", PhotonNetwork.room.CustomProperties["RetryCount"]);
		((Scene_Matching)UnityEngine.Object.FindObjectOfType(typeof(Scene_Matching))).OnClickCancel();
		Assert.True(h.RunUntil(() => h.Scene == "MenuCube", 300), "scene " + h.Scene);
		Assert.False(PhotonNetwork.inRoom);
	}
}
