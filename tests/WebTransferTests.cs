// The option window's web pages, the news the menu opens on entry, and an account taken to a fresh
// device with its transfer password, through the game's own methods.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

[Collection("Game")]
public class WebTransferTests
{
	readonly GameHarness h;
	public WebTransferTests(GameHarness harness) { h = harness; }

	// The newest web view popup, once its page has loaded (state OPEN) or failed.
	WebViewPopup LoadedPage()
	{
		WebViewPopup page = null;
		Assert.True(h.RunUntil(() => (page = Object.FindObjectsOfType<WebViewPopup>().LastOrDefault()) != null && F<object>(page, "m_State").ToString() != "NONE", 300));
		return page;
	}

	Menu_OptionWindow Options()
	{
		Scene_MenuCube.Instance.PopOptionWindow();
		var node = Scene_MenuCube.Instance.GetPopupNode().transform;
		var win = node.GetChild(node.childCount - 1).GetComponent<Menu_OptionWindow>();
		h.RunFrames(5);
		return win;
	}

	// Taps OK on the message popup that shows the text, once it has opened.
	void Ok(string text)
	{
		Menu_MessagePopup popup = null;
		Assert.True(h.RunUntil(() => (popup = Object.FindObjectsOfType<Menu_MessagePopup>().FirstOrDefault(p => F<System.Collections.Generic.List<string>>(p, "m_MessageList").Contains(text))) != null && popup.IsOpenEnd(), 120), text);
		popup.ClickOk();
	}

	[Fact]
	public void AccountComesBackOnAFreshDeviceFromItsTransferPassword()
	{
		h.NewUserInMenu("Mover");
		int id = AppManager.UserData.m_UserID;
		string code = AppManager.UserData.m_UserCode;
		// Signing in links the account; then the transfer password can be issued.
		var options = Options();
		options.ClickBtn_TransferData();
		Ok(M_MESSAGE_MULTI_DICT.GetText("mesCom_Account_ConnectionSuccess"));
		options.ClickBtn_TransferChange();
		var node = Scene_MenuCube.Instance.GetPopupNode().transform;
		var transfer = node.GetChild(node.childCount - 1).GetComponent<Menu_TransferPopup>();
		h.RunFrames(5);
		transfer.ClickOK();
		var pass = F<Text>(transfer, "m_TransferPass");
		Assert.True(h.RunUntil(() => pass.text != "", 120));
		Assert.Equal(code, F<Text>(transfer, "m_TransferID").text);
		// The player signs out of this device (the game restarts) and takes up a fresh one.
		options.ClickBtn_Option(97);
		Ok(M_MESSAGE_MULTI_DICT.GetText("mesOption_100_15_notice"));
		Assert.False(Social.localUser.authenticated);
		AppPlayerPrefs.UserID = 0;
		AppPlayerPrefs.ConnectionID = "";
		AppPlayerPrefs.SaveData();
		h.Reboot();
		Login_RegistPopup regist = null;
		Assert.True(h.RunUntil(() => (regist = Object.FindObjectOfType(typeof(Login_RegistPopup)) as Login_RegistPopup) != null));
		h.RunFrames(1);
		regist.ClickTransfer();
		F<Text>(regist, "m_Input_ID").text = code;
		foreach (string tried in new[] { "0" + pass.text, pass.text })
		{
			F<Text>(regist, "m_Input_Pass").text = tried;
			regist.ClickTransfer_Check();
			Assert.True(h.RunUntil(() => F<System.Action>(regist, "m_ResultAct") != null && F<object>(regist, "m_Exec").ToString() == "NONE", 120));
			Assert.Equal(M_MESSAGE_MULTI_DICT.GetText(tried == pass.text ? "mesStart_TransferResult" : "mesStart_TransferNG"), F<MessageLabel>(regist, "m_Message").GetComponent<Text>().text);
			regist.ClickMessage_Reslut();
		}
		Assert.True(h.RunUntil(() =>
		{
			(Object.FindObjectOfType(typeof(Scene_LoginTitle)) as Scene_LoginTitle)?.TapStart();
			return Scene_MenuCube.IsInstance() && Scene_MenuCube.Instance.IsStepExec();
		}), "scene " + h.Scene);
		Assert.Equal(id, AppManager.UserData.m_UserID);
		Assert.Equal("Mover", AppManager.UserData.m_T_USER_PROFILE.m_DisplayName);
	}

	[Fact]
	public void NewsOpensOnItsPageAtTheFirstMenu()
	{
		h.NewUserInMenu("Reader", false);
		h.TapToNews();
		var page = LoadedPage();
		Assert.Equal("OPEN", F<object>(page, "m_State").ToString());
		Assert.Equal(AppConfig.cServerResource + "web/news/", page.GetComponentInChildren<WebViewObject>().Url);
		Assert.Equal(M_MESSAGE_MULTI_DICT.GetText("win00000"), F<Text>(page, "m_Title").text);
		Assert.False(AppManager.UserData.IsNewsFlag(0));
	}

	[Fact]
	public void HelpPageOpensAndLoads()
	{
		h.NewUserInMenu("Helpless");
		Options().ClickBtn_Option(5);
		var page = LoadedPage();
		Assert.Equal("OPEN", F<object>(page, "m_State").ToString());
		Assert.Equal(AppConfig.cServerResource + "web/help.html", page.GetComponentInChildren<WebViewObject>().Url);
		Assert.False(F<GameObject>(page, "m_Loading").activeSelf);
	}
}
