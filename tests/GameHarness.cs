// The shared test fixture: runs the game server stand-in on a free 127.0.0.1 port, points the game at it,
// at a fresh data dir and at the repo's Resources, registers the scenes as the start does, loads "Boot"
// and runs frames.
// The engine is static, so there is one harness for all tests (collection "Game", run serially).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public sealed class GameHarness : IDisposable
{
	readonly Process m_Server;
	readonly List<string> m_ServerLog = new List<string>();
	readonly LogWriter m_Log;

	public int Port { get; }
	public int RelayPort { get; }
	public string DataDir { get; }

	public GameHarness() : this(false) { }

	// A second game (its own process) uses the servers that the first one's harness started and told it of.
	internal GameHarness(bool second)
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(RepoDir(), "Resources"));
		Console.SetOut(m_Log = new LogWriter(Console.Out));
		if (second)
		{
			Port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"));
			Program.RegisterScenes();
			SceneManager.LoadScene("Boot");
			return;
		}
		Port = FreePort();
		RelayPort = FreePort();
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Port.ToString());
		Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", RelayPort.ToString());

		string dll = typeof(GameHarness).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServerDll").Value;
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.ArgumentList.Add(dll);
		psi.ArgumentList.Add("--port");
		psi.ArgumentList.Add(Port.ToString());
		psi.ArgumentList.Add("--relay-port");
		psi.ArgumentList.Add(RelayPort.ToString());
		m_Server = Process.Start(psi);
		m_Server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_ServerLog) m_ServerLog.Add(e.Data); };
		m_Server.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_ServerLog) m_ServerLog.Add(e.Data); };
		m_Server.BeginOutputReadLine();
		m_Server.BeginErrorReadLine();
		WaitListening();

		Program.RegisterScenes();
		SceneManager.LoadScene("Boot");
	}

	// The game's console lines (Debug.Log*, caught exceptions) since the last call.
	public string[] TakeLog() { return m_Log.Take(); }

	// The server's lines so far, one a request: "<API> <MODE> user=<id> -> <status> <message>".
	public string[] ServerLog { get { lock (m_ServerLog) return m_ServerLog.ToArray(); } }

	public string Scene { get { return SceneManager.GetActiveScene().name; } }

	// A field of a game object, public or not, declared in its class or a base class.
	public static T F<T>(object o, string name)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
			if (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) is FieldInfo f)
				return (T)f.GetValue(o);
		throw new KeyNotFoundException(name);
	}

	public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	// Runs frames until the condition holds (checked before each frame); false if maxFrames ran out.
	// Each frame sleeps a millisecond so the server's answers can arrive.
	public bool RunUntil(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			EngineLoop.RunFrame();
			Thread.Sleep(1);
		}
		return condition();
	}

	// Loads "Boot" again, as the game's own restart does (AppManager stays, the boot runs anew).
	public void Reboot()
	{
		SceneManager.LoadScene("Boot");
		RunFrames(1);
	}

	// The saved user boots again and taps the title until the menu runs.
	public void LogIn()
	{
		Reboot();
		Assert.True(RunUntil(() => { Find<Scene_LoginTitle>()?.TapStart(); return Find<Scene_MenuCube>() is Scene_MenuCube m && m.IsStepExec(); }), "scene " + Scene);
	}

	public void RunFrames(int frames)
	{
		RunUntil(() => false, frames);
	}

	// Runs frames while the user taps away the one-shot guides a first visit shows.
	public bool RunTapping(Func<bool> done, int frames = 600)
	{
		return RunUntil(() =>
		{
			foreach (var g in UnityEngine.Object.FindObjectsOfType<Event_Battle_Guide>())
				if (F<object>(g, "m_PageText") != null) g.HISO_MESSAGE_Click();
			return done();
		}, frames);
	}

	// The user taps OK on the message that opened since the ones given.
	public void TapOk(Menu_MessagePopup[] before)
	{
		Menu_MessagePopup popup = null;
		Assert.True(RunUntil(() => (popup = UnityEngine.Object.FindObjectsOfType<Menu_MessagePopup>().Except(before).FirstOrDefault()) != null && popup.IsOpenEnd(), 60), "no message");
		popup.ClickOk();
		Assert.True(RunUntil(() => !popup, 60), "message still open");
	}
	public static Menu_MessagePopup[] Messages() { return UnityEngine.Object.FindObjectsOfType<Menu_MessagePopup>(); }

	public string[] ServerSince(int mark) { return ServerLog.Skip(mark).ToArray(); }

	// Opens a menu popup as the menu does and returns the prefab's script.
	public T Popup<T>(Action open) where T : Component
	{
		open();
		var node = Scene_MenuCube.Instance.GetPopupNode().transform;
		var win = node.GetChild(node.childCount - 1).GetComponent<T>();
		RunFrames(5);
		return win;
	}

	// The friend window, opened from the menu, once its list has loaded.
	public Menu_FriendWindow FriendWindow()
	{
		var win = Popup<Menu_FriendWindow>(Scene_MenuCube.Instance.PopFriendWindow);
		Assert.True(RunUntil(() => F<object>(win.GetComponentGroup_List(), "m_Task") == null, 300));
		return win;
	}

	// The user looks a player up by user code on the friend window's search tab; returns the result row.
	public Menu_FriendListContent FindByCode(Menu_FriendWindow win, string code)
	{
		win.Click_TabHader((int)Menu_FriendWindow.eTAB_MAIN.FIND);
		var find = win.GetComponentGroup_Find();
		F<UnityEngine.UI.InputField>(find, "m_InputText").text = code;
		find.Click_Find();
		var row = F<GameObject>(find, "m_SearchContent");
		Assert.True(RunUntil(() => row.activeSelf, 300));
		return row.GetComponent<Menu_FriendListContent>();
	}

	public static string BattleState { get { return Scene_Battle.IsInstance() ? F<object>(Scene_Battle.Instance, "m_State").ToString() : ""; } }

	public bool InBattle(string state, int frames)
	{
		return RunUntil(() => Scene == "Battle" && BattleState == state, frames);
	}

	// Once the battle runs, a deadly blow to the CPU's king through the CPU's own synced commands (as the game's
	// own forced damage does) ends it: the result screen comes up.
	public void KingFalls()
	{
		Assert.True(InBattle("MAIN", 3000), "scene " + Scene + " " + BattleState);
		RunFrames(30);
		var cpu = Scene_Battle.Instance.GetOpponentTeam().GetPlayerList()[0];
		var king = cpu.GetBattleUnitList().First(u => u.IsKing());
		cpu.SyncForceDamage(cpu.GetPlayerNo(), king.m_UniqNo, king.GetUnitInfo().HpMax + 1, true, false, false, true, true, -1, -1);
		Assert.True(InBattle("RESULT_WAIT", 600), "state " + BattleState);
	}

	// The player taps the result screen (and a chance's own tap screen) and each reward window until the battle
	// leaves for the given scene (the menu: until it runs).
	public void TapResultTo(string scene)
	{
		Assert.True(RunUntil(() =>
		{
			if (Scene == "Battle" && (BattleState == "RESULT_WAIT" || BattleState.StartsWith("CHANCE_"))) Scene_Battle.Instance.SetResultNext();
			Find<Battle_ResultRewardWindow>()?.ClickOk();
			return Scene == scene && (scene != "MenuCube" || Find<Scene_MenuCube>() is Scene_MenuCube m && m.IsStepExec());
		}, 3000), "scene " + Scene + " " + BattleState);
	}

	// A new user who skips the tutorial, in the menu; the login bonuses and the news the menu then opens
	// for a new user's first day are tapped away, unless the caller reads them.
	public Scene_MenuCube NewUserInMenu(string name, bool closePopups = true)
	{
		NewUser(name);
		var menu = SkipTutorial();
		if (closePopups)
		{
			var news = TapToNews();
			news.ClickWebClose();
			Assert.True(RunUntil(() => !news, 300));
		}
		return menu;
	}

	// The player taps the login bonuses away until the news is open and loaded.
	public WebViewPopup TapToNews()
	{
		WebViewPopup news = null;
		Assert.True(RunUntil(() =>
		{
			Find<Menu_LoginBonusCommon>()?.ScreenTapClicl();
			return (news = Find<WebViewPopup>()) != null && !news.IsForceBlock();
		}, 600), "no news");
		return news;
	}

	// A new user (the saved one forgotten) boots, registers the name as a player taps through the
	// registration popup, taps the title and waits until the menu cube runs (with the tutorial).
	public Scene_MenuCube NewUser(string name)
	{
		AppPlayerPrefs.UserID = 0;
		AppPlayerPrefs.ConnectionID = "";
		AppPlayerPrefs.SaveData();
		Reboot();
		Login_RegistPopup popup = null;
		Assert.True(RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType(typeof(Login_RegistPopup)) as Login_RegistPopup) != null), "no regist popup in " + Scene);
		RunFrames(1);
		popup.ClickNewGame();
		popup.ClickAgreement(0);
		popup.ClickAgreement(1);
		((UnityEngine.UI.InputField)typeof(Login_RegistPopup).GetField("m_Input_NikeName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).text = name;
		popup.ClickRegist();
		Scene_MenuCube menu = null;
		Assert.True(RunUntil(() =>
		{
			// With an introducer's code in its field, the popup shows the code's check and waits for a tap.
			if (popup != null && F<Action>(popup, "m_ResultAct") != null) { popup.ClickMessage_Reslut(); popup = null; }
			(UnityEngine.Object.FindObjectOfType(typeof(Scene_LoginTitle)) as Scene_LoginTitle)?.TapStart();
			return (menu = UnityEngine.Object.FindObjectOfType(typeof(Scene_MenuCube)) as Scene_MenuCube) != null && menu.IsStepExec();
		}), "scene " + Scene);
		return menu;
	}

	// The player takes the tutorial's skip button, answers Yes, and taps through its closing messages
	// until the tutorial ends (flag END sent) and the menu runs.
	Scene_MenuCube SkipTutorial()
	{
		Scene_MenuCube menu = null;
		Assert.True(RunUntil(() =>
		{
			var tutorial = Find<Menu_Tutorial>();
			var guide = tutorial != null && F<object>(tutorial, "m_Step").ToString() != "NONE" ? tutorial.GetComponent<Menu_TutorialCommon>().m_EventGuide : null;
			if (guide != null && guide.transform.Find("SkipBtnMenuCube").gameObject.activeSelf) guide.Click_Skip();
			Find<Menu_MessagePopup>()?.ClickOk();
			if (guide != null && F<string[]>(guide, "m_PageText") != null) guide.HISO_MESSAGE_Click();
			return tutorial == null && (menu = Find<Scene_MenuCube>()) != null && menu.IsStepExec() && AppManager.UserData.IsLastTask_StateOK();
		}), "tutorial still in " + Scene);
		return menu;
	}

	public void Dispose()
	{
		try { m_Server?.Kill(); m_Server?.WaitForExit(5000); } catch (InvalidOperationException) { }
		m_Server?.Dispose();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}

	static string RepoDir([CallerFilePath] string here = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(here));
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	void WaitListening()
	{
		var clock = Stopwatch.StartNew();
		while (true)
		{
			try
			{
				using (var c = new TcpClient()) { c.Connect(IPAddress.Loopback, Port); return; }
			}
			catch (SocketException)
			{
				if (m_Server.HasExited || clock.ElapsedMilliseconds > 30000)
					throw new InvalidOperationException("game server stand-in did not start:\n" + string.Join("\n", ServerLog));
				Thread.Sleep(50);
			}
		}
	}
}

// Keeps the lines written to the console and passes them on.
sealed class LogWriter : TextWriter
{
	readonly TextWriter m_Out;
	readonly List<string> m_Lines = new List<string>();
	readonly System.Text.StringBuilder m_Line = new System.Text.StringBuilder();
	public LogWriter(TextWriter output) { m_Out = output; }
	public override System.Text.Encoding Encoding { get { return m_Out.Encoding; } }
	public override void Write(char c) { Write(c.ToString()); }
	public override void Write(string s)
	{
		m_Out.Write(s);
		lock (m_Lines)
			foreach (char c in s ?? "")
				if (c != '\n') m_Line.Append(c);
				else { m_Lines.Add(m_Line.ToString()); m_Line.Clear(); }
	}
	public string[] Take() { lock (m_Lines) { var a = m_Lines.ToArray(); m_Lines.Clear(); return a; } }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameHarness> { }
