// The start: does the engine's part of running the game's scripts. It fills the scene registry with the
// scenes that src/ loads by name (each with the script types on its root objects), loads "Boot" and
// runs frames at the frame rate the game sets, until stopped or until the frame limit given as the
// first argument is reached. The game server's address comes from the game's own AppConfig.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		long frameLimit = args.Length > 0 ? long.Parse(args[0]) : long.MaxValue;

		RegisterScenes();

		Console.WriteLine("game server: " + AppConfig.cServerHost);
		SceneManager.LoadScene("Boot");
		var clock = Stopwatch.StartNew();
		for (long frame = 0; frame < frameLimit && !EngineLoop.QuitRequested; frame++)
		{
			EngineLoop.RunFrame();
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			long due = (frame + 1) * 1000 / rate;
			long wait = due - clock.ElapsedMilliseconds;
			if (wait > 0) Thread.Sleep((int)wait);
		}
		Console.WriteLine("stopped at frame " + Time.frameCount + " in scene " + SceneManager.GetActiveScene().name);
		return 0;
	}

	// The scenes src/ loads by name, each with the script types on its root objects (also called by the tests).
	public static void RegisterScenes()
	{
		EngineLoop.RegisterScene("Boot", "AppManager", typeof(AppManager), typeof(PhotonConnectManager), typeof(CompleteProject.Purchaser), typeof(TwitterAPI), typeof(ScreenShot));
		EngineLoop.RegisterScene("Boot", "Scene_Boot", typeof(Scene_Boot));
		EngineLoop.RegisterScene("LoginTitle", "Scene_LoginTitle", typeof(Scene_LoginTitle));
		EngineLoop.RegisterScene("MenuCube", "Scene_MenuCube", typeof(Scene_MenuCube), typeof(Menu_Banner));
		// The cube's faces, in Scene_MenuCube.eMenu order.
		EngineLoop.RegisterFieldScripts(typeof(Scene_MenuCube), "m_CameraMenuList", typeof(Menu_Team), typeof(Menu_Battle), typeof(Menu_Story), typeof(Menu_Gacha), typeof(Menu_Shop));
		EngineLoop.RegisterScene("Matching", "Scene_Matching", typeof(Scene_Matching));
		EngineLoop.RegisterScene("Battle", "Scene_Battle", typeof(Scene_Battle));
		EngineLoop.RegisterScene("Scenario", "Scene_Scenario", typeof(Scene_Scenario));
		EngineLoop.RegisterScene("ScenarioCheck", "Scene_ScenarioCheck", typeof(Scene_ScenarioCheck));
		EngineLoop.RegisterScene("SystemSetting", "Scene_SystemSetting", typeof(Scene_SystemSetting));
		EngineLoop.RegisterScene("UnitSetting", "Scene_UnitSetting", typeof(Scene_UnitSetting));
	}
}
