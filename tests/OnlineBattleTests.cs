// Two games on this machine meet through Photon (the relay beside the game server stand-in) and play one
// battle: this process is one player, a second game started as its own process (this assembly's Main,
// run with "guest") is the other.
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class OnlineBattleTests
{
	readonly GameHarness h;
	public OnlineBattleTests(GameHarness harness) { h = harness; }

	static Scene_Battle Battle { get { return Scene_Battle.Instance; } }
	static string State { get { return F<object>(Battle, "m_State").ToString(); } }

	// Each side's units, as unit ID and HP left.
	static string Field(eFieldSide side)
	{
		return string.Join(" ", Battle.GetTeamFromSide(side).GetBattleUnitList().Select(u => u.GetUnitParamCalc().m_UnitID + ":" + u.GetHpRemain()));
	}

	static Menu_FriendWindow FriendWindow(GameHarness g)
	{
		Scene_MenuCube.Instance.PopFriendWindow();
		var node = Scene_MenuCube.Instance.GetPopupNode().transform;
		var win = node.GetChild(node.childCount - 1).GetComponent<Menu_FriendWindow>();
		Assert.True(g.RunUntil(() => F<object>(win.GetComponentGroup_List(), "m_Task") == null, 300));
		return win;
	}

	// Plays the battle to its result; the winner and each side's units left, this player's side first.
	static string PlayToResult(GameHarness g)
	{
		Assert.True(g.RunUntil(() => g.Scene == "Battle" && Scene_Battle.IsInstance() && State == "RESULT_WAIT", 20000), "scene " + g.Scene);
		return F<int>(Battle, "m_WinnerUserID") + " | " + Field(eFieldSide.FRONT) + " | " + Field(eFieldSide.BACK);
	}

	// The second game: a new user who asks the player with the given user code to be friends, then asks
	// friends for a battle and plays it; prints what it saw.
	public static int Main(string[] args)
	{
		var g = new GameHarness(true);
		g.NewUserInMenu("Guest");
		var win = FriendWindow(g);
		win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.FIND);
		var find = win.GetComponentGroup_Find();
		F<InputField>(find, "m_InputText").text = args[1];
		find.Click_Find();
		var row = F<GameObject>(find, "m_SearchContent");
		Assert.True(g.RunUntil(() => row.activeSelf, 300));
		row.GetComponent<Menu_FriendListContent>().Click_Standby_Applying();
		Assert.True(g.RunUntil(() => F<SERVER_TASK_FRIEND_CTRL>(row.GetComponent<Menu_FriendListContent>(), "m_Task").IsStateOK(), 300));
		win.Click_RequestBattle();
		Find<Menu_FriendPop_Battle>().Click_BattleSingle();
		Console.WriteLine("RESULT " + PlayToResult(g));
		g.Dispose();
		return 0;
	}

	[Fact]
	public void FriendBattleBetweenTwoGamesPlaysToTheSameEnd()
	{
		h.NewUserInMenu("Host");
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		psi.ArgumentList.Add(typeof(OnlineBattleTests).Assembly.Location);
		psi.ArgumentList.Add("guest");
		psi.ArgumentList.Add(AppManager.UserData.m_UserCode);
		string result = null;
		using var guest = Process.Start(psi);
		guest.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("RESULT ")) result = e.Data.Substring(7); };
		guest.BeginOutputReadLine();
		try
		{
			// The guest's request to be friends is taken, then its battle request on the time line.
			Assert.True(h.RunUntil(() => h.ServerLog.Any(l => l.StartsWith("Friend RequestBattle ") && l.Contains("-> 0 ")), 20000), "no battle request");
			var win = FriendWindow(h);
			win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.LIST);
			var list = win.GetComponentGroup_List();
			Assert.True(h.RunUntil(() => F<object>(list, "m_Task") == null, 300));
			list.Click_Tab(2);
			Menu_FriendListContent pending = null;
			Assert.True(h.RunUntil(() => (pending = UnityEngine.Object.FindObjectsOfType<Menu_FriendListContent>().FirstOrDefault(c => c.GetFriendData()?.m_T_USER_PROFILE.m_DisplayName == "Guest")) != null, 300));
			pending.Click_Pending_OK();
			Assert.True(h.RunUntil(() => F<SERVER_TASK_FRIEND_CTRL>(pending, "m_Task").IsStateOK(), 300));
			win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.TIME_LINE);
			Menu_FriendTimelineContent request = null;
			Assert.True(h.RunUntil(() => (request = UnityEngine.Object.FindObjectsOfType<Menu_FriendTimelineContent>().FirstOrDefault(c => F<T_TIME_LINE>(c, "m_TimeLine")?.m_Action == T_TIME_LINE.eAction.BATTLE_REQUEST)) != null, 600));
			Assert.Equal((int)eBattleType.FRIEND_SINGLE, F<T_TIME_LINE>(request, "m_TimeLine").m_ReID);
			request.Click_Button(0);

			string mine = PlayToResult(h);
			Assert.True(guest.WaitForExit(60000));
			guest.WaitForExit();
			// Both show the same winner and the same units left (each sees its own units in front).
			var theirs = result.Split(" | ");
			Assert.Equal(theirs[0] + " | " + theirs[2] + " | " + theirs[1], mine);

			// The friend window comes back; the time line offers the replay that the room's master uploaded, and it
			// plays to the same end.
			Assert.True(h.RunUntil(() =>
			{
				if (h.Scene == "Battle" && Scene_Battle.IsInstance() && State == "RESULT_WAIT") Battle.SetResultNext();
				return h.Scene == "MenuCube" && Find<Menu_FriendWindow>() != null;
			}, 3000), "scene " + h.Scene);
			win = Find<Menu_FriendWindow>();
			win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.TIME_LINE);
			Menu_FriendTimelineContent replay = null;
			Assert.True(h.RunUntil(() => (replay = UnityEngine.Object.FindObjectsOfType<Menu_FriendTimelineContent>().FirstOrDefault(c => F<T_TIME_LINE>(c, "m_TimeLine")?.m_Action == T_TIME_LINE.eAction.BATTLE_RESULT)) != null, 600));
			replay.Click_Button(0);
			Assert.Equal(mine, PlayToResult(h));
			Assert.Equal(SimpleSync.ReplayMode.LOAD_REPLAY, AppGlobalParam.m_ReplayMode);
			Assert.True(h.RunUntil(() =>
			{
				if (h.Scene == "Battle" && Scene_Battle.IsInstance() && State == "RESULT_WAIT") Battle.SetResultNext();
				return h.Scene == "MenuCube";
			}, 3000), "scene " + h.Scene);
		}
		finally
		{
			if (!guest.HasExited) guest.Kill();
		}
	}
}
