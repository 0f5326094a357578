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

	// Runs frames while the user taps away the one-shot tutorial guides a first visit shows.
	bool RunTapping(Func<bool> done, int frames = 300)
	{
		return h.RunUntil(() =>
		{
			foreach (var g in UnityEngine.Object.FindObjectsOfType<Event_Battle_Guide>())
				if (F<object>(g, "m_PageText") != null) g.HISO_MESSAGE_Click();
			return done();
		}, frames);
	}

	[Fact]
	public void SpecialWindowOpensTheEpisode()
	{
		h.NewUserInMenu("Special");
		h.TakeLog();
		Scene_MenuCube.Instance.ClickSpecialWindowStart();
		Menu_SpecialContent sara = null;
		Assert.True(RunTapping(() => (sara = UnityEngine.Object.FindObjectsOfType<Menu_SpecialContent>().FirstOrDefault(c => F<int>(c, "m_ID") == 1)) != null, 120), "no rows");
		Assert.Equal("Open", F<object>(sara, "m_State").ToString());
		sara.ClickBanner();
		Menu_EpisodeTB2Window episode = null;
		Assert.True(RunTapping(() => (episode = Find<Menu_EpisodeTB2Window>()) != null && F<object>(episode, "_mode").ToString() == "EXEC", 120), "no episode");
		Assert.NotNull(Find<Menu_EpisodeTB2Content>());
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}
}
