using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHarness;

// The menu's bonus, special, ranking result, tournament and mission windows, opened as the menu opens
// them and tapped through their own methods, against the game server stand-in.
[Collection("Game")]
public class MenuWindowsTests
{
	readonly GameHarness h;
	public MenuWindowsTests(GameHarness harness) { h = harness; }



	// The user taps OK (or yes) on the message popup that came up after the given ones, and it goes.

	Menu_GameCompetitions_window OpenTournaments()
	{
		Scene_MenuCube.Instance.Queue_Push("Pop:Tournament");
		Menu_GameCompetitions_window window = null;
		Assert.True(h.RunTapping(() => (window = Find<Menu_GameCompetitions_window>()) != null && F<object>(window, "_Mode").ToString() == "Normal", 120), "window not ready");
		return window;
	}
	static string Mode(object window) { return F<object>(window, "_Mode").ToString(); }

	[Fact]
	public void SecondUserJoinsANewTournamentAndLeavesIt()
	{
		h.NewUserInMenu("Organizer");
		var window = OpenTournaments();
		var before = GameHarness.Messages();
		window.EventCreate();
		h.TapOk(before);
		Assert.True(h.RunTapping(() => Mode(window) == "Participation", 120), "not created");
		int id = ((SERVER_TASK_COMPETITIONS)F<object>(window, "m_Task")).m_CompetitionsData.m_Competitions.m_CompetitionsID;

		h.NewUserInMenu("Entrant");
		int mark = h.ServerLog.Length;
		h.TakeLog();
		window = OpenTournaments();
		// The recommended tab lists the tournament just made; its row opens the information window.
		window.ClickHeaderTab(1);
		Menu_RecommendedContent row = null;
		Assert.True(h.RunTapping(() => (row = UnityEngine.Object.FindObjectsOfType<Menu_RecommendedContent>()
			.FirstOrDefault(c => F<COMPETITIONS_DATA>(c, "_CompetitionsData").m_Competitions?.m_CompetitionsID == id)) != null, 120), "not listed");
		row.ClickEntry();
		Menu_GameCompetitions_information_window info = null;
		Assert.True(h.RunTapping(() => (info = Find<Menu_GameCompetitions_information_window>()) != null && Mode(info) == "Exec", 120), "no information");
		before = GameHarness.Messages();
		info.ClickEntry();
		h.TapOk(before);
		Assert.True(h.RunTapping(() => !info && Mode(window) == "Participation", 120), "not joined");
		var task = (SERVER_TASK_COMPETITIONS)F<object>(window, "m_Task");
		Assert.Equal(id, task.m_CompetitionsData.m_Competitions.m_CompetitionsID);
		Assert.Contains(task.m_CompeParticipantData, p => p.m_UserProfile.m_UserID == AppManager.UserData.m_UserID);
		Assert.Equal(2, task.m_CompeParticipantData.Count);

		// From the tournament's information the entrant leaves it, and the window goes back to making one.
		window.EventInfomation();
		Assert.True(h.RunTapping(() => (info = Find<Menu_GameCompetitions_information_window>()) != null && Mode(info) == "Exec", 120), "no information");
		before = GameHarness.Messages();
		info.ClickSecession();
		h.TapOk(before);
		Assert.True(h.RunTapping(() => !info && Mode(window) == "Normal", 120), "not left");
		Assert.Equal(new[] { "Competitions Participation", "Competitions Secession" },
			h.ServerSince(mark).Where(l => l.StartsWith("Competitions Participation") || l.StartsWith("Competitions Secession")).Select(l => l.Substring(0, l.IndexOf(" user="))));
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	// An arena battle the user wins by the CPU king's fall; the user taps the result through to the menu.
	void WinArenaBattle()
	{
		Scene_MenuCube.Instance.ClickBattleStart((int)eBattleType.ARENA);
		h.KingFalls();
		h.TapResultTo("MenuCube");
	}

	// A screen tap: the pointer goes down for a frame and up again.
	void TapScreen()
	{
		Input.SetKey(KeyCode.Mouse0, true);
		h.RunFrames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		h.RunFrames(1);
	}

	[Fact]
	public void PromotionShowsItsResultAndPays()
	{
		h.NewUserInMenu("Climber");
		int energy = AppManager.UserData.GetEnergy();
		// Three arena wins reach the first rank's promotion points; back in the menu its result comes up.
		for (int i = 0; i < 3; i++) WinArenaBattle();
		Menu_RankingResultWindow result = null;
		Assert.True(h.RunTapping(() => (result = Find<Menu_RankingResultWindow>()) != null && F<bool>(result, "m_end"), 300), "no result");
		Assert.Equal(2, AppManager.UserData.m_T_ARENA_RANK.m_RankID);
		// The promotion layout: the new rank reached by wins, with the promotion's reward.
		Assert.Equal(2, F<Animator>(result, "m_Animator").GetInteger("start"));
		var reward = Assert.Single(F<System.Collections.Generic.List<M_REWARD_APPLY>>(result, "m_RewardList"));
		Assert.Equal(energy + reward.m_ApplyNum, AppManager.UserData.GetEnergy());
		// A tap shows the rank's performance, the next one closes it all.
		TapScreen();
		UI_ArenaRankPerformance rank = null;
		Assert.True(h.RunUntil(() => (rank = Find<UI_ArenaRankPerformance>()) != null, 60), "no rank shown");
		Assert.True(h.RunTapping(() => { TapScreen(); return Find<Menu_RankingResultWindowBase>() == null; }, 60), "result still open");
	}

	[Fact]
	public void SpecialWindowOpensTheEpisode()
	{
		h.NewUserInMenu("Special");
		h.TakeLog();
		Scene_MenuCube.Instance.ClickSpecialWindowStart();
		Menu_SpecialContent sara = null;
		Assert.True(h.RunTapping(() => (sara = UnityEngine.Object.FindObjectsOfType<Menu_SpecialContent>().FirstOrDefault(c => F<int>(c, "m_ID") == 1)) != null, 120), "no rows");
		Assert.Equal("Open", F<object>(sara, "m_State").ToString());
		sara.ClickBanner();
		Menu_EpisodeTB2Window episode = null;
		Assert.True(h.RunTapping(() => (episode = Find<Menu_EpisodeTB2Window>()) != null && F<object>(episode, "_mode").ToString() == "EXEC", 120), "no episode");
		Assert.NotNull(Find<Menu_EpisodeTB2Content>());
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}
}
