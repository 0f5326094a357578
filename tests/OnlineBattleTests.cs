// Two games on this machine meet through Photon (the relay beside the game server stand-in) and play one
// battle: this process is one player, a second game started as its own process (this assembly's Main,
// run with "guest") is the other, and a third ("watch"), a friend of this one, watches it. A tournament
// made here and entered by a second game ("entrant") plays its battle the same way.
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

	// Plays the battle to its result; the winner and each side's units left, this player's side first.
	static string PlayToResult(GameHarness g)
	{
		Assert.True(g.RunUntil(() => g.Scene == "Battle" && Scene_Battle.IsInstance() && State == "RESULT_WAIT", 20000), "scene " + g.Scene);
		return F<int>(Battle, "m_WinnerUserID") + " | " + Field(eFieldSide.FRONT) + " | " + Field(eFieldSide.BACK);
	}

	// Runs frames, tapping the guides and the OK of a message that come up, until the condition holds.
	internal static bool Tapping(GameHarness g, Func<bool> done)
	{
		return g.RunUntil(() =>
		{
			foreach (var guide in UnityEngine.Object.FindObjectsOfType<Event_Battle_Guide>())
				if (F<object>(guide, "m_PageText") != null) guide.HISO_MESSAGE_Click();
			var m = Find<Menu_MessagePopup>();
			if (m != null && m.IsOpenEnd()) m.ClickOk();
			return done();
		}, 600);
	}

	// The tournament window, opened as the menu does, once it is ready.
	internal static Menu_GameCompetitions_window Tournaments(GameHarness g)
	{
		Scene_MenuCube.Instance.Queue_Push("Pop:Tournament");
		Menu_GameCompetitions_window w = null;
		Assert.True(Tapping(g, () => (w = Find<Menu_GameCompetitions_window>()) != null && F<object>(w, "_Mode").ToString() == "Normal"), "no tournament window");
		return w;
	}

	// The friend window once its list has loaded (taps on its tabs follow at once).
	static Menu_FriendWindow FriendWindow(GameHarness g)
	{
		Scene_MenuCube.Instance.PopFriendWindow();
		var node = Scene_MenuCube.Instance.GetPopupNode().transform;
		var win = node.GetChild(node.childCount - 1).GetComponent<Menu_FriendWindow>();
		Assert.True(g.RunUntil(() => F<object>(win.GetComponentGroup_List(), "m_Task") == null, 300));
		return win;
	}

	// A second or third game: a new user who ("entrant") enters the tournament with the given ID from the
	// recommended list and starts its battle, or asks the player with the given user code to be friends, then
	// ("guest") asks friends for a battle and plays it, or ("watch") watches that player's battle from the
	// friend list once the server says it runs; prints the end it saw.
	// A game opened from a link (GAME_DYNAMIC_LINK): one opened from an invite ("invited") prints the code its
	// registration shows and registers with it; one opened from a tournament's link ("linked") prints how the
	// tournament's window, opening once the menu runs, ends: entered, or the game's message that it is gone.
	public static int Main(string[] args)
	{
		var g = new GameHarness(true);
		if (args[0] == "invited")
		{
			Login_RegistPopup regist = null;
			Assert.True(g.RunUntil(() => (regist = Find<Login_RegistPopup>()) != null), "no regist popup");
			g.RunFrames(1);
			Console.WriteLine("RESULT " + F<InputField>(regist, "m_Input_Introducer").text);
			g.NewUser(args[0]);
			g.Dispose();
			return 0;
		}
		g.NewUserInMenu(args[0]);
		if (args[0] == "linked")
		{
			Menu_GameCompetitions_information_window info = null;
			Menu_MessagePopup gone = null;
			Assert.True(g.RunUntil(() => (info = Find<Menu_GameCompetitions_information_window>()) != null && F<object>(info, "_Mode").ToString() == "Exec"
				|| (gone = Find<Menu_MessagePopup>()) != null && gone.IsOpenEnd(), 600), "no tournament window");
			var tw = Find<Menu_GameCompetitions_window>();
			if (info != null)
			{
				info.ClickEntry();
				Assert.True(Tapping(g, () => F<object>(tw, "_Mode").ToString() == "Participation"), "not entered");
				Console.WriteLine("RESULT entered " + ((SERVER_TASK_COMPETITIONS)F<object>(tw, "m_Task")).m_CompetitionsData.m_Competitions.m_CompetitionsID);
			}
			else
			{
				bool own = F<System.Collections.Generic.List<string>>(gone, "m_MessageList").Contains(M_MESSAGE_MULTI_DICT.GetText("mesFriend_Share_UserGame_03"));
				gone.ClickOk();
				tw.ClickClose();
				Assert.True(g.RunUntil(() => !tw && Scene_MenuCube.Instance.IsStepExec(), 300), "menu stopped");
				Console.WriteLine("RESULT gone " + own);
			}
			g.Dispose();
			return 0;
		}
		if (args[0] == "entrant")
		{
			var tw = Tournaments(g);
			tw.ClickHeaderTab(1);
			Menu_RecommendedContent offer = null;
			Assert.True(Tapping(g, () => (offer = UnityEngine.Object.FindObjectsOfType<Menu_RecommendedContent>()
				.FirstOrDefault(c => F<COMPETITIONS_DATA>(c, "_CompetitionsData").m_Competitions?.m_CompetitionsID.ToString() == args[1])) != null), "not listed");
			offer.ClickEntry();
			Menu_GameCompetitions_information_window info = null;
			Assert.True(Tapping(g, () => (info = Find<Menu_GameCompetitions_information_window>()) != null && F<object>(info, "_Mode").ToString() == "Exec"), "no information");
			info.ClickEntry();
			Assert.True(Tapping(g, () => F<object>(tw, "_Mode").ToString() == "Participation"), "not entered");
			tw.EventBattleStart();
			Console.WriteLine("RESULT " + PlayToResult(g));
			g.Dispose();
			return 0;
		}
		var win = FriendWindow(g);
		var row = g.FindByCode(win, args[1]);
		row.Click_Standby_Applying();
		Assert.True(g.RunUntil(() => F<SERVER_TASK_FRIEND_CTRL>(row, "m_Task").IsStateOK(), 300));
		if (args[0] == "guest")
		{
			win.Click_RequestBattle();
			Find<Menu_FriendPop_Battle>().Click_BattleSingle();
		}
		else
		{
			// The friend list is opened again until it offers the player's battle to watch.
			Menu_FriendListContent friend = null;
			while (true)
			{
				win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.LIST);
				Assert.True(g.RunUntil(() => F<object>(win.GetComponentGroup_List(), "m_Task") == null, 300));
				g.RunFrames(2);
				friend = UnityEngine.Object.FindObjectsOfType<Menu_FriendListContent>().FirstOrDefault(c => c.GetFriendData()?.IsWatch() == true);
				if (friend != null) break;
				win.ClickClose();
				Assert.True(g.RunUntil(() => !win, 300));
				win = FriendWindow(g);
			}
			friend.Click_SubMenu();
			// The sub menu's buttons are named by their eSubMenu value: 3 is WATCH.
			Find<Menu_FriendPop_SubMenu>().Click_Btn(new UnityEngine.EventSystems.PointerEventData { pointerPress = new GameObject("3") });
			Find<Menu_FriendPop_OkCancel>().Click_Ok();
		}
		Console.WriteLine("RESULT " + PlayToResult(g));
		g.Dispose();
		return 0;
	}

	internal static Process Start(string mode, string code, Action<string> result, string link = null)
	{
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		if (link != null) psi.Environment["GAME_DYNAMIC_LINK"] = link;
		psi.ArgumentList.Add(typeof(OnlineBattleTests).Assembly.Location);
		psi.ArgumentList.Add(mode);
		psi.ArgumentList.Add(code);
		var p = Process.Start(psi);
		p.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("RESULT ")) result(e.Data.Substring(7)); };
		p.BeginOutputReadLine();
		return p;
	}

	[Fact]
	public void FriendBattleBetweenTwoGamesPlaysToTheSameEnd()
	{
		h.NewUserInMenu("Host");
		int from = h.ServerLog.Length;
		string result = null, watched = null;
		using var guest = Start("guest", AppManager.UserData.m_UserCode, r => result = r);
		using var watcher = Start("watch", AppManager.UserData.m_UserCode, r => watched = r);
		try
		{
			// The others' requests to be friends are taken, then the guest's battle request on the time line.
			Assert.True(h.RunUntil(() => h.ServerLog.Skip(from).Any(l => l.StartsWith("Friend RequestBattle ") && l.Contains("-> 0 ")) && h.ServerLog.Skip(from).Count(l => l.StartsWith("Friend Push ")) == 2, 20000), "no battle request");
			var win = FriendWindow(h);
			win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.LIST);
			var list = win.GetComponentGroup_List();
			Assert.True(h.RunUntil(() => F<object>(list, "m_Task") == null, 300));
			list.Click_Tab(2);
			foreach (string name in new[] { "guest", "watch" })
			{
				Menu_FriendListContent pending = null;
				Assert.True(h.RunUntil(() => (pending = UnityEngine.Object.FindObjectsOfType<Menu_FriendListContent>().FirstOrDefault(c => c.GetFriendData()?.m_T_USER_PROFILE.m_DisplayName == name)) != null, 300));
				pending.Click_Pending_OK();
				Assert.True(h.RunUntil(() => F<SERVER_TASK_FRIEND_CTRL>(pending, "m_Task").IsStateOK(), 300));
			}
			win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.TIME_LINE);
			Menu_FriendTimelineContent request = null;
			Assert.True(h.RunUntil(() => (request = UnityEngine.Object.FindObjectsOfType<Menu_FriendTimelineContent>().FirstOrDefault(c => F<T_TIME_LINE>(c, "m_TimeLine")?.m_Action == T_TIME_LINE.eAction.BATTLE_REQUEST)) != null, 600));
			Assert.Equal((int)eBattleType.FRIEND_SINGLE, F<T_TIME_LINE>(request, "m_TimeLine").m_ReID);
			request.Click_Button(0);

			string mine = PlayToResult(h);
			Assert.True(guest.WaitForExit(60000) && watcher.WaitForExit(60000));
			guest.WaitForExit();
			watcher.WaitForExit();
			// Both players and the friend who watched show the same winner and the same units left (each player
			// sees its own units in front).
			var theirs = result.Split(" | ");
			Assert.Equal(theirs[0] + " | " + theirs[2] + " | " + theirs[1], mine);
			Assert.Contains(watched, new[] { mine, result });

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
			if (!watcher.HasExited) watcher.Kill();
		}
	}

	[Fact]
	public void TournamentBattleBetweenTwoGamesPlaysToTheSameEnd()
	{
		h.NewUserInMenu("Organizer");
		var tw = Tournaments(h);
		tw.EventCreate();
		Assert.True(Tapping(h, () => F<object>(tw, "_Mode").ToString() == "Participation"), "not created");
		int from = h.ServerLog.Length;
		string result = null;
		using var entrant = Start("entrant", ((SERVER_TASK_COMPETITIONS)F<object>(tw, "m_Task")).m_CompetitionsData.m_Competitions.m_CompetitionsID.ToString(), r => result = r);
		try
		{
			Assert.True(h.RunUntil(() => h.ServerLog.Skip(from).Any(l => l.StartsWith("Competitions Participation ") && l.Contains("-> 0 ")), 20000), "not entered");
			tw.EventBattleStart();
			string mine = PlayToResult(h);
			Assert.True(entrant.WaitForExit(60000));
			entrant.WaitForExit();
			var theirs = result.Split(" | ");
			Assert.Equal(theirs[0] + " | " + theirs[2] + " | " + theirs[1], mine);
			// Back in the tournament, both players' results count: 3 points a win, 1 a draw.
			Assert.True(Tapping(h, () =>
			{
				if (h.Scene == "Battle" && Scene_Battle.IsInstance() && State == "RESULT_WAIT") Battle.SetResultNext();
				Find<Battle_ResultRewardWindow>()?.ClickOk();
				return h.Scene == "MenuCube" && (tw = Find<Menu_GameCompetitions_window>()) != null && F<object>(tw, "_Mode").ToString() == "Participation";
			}), "scene " + h.Scene);
			var points = ((SERVER_TASK_COMPETITIONS)F<object>(tw, "m_Task")).m_CompeParticipantData.Select(p => p.m_CompeParticipant.m_Participation + ":" + p.m_CompeParticipant.m_WinPoint);
			Assert.Equal(theirs[0] == "-1" ? new[] { "1:1", "1:1" } : new[] { "1:3", "1:0" }, points);
		}
		finally
		{
			if (!entrant.HasExited) entrant.Kill();
		}
	}
}
