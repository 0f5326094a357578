using System;
using Xunit;
[Collection("Game")]
public class ScratchR1
{
	readonly GameHarness h;
	public ScratchR1(GameHarness harness) { h = harness; }
	[Fact]
	public void Dbg()
	{
		h.RunFrames(200);
		foreach (var l in h.ServerLog) Console.WriteLine("SERVER " + l);
		Console.WriteLine("PORT " + h.Port + " host " + AppConfig.cServerHost);
	}
}
