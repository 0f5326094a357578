// The menu's story, team, unit, gacha and present windows, each opened and tapped through the
// game's own methods as a player would, against the game server stand-in.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class MenuCollectionTests
{
	readonly GameHarness h;
	public MenuCollectionTests(GameHarness harness) { h = harness; }



	// A new user in the menu, turned to the given face and settled.
	Scene_MenuCube Menu(Scene_MenuCube.eMenu face)
	{
		var menu = h.NewUserInMenu("Collector");
		menu.ChangeMenuTab((int)face);
		Assert.True(h.RunUntil(() => menu.GetCurrentMenu() == face), "face " + menu.GetCurrentMenu());
		TapThroughGuides();
		h.RunFrames(30);
		return menu;
	}

	// A first visit shows one-shot guides; the player taps each page away.
	void TapThroughGuides()
	{
		Assert.True(h.RunUntil(() =>
		{
			if (Find<Menu_OneshotTutorial>() == null) return true;
			foreach (var g in Object.FindObjectsOfType<Event_Battle_Guide>())
				if (F<string[]>(g, "m_PageText") != null) g.HISO_MESSAGE_Click();
			return false;
		}), "guide still open");
	}

	bool Asked(string api, int from) { return h.ServerLog.Skip(from).Any(l => l.StartsWith(api + " ") && l.Contains("-> 0 ")); }

	[Fact]
	public void StoryEpisodeListAndWindowComeFromServerAndStartStoryBattle()
	{
		Menu(Scene_MenuCube.eMenu.STORY);
		// The chapter page shows the user's progress on chapter 1 ([1,0,0]): episode 1 reached, the rest locked.
		var chapter = Find<Menu_StoryChapter>();
		Transform icons = chapter.transform.Find("root/menu_icon");
		Assert.Equal(4, icons.GetChild(0).GetComponent<Animator>().GetInteger("EP_state"));
		Assert.Equal(0, icons.GetChild(1).GetComponent<Animator>().GetInteger("EP_state"));

		int from = h.ServerLog.Length;
		chapter.Click_Btn(1);
		Menu_EpisodeWindow window = null;
		Assert.True(h.RunUntil(() => (window = Find<Menu_EpisodeWindow>()) != null && F<bool>(window, "m_TaskSetup")));
		Assert.True(Asked("Story Episode", from));
		Assert.Equal(M_STORY_BATTLE_LIST.Instance.FindID(1, 1).GetTitle(), F<Text>(window, "m_Title").text);
		// The enemy list comes from the local stage table: the CPU's deck of eight in 1-1.
		Transform enemies = F<GameObject>(window, "m_Node_EnemyDeck").transform;
		Assert.True(enemies.GetChild(7).gameObject.activeSelf);

		window.Click_Coin();
		Assert.True(h.RunUntil(() => h.Scene == "Scenario"), "scene " + h.Scene);
		Assert.Equal(eBattleType.STORY, AppManager.GameData.GetBattleRoom().m_BattleType);
	}

	[Fact]
	public void TeamDeckChangeAndRenameAreInTheNextLoadUser()
	{
		var menu = Menu(Scene_MenuCube.eMenu.TEAM);
		var team = menu.GetMenuTeam();
		var slots = F<List<Menu_Team_Unit>>(team, "m_ListDeck");
		int first = AppManager.UserData.GetSelectedDeckUnitID(0), second = AppManager.UserData.GetSelectedDeckUnitID(1);

		// Tap slot 1 (its menu opens on screen beside it), choose "use", tap slot 2: the two units change places.
		slots[0].ClickMode(0);
		var select = F<Menu_Team_Unit_Select>(team, "m_FocusUnit");
		h.RunFrames(1);
		Assert.InRange(select.transform.position.y, -1f, 3.4f);
		select.Click_Used();
		slots[1].ClickMode(0);
		Assert.True(h.RunUntil(() => AppManager.Server.IsTaskEnd()));

		team.ClickNameChange();
		h.RunFrames(2);
		var popup = Find<Menu_DeckNameChangePopup>();
		F<InputField>(popup, "m_Input_DeckName").text = "Vanguard";
		popup.ClickOk();
		Assert.True(h.RunUntil(() => AppManager.Server.IsTaskEnd() && !popup));

		// The next boot loads the user from the server.
		h.Reboot();
		Assert.True(h.RunUntil(() => h.Scene == "LoginTitle" && F<object>(Scene_LoginTitle.Instance, "m_Step").ToString() == "TAP_WAIT"));
		Assert.Equal(second, AppManager.UserData.GetSelectedDeckUnitID(0));
		Assert.Equal(first, AppManager.UserData.GetSelectedDeckUnitID(1));
		Assert.Equal("Vanguard", AppManager.UserData.GetDeckSelect().m_Name);
	}

	[Fact]
	public void DeckRenameWithAnEmptyNameSendsNothing()
	{
		var team = Menu(Scene_MenuCube.eMenu.TEAM).GetMenuTeam();
		team.ClickNameChange();
		h.RunFrames(2);
		var popup = Find<Menu_DeckNameChangePopup>();
		F<InputField>(popup, "m_Input_DeckName").text = "";
		int from = h.ServerLog.Length;

		popup.ClickOk();
		h.RunFrames(30);

		Assert.False(Asked("UserDeck Name", from));
		Assert.True(popup);
	}

	[Fact]
	public void UnitLevelUpIsPaidWithItemsAndCoins()
	{
		var menu = Menu(Scene_MenuCube.eMenu.TEAM);
		var step = AppManager.GameData.FindUnitInfo(21).GetStepPtnLevel();
		int item = JsonHelper.ArryFromJson<int>(step.m_Material_ItemIDJson)[0], need = JsonHelper.ArryFromJson<int>(step.m_Material_ItemNumJson)[0];
		int items = AppManager.UserData.GetHaveItemNum(item), coins = AppManager.UserData.GetCoin();

		menu.PopProfileUnit(21, 0);
		Menu_Profile_UnitWindow window = null;
		Assert.True(h.RunUntil(() => (window = Find<Menu_Profile_UnitWindow>()) != null && AppManager.Server.IsTaskEnd()));
		h.RunFrames(10);
		window.ClickBtn_LevelUp(true);
		h.RunFrames(10);
		window.ClickStepup();

		Assert.True(h.RunUntil(() => AppManager.UserData.FindHaveUnitID(21).m_Level == 2), "level " + AppManager.UserData.FindHaveUnitID(21).m_Level);
		Assert.Equal(items - need, AppManager.UserData.GetHaveItemNum(item));
		Assert.Equal(coins - step.m_Material_Coin_Num, AppManager.UserData.GetCoin());

		// The demo ends on Next and the window is ready for the next level.
		Assert.True(h.RunUntil(() => window.GetCurrentDemo() == 5), "demo " + window.GetCurrentDemo());
		window.ClickStepup();
		Assert.True(h.RunUntil(() => window.GetCurrentDemo() == 0 && window.GetCurrentMode() == Menu_Profile_UnitWindow.eMode.NONE));
		window.ClickStepup();
		Assert.True(h.RunUntil(() => AppManager.UserData.FindHaveUnitID(21).m_Level == 3), "level " + AppManager.UserData.FindHaveUnitID(21).m_Level);
	}

	Menu_GachaPopupWindow OpenGacha()
	{
		Menu(Scene_MenuCube.eMenu.GACHA);
		var gacha = Find<Menu_Gacha>();
		Assert.True(h.RunUntil(() => gacha.m_GachaDetailList.Count > 0));
		gacha.Click_Banner(gacha.m_GachaDetailList.First(g => g.m_GachaData.m_M_GACHA.m_GachaID == 1));
		Menu_GachaPopupWindow window = null;
		Assert.True(h.RunUntil(() => (window = Find<Menu_GachaPopupWindow>()) != null));
		return window;
	}

	// Taps a price button and answers yes.
	void Draw(Menu_GachaPopupWindow window, int price)
	{
		var before = Object.FindObjectsOfType<Menu_MessagePopup>();
		window.ClickPrice(price);
		h.RunFrames(2);
		Object.FindObjectsOfType<Menu_MessagePopup>().Except(before).Single().ClickOk();
		h.RunFrames(2);
	}

	// A quick swipe across the gacha detail, the finger lifted on it; then the page shown once the detail takes input again.
	int Flick(Menu_Gacha gacha, float dx)
	{
		Input.mousePosition = new Vector3(380, 700);
		Input.SetKey(KeyCode.Mouse0, true);
		h.RunFrames(1);
		Input.mousePosition = new Vector3(380 + dx, 700);
		Input.SetKey(KeyCode.Mouse0, false);
		F<Menu_GachaPopupWindow>(gacha, "m_GachaDetail").CechkFkick();
		Assert.True(h.RunUntil(() => !F<GameObject>(gacha, "m_MaskBlock").activeSelf));
		return F<Menu_GachaPopupWindow>(gacha, "m_GachaDetail").GetGachaData().m_M_GACHA.m_GachaID;
	}

	// Each unit held counts once, and once more for each duplicate (its DNA).
	static int UnitCopies() { return AppManager.UserData.m_T_UNIT.Sum(u => 1 + u.m_Overlap); }

	// A 10-draw is paid, its result screen is tapped through to its end, and each pick is among the user's units: a new one, or a duplicate's DNA.
	[Fact]
	public void GachaDrawIsPaidWithEnergy()
	{
		var window = OpenGacha();
		// With two gachas the detail's arrows show; a flick left pages to the other one and a flick right back.
		var gacha = Find<Menu_Gacha>();
		Assert.True(F<Menu_GachaDetailList>(gacha, "m_DetailList").m_Node_Arrow.activeSelf);
		Assert.Equal(2, Flick(gacha, -300));
		Assert.Equal(1, Flick(gacha, 300));
		window = F<Menu_GachaPopupWindow>(gacha, "m_GachaDetail");
		int energy = AppManager.UserData.GetEnergy(), price = window.GetGachaData().m_M_GACHA.m_ConsumeNumArray[1], copies = UnitCopies();

		h.TakeLog();
		Draw(window, 1);

		var result = Find<Menu_GachaResultWindow>();
		AppServerTask task = null;
		Assert.True(h.RunUntil(() => (task = F<AppServerTask>(result, "m_ServerTask")).IsStateOK()));
		Assert.Equal(energy - price, AppManager.UserData.GetEnergy());
		var picks = F<List<M_REWARD_APPLY>>(task, "m_RewardList");
		Assert.Equal(10, picks.Count);
		Assert.True(h.RunUntil(() => { result.ClickTap(); return F<object>(result, "m_State").ToString() == "BTN_WAIT"; }), "state " + F<object>(result, "m_State"));
		result.ClickEnd();
		Assert.True(h.RunUntil(() => Find<Menu_GachaResultWindow>() == null));
		Assert.All(picks, p => Assert.NotNull(AppManager.UserData.FindHaveUnitID(p.GetUnitData().m_UnitID)));
		Assert.Equal(copies + 10, UnitCopies());
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void GachaWithTooLittleEnergyShowsTheShortageAndDrawsNothing()
	{
		var window = OpenGacha();
		Draw(window, 0);
		Assert.True(h.RunUntil(() => AppManager.Server.IsTaskEnd()));
		int price = window.GetGachaData().m_M_GACHA.m_ConsumeNumArray[1], from = h.ServerLog.Length;
		Assert.True(AppManager.UserData.GetEnergy() < price);

		Draw(window, 1);
		h.RunFrames(30);

		Assert.NotNull(Find<Menu_LackWarningWindow>());
		Assert.False(Asked("Gacha Buy", from));
	}

	[Fact]
	public void PresentsClaimedAllAtOnceArriveInTheUsersItems()
	{
		var menu = Menu(Scene_MenuCube.eMenu.BATTLE);
		int coins = AppManager.UserData.GetCoin(), energy = AppManager.UserData.GetEnergy();
		menu.PopPresentBoxWindow();
		Menu_PresentBoxWindow box = null;
		Assert.True(h.RunUntil(() => (box = Find<Menu_PresentBoxWindow>()) != null && F<object>(box, "m_Task") == null));
		Assert.Equal(2, F<PAGE_DATA[]>(box, "m_PageData")[0].m_Count);
		// The history tab is empty for a new user; back on the unopened ones, claim-all takes taps again.
		foreach (int tab in new[] { 1, 0 })
		{
			Assert.True(h.RunUntil(() => AppManager.Server.IsTaskEnd()));
			box.ClickTab(tab);
			Assert.True(h.RunUntil(() => F<object>(box, "m_Task") == null));
		}
		Assert.True(F<Image>(box, "m_BulkReceptionImage").raycastTarget);

		box.ClickReceivePage();

		Assert.True(h.RunUntil(() => h.ServerLog.Any(l => l.StartsWith("Present Receive")) && AppManager.Server.IsTaskEnd()));
		Assert.Equal(coins + 1000, AppManager.UserData.GetCoin());
		Assert.Equal(energy + 10, AppManager.UserData.GetEnergy());
	}
}
