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

	static bool Act(Menu_Tutorial t, string step)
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
			case "CAPUSEL_REWARD": case "SKILLUP_REWARD_END": case "CLASSUP_REWARD_END": Find<Battle_ResultRewardWindow>()?.ClickOk(); return false;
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

	// In a tutorial battle the player watches, taps the last-turn window and ends the battle from the retry question.
	void TapBattle()
	{
		var b = Scene_Battle.Instance;
		string state = F<object>(b, "m_State").ToString();
		var guide = F<Event_Battle_Guide>(b, "m_Event_Battle_Guide");
		if (guide != null && F<string[]>(guide, "m_PageText") != null) guide.HISO_MESSAGE_Click();
		if (state == "TUTORIAL_RETRY") Object.FindObjectsOfType<Menu_MessagePopup>().FirstOrDefault(p => p.name == "Menu_BattleEndMessagePopup")?.ClickOk();
		if (state == "RESULT_WAIT") b.SetResultNext();
		Find<Battle_ResultRewardWindow>()?.ClickOk();
	}

	[Fact]
	public void NewUserTapsThroughTheWholeTutorialToTheMenu()
	{
		h.NewUser("Learner");
		var seen = new List<string>();
		bool done = h.RunUntil(() =>
		{
			if (h.Scene == "Battle" && Scene_Battle.IsInstance()) TapBattle();
			else if (Find<Menu_Tutorial>() is Menu_Tutorial t) Tap(t, seen);
			return AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag == 0 && Find<Menu_Tutorial>() == null && Scene_MenuCube.Instance.IsStepExec() && AppManager.UserData.IsLastTask_StateOK();
		}, 12000);
		var tt = Find<Menu_Tutorial>(); string pops = tt == null ? "" : string.Join(",", System.Linq.Enumerable.Range(0, tt.GetComponent<Menu_TutorialCommon>().m_PopNode.transform.childCount).Select(i => tt.GetComponent<Menu_TutorialCommon>().m_PopNode.transform.GetChild(i)).Select(c => c.name + "[" + string.Join("/", c.gameObject.GetComponentsInChildren<MonoBehaviour>().Select(x => x.GetType().Name)) + "] parent=" + c.parent.name + " ch=" + c.childCount));
		var uw = Find<Menu_Profile_UnitWindow>(); if (uw != null) pops += " UW mode=" + uw.GetCurrentMode() + " demo=" + uw.GetCurrentDemo() + " parent=" + uw.transform.parent.name;
		var cw = Find<Menu_CapsuleOpenWindow>(); if (cw != null) { var pw = F<GameObject>(cw, "m_Window").GetComponent<PresetAnimWindow>(); pops += " st=" + F<object>(pw, "m_State") + " root=" + F<GameObject>(pw, "m_Root")?.name + " en=" + pw.enabled + " act=" + pw.gameObject.activeInHierarchy; }
		System.IO.File.WriteAllText("/tmp/i13-steps.txt", "POPS " + pops + "\n" + string.Join("\n", h.TakeLog().TakeLast(150)) + "\nSTEPS " + string.Join(" ", seen) + " now " + (tt == null ? "" : Step(tt)) + " scene " + h.Scene + (Scene_Battle.IsInstance() ? " battle " + F<object>(Scene_Battle.Instance, "m_State") + " t=" + F<float>(Scene_Battle.Instance, "m_NowDispTime") + " z=" + F<bool>(Scene_Battle.Instance, "m_TutorialLastForceTimerZeroFlg") + " w=" + F<bool>(Scene_Battle.Instance, "m_TutorialLastWaindowFlg") + " p=" + F<bool>(Scene_Battle.Instance, "m_TimePause") + " F:" + string.Join(",", Scene_Battle.Instance.GetTeamFromSide(eFieldSide.FRONT).GetBattleUnitList().Select(u => u.GetUnitParamCalc().m_UnitID + ":" + u.GetHpRemain())) + " B:" + string.Join(",", Scene_Battle.Instance.GetTeamFromSide(eFieldSide.BACK).GetBattleUnitList().Select(u => u.GetUnitParamCalc().m_UnitID + ":" + u.GetHpRemain())) : "") + "\n" + string.Join("\n", h.ServerLog.TakeLast(30)));
		Assert.True(done, string.Join(" ", seen));
		Assert.Equal(0, AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag);
	}
}
