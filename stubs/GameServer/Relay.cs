// Stand-in for the Photon server, run beside the game server stand-in: a relay on 127.0.0.1 that keeps
// the lobby's rooms (open, visible, max players, properties, players, master) and passes raised events
// between the games connected to it. One JSON object a line each way; each change of a room sends the
// room list to every game.
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

static class Relay
{
	class Client { public StreamWriter W; public int Id = -1; public JsonObject Room; }
	static readonly List<Client> Clients = new();
	static readonly Dictionary<string, JsonObject> Rooms = new();

	public static void Start(int port)
	{
		var l = new TcpListener(IPAddress.Loopback, port);
		l.Start();
		Console.WriteLine("photon relay on 127.0.0.1:" + port);
		new Thread(() => { while (true) { var s = l.AcceptTcpClient(); new Thread(() => Serve(s)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
	}

	static void Serve(TcpClient s)
	{
		var c = new Client { W = new StreamWriter(s.GetStream()) { AutoFlush = true } };
		var r = new StreamReader(s.GetStream());
		lock (Clients) { Clients.Add(c); Send(c, List()); }
		try
		{
			for (string line; (line = r.ReadLine()) != null;)
				lock (Clients) Take(c, JsonNode.Parse(line).AsObject());
		}
		catch (IOException) { }
		lock (Clients) { Leave(c); Clients.Remove(c); }
		s.Close();
	}

	static void Take(Client c, JsonObject m)
	{
		string room = (string)m["room"];
		switch ((string)m["op"])
		{
		case "create":
			if (Rooms.ContainsKey(room)) { Send(c, new JsonObject { ["op"] = "failed", ["what"] = "OnPhotonCreateRoomFailed" }); return; }
			Rooms[room] = new JsonObject { ["name"] = room, ["open"] = (bool)m["open"], ["visible"] = (bool)m["visible"], ["max"] = (int)m["max"], ["last"] = 0, ["master"] = 0, ["props"] = m["props"].DeepClone(), ["players"] = new JsonArray() };
			Enter(c, Rooms[room], true);
			break;
		case "join":
			if (!Rooms.TryGetValue(room, out var r) || !(bool)r["open"] || (int)r["max"] > 0 && r["players"].AsArray().Count >= (int)r["max"])
				Send(c, new JsonObject { ["op"] = "failed", ["what"] = "OnPhotonJoinRoomFailed" });
			else Enter(c, r, false);
			break;
		case "leave":
			Leave(c);
			break;
		case "props":
			if (c.Room == null) return;
			foreach (var p in m["props"].AsObject())
				if (p.Value == null) c.Room["props"].AsObject().Remove(p.Key); else c.Room["props"][p.Key] = p.Value.DeepClone();
			SendAll();
			break;
		case "event":
			// To the listed actors of the room, or to all the others when none are listed.
			var to = m["to"] as JsonArray;
			var e = new JsonObject { ["op"] = "event", ["code"] = m["code"].DeepClone(), ["content"] = m["content"]?.DeepClone(), ["from"] = c.Id };
			foreach (var o in Clients)
				if (o.Room != null && o.Room == c.Room && (to == null ? o != c : to.Any(x => (int)x == o.Id))) Send(o, e);
			break;
		}
	}

	static void Enter(Client c, JsonObject r, bool created)
	{
		Leave(c);
		c.Id = (int)r["last"] + 1;
		r["last"] = c.Id;
		var players = r["players"].AsArray();
		if (players.Count == 0) r["master"] = c.Id;
		players.Add(new JsonObject { ["id"] = c.Id });
		c.Room = r;
		Send(c, new JsonObject { ["op"] = "joined", ["created"] = created, ["id"] = c.Id, ["room"] = r.DeepClone() });
		SendAll();
	}

	// The master's leaving hands the room to the next player; an empty room closes.
	static void Leave(Client c)
	{
		var r = c.Room;
		if (r == null) return;
		var players = r["players"].AsArray();
		players.Remove(players.First(p => (int)p["id"] == c.Id));
		if (players.Count == 0) Rooms.Remove((string)r["name"]);
		else if ((int)r["master"] == c.Id) r["master"] = (int)players[0]["id"];
		c.Room = null;
		c.Id = -1;
		SendAll();
	}

	static JsonObject List() => new() { ["op"] = "rooms", ["rooms"] = new JsonArray(Rooms.Values.Select(r => r.DeepClone()).ToArray()) };
	static void SendAll()
	{
		var l = List();
		foreach (var o in Clients) Send(o, l);
	}
	static void Send(Client c, JsonObject m)
	{
		try { c.W.WriteLine(m.ToJsonString()); } catch (IOException) { }
	}
}
