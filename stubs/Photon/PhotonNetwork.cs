// Stand-in for Photon PUN classic (PhotonNetwork, PhotonPlayer, Room, RoomInfo, RoomOptions,
// RaiseEventOptions, Photon.MonoBehaviour): no Photon server is run. With PHOTON_RELAY_PORT set, the
// lobby, rooms, room properties, players and events go through the relay on 127.0.0.1 that the game
// server stand-in runs (stubs/GameServer/Relay.cs), so games on this machine meet; without it they
// live in this process and a room holds this process's player. Answers and callbacks come on a
// following frame, by method name on every Photon.MonoBehaviour in the scene, as PUN sends them;
// they wait while isMessageQueueRunning is false.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using JNode = System.Text.Json.Nodes.JsonNode;
using ExitGames.Client.Photon;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

public enum ConnectionState { Disconnected, Connecting, Connected }
public enum ClientState { Disconnected, ConnectingToMasterserver, JoinedLobby, Joining, Joined }

/// <summary>
/// PhotonStream is empty in this stub, unlike PUN, where it carries the values written and read in
/// OnPhotonSerializeView.
/// </summary>
public class PhotonStream { }
public class PhotonMessageInfo { }

public class RaiseEventOptions
{
	public int[] TargetActors;
}

public class RoomOptions
{
	public bool IsVisible = true, IsOpen = true;
	public byte MaxPlayers;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class PhotonPlayer
{
	public int ID { get; internal set; } = -1;
	public string NickName { get; set; } = "";
	public bool IsLocal { get { return this == PhotonNetwork.player; } }
	public bool IsMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.m_MasterID == ID; } }
}

public class RoomInfo
{
	public string Name { get; internal set; }
	public bool IsOpen { get; internal set; }
	public byte MaxPlayers { get; internal set; }
	public Hashtable CustomProperties { get; } = new Hashtable();
	public int PlayerCount { get { return m_Players.Count; } }
	internal bool m_Visible;
	internal int m_MasterID, m_LastActor;
	internal readonly List<PhotonPlayer> m_Players = new List<PhotonPlayer>();
}

public class Room : RoomInfo
{
	// A null value removes the key, as in Photon.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// No OnPhotonCustomRoomPropertiesChanged callback follows in this stub, unlike PUN, which
		// calls it on the clients in the room once the change is set.
		PhotonNetwork.Relay("props", new JsonObject { ["props"] = Relayed.Props(propertiesToSet) });
		foreach (var kv in propertiesToSet)
			if (kv.Value == null) CustomProperties.Remove(kv.Key); else CustomProperties[kv.Key] = kv.Value;
	}
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;

	/// <summary>
	/// Nothing in this stub reads this flag, unlike PUN, where it destroys the networked objects of
	/// a player who leaves.
	/// </summary>
	public static bool autoCleanUpPlayerObjects = true;
	public static bool isMessageQueueRunning = true;
	public static readonly LoadBalancingPeer networkingPeer = new LoadBalancingPeer();
	public static readonly PhotonPlayer player = new PhotonPlayer();
	public static Room room { get; private set; }
	public static ClientState connectionStateDetailed { get; private set; }

	static readonly Dictionary<string, Room> s_Rooms = new Dictionary<string, Room>();
	static readonly Stopwatch s_Clock = Stopwatch.StartNew();
	static TcpClient s_Relay;
	static StreamWriter s_RelayOut;

	public static bool connected { get { return connectionStateDetailed >= ClientState.JoinedLobby; } }
	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return player.IsMasterClient; } }
	public static ConnectionState connectionState
	{
		get { return connectionStateDetailed == ClientState.Disconnected ? ConnectionState.Disconnected : connected ? ConnectionState.Connected : ConnectionState.Connecting; }
	}
	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.m_Players.ToArray(); } }
	public static int ResentReliableCommands { get { return networkingPeer.ResentReliableCommands; } }
	/// <summary>
	/// This is a local stopwatch in each process, unlike PUN, where this is the server's time
	/// shared by the clients.
	/// </summary>
	public static int ServerTimestamp { get { return (int)s_Clock.ElapsedMilliseconds; } }
	/// <summary>
	/// Empty here, unlike PUN, which asks the server for a fresh timestamp.
	/// </summary>
	public static void FetchServerTimestamp() { }

	// Connecting always succeeds; the client then joins the lobby, as PUN does by default.
	public static bool ConnectUsingSettings(string gameVersion)
	{
		// gameVersion is ignored in this stub, unlike PUN, which keeps players of different
		// versions apart.
		if (connectionStateDetailed != ClientState.Disconnected) return false;
		connectionStateDetailed = ClientState.ConnectingToMasterserver;
		PhotonDriver.Later(() =>
		{
			connectionStateDetailed = ClientState.JoinedLobby;
			networkingPeer.PeerState = PeerStateValue.Connected;
			Send("OnConnectedToPhoton");
			Send("OnJoinedLobby");
			Send("OnReceivedRoomListUpdate");
		});
		string port = Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT");
		if (!string.IsNullOrEmpty(port))
		{
			var c = s_Relay = new TcpClient("127.0.0.1", int.Parse(port));
			s_RelayOut = new StreamWriter(c.GetStream()) { AutoFlush = true };
			var input = new StreamReader(c.GetStream());
			new System.Threading.Thread(() =>
			{
				try { for (string line; (line = input.ReadLine()) != null;) { var m = JNode.Parse(line).AsObject(); PhotonDriver.Later(() => { if (s_Relay == c) Take(m); }); } }
				catch (IOException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}
		return true;
	}

	public static void Disconnect()
	{
		if (connectionStateDetailed == ClientState.Disconnected) return;
		PhotonDriver.Clear();
		Leave();
		if (s_Relay != null) { s_Relay.Close(); s_Relay = null; }
		connectionStateDetailed = ClientState.Disconnected;
		networkingPeer.PeerState = PeerStateValue.Disconnected;
		PhotonDriver.Later(() => Send("OnDisconnectedFromPhoton"));
	}

	// The rooms of this process, or of the relay, that the lobby lists.
	public static RoomInfo[] GetRoomList()
	{
		var l = new List<RoomInfo>();
		foreach (var r in s_Rooms.Values) if (r.m_Visible) l.Add(r);
		return l.ToArray();
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
	{
		// typedLobby and CustomRoomPropertiesForLobby are ignored here, so every room lands in one
		// list with all its properties, unlike PUN, which lists a room in the given lobby with
		// only the named properties.
		if (!Ready()) return false;
		connectionStateDetailed = ClientState.Joining;
		if (Relay("create", new JsonObject { ["room"] = roomName, ["open"] = roomOptions.IsOpen, ["visible"] = roomOptions.IsVisible, ["max"] = (int)roomOptions.MaxPlayers, ["props"] = Relayed.Props(roomOptions.CustomRoomProperties ?? new Hashtable()) })) return true;
		PhotonDriver.Later(() =>
		{
			if (s_Rooms.ContainsKey(roomName)) { connectionStateDetailed = ClientState.JoinedLobby; Send("OnPhotonCreateRoomFailed"); return; }
			var r = new Room { Name = roomName, IsOpen = roomOptions.IsOpen, m_Visible = roomOptions.IsVisible, MaxPlayers = roomOptions.MaxPlayers };
			if (roomOptions.CustomRoomProperties != null) r.SetCustomProperties(roomOptions.CustomRoomProperties);
			s_Rooms[roomName] = r;
			Enter(r);
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!Ready()) return false;
		connectionStateDetailed = ClientState.Joining;
		if (Relay("join", new JsonObject { ["room"] = roomName })) return true;
		PhotonDriver.Later(() =>
		{
			Room r;
			// Failures here and from the relay come with no arguments, unlike PUN, which passes an
			// object[] of error code and message, so Send skips a handler that declares that
			// parameter.
			if (!s_Rooms.TryGetValue(roomName, out r) || !r.IsOpen || r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers) { connectionStateDetailed = ClientState.JoinedLobby; Send("OnPhotonJoinRoomFailed"); return; }
			Enter(r);
			Send("OnJoinedRoom");
		});
		return true;
	}

	/// <summary>
	/// This stub joins as a new actor with a new ID, unlike PUN, whose rejoin takes back the
	/// player's earlier actor number.
	/// </summary>
	public static bool ReJoinRoom(string roomName) { return JoinRoom(roomName); }

	static bool Ready()
	{
		if (connectionStateDetailed == ClientState.JoinedLobby) return true;
		UnityEngine.Debug.LogError("PhotonNetwork: not ready to join or create a room (" + connectionStateDetailed + ")");
		return false;
	}

	static void Enter(Room r)
	{
		player.ID = ++r.m_LastActor;
		if (r.m_Players.Count == 0) r.m_MasterID = player.ID;
		r.m_Players.Add(player);
		room = r;
		connectionStateDetailed = ClientState.Joined;
	}

	// An empty room closes.
	static void Leave()
	{
		if (room == null) return;
		Relay("leave", new JsonObject());
		room.m_Players.Remove(player);
		if (room.m_Players.Count == 0) s_Rooms.Remove(room.Name);
		room = null;
		player.ID = -1;
	}

	internal static bool RaiseEventLocal(byte eventCode, object content, RaiseEventOptions options)
	{
		if (room == null) return false;
		if (Relay("event", new JsonObject { ["code"] = eventCode, ["content"] = Relayed.Value(content), ["to"] = options?.TargetActors == null ? null : new JsonArray(options.TargetActors.Select(a => (JNode)a).ToArray()) })) return true;
		if (options != null && options.TargetActors != null && Array.IndexOf(options.TargetActors, player.ID) >= 0)
		{
			int sender = player.ID;
			PhotonDriver.Later(() => { if (OnEventCall != null) OnEventCall(eventCode, content, sender); });
		}
		return true;
	}

	// Sends a message to the relay; false when there is none (the room is this process's own).
	internal static bool Relay(string op, JsonObject m)
	{
		if (s_Relay == null) return false;
		m["op"] = op;
		s_RelayOut.WriteLine(m.ToJsonString());
		return true;
	}

	// A message of the relay: the room list (with the room this player is in), this player's joining,
	// a failed create or join, or an event for this player.
	static void Take(JsonObject m)
	{
		switch ((string)m["op"])
		{
		case "rooms":
			s_Rooms.Clear();
			foreach (JsonObject r in m["rooms"].AsArray())
			{
				var info = Relayed.Lay(new Room(), r, null);
				if (room != null && room.Name == info.Name) Relayed.Lay(room, r, Send);
				s_Rooms[info.Name] = info;
			}
			if (connectionStateDetailed == ClientState.JoinedLobby) Send("OnReceivedRoomListUpdate");
			break;
		case "joined":
			player.ID = (int)m["id"];
			room = Relayed.Lay(new Room(), m["room"].AsObject(), null);
			connectionStateDetailed = ClientState.Joined;
			if ((bool)m["created"]) Send("OnCreatedRoom");
			Send("OnJoinedRoom");
			break;
		case "failed":
			connectionStateDetailed = ClientState.JoinedLobby;
			Send((string)m["what"]);
			break;
		case "event":
			if (room != null && OnEventCall != null) OnEventCall((byte)(int)m["code"], Relayed.Value(m["content"]), (int)m["from"]);
			break;
		}
	}

	internal static void Send(string method, params object[] args)
	{
		foreach (var mb in UnityEngine.Object.FindObjectsOfType<Photon.MonoBehaviour>())
		{
			var m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			int n = m == null ? -1 : m.GetParameters().Length;
			if (n != 0 && n != args.Length) continue;
			try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, n == 0 ? null : args, null); }
			catch (Exception e) { UnityEngine.Debug.LogException(e); }
		}
	}
}

// Hidden object that runs the queued answers once a frame while the message queue runs.
sealed class PhotonDriver : UnityEngine.MonoBehaviour
{
	static PhotonDriver s_Driver;
	static readonly Queue<Action> s_Queue = new Queue<Action>();

	internal static void Later(Action a)
	{
		lock (s_Queue) if (s_Driver) { s_Queue.Enqueue(a); return; }
		if (!s_Driver)
		{
			var go = new UnityEngine.GameObject("PhotonDriver");
			go.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			s_Driver = go.AddComponent<PhotonDriver>();
		}
		lock (s_Queue) s_Queue.Enqueue(a);
	}

	internal static void Clear() { lock (s_Queue) s_Queue.Clear(); }

	void Update()
	{
		Action a;
		for (int n = s_Queue.Count; n > 0 && PhotonNetwork.isMessageQueueRunning; n--)
		{
			lock (s_Queue) { if (s_Queue.Count == 0) return; a = s_Queue.Dequeue(); }
			a();
		}
	}
}

// The relay's form of rooms and of the values in properties and events: numbers are ints, strings stay
// strings, byte arrays are {"b": Base64}.
static class Relayed
{
	internal static JNode Value(object v)
	{
		switch (v)
		{
		case null: return null;
		case int i: return i;
		case string s: return s;
		case byte[] b: return new JsonObject { ["b"] = Convert.ToBase64String(b) };
		default: throw new NotSupportedException("PhotonNetwork: cannot relay a " + v.GetType());
		}
	}
	internal static object Value(JNode n)
	{
		if (n == null) return null;
		if (n is JsonObject o) return Convert.FromBase64String((string)o["b"]);
		var v = n.AsValue();
		return v.TryGetValue(out string s) ? s : (object)(int)v;
	}
	internal static JsonObject Props(Hashtable h)
	{
		var o = new JsonObject();
		foreach (var kv in h) o[(string)kv.Key] = Value(kv.Value);
		return o;
	}

	// Lays the relay's room over a room; for the room this player is in, tells of players who came, who
	// left and a new master (send).
	internal static Room Lay(Room r, JsonObject j, Action<string, object[]> send)
	{
		r.Name = (string)j["name"];
		r.IsOpen = (bool)j["open"];
		r.m_Visible = (bool)j["visible"];
		r.MaxPlayers = (byte)(int)j["max"];
		int master = r.m_MasterID;
		r.m_MasterID = (int)j["master"];
		r.CustomProperties.Clear();
		foreach (var p in j["props"].AsObject()) r.CustomProperties[p.Key] = Value(p.Value);
		var ids = j["players"].AsArray().Select(p => (int)p["id"]).ToList();
		foreach (var gone in r.m_Players.Where(p => !ids.Contains(p.ID)).ToList())
		{
			r.m_Players.Remove(gone);
			send?.Invoke("OnPhotonPlayerDisconnected", new object[] { gone });
		}
		foreach (int id in ids.Where(id => !r.m_Players.Any(p => p.ID == id)))
		{
			// Other players get an empty NickName in this stub, unlike PUN, which shares each
			// player's nickname with the room.
			var p = id == PhotonNetwork.player.ID ? PhotonNetwork.player : new PhotonPlayer { ID = id };
			r.m_Players.Add(p);
			if (p != PhotonNetwork.player) send?.Invoke("OnPhotonPlayerConnected", new object[] { p });
		}
		if (send != null && master != r.m_MasterID) send("OnMasterClientSwitched", new object[] { r.m_Players.First(p => p.ID == r.m_MasterID) });
		return r;
	}
}
