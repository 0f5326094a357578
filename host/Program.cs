// The start: does the engine's part of running the game's scripts. It fills the scene registry with the
// scenes that src/ loads by name (each with the script types on its root objects), loads "Boot" and
// runs frames at the frame rate the game sets, until stopped or until the frame limit given as the
// first argument is reached. The game server's address comes from the game's own AppConfig.
using System;
using System.Diagnostics;
using System.Reflection;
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
		// The scene's team menu reference is the team face.
		EngineLoop.RegisterSceneSetup("MenuCube", roots =>
		{
			var menu = roots[0].GetComponent<Scene_MenuCube>();
			UnityEngine.Object.DestroyImmediate(Get<Component>(menu, "m_MenuTeam").gameObject);
			FieldOf(menu, "m_MenuTeam").SetValue(menu, menu.GetMenuTeam());
			// The time bonus UFO's chest holds a hand for each chest ready (two at most), found by name.
			var chest = Get<GameObject>(menu.GetHisoUFO(), "m_NodeChest");
			for (int i = 1; i <= 2; i++) new GameObject("hand_Chest_0" + i).transform.SetParent(chest.transform, false);
		});
		// The tutorial popup holds the full and the one-shot tutorial, each started by its own Setup.
		EngineLoop.RegisterPrefab("Menu_Tutorial");
		// The friend window's tab programs, in Menu_FriendWindow.eTAB_MAIN order.
		EngineLoop.RegisterFieldScripts(typeof(Menu_FriendWindow), "m_TabMain", typeof(Menu_FriendGroup_TimeLine), typeof(Menu_FriendGroup_List), typeof(Menu_FriendGroup_Find), typeof(Menu_FriendGroup_Invite));
		// Each tab's group (shown and hidden by the tabs) is its program's own object, which the list also hides itself.
		EngineLoop.RegisterPrefabSetup("Menu_FriendWindow", win =>
		{
			foreach (var tab in Get<Array>(win.GetComponent<Menu_FriendWindow>(), "m_TabMain"))
				tab.GetType().GetField("m_Group").SetValue(tab, ((Component)tab.GetType().GetField("m_Prog").GetValue(tab)).gameObject.AddComponent<CanvasGroup>());
		});
		// The profile window's tab groups, as its m_CanvasGroup names them: the profile, the replay list, the item list.
		EngineLoop.RegisterFieldScripts(typeof(Menu_Profile_UserWindow), "m_CanvasGroup", typeof(Menu_Profile_UserGroup_Profile), typeof(Menu_ReplayWindow), typeof(Menu_ItemListWindow));
		// Its SNS settings window lies on the settings background, which the window's close hides and each open shows again.
		EngineLoop.RegisterPrefabSetup("Menu_Profile_UserWindow", win =>
		{
			var profile = Get<CanvasGroup[]>(win.GetComponent<Menu_Profile_UserWindow>(), "m_CanvasGroup")[0].GetComponent<Menu_Profile_UserGroup_Profile>();
			Get<GameObject>(profile, "m_SNSWindow").transform.SetParent(Get<GameObject>(profile, "m_SettingBG").transform);
		});
		// Popups are placed by the game, which looks them up by name to know whether one is open.
		EngineLoop.RegisterPlacedScripts(typeof(Menu_PopupWindowBase));
		// The reward window's line layouts (one per reward count) with their slots; the login bonus board's days
		// and its reward layouts with their slots.
		EngineLoop.RegisterFieldChildren(typeof(Battle_ResultRewardWindow), "m_ItemNode", 8, 8);
		EngineLoop.RegisterFieldChildren(typeof(Menu_LoginBonusCommon), "m_BonusNode", 7);
		EngineLoop.RegisterFieldChildren(typeof(Menu_LoginBonusCommon), "m_MultiItemNode", 4, 4);
		// The tournament filter's player-count button is the template of its own row, which its copies join.
		EngineLoop.RegisterPrefabSetup("Menu_GameCompetitions_window", window =>
		{
			var filter = Get<Component>(window.GetComponent<Menu_GameCompetitions_window>(), "_RecommendFilter");
			Get<GameObject>(filter, "m_MemberButton").transform.SetParent(filter.transform.Find("member_row"), false);
		});
		EngineLoop.RegisterScene("Matching", "Scene_Matching", typeof(Scene_Matching));
		EngineLoop.RegisterScene("Battle", "Scene_Battle", typeof(Scene_Battle));
		EngineLoop.RegisterScene("Battle", "SimpleSync", typeof(SimpleSync.SimpleSyncManager), typeof(SimpleSync.StateTracker), typeof(BattleGameManager));
		// The battle's two teams: the player's side (FRONT) and the opponent's (BACK), each facing the other, each
		// with its star counter in the battle's UI (laid out for 2 or 3 stars, a slot each); the sync's player
		// prefab, made once for each player, carries the player's synced part. The scene's public unit references
		// (who speaks, the boss that fell) are the battle's state: empty at the start.
		EngineLoop.RegisterSceneSetup("Battle", roots =>
		{
			EmptyPublicReferences(roots[0].GetComponent<Scene_Battle>());
			roots[1].GetComponent<SimpleSync.SimpleSyncManager>().m_PlayerPrefabs = new[] { Resources.Load<GameObject>("SyncPlayer") };
			var teams = Get<Battle_PlayerTeam[]>(roots[0].GetComponent<Scene_Battle>(), "m_TeamFromSide");
			for (int i = 0; i < (int)eFieldSide.NUM; i++)
			{
				FieldOf(teams[i], "m_FieldSide").SetValue(teams[i], (eFieldSide)i);
				FieldOf(teams[i], "m_OpponentTeam").SetValue(teams[i], teams[1 - i]);
				teams[i].m_StarCountObj.transform.SetParent(roots[0].transform);
				for (int max = 2; max <= 3; max++)
				{
					var layout = new GameObject("num_" + max);
					layout.transform.SetParent(teams[i].m_StarCountObj.transform);
					for (int star = 0; star < max; star++) new GameObject("star" + star).transform.SetParent(layout.transform);
				}
			}
		});
		// A battle unit's sprite sits three levels below it: unit / size / scale animation / sprite. The public
		// references of a player, a unit and a skill (targets, skills, sounds) are their state in play: empty in
		// the prefab.
		EngineLoop.RegisterPrefab("Player", typeof(Battle_Player));
		EngineLoop.RegisterPrefabSetup("Player", player => EmptyPublicReferences(player.GetComponent<Battle_Player>()));
		EngineLoop.RegisterPrefab("Stage_Unit", typeof(Battle_StageUnit));
		EngineLoop.RegisterPrefabSetup("Stage_Unit", unit =>
		{
			var script = unit.GetComponent<Battle_StageUnit>();
			GameObject Part(string name) { return Get<GameObject>(script, name); }
			Part("m_SprCharaScaleAnim").transform.SetParent(Part("m_SprCharaSize").transform);
			Part("m_SprChara").transform.SetParent(Part("m_SprCharaScaleAnim").transform);
			EmptyPublicReferences(script);
		});
		EngineLoop.RegisterPrefab("Stage_Skill", typeof(Battle_StageSkill));
		EngineLoop.RegisterPrefabSetup("Stage_Skill", skill => EmptyPublicReferences(skill.GetComponent<Battle_StageSkill>()));
		// The chance event's prefab carries its script, awake (with its animator) before the battle hides it.
		EngineLoop.RegisterPrefab("UI_event_chance01a", typeof(Event_Chance_Bounus), typeof(Animator));
		// The unit window's skill picture stays hidden until the window shows it.
		EngineLoop.RegisterPrefabSetup("Menu_Profile_UnitWindow", window =>
			Get<Component>(window.GetComponent<Menu_Profile_UnitWindow>(), "m_SkillPic").gameObject.SetActive(false));
		EngineLoop.RegisterScene("Scenario", "Scene_Scenario", typeof(Scene_Scenario));
		EngineLoop.RegisterScene("ScenarioCheck", "Scene_ScenarioCheck", typeof(Scene_ScenarioCheck));
		EngineLoop.RegisterScene("SystemSetting", "Scene_SystemSetting", typeof(Scene_SystemSetting));
		EngineLoop.RegisterScene("UnitSetting", "Scene_UnitSetting", typeof(Scene_UnitSetting));
	}

	// A private field of a script's own class, as its scene or prefab lays it out.
	static FieldInfo FieldOf(object script, string name) { return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic); }
	static T Get<T>(object script, string name) { return (T)FieldOf(script, name).GetValue(script); }

	static void EmptyPublicReferences(Component script)
	{
		foreach (var f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.GetValue(script) is Component c)
			{
				f.SetValue(script, null);
				if (c.gameObject != script.gameObject) UnityEngine.Object.DestroyImmediate(c.gameObject);
			}
	}
}
