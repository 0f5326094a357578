// Stand-in for Photon's ExitGames.Client.Photon client library: the property Hashtable and the
// peer that PhotonNetwork hands out. No network: the peer belongs to the in-process PhotonNetwork.
using System.Collections.Generic;
using System.Diagnostics;
namespace ExitGames.Client.Photon
{
	// Reading a missing key gives null, as Photon's Hashtable does.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}
	}

	public enum PeerStateValue { Disconnected, Connected }

	public class TrafficStats
	{
		public override string ToString() { return "TotalPacketBytes: 0"; }
	}

	// No traffic leaves the process, so every figure stays 0.
	public class TrafficStatsGameLevel
	{
		public int TotalOutgoingMessageCount, TotalIncomingMessageCount, LongestDeltaBetweenSending, LongestDeltaBetweenDispatching, LongestEventCallback, LongestOpResponseCallback;
		public byte LongestEventCallbackCode, LongestOpResponseCallbackOpCode;
		public int TotalMessageCount { get { return TotalOutgoingMessageCount + TotalIncomingMessageCount; } }
	}

	public class LoadBalancingPeer
	{
		readonly Stopwatch m_TrafficClock = Stopwatch.StartNew();
		public PeerStateValue PeerState { get; internal set; }
		public int RoundTripTime { get { return 0; } }
		public int RoundTripTimeVariance { get { return 0; } }
		public int ResentReliableCommands { get { return 0; } }
		public bool TrafficStatsEnabled { get; set; }
		public TrafficStatsGameLevel TrafficStatsGameLevel { get; private set; } = new TrafficStatsGameLevel();
		public TrafficStats TrafficStatsIncoming { get; } = new TrafficStats();
		public TrafficStats TrafficStatsOutgoing { get; } = new TrafficStats();
		public long TrafficStatsElapsedMs { get { return m_TrafficClock.ElapsedMilliseconds; } }
		public void TrafficStatsReset() { TrafficStatsGameLevel = new TrafficStatsGameLevel(); m_TrafficClock.Restart(); }

		// Sends to the listed actors of the room, or to all the others when none are listed (through the
		// relay; without it only this process's player is in the room); delivered on a following frame.
		public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
		{
			return PhotonNetwork.RaiseEventLocal(eventCode, customEventContent, raiseEventOptions);
		}
	}
}
