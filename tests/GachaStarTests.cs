// Stars: a treasure capsule won in the arena is opened with stars from the menu, the header shows what is
// left with its recovery timer, and a star comes back once the game's clock has run an hour.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class GachaStarTests
{
	readonly GameHarness h;
	public GachaStarTests(GameHarness harness) { h = harness; }

	[Fact]
	public void StarsSpentOnACapsuleComeBackByTheClock()
	{
		// An arena win (the CPU's king falls, as the game's own forced damage does) brings a treasure capsule.
		var menu = h.NewUserInMenu("Stargazer");
		menu.ClickBattleStart((int)eBattleType.ARENA);
		h.KingFalls();
		h.TapResultTo("MenuCube");
		menu = Find<Scene_MenuCube>();

		// The player taps the capsule and opens it with stars, then taps its reward window away.
		var header = F<Menu_StarRecovery>(menu, "m_StarRecavery");
		Assert.False(F<GameObject>(header, "m_Timer").activeSelf);
		int slot = System.Array.FindIndex(AppManager.UserData.m_T_CAPSULE.m_RewardArray, c => c > 0);
		Find<Menu_Battle>().ClickCapsule(slot);
		Menu_CapsuleOpenWindow open = null;
		Assert.True(h.RunUntil(() => (open = Find<Menu_CapsuleOpenWindow>()) != null));
		open.Click_Star();
		Assert.True(h.RunUntil(() => Find<Battle_ResultRewardWindow>() != null), "no reward window");
		Assert.True(h.RunUntil(() => { Find<Battle_ResultRewardWindow>()?.ClickOk(); return Find<Battle_ResultRewardWindow>() == null && Find<Event_Treasure_Capsule>() == null; }));
		h.RunFrames(30);
		Assert.Equal("2/5", F<Text>(header, "m_StarNum").text);
		Assert.True(F<GameObject>(header, "m_Timer").activeSelf);
		Assert.Contains("59", F<Text>(header, "m_RemainTime").text);

		// An hour of the game's clock later (its frames run a second apart, as an idle menu lowers its frame
		// rate) the header counts one star more.
		int rate = Application.targetFrameRate;
		Application.targetFrameRate = 1;
		try { h.RunUntil(() => F<Text>(header, "m_StarNum").text != "2/5", 3700); }
		finally { Application.targetFrameRate = rate; }
		Assert.Equal("3/5", F<Text>(header, "m_StarNum").text);
	}
}
