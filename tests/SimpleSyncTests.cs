using System.Collections.Generic;
using System.Reflection;
using SimpleSync;
using UnityEngine;
using Xunit;

// The lockstep core as SimpleSyncManager drives it: one Update per fixed frame, InputData as the input,
// the battle's commands carried as SyncPlayer carries them (azSerializer'd List<SyncCommand> under
// eInputKey.INPUT_COMMAND, a 0 byte when there are none).
public class SimpleSyncTests
{
	// Two clients in one process: what one raises reaches the other when the test delivers it.
	class Link : ICommunicator
	{
		public SimpleSyncCore Peer;
		public byte Me;
		public Queue<System.Action> Wire;

		public bool IsOnline() { return true; }
		public int RoundTripTime() { return 0; }
		public int CommandRepeatedCount() { return 0; }
		public void OpRaiseEvent(byte _eventCode, object _message, bool _reliable, int[] _toPlayers)
		{
			SimpleSyncCore peer = Peer;
			byte me = Me;
			Wire.Enqueue(() => peer.OnEventDataReceived(_eventCode, _message, me));
		}
		public void AddEventListener(OnEventReceived _onEventReceived) { }
	}

	// Each produced input of a player carries the commands the script gives for its n-th input.
	static SimpleSyncCore NewCore(ICommunicator _link, System.Func<byte, int, List<SyncCommand>> _script, List<string> _log)
	{
		Dictionary<byte, int> made = new Dictionary<byte, int>();
		SimpleSyncInputCallback input = _d =>
		{
			int n;
			made.TryGetValue(_d.m_OwnerID, out n);
			made[_d.m_OwnerID] = n + 1;
			List<SyncCommand> commands = _script(_d.m_OwnerID, n);
			if (commands != null) ((InputData)_d).SetString((byte)eInputKey.INPUT_COMMAND, azSerializer.Serialize(commands));
			else ((InputData)_d).SetByte((byte)eInputKey.INPUT_COMMAND, 0);
		};
		SimpleSyncUpdateCallback step = _inputs =>
		{
			string line = "";
			foreach (InputDataBase d in _inputs)
			{
				line += d.m_OwnerID + ":";
				string json = ((InputData)d).GetString((byte)eInputKey.INPUT_COMMAND);
				if (json != null && json.Length > 1)
				{
					foreach (SyncCommand c in azSerializer.Deserialize<List<SyncCommand>>(json))
					{
						Vector3 v = ((PackVector3)c.m_Data[1]).ToVector3();
						line += System.FormattableString.Invariant($"{c.m_Command}({(int)c.m_Data[0]},{v.x},{v.y},{v.z})");
					}
				}
				line += " ";
			}
			_log.Add(line + ssRandom._rand(1000));
		};
		SimpleSyncEventCallback none = () => { };
		return SimpleSyncCore.NewInstance(0.05f, _link, 2, 100, 0, 100, 0, none, none, none, none, _id => { }, step, () => { }, input, () => new InputData());
	}

	static List<SyncCommand> Move(int _unit, float _x)
	{
		SyncCommand c = new SyncCommand();
		c.m_Command = eSyncCommand.UNIT_SET_TARGET_POS;
		c.m_Data = new object[] { _unit, new PackVector3(new Vector3(_x, 1.5f, 0f)) };
		return new List<SyncCommand> { c };
	}

	static List<SyncCommand> Script(byte _owner, int _n)
	{
		return (_n % 3 == 1) ? Move(_owner * 10 + _n, _n * 0.25f) : null;
	}

	static void Deliver(Queue<System.Action> _wire)
	{
		while (_wire.Count > 0) _wire.Dequeue()();
	}

	[Fact]
	public void TwoClientsStepTheSameInputsInPlayerOrder()
	{
		AppGlobalParam.m_SinglePlay = false;	// a game with players, as the matching leaves it (a CPU battle before sets it)
		SimpleSyncWorldManager.CreateInstance(0.05f).Init();
		ssRandom.rand_init(77);
		Queue<System.Action> wire = new Queue<System.Action>();
		List<string> log1 = new List<string>();
		List<string> log2 = new List<string>();
		Link link1 = new Link { Me = 1, Wire = wire };
		Link link2 = new Link { Me = 2, Wire = wire };
		SimpleSyncCore core1 = NewCore(link1, Script, log1);
		SimpleSyncCore core2 = NewCore(link2, Script, log2);
		link1.Peer = core2;
		link2.Peer = core1;
		core1.AddPlayer(1, "a", true);
		core1.AddPlayer(2, "b", false);
		core2.AddPlayer(1, "a", false);
		core2.AddPlayer(2, "b", true);
		core1.RunSync(true);
		core2.RunSync(true);

		// alone, a client steps only the ticks of the input delay
		for (int i = 0; i < 5; i++) core1.Update();
		Assert.Equal(1, core1.LastSafeTick);

		for (int frame = 0; frame < 40; frame++)
		{
			core1.Update();
			core2.Update();
			if (frame % 3 == 0) Deliver(wire);
		}
		Assert.True(core1.LastSafeTick > 20 && core2.LastSafeTick > 20);
		int ticks = System.Math.Min(log1.Count, log2.Count);
		// the random numbers are drawn in the steps from one shared state here: compare the inputs only
		for (int t = 0; t < ticks; t++)
		{
			Assert.Equal(Inputs(log1[t]), Inputs(log2[t]));
		}
		Assert.Equal("1: 2: ", Inputs(log1[0]));
		// tick 2 + n holds each player's n-th input
		Assert.Equal("1:UNIT_SET_TARGET_POS(11,0.25,1.5,0) 2:UNIT_SET_TARGET_POS(21,0.25,1.5,0) ", Inputs(log1[3]));
		Assert.Equal("1: 2: ", Inputs(log2[4]));
	}

	static string Inputs(string _line)
	{
		return _line.Substring(0, _line.LastIndexOf(' ') + 1);
	}

	// GetSaveRecord takes the seed from AppManager.GameData's battle room. Without a booted game an
	// AppManager is held for the test on an inactive object (none of its start-up runs).
	sealed class AppManagerSlot : SingletonMonoBehaviour<AppManager>
	{
		public static void Set(AppManager _manager) { s_Instance = _manager; }
	}

	[Fact]
	public void RecordedGamePlaysBackTheSameSteps()
	{
		GameObject held = null;
		if (!SingletonMonoBehaviour<AppManager>.IsInstance())
		{
			held = new GameObject("AppManager");
			held.SetActive(false);
			AppManager manager = held.AddComponent<AppManager>();
			typeof(AppManager).GetField("m_GameData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, held.AddComponent<GameData>());
			AppManagerSlot.Set(manager);
		}
		int oldSeed = AppManager.GameData.GetBattleRoom().m_Seed;
		try
		{
			// SyncInit / SyncStart of a recorded offline game
			AppManager.GameData.SetSeed(4242);
			ReplayUtils.SetReplayVersion(AppGlobalParam.m_ReplayVersion);
			ReplayUtils.Init();
			SimpleSyncWorldManager.CreateInstance(0.05f).Init();
			ssRandom.rand_init(4242);
			List<string> played = new List<string>();
			SimpleSyncCore core = NewCore(null, Script, played);
			core.AddPlayer(1, "Local_Player1", true);
			core.AddPlayer(2, "Local_Player2", false);
			core.RunSync(true);
			for (int i = 0; i < 30; i++) core.Update();
			core.EndRecord();
			string text = core.GetSaveRecord();

			ReplayUtils.LoadData(text);
			ReplayRecord record = ReplayUtils.LoadReplayRecord();
			Assert.NotNull(record);
			ssRandom.rand_init(1);
			List<string> replayed = new List<string>();
			SimpleSyncCore replay = NewCore(null, (_o, _n) => throw new System.InvalidOperationException("a replay makes no input"), replayed);
			replay.ReplayRecord = record;
			replay.RunSync(true);
			for (int i = 0; i < 40; i++) replay.Update();

			Assert.Equal(30, played.Count);
			Assert.Contains("1:UNIT_SET_TARGET_POS(14,1,1.5,0) 2:UNIT_SET_TARGET_POS(24,1,1.5,0)", played[4]);
			// the recorded steps again, then (past the record) empty inputs, so the game plays on to its end
			Assert.Equal(played, replayed.GetRange(0, played.Count));
			Assert.All(replayed.GetRange(played.Count, replayed.Count - played.Count), s => Assert.Equal("1: 2: ", Inputs(s)));

			// a replay of another version does not play
			ReplayUtils.SetReplayVersion(AppGlobalParam.m_ReplayVersion + 1);
			Assert.Null(ReplayUtils.LoadReplayRecord());
		}
		finally
		{
			ReplayUtils.SetReplayVersion(AppGlobalParam.m_ReplayVersion);
			AppManager.GameData.SetSeed(oldSeed);
			if (held != null)
			{
				AppManagerSlot.Set(null);
				Object.DestroyImmediate(held);
			}
		}
	}
}
