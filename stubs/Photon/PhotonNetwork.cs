// Stand-in for Photon PUN classic (PhotonNetwork, PhotonPlayer, Room, RoomInfo, RoomOptions,
// RaiseEventOptions, Photon.MonoBehaviour): no Photon server is run. Connecting, the lobby and the
// rooms live in this process; a room holds the players of this process. Answers and callbacks
// come on a following frame, by method name on every Photon.MonoBehaviour in the scene, as PUN
// sends them; they wait while isMessageQueueRunning is false.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using ExitGames.Client.Photon;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

public enum ConnectionState { Disconnected, Connecting, Connected }
public enum ClientState { Disconnected, ConnectingToMasterserver, JoinedLobby, Joining, Joined }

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
		foreach (var kv in propertiesToSet)
			if (kv.Value == null) CustomProperties.Remove(kv.Key); else CustomProperties[kv.Key] = kv.Value;
	}
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;

	public static bool autoCleanUpPlayerObjects = true;
	public static bool isMessageQueueRunning = true;
	public static readonly LoadBalancingPeer networkingPeer = new LoadBalancingPeer();
	public static readonly PhotonPlayer player = new PhotonPlayer();
	public static Room room { get; private set; }
	public static ClientState connectionStateDetailed { get; private set; }

	static readonly Dictionary<string, Room> s_Rooms = new Dictionary<string, Room>();
	static readonly Stopwatch s_Clock = Stopwatch.StartNew();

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
	public static int ServerTimestamp { get { return (int)s_Clock.ElapsedMilliseconds; } }
	public static void FetchServerTimestamp() { }

	// Connecting always succeeds; the client then joins the lobby, as PUN does by default.
	public static bool ConnectUsingSettings(string gameVersion)
	{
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
		return true;
	}

	public static void Disconnect()
	{
		if (connectionStateDetailed == ClientState.Disconnected) return;
		PhotonDriver.Clear();
		Leave();
		connectionStateDetailed = ClientState.Disconnected;
		networkingPeer.PeerState = PeerStateValue.Disconnected;
		PhotonDriver.Later(() => Send("OnDisconnectedFromPhoton"));
	}

	// The rooms of this process that the lobby lists.
	public static RoomInfo[] GetRoomList()
	{
		var l = new List<RoomInfo>();
		foreach (var r in s_Rooms.Values) if (r.m_Visible) l.Add(r);
		return l.ToArray();
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
	{
		if (!Ready()) return false;
		connectionStateDetailed = ClientState.Joining;
		PhotonDriver.Later(() =>
		{
			if (s_Rooms.ContainsKey(roomName)) { connectionStateDetailed = ClientState.JoinedLobby; Send("OnPhotonCreateRoomFailed"); return; }
			var r = new Room { Name = roomName, IsOpen = roomOptions.IsOpen, m_Visible = roomOptions.IsVisible };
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
		PhotonDriver.Later(() =>
		{
			Room r;
			if (!s_Rooms.TryGetValue(roomName, out r) || !r.IsOpen) { connectionStateDetailed = ClientState.JoinedLobby; Send("OnPhotonJoinRoomFailed"); return; }
			Enter(r);
			Send("OnJoinedRoom");
		});
		return true;
	}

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
		room.m_Players.Remove(player);
		if (room.m_Players.Count == 0) s_Rooms.Remove(room.Name);
		room = null;
		player.ID = -1;
	}

	internal static bool RaiseEventLocal(byte eventCode, object content, RaiseEventOptions options)
	{
		if (room == null) return false;
		if (options != null && options.TargetActors != null && Array.IndexOf(options.TargetActors, player.ID) >= 0)
		{
			int sender = player.ID;
			PhotonDriver.Later(() => { if (OnEventCall != null) OnEventCall(eventCode, content, sender); });
		}
		return true;
	}

	static void Send(string method)
	{
		foreach (var mb in UnityEngine.Object.FindObjectsOfType<Photon.MonoBehaviour>())
		{
			var m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || m.GetParameters().Length != 0) continue;
			try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); }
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
		if (!s_Driver)
		{
			var go = new UnityEngine.GameObject("PhotonDriver");
			go.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			s_Driver = go.AddComponent<PhotonDriver>();
		}
		s_Queue.Enqueue(a);
	}

	internal static void Clear() { s_Queue.Clear(); }

	void Update()
	{
		for (int n = s_Queue.Count; n > 0 && s_Queue.Count > 0 && PhotonNetwork.isMessageQueueRunning; n--) s_Queue.Dequeue()();
	}
}
