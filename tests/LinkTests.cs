// Links that open the game: a second game (OnlineBattleTests.Main) is opened from a link as this game's own
// share hands it out, or from a link to a tournament that is not there.
using Xunit;
using static GameHarness;

[Collection("Game")]
public class LinkTests
{
	readonly GameHarness h;
	public LinkTests(GameHarness harness) { h = harness; }

	static string OpenedFrom(string mode, string link)
	{
		string result = null;
		using var game = OnlineBattleTests.Start(mode, "", r => result = r, link);
		try { Assert.True(game.WaitForExit(120000)); game.WaitForExit(); }
		finally { if (!game.HasExited) game.Kill(); }
		return result;
	}

	[Fact]
	public void InviteLinkFillsTheIntroducerAndCountsForTheInviter()
	{
		h.NewUserInMenu("Inviter");
		h.FriendWindow().Click_Share();
		Assert.True(h.RunUntil(() => AppManager.UserData.m_DynamicLink.Contains("invite="), 300));
		Assert.Equal(AppManager.UserData.m_UserCode, OpenedFrom("invited", AppManager.UserData.m_DynamicLink));
		// The inviter's next login brings the count that the friend window's invite tab shows.
		h.LogIn();
		Assert.Equal(1, AppManager.UserData.m_InviteCount);
	}

	[Fact]
	public void TournamentLinkOpensItsWindowWhereThePlayerJoins()
	{
		h.NewUserInMenu("Linker");
		var tw = OnlineBattleTests.Tournaments(h);
		tw.EventCreate();
		Assert.True(OnlineBattleTests.Tapping(h, () => F<object>(tw, "_Mode").ToString() == "Participation"), "not created");
		var made = ((SERVER_TASK_COMPETITIONS)F<object>(tw, "m_Task")).m_CompetitionsData.m_Competitions;
		Assert.Equal("entered " + made.m_CompetitionsID, OpenedFrom("linked", made.m_DynamicLink));
	}

	[Fact]
	public void LinkToATournamentThatIsGoneShowsTheGamesMessage()
	{
		Assert.Equal("gone True", OpenedFrom("linked", "http://127.0.0.1:" + h.Port + "/link?tournament=9999"));
	}
}
