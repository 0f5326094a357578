// The tutorial a new user meets, tapped through from the boot to its end with the game's own click methods:
// deck swap, first battle, treasure capsule, level up, second battle, skill up, class up, rewards, finish.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class TutorialTests
{
	readonly GameHarness h;
	public TutorialTests(GameHarness harness) { h = harness; }

	static string Step(Menu_Tutorial t) { return F<object>(t, "m_Step").ToString(); }
	static T Popup<T>(Menu_Tutorial t) where T : Component { var n = t.GetComponent<Menu_TutorialCommon>().m_PopNode.transform; return n.childCount > 0 ? n.GetChild(0).GetComponent<T>() : null; }

	// The player taps what the step shows: its message pages, else its control once (a window's, once it has opened).
	void Tap(Menu_Tutorial t, List<string> done)
	{
		string step = Step(t);
		var guide = t.GetComponent<Menu_TutorialCommon>().m_EventGuide;
		if (step.Contains("MESS") && F<string[]>(guide, "m_PageText") != null) guide.HISO_MESSAGE_Click();
		if (!F<bool>(t, "m_bNextFlag") && done.LastOrDefault() != step && Act(t, step)) done.Add(step);
	}

	readonly List<string> m_Rewards = new List<string>();

	bool Act(Menu_Tutorial t, string step)
	{
		var menu = Scene_MenuCube.Instance;
		var team = menu.GetMenuTeam();
		var window = Popup<Menu_Profile_UnitWindow>(t);
		if (window != null && !(window.IsOpenEnd() && window.GetCurrentMode() == Menu_Profile_UnitWindow.eMode.NONE)) return false;
		switch (step)
		{
			case "DECK_NAVI": t.SwapDragStart(); t.Swap_Enter(); t.SwapDragEnd(); break;
			case "BATTLE1_TAB": case "BATTLE3_TAB": menu.ChangeMenuTab((int)Scene_MenuCube.eMenu.BATTLE); break;
			case "CAPUSEL_TAB": case "SKILLUP_TAB": menu.ChangeMenuTab((int)Scene_MenuCube.eMenu.TEAM); break;
			case "BATTLE1_BTN": case "BATTLE3_BTN": menu.ClickBattleStart((int)eBattleType.ARENA); break;
			case "CAPUSEL_NAVI": Find<Menu_Battle>().ClickCapsule(0); break;
			case "CAPUSEL_OPEN": if (!(Find<Menu_CapsuleOpenWindow>() is var open && open.IsOpenEnd())) return false; open.Click_Star(); break;
			case "CAPUSEL_REWARD": case "SKILLUP_REWARD_END": case "CLASSUP_REWARD_END":
				if (Find<Battle_ResultRewardWindow>() is var reward && reward != null) { reward.ClickOk(); if (!m_Rewards.Contains(step)) m_Rewards.Add(step); }
				return false;
			case "STEPUP_CHAR": F<List<Menu_Team_Unit>>(team, "m_ListDeck")[0].ClickMode(0); break;
			case "SKILLUP_CHARA_SELECT": F<List<Menu_Team_Unit>>(team, "m_ListDeck")[6].ClickMode(0); break;
			case "STEPUP_CHAR2": case "SKILLUP_GROWTH_SELECT": F<Menu_Team_Unit_Select>(team, "m_FocusUnit").Click_Stepup(); break;
			case "STEPUP_LEVEL": window?.ClickBtn_LevelUp(true); return window != null;
			case "SKILLUP_SKILL_SELECT": window?.ClickBtn_SkillUp(true); return window != null;
			case "CLASSUP_CLASS_SELECT": window?.ClickBtn_LimitUp(true); return window != null;
			case "STEPUP_OK": case "SKILLUP_OK": case "CLASSUP_OK": window?.ClickStepup(); return window != null;
			case "STEPUP_CLOSE": window?.ClickCloseMain(); return window != null;
			case "SKILLUP_CLOSE": case "CLASSUP_CLOSE": window?.ClickCloseOrBack(); return window != null;
			case "CHECKSTATUS_WAIT": Input.SetKey(KeyCode.Mouse0, !Input.GetKey(KeyCode.Mouse0)); return false;
			default: return false;
		}
		return true;
	}

	// In a tutorial battle the player watches the script play it to the fall of the CPU's king, ends it from the retry
	// question and taps the result and reward screens.
	void TapBattle(List<GameData.eBattleResult> results)
	{
		var b = Scene_Battle.Instance;
		string state = F<object>(b, "m_State").ToString();
		if (state == "TUTORIAL_RETRY") Object.FindObjectsOfType<Menu_MessagePopup>().FirstOrDefault(p => p.name == "Menu_BattleEndMessagePopup")?.ClickOk();
		if (state == "RESULT_WAIT") { results.Add(F<GameData.eBattleResult>(b, "m_BattleResult")); b.SetResultNext(); }
		Find<Battle_ResultRewardWindow>()?.ClickOk();
	}

	[Fact]
	public void NewUserTapsThroughTheWholeTutorialToTheMenu()
	{
		h.NewUser("Learner");
		var user = AppManager.UserData;
		int scrolls = user.GetHaveItemNum(20101), dna = user.GetHaveItemNum(ITEM_ID.UNIT_DNA);
		var done = new List<string>();
		var results = new List<GameData.eBattleResult>();
		Assert.True(h.RunUntil(() =>
		{
			if (h.Scene == "Battle" && Scene_Battle.IsInstance()) TapBattle(results);
			else if (Find<Menu_Tutorial>() is Menu_Tutorial t) Tap(t, done);
			return user.m_T_USER_PROFILE.m_TutorialFlag == 0 && Find<Menu_Tutorial>() == null && Scene_MenuCube.Instance.IsStepExec() && user.IsLastTask_StateOK();
		}, 6000), string.Join(" ", done));
		Input.SetKey(KeyCode.Mouse0, false);

		Assert.Equal(new[] { GameData.eBattleResult.WIN, GameData.eBattleResult.WIN }, results);
		// The treasure capsule, the skill up and the class up rewards were each shown in a reward window.
		Assert.Equal(new[] { "CAPUSEL_REWARD", "SKILLUP_REWARD_END", "CLASSUP_REWARD_END" }, m_Rewards);
		Assert.Equal(2, user.FindHaveUnitID(21).m_Level);
		// Skill scrolls: 3 given, 1 spent on the skill up; DNA: 5 given, 2 spent on the class up.
		Assert.Equal(scrolls + 3 - 1, user.GetHaveItemNum(20101));
		Assert.Equal(dna + 5 - 2, user.GetHaveItemNum(ITEM_ID.UNIT_DNA));
	}
}
