/*
 * Reboots the game, waits for the login title scene, and checks the server log lines written since
 * the reboot: a Boot request and an M_MASTER_BOOT data load must each end with result 0, and no
 * error popup may show.
 */
using System.Linq;
using Xunit;

[Collection("Game")]
public class BootTests
{
	readonly GameHarness h;
	public BootTests(GameHarness harness) { h = harness; }

	[Fact]
	public void BootReachesTitleThroughServer()
	{
		int mark = h.ServerLog.Length;
		h.Reboot();
		Assert.True(h.RunUntil(() => h.Scene == "LoginTitle"), "scene " + h.Scene);
		var asked = h.ServerLog.Skip(mark).ToArray();
		Assert.Contains(asked, l => l.StartsWith("Boot ") && l.EndsWith("-> 0 "));
		Assert.Contains(asked, l => l.StartsWith("LoadData M_MASTER_BOOT ") && l.EndsWith("-> 0 "));
		Assert.False(AppManager.Server.IsPopupError());
	}
}
