// Battles against the CPU, started from the menu as a player does and played by the CPU's own AI (the player
// only watches): the result goes to the game server stand-in, a recorded arena battle replays from the
// server's copy to the same end, and the battle's rules decide who won.
using System.Linq;
using Xunit;

[Collection("Game")]
public class BattleTests
{
	readonly GameHarness h;
	public BattleTests(GameHarness harness) { h = harness; }

	static Scene_Battle Battle { get { return Scene_Battle.Instance; } }
	static GameData.eBattleResult Result { get { return GameHarness.F<GameData.eBattleResult>(Battle, "m_BattleResult"); } }

	// Each side's units, as unit ID and HP left.
	static string Field(eFieldSide side)
	{
		return string.Join(" ", Battle.GetTeamFromSide(side).GetBattleUnitList().Select(u => u.GetUnitParamCalc().m_UnitID + ":" + u.GetHpRemain()));
	}

	[Fact]
	public void PracticeBattleRunsToItsEndAndTheResultReachesTheServer()
	{
		var menu = h.NewUserInMenu("Practice");
		int mark = h.ServerLog.Length;
		h.TakeLog();
		menu.ClickPracticeBattle();
		GameHarness.Find<Menu_MessagePopup>().ClickOk();
		Assert.True(h.InBattle("MAIN", 3000), "scene " + h.Scene);
		Assert.True(h.InBattle("RESULT_WAIT", 8000), "state " + GameHarness.BattleState);

		// At the time limit the side with more of its first units (IDs up to 12: king, healer, guard) standing wins.
		int mine = Battle.GetTeamFromSide(eFieldSide.FRONT).GetBattleUnitList().Count(u => u.GetUnitParamCalc().m_UnitID <= 12);
		int cpu = Battle.GetTeamFromSide(eFieldSide.BACK).GetBattleUnitList().Count(u => u.GetUnitParamCalc().m_UnitID <= 12);
		var result = Result;
		Assert.Equal(mine > cpu ? GameData.eBattleResult.WIN : mine < cpu ? GameData.eBattleResult.LOSE : GameData.eBattleResult.DRAW, result);
		string user = "user=" + AppManager.UserData.m_UserID + " -> 0 ";
		h.RunUntil(() => h.ServerSince(mark).Any(l => l.StartsWith("Battle Result ")), 300);
		var asked = h.ServerSince(mark);
		Assert.Contains(asked, l => l.StartsWith("Battle Start ") && l.EndsWith(user));
		Assert.Contains(asked, l => l.StartsWith("Battle Result ") && l.EndsWith(user));
		Assert.True(GameHarness.F<SERVER_TASK_BATTLE_RESULT>(Battle, "m_TaskBattleResult").IsStateOK());
		h.TapResultTo("MenuCube");
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void ArenaBattleReplaysToTheSameEnd()
	{
		var menu = h.NewUserInMenu("Replayer");
		menu.ClickBattleStart((int)eBattleType.ARENA);
		Assert.True(h.InBattle("RESULT_WAIT", 9000), "scene " + h.Scene);
		var result = Result;
		int winner = GameHarness.F<int>(Battle, "m_WinnerUserID");
		string mine = Field(eFieldSide.FRONT), cpu = Field(eFieldSide.BACK);
		h.TapResultTo("MenuCube");

		// The player opens the battle history and plays the battle back from the copy the result uploaded.
		GameHarness.Find<Scene_MenuCube>().PopReplayWindow();
		Menu_BattleRecordContent record = null;
		Assert.True(h.RunUntil(() => (record = GameHarness.Find<Menu_BattleRecordContent>()) != null, 600));
		Assert.Equal((int)result, GameHarness.F<BATTLE_RECORD>(record, "m_Record").m_LOG_RESULT.m_Result);
		record.Click_Seek();
		Assert.True(h.InBattle("RESULT_WAIT", 9000), "scene " + h.Scene);
		Assert.Equal(SimpleSync.ReplayMode.LOAD_REPLAY, AppGlobalParam.m_ReplayMode);
		Assert.Equal(result, Result);
		Assert.Equal(winner, GameHarness.F<int>(Battle, "m_WinnerUserID"));
		Assert.Equal(mine, Field(eFieldSide.FRONT));
		Assert.Equal(cpu, Field(eFieldSide.BACK));
		h.TapResultTo("MenuCube");
		Assert.Equal(SimpleSync.ReplayMode.NO_REPLAY, AppGlobalParam.m_ReplayMode);
	}

	[Fact]
	public void FallOfTheCpuKingWinsAtOnceAndTheArenaPaysItsReward()
	{
		var menu = h.NewUserInMenu("Kingslayer");
		menu.ClickBattleStart((int)eBattleType.ARENA);
		h.KingFalls();
		Assert.Equal(GameData.eBattleResult.WIN, Result);
		Assert.Equal(AppManager.UserData.m_UserID, GameHarness.F<int>(Battle, "m_WinnerUserID"));

		// The arena's win reward (coins, and the treasure capsule the result task adds to the list) is shown.
		var task = GameHarness.F<SERVER_TASK_BATTLE_RESULT>(Battle, "m_TaskBattleResult");
		Battle.SetResultNext();
		Assert.True(h.RunUntil(() => GameHarness.Find<Battle_ResultRewardWindow>() != null, 600), "state " + GameHarness.BattleState);
		Assert.True(task.m_ArenaPoint > 0);
		Assert.Contains(task.m_rewardCapsuleObj, task.m_mainRewardData);
		Assert.Contains(task.m_mainRewardData, r => r.m_ApplyType == eApplyType.ITEM && r.m_ApplyID == 30);

		// The player taps the reward window until it closes and the menu comes back.
		h.TapResultTo("MenuCube");
	}
}
