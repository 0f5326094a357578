using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class LoginTests
{
	readonly GameHarness h;
	public LoginTests(GameHarness harness) { h = harness; }

	// A device with no saved user boots to the title; the user taps "new game" and agrees to the terms
	// in the registration popup the title opens, then types the name.
	Login_RegistPopup NewUserEntersName(string name)
	{
		AppPlayerPrefs.UserID = 0;
		AppPlayerPrefs.ConnectionID = "";
		AppPlayerPrefs.SaveData();
		h.Reboot();
		Login_RegistPopup popup = null;
		Assert.True(h.RunUntil(() => (popup = Object.FindObjectOfType(typeof(Login_RegistPopup)) as Login_RegistPopup) != null), "no regist popup in " + h.Scene);
		h.RunFrames(1);
		popup.ClickNewGame();
		popup.ClickAgreement(0);
		popup.ClickAgreement(1);
		((InputField)typeof(Login_RegistPopup).GetField("m_Input_NikeName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).text = name;
		return popup;
	}

	static bool InMenu()
	{
		return Object.FindObjectOfType(typeof(Scene_MenuCube)) is Scene_MenuCube menu && menu.IsStepExec();
	}

	[Fact]
	public void NewUserRegistersAndReachesMenu()
	{
		var popup = NewUserEntersName("Tester");
		h.TakeLog();
		popup.ClickRegist();
		// The user taps the title until the game starts (the title ignores taps until it waits for one).
		Assert.True(h.RunUntil(() => { (Object.FindObjectOfType(typeof(Scene_LoginTitle)) as Scene_LoginTitle)?.TapStart(); return InMenu(); }), "scene " + h.Scene);
		Assert.Equal("Tester", AppManager.UserData.m_T_USER_PROFILE.m_DisplayName);
		Assert.Equal(AppManager.UserData.m_UserID, AppPlayerPrefs.UserID);
		h.RunFrames(60);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void EmptyNameIsNotSent()
	{
		var popup = NewUserEntersName("");
		int mark = h.ServerLog.Length;
		popup.ClickRegist();
		h.RunFrames(30);
		Assert.DoesNotContain(h.ServerLog.Skip(mark), l => l.StartsWith("Signup Regist"));
		Assert.True(popup && h.Scene == "LoginTitle");
	}

	[Fact]
	public void ServerErrorShowsPopupAndRestartsFromBoot()
	{
		// The server refuses a blank name (status 2): the error popup's OK restarts the game from Boot.
		var popup = NewUserEntersName("   ");
		popup.ClickRegist();
		Assert.True(h.RunUntil(() => AppManager.Server.IsPopupError()));
		Assert.Equal(AppConfigError.MakeErrorCode("E", 2), AppManager.Server.GetPopupErrorCode());
		var message = Object.FindObjectOfType(typeof(Menu_MessagePopup)) as Menu_MessagePopup;
		Assert.NotNull(message);
		message.ClickOk();
		Assert.True(h.RunUntil(() => h.Scene == "Boot"));
		Assert.True(h.RunUntil(() => Object.FindObjectOfType(typeof(Login_RegistPopup)) != null), "scene " + h.Scene);
		Assert.False(AppManager.Server.IsPopupError());
	}
}
