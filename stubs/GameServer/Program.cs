// Stand-in for the game's server: a plain HTTP program on 127.0.0.1 that answers the client's
// AppServerTask requests (a form POST to host + API, answered by one
// JSON object holding the RESPONSE_STATUS fields beside the task's own fields), and hands back the
// replay files a battle result uploaded (GET resource/replay/<user>_<room>.txt); runs and tests move its
// clock on by whole days (GET clock?days=N). State is kept in memory only; the master tables come from
// master.json beside the program.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Web;

class Req
{
	public string Api;
	public Dictionary<string, string> P;
	public User U;
	public bool Cpu;	// a CPU player's battle, reported by the signed-in user
	public string S(string k, string d = "") => P.TryGetValue(k, out var v) && v != null ? v : d;
	public int I(string k, int d = 0) => int.TryParse(S(k), out var v) ? v : d;
	// Free text (names, codes, URLs) comes Base64Url-encoded.
	public string B64(string k)
	{
		string s = S(k).Replace('-', '+').Replace('_', '/');
		try { return Encoding.UTF8.GetString(Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='))); }
		catch (FormatException) { return ""; }
	}
}

// An answer with a non-zero statusCode and dispMessage: 1 unknown user, 2 bad request, 3 a rule the
// request breaks (too little to pay, not open, full), 4 purchase not available, 9 unknown API.
class Err : Exception
{
	public int Code;
	public Err(int code, string msg) : base(msg) { Code = code; }
}

static partial class Server
{
	static JsonObject M;
	static string Host;
	static readonly Random Rnd = new();
	static readonly JsonSerializerOptions Opt = new()
	{
		IncludeFields = true,
		DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
	};
	// APIs answered without a signed-in user.
	static readonly HashSet<string> Open = new() { "Boot", "Signup", "LoadData" };

	static int Main(string[] args)
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		int a = Array.IndexOf(args, "--port");
		if (a >= 0 && a + 1 < args.Length) port = args[a + 1];
		if (string.IsNullOrEmpty(port)) port = "8421";

		M = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master.json"))).AsObject();
		// A table written as {base, rows} becomes its rows, each laid over the base.
		foreach (var key in M.Select(p => p.Key).ToList())
			if (M[key] is JsonObject t && t["rows"] is JsonArray rows)
				M[key] = new JsonArray(rows.Select(r =>
				{
					var o = t["base"].DeepClone().AsObject();
					foreach (var p in r.AsObject()) o[p.Key] = p.Value?.DeepClone();
					return (JsonNode)o;
				}).ToArray());

		Host = "http://127.0.0.1:" + port + "/";
		// Addresses the game opens as they are (outside links) are written from {host}, this server's address.
		foreach (var m in T("M_MESSAGE_UI"))
			foreach (var k in new[] { "m_Text_JP", "m_Text_EN" }) m[k] = Str(m, k).Replace("{host}", Host);
		var http = new HttpListener();
		http.Prefixes.Add(Host);
		http.Start();
		Console.WriteLine("game server stand-in on " + Host);
		// The Photon relay, on its own port (PHOTON_RELAY_PORT or --relay-port), when one is given.
		string relay = Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT");
		a = Array.IndexOf(args, "--relay-port");
		if (a >= 0 && a + 1 < args.Length) relay = args[a + 1];
		if (!string.IsNullOrEmpty(relay)) Relay.Start(int.Parse(relay));
		while (true)
		{
			var ctx = http.GetContext();
			try { Serve(ctx); }
			catch (Exception e) { Console.WriteLine(e); ctx.Response.StatusCode = 500; }
			ctx.Response.Close();
		}
	}

	static void Serve(HttpListenerContext ctx)
	{
		string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Trim('/');
		byte[] body;
		if (ctx.Request.HttpMethod == "GET")
		{
			string key = path.StartsWith("resource/replay/") && path.EndsWith(".txt") ? path[16..^4] : "", text;
			// Runs and tests (the game never) move the clock on by whole days: GET clock?days=30 answers the new time.
			if (path == "clock")
			{
				Days += Math.Max(0, int.Parse(ctx.Request.QueryString["days"] ?? "0"));
				text = Now();
			}
			// The web pages the game's web view and links open (M_MESSAGE_UI webView_*, urlView_*): a small page each.
			else if (path.StartsWith("resource/web/"))
				text = "<html><head><meta name=\"viewport\" content=\"\"><title>" + path[13..] + "</title></head><body>" + path[13..] + "</body></html>";
			else if (!Replays.TryGetValue(key, out text))
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			body = Encoding.UTF8.GetBytes(text);
		}
		else
		{
			var q = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
			body = Encoding.UTF8.GetBytes(Answer(path, q.AllKeys.Where(k => k != null).ToDictionary(k => k, k => q[k])));
			ctx.Response.ContentType = "application/json; charset=utf-8";
		}
		ctx.Response.OutputStream.Write(body);
	}

	// One handler per API, or per API/MODE where the MODE picks the job.
	static string Answer(string api, Dictionary<string, string> p)
	{
		var r = new Req { Api = api, P = p };
		string mode = r.S("MODE");
		JsonObject o;
		try
		{
			if (!H.TryGetValue(api + "/" + mode, out var h) && !H.TryGetValue(api, out h))
				throw new Err(9, "unknown API " + api + " MODE " + mode);
			if (!Open.Contains(api)) r.U = Auth(r);
			o = JsonSerializer.SerializeToNode(h(r) ?? new { }, Opt) as JsonObject;
			o["statusCode"] = 0;
			o["dispMessage"] = "";
		}
		catch (Exception e)
		{
			// A request the handler cannot read (missing or broken parameters) is a bad request.
			o = new JsonObject { ["statusCode"] = e is Err err ? err.Code : 2, ["dispMessage"] = e.Message };
		}
		o["DateTime"] = Now();
		o["ToastDataList"] = new JsonArray();
		Console.WriteLine($"{api} {mode} user={r.S("USER_ID")} -> {o["statusCode"]} {o["dispMessage"]}");
		return o.ToJsonString(Opt);
	}

	// Later requests name the user by USER_ID + CNET_ID. The battle start and result of a CPU player
	// come with the CPU's USER_ID and the reporting user's CNET_ID.
	static User Auth(Req r)
	{
		if (!Users.TryGetValue(r.I("USER_ID"), out var u) || u.Cnet != r.S("CNET_ID"))
		{
			u = r.Api == "Battle" && !Users.ContainsKey(r.I("USER_ID")) ? Users.Values.FirstOrDefault(x => x.Cnet == r.S("CNET_ID")) : null;
			if (u == null) throw new Err(1, "unknown user");
			r.Cpu = true;
		}
		Tick(u);
		return u;
	}

	static void Need(bool ok, string msg, int code = 3)
	{
		if (!ok) throw new Err(code, msg);
	}

	//	Time: server time as the client parses it; the clock runs Days (moved on by GET clock) ahead of this machine's.
	static int Days;
	static DateTime Clock => DateTime.Now.AddDays(Days);
	static string Now() => Fmt(Clock);
	static string Fmt(DateTime d) => d.ToString("yyyy/MM/dd HH:mm:ss");
	static string Today() => Clock.ToString("yyyy/MM/dd");
	static bool InTime(string from, string to) =>
		(from == "" || DateTime.Parse(from) <= Clock) && (to == "" || Clock <= DateTime.Parse(to));

	//	Master tables.
	static JsonArray T(string name) => M[name] as JsonArray ?? new JsonArray();
	static JsonNode Row(string table, string key, int v) => T(table).FirstOrDefault(x => N(x, key) == v);
	static JsonNode Episode(int chapter, int episode) =>
		T("M_STORY_BATTLE").FirstOrDefault(x => N(x, "m_Chapter") == chapter && N(x, "m_Episode") == episode);
	static int N(JsonNode r, string k) => r?[k] is JsonValue v ? (int)v.GetValue<double>() : 0;
	static double F(JsonNode r, string k) => r?[k] is JsonValue v ? v.GetValue<double>() : 0;
	static string Str(JsonNode r, string k) => r?[k] is JsonValue v ? v.GetValue<string>() : "";
	static int[] A(JsonNode r, string k) => Ints(Str(r, k));
	static int[] Ints(string json) => string.IsNullOrWhiteSpace(json) ? new int[0] : JsonSerializer.Deserialize<int[]>(json);
	static string J(IEnumerable<int> a) => "[" + string.Join(",", a) + "]";
	static JsonNode Msg(string label) =>
		T("M_MESSAGE_UI").FirstOrDefault(x => Str(x, "m_Label") == label) ?? new JsonObject { ["m_Label"] = label, ["m_Text_JP"] = label, ["m_Text_EN"] = label };

	// Two answers in one object (the later wins on a shared name).
	static JsonObject With(object a, object b)
	{
		var o = (JsonObject)JsonSerializer.SerializeToNode(a, Opt);
		foreach (var p in (JsonObject)JsonSerializer.SerializeToNode(b, Opt)) o[p.Key] = p.Value?.DeepClone();
		return o;
	}
}
