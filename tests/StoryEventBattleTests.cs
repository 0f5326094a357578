// Story, event, SARA and chance battles against the CPU, started from the menu as a player does and won
// through the game's own way of ending a battle: the CPU king's fall.
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class StoryEventBattleTests
{
	readonly GameHarness h;
	public StoryEventBattleTests(GameHarness harness) { h = harness; }

	static Scene_Battle Battle { get { return Scene_Battle.Instance; } }
	// One tap on the screen: the button down for a frame, then up.
	void Touch()
	{
		Input.SetKey(KeyCode.Mouse0, true);
		h.RunFrames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		h.RunFrames(1);
	}

	// The scenario is read page by page with taps until it leaves for the given scene.
	void ReadScenarioTo(string scene)
	{
		Assert.True(h.RunUntil(() => h.Scene == "Scenario" && Scene_Scenario.IsInstance()), "scene " + h.Scene);
		Assert.True(h.RunUntil(() => { if (h.Scene == "Scenario") Touch(); return h.Scene == scene; }, 600), "scene " + h.Scene);
	}

	// The CPU's king falls and the player wins; returns the result the server answered.
	SERVER_TASK_BATTLE_RESULT WinByKingFall()
	{
		h.KingFalls();
		Assert.Equal(GameData.eBattleResult.WIN, F<GameData.eBattleResult>(Battle, "m_BattleResult"));
		var result = F<SERVER_TASK_BATTLE_RESULT>(Battle, "m_TaskBattleResult");
		Assert.True(result.IsStateOK());
		return result;
	}

	bool InMenu() { return h.RunUntil(() => Find<Scene_MenuCube>() is Scene_MenuCube m && m.IsStepExec()); }

	// The menu turned to the story face, its chapter page settled.
	Menu_StoryChapter StoryChapter(Scene_MenuCube menu)
	{
		menu.ChangeMenuTab((int)Scene_MenuCube.eMenu.STORY);
		Assert.True(h.RunUntil(() => menu.GetCurrentMenu() == Scene_MenuCube.eMenu.STORY));
		h.RunFrames(30);
		return Find<Menu_StoryChapter>();
	}

	static int EpisodeState(Menu_StoryChapter chapter, int episode)
	{
		return chapter.transform.Find("root/menu_icon").GetChild(episode - 1).GetComponent<Animator>().GetInteger("EP_state");
	}

	[Fact]
	public void StoryEpisodeRunsFromScenarioThroughBattleToTheNextEpisode()
	{
		var chapter = StoryChapter(h.NewUserInMenu("Storyteller"));
		Assert.Equal(0, EpisodeState(chapter, 2));
		chapter.Click_Btn(1);
		Menu_EpisodeWindow window = null;
		Assert.True(h.RunUntil(() => (window = Find<Menu_EpisodeWindow>()) != null && F<bool>(window, "m_TaskSetup")));
		int mark = h.ServerLog.Length;
		h.TakeLog();
		window.Click_Coin();
		ReadScenarioTo("Battle");
		WinByKingFall();
		Assert.Contains(h.ServerLog.Skip(mark), l => l.StartsWith("Battle Result ") && l.Contains("-> 0 "));
		h.TapResultTo("Scenario");
		ReadScenarioTo("MenuCube");
		Assert.True(InMenu(), "scene " + h.Scene);
		// Episode 1-1 is complete (king, healer and guard all standing) and 1-2 is open.
		Assert.Equal(new[] { 3, 1, 0 }, AppManager.UserData.m_T_STORY_BATTLE.m_EpisodeStateArray);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}


	// Opens the event window from the battle face's banner, tapping the first visit's guides away.
	Menu_EventBattle_window EventWindow()
	{
		Find<Menu_BannerSlide>().Click();
		Menu_EventBattle_window window = null;
		Assert.True(h.RunTapping(() => (window = Find<Menu_EventBattle_window>()) != null && F<object>(window, "m_Mode").ToString() == "Update"), "no event window");
		return window;
	}

	[Fact]
	public void EventBattleIsChargedAndItsWinCountedAndPaid()
	{
		h.NewUserInMenu("Challenger");
		var window = EventWindow();
		var task = F<SERVER_TASK_EVENT_BATTLE>(window, "m_Task");
		Assert.Equal(0, task.m_T_EventBattle.m_WinPoint);
		int stars = AppManager.UserData.GetHaveItemNum(ITEM_ID.STAR), coins = AppManager.UserData.GetHaveItemNum(ITEM_ID.COIN);
		window.ClickBattleStart();
		// Nobody else is matching: after the set number of time-outs the CPU steps in.
		Assert.Equal(1, WinByKingFall().m_BattlePoint);
		Assert.Equal(eBattleType.LIMITED_EVENT, AppManager.GameData.GetBattleRoom().m_BattleType);
		h.TapResultTo("MenuCube");
		Assert.True(InMenu(), "scene " + h.Scene);

		// One star paid, the first count's reward (500 coins) given, and the window shows one win.
		Assert.Equal(stars - 1, AppManager.UserData.GetHaveItemNum(ITEM_ID.STAR));
		Assert.Equal(coins + 500, AppManager.UserData.GetHaveItemNum(ITEM_ID.COIN));
		task = F<SERVER_TASK_EVENT_BATTLE>(EventWindow(), "m_Task");
		Assert.Equal(1, task.m_T_EventBattle.m_WinPoint);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	// The side story's entries as the Sara window lists them, once it has built its list.
	Menu_EpisodeTB2Content[] SideStory(int count)
	{
		Menu_EpisodeTB2Content[] list = null;
		Assert.True(h.RunUntil(() => (list = Object.FindObjectsOfType<Menu_EpisodeTB2Content>()).Length == count), "side story entries " + list?.Length);
		return list;
	}

	[Fact]
	public void SaraBattleRunsToItsResultAndBack()
	{
		var menu = h.NewUserInMenu("Encounter");
		menu.ClickSpecialWindowStart();
		Menu_SpecialContent sara = null;
		Assert.True(h.RunTapping(() => (sara = Object.FindObjectsOfType<Menu_SpecialContent>().FirstOrDefault(c => F<int>(c, "m_ID") == 1)) != null
			&& Find<Menu_SpecialWindow>().IsOpenEnd()), "no Sara encounter");
		h.RunFrames(5);
		sara.ClickBanner();
		// Chapter 1 of the side story is read first; then chapter 2, its battle, is offered.
		SideStory(1)[0].ClickEpisodeStart();
		ReadScenarioTo("MenuCube");
		var battle = SideStory(2).Single(c => !F<bool>(c, "_isEpisode"));
		battle.ClickBattleStart();
		// Sara's boss is the CPU's king.
		WinByKingFall();
		Assert.Equal(eBattleType.EVENT_SARA, AppManager.GameData.GetBattleRoom().m_BattleType);
		h.TapResultTo("MenuCube");
		// Back in the menu, the side story's window is open again.
		SideStory(2);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	// An arena battle from the menu, won by the CPU king's fall; returns the chance it showed (if any) and the result.
	(Event_Chance_Base, SERVER_TASK_BATTLE_RESULT) ArenaBattleWon()
	{
		Find<Scene_MenuCube>().ClickBattleStart((int)eBattleType.ARENA);
		var result = WinByKingFall();
		var chance = F<Event_Chance_Base>(Battle, "m_Event_ChanceSystem");
		h.TapResultTo("MenuCube");
		Assert.True(InMenu(), "scene " + h.Scene);
		return (chance, result);
	}

	[Fact]
	public void ChanceComesUpByItsRateAndPaysItsWinReward()
	{
		h.NewUserInMenu("Lucky");
		h.TakeLog();
		// The master's chance comes up at half the arena battles: not the first, then the second.
		Assert.Null(ArenaBattleWon().Item1);
		var (chance, result) = ArenaBattleWon();
		Assert.NotNull(chance);
		Assert.Equal(M_CHANCE_SYSTEM.eType.BONUS_VS, chance.GetChanceData().m_M_CHANCE_SYSTEM.m_ChanceType);
		Assert.Contains(result.m_chanceRewardData, r => r.m_ApplyType == eApplyType.ITEM && r.m_ApplyID == 30 && r.m_ApplyNum == 300);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void TeamChanceRunsATagMatchToItsResult()
	{
		h.NewUserInMenu("Partner");
		h.TakeLog();
		// The VS chance comes up at the second arena battle, the team chance at the third: a tag match.
		ArenaBattleWon();
		ArenaBattleWon();
		int mark = h.ServerLog.Length;
		var (chance, result) = ArenaBattleWon();
		// Four players start it: the user and a CPU partner against two CPUs.
		Assert.Equal(4, h.ServerLog.Skip(mark).Count(l => l.StartsWith("Battle Start ")));
		Assert.Equal(M_CHANCE_SYSTEM.eType.BONUS_TEAM, chance.GetChanceData().m_M_CHANCE_SYSTEM.m_ChanceType);
		Assert.Contains(result.m_chanceRewardData, r => r.m_ApplyType == eApplyType.ITEM && r.m_ApplyID == 30 && r.m_ApplyNum == 500);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}
}
