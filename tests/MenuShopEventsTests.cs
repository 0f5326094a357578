using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// The menu's shop, missions, login bonus, ranking, tournaments and event windows, each opened as the menu
// opens it and tapped through its own methods, against the game server stand-in.
[Collection("Game")]
public class MenuShopEventsTests
{
	readonly GameHarness h;
	public MenuShopEventsTests(GameHarness harness) { h = harness; }

	static int Coins { get { return AppManager.UserData.GetHaveItemNum(ITEM_ID.COIN); } }



	// The header's shortcut turns the cube to the shop and opens the list; the user taps the product's price.
	Menu_ShopPopup OpenProduct(Action shortcut, int shopId)
	{
		shortcut();
		Assert.True(h.RunTapping(() => Find<Menu_ShopListWindow>() != null && UnityEngine.Object.FindObjectsOfType<Menu_ShopContent>().Length > 0), "no shop list");
		UnityEngine.Object.FindObjectsOfType<Menu_ShopContent>().Single(c => ((SHOP_DATA)F<object>(c, "m_ShopData")).m_M_SHOP.m_ShopID == shopId).PriceClick();
		Menu_ShopPopup popup = null;
		Assert.True(h.RunUntil(() => (popup = Find<Menu_ShopPopup>()) != null && popup.IsOpenEnd(), 60), "no product window");
		return popup;
	}

	// The user taps OK on the message popup that came up after the given ones, once it is shown, and it goes.

	// The reward window lists what the server paid; once its last entry is shown the user taps OK.
	void TapRewardsAway()
	{
		Battle_ResultRewardWindow reward = null;
		Assert.True(h.RunTapping(() => (reward = Find<Battle_ResultRewardWindow>()) != null && (bool)F<object>(reward, "m_RewardEnd")
			&& (F<object>(reward, "m_LastContent") is not Battle_ResultRewardContent last || last.IsNext()), 150), "no rewards shown");
		reward.ClickOk();
		Assert.True(h.RunUntil(() => !reward, 60), "reward window still open");
	}

	[Fact]
	public void ShopExchangePaysEnergyForCoins()
	{
		h.NewUserInMenu("Trader");
		int coins = Coins, energy = AppManager.UserData.GetEnergy(), mark = h.ServerLog.Length;
		var popup = OpenProduct(Scene_MenuCube.Instance.Click_Shortcut_Coin, 11);
		h.TakeLog();
		popup.ClickOk();
		TapRewardsAway();
		Assert.True(h.RunUntil(() => !popup, 60), "product window still open");
		Assert.Contains(h.ServerSince(mark), l => l.StartsWith("Shop Buy ") && l.EndsWith("-> 0 "));
		Assert.Equal(coins + 1000, Coins);
		Assert.Equal(energy - 5, AppManager.UserData.GetEnergy());
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void ShopCheckLimitsWhatCanBeBought()
	{
		h.NewUserInMenu("Checker");
		var user = AppManager.UserData;
		Assert.Equal(50, user.GetEnergy());
		// Copies of the products as the server listed them to the shop face.
		SHOP_DATA Product(eShopType type, int id)
		{
			return JsonUtility.FromJson<SHOP_DATA>(JsonUtility.ToJson(Scene_MenuCube.Instance.GetMenuShop().GetShopList(type).Single(x => x.m_M_SHOP.m_ShopID == id)));
		}
		// A product sold in bulk: as many as the energy pays for (50 / 5); another one at a time.
		Assert.Equal(10, user.CheckShopBuy(Product(eShopType.COIN, 11)).m_BuyMax);
		var coins = Product(eShopType.COIN, 12);
		Assert.Equal(1, user.CheckShopBuy(coins).m_BuyMax);
		coins.m_M_SHOP.m_ConsumeNum = 51;
		Assert.Equal(eShopCheck.NOT_PRICE, user.CheckShopBuy(coins).m_Check);
		// The day's limit used up: the product offers the reset it has a price for, else it is just blocked.
		var books = Product(eShopType.CHIP, 201);
		books.m_T_BLOCK.m_Value = books.m_M_SHOP.m_BlockNum;
		Assert.Equal(eShopCheck.RESET_BLOCK, user.CheckShopBuy(books).m_Check);
		books.m_M_SHOP.m_ResetEnergy = 0;
		Assert.Equal(eShopCheck.BLOCK, user.CheckShopBuy(books).m_Check);
	}

	[Fact]
	public void ShopPurchaseEndsUnpaid()
	{
		h.NewUserInMenu("Buyer");
		int energy = AppManager.UserData.GetEnergy(), mark = h.ServerLog.Length;
		var popup = OpenProduct(Scene_MenuCube.Instance.Click_Shortcut_Energy, 1);
		// A new user has no birthday yet: the price check sends the user to the age check first.
		popup.ClickOk();
		Menu_ShopAgeCheckWindow age = null;
		Assert.True(h.RunUntil(() => (age = Find<Menu_ShopAgeCheckWindow>()) != null && age.IsOpenEnd(), 60), "no age check");
		age.ClickOk();
		age.ClickOk();
		age.ClickOk();
		age.ClickReturn();
		Assert.True(h.RunUntil(() => !age, 60));
		var before = GameHarness.Messages();
		popup.ClickOk();
		Assert.True(h.RunUntil(() => CompleteProject.Purchaser.Instance.IsFailed && !popup, 120), "purchase did not fail");
		h.RunUntil(() => h.ServerSince(mark).Count(l => l.StartsWith("Shop ")) >= 4, 60);	// the server's log lines arrive on their own thread
		Assert.Equal(new[] { "Shop Payment", "Shop SetAge", "Shop Payment", "Shop PaymentError" },
			h.ServerSince(mark).Where(l => l.StartsWith("Shop ")).Select(l => string.Join(" ", l.Split(' ').Take(2))));
		Assert.Equal(energy, AppManager.UserData.GetEnergy());
		// The failure popup's OK restarts the game, as the purchase error's recovery says.
		h.TapOk(before);
		Assert.True(h.RunUntil(() => h.Scene == "Boot", 60));
	}

	static QUEST_DATA Mission(int id)
	{
		return UnityEngine.Object.FindObjectsOfType<Menu_MissionContent>().Select(c => (QUEST_DATA)F<object>(c, "m_QuestData")).FirstOrDefault(q => q.m_M_QUEST.m_QuestID == id);
	}

	[Fact]
	public void MissionRewardIsPaidForTheReachedStep()
	{
		h.NewUserInMenu("Quester");
		int coins = Coins, energy = AppManager.UserData.GetEnergy();
		Scene_MenuCube.Instance.PopMissionListWindow();
		var window = Find<Menu_MissionListWindow>();
		// The list loads on the daily tab, which holds today's mission, then the first visit's tutorial is tapped through.
		Assert.True(h.RunTapping(() => (bool)F<object>(window, "m_CheckOneshotTutorial") && Find<Menu_OneshotTutorial>() == null && Mission(4) != null));
		Assert.Equal(0, F<int>(window, "m_CurrentTab"));
		h.TakeLog();
		Claim(4);
		Assert.Equal(energy + 5, AppManager.UserData.GetEnergy());
		Assert.True(h.RunUntil(() => Mission(4) == null, 30), "daily mission still listed");
		// The normal tab: the login mission pays its first step.
		window.ClickTab(1);
		Assert.True(h.RunUntil(() => Mission(1) != null, 60), "no login mission");
		Assert.True(Mission(1).IsReward());
		Claim(1);
		Assert.Equal(coins + 300, Coins);
		Assert.True(h.RunUntil(() => Mission(1)?.m_T_BLOCK.m_Step == 1, 30), "list not refreshed");
		Assert.False(Mission(1).IsReward());
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}
	void Claim(int id)
	{
		UnityEngine.Object.FindObjectsOfType<Menu_MissionContent>().Single(c => F<object>(c, "m_QuestData") == Mission(id)).ClickSetup();
		TapRewardsAway();
	}

	// The bonus window of the kind shows its stamp; then the user taps until it has closed. Its gift is returned.
	GIFT_DATA TapBonusAway<T>() where T : Menu_LoginBonusCommon
	{
		T window = null;
		Assert.True(h.RunTapping(() => (window = Find<T>()) != null, 120), "no " + typeof(T).Name);
		Assert.True(h.RunUntil(() => F<int>(window, "m_StampNo") == F<int>(window, "m_EndStampPoint"), 60), "not stamped");
		Assert.True(h.RunUntil(() => { if (window) window.ScreenTapClicl(); return !window; }, 120), typeof(T).Name + " still open");
		return F<GIFT_DATA>(window, "m_GiftData");
	}

	[Fact]
	public void LoginBonusesStampPayAndCloseByATap()
	{
		h.NewUserInMenu("Daily", false);
		var user = AppManager.UserData;
		int coins = Coins, books = user.GetHaveItemNum(20001), scrolls = user.GetHaveItemNum(20101);
		// The server flags today's bonus and the menu opens it: on a new player's first day the start dash,
		// the running campaign and the login bonus each stamp their first day.
		h.TakeLog();
		var gifts = new[] { TapBonusAway<Menu_StartDashBonusWindow>(), TapBonusAway<Menu_CampaignBonusWindow>(), TapBonusAway<Menu_LoginBonusWindow>() };
		Assert.True(h.RunUntil(() => Find<Menu_LoginBonusContent>() == null, 30), "bonus still open");
		Assert.All(gifts, g => Assert.Equal(1, g.m_T_BLOCK.m_Value));
		Assert.Equal(books + gifts[0].m_M_GIFT.m_ApplyNumArray[0], user.GetHaveItemNum(20001));
		Assert.Equal(scrolls + gifts[1].m_M_GIFT.m_ApplyNumArray[0], user.GetHaveItemNum(20101));
		Assert.Equal(coins + gifts[2].m_M_GIFT.m_ApplyNumArray[0], Coins);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void LoginBonusAlreadyTakenClosesItself()
	{
		h.NewUserInMenu("Twice");
		int coins = Coins;
		// The same day again: the server lists no bonus and the content removes itself.
		Scene_MenuCube.Instance.PopLoginBonusWindow();
		var content = Find<Menu_LoginBonusContent>();
		Assert.NotNull(content);
		Assert.True(h.RunUntil(() => !content, 120));
		Assert.Equal(coins, Coins);
	}

	[Fact]
	public void RankingShowsANewPlayerThePromotionReward()
	{
		h.NewUserInMenu("Rookie");
		int mark = h.ServerLog.Length;
		// A player in the first two ranks has no ranking yet: the ranking button shows what a promotion pays.
		Scene_MenuCube.Instance.PopRankingWindow("-1:-1:0");
		Menu_PromotionRewardWindow window = null;
		Assert.True(h.RunTapping(() => (window = Find<Menu_PromotionRewardWindow>()) != null && F<object>(window, "m_Task") == null, 120));
		Assert.Contains(h.ServerSince(mark), l => l.StartsWith("UserRanking PromotionReward ") && l.EndsWith("-> 0 "));
		var first = ((GameObject[])F<object>(window, "m_ItemReward"))[0];
		Assert.True(first.activeSelf);
		Assert.Equal("x10", first.transform.Find("item_num").GetComponent<Text>().text);
	}

	[Fact]
	public void TournamentIsCreatedWithATicket()
	{
		h.NewUserInMenu("Host");
		int mark = h.ServerLog.Length;
		Scene_MenuCube.Instance.Queue_Push("Pop:Tournament");
		Menu_GameCompetitions_window window = null;
		Assert.True(h.RunTapping(() => (window = Find<Menu_GameCompetitions_window>()) != null && F<object>(window, "_Mode").ToString() == "Normal", 120), "window not ready");
		var before = GameHarness.Messages();
		window.EventCreate();
		h.TapOk(before);
		Assert.True(h.RunTapping(() => F<object>(window, "_Mode").ToString() == "Participation", 120), "not created");
		Assert.Contains(h.ServerSince(mark), l => l.StartsWith("Competitions Create ") && l.EndsWith("-> 0 "));
		var task = (SERVER_TASK_COMPETITIONS)F<object>(window, "m_Task");
		Assert.True(task.m_CompetitionsData.m_Competitions.m_CompetitionsID > 0);
		Assert.Equal(AppManager.UserData.m_UserID, Assert.Single(task.m_CompeParticipantData).m_UserProfile.m_UserID);
	}

	[Fact]
	public void TournamentNeedsTheTicketsItsPrizeCosts()
	{
		h.NewUserInMenu("Poor");
		int mark = h.ServerLog.Length, tickets = AppManager.UserData.GetHaveItemNum(ITEM_ID.HUNT_TICKET);
		Scene_MenuCube.Instance.Queue_Push("Pop:Tournament");
		Menu_GameCompetitions_window window = null;
		Assert.True(h.RunTapping(() => (window = Find<Menu_GameCompetitions_window>()) != null && F<object>(window, "_Mode").ToString() == "Normal", 120), "window not ready");
		// The biggest prize costs more tickets than a new player holds.
		window.EventRewardSelect(1);
		window.EventRewardSelect(1);
		Assert.True(((SERVER_TASK_COMPETITIONS_UI)F<object>(window, "m_TaskUI")).m_CompetitionsUI.m_UseTicketNumArray[(int)F<object>(window, "_RewardID")] > tickets);
		var before = GameHarness.Messages();
		window.EventCreate();
		h.TapOk(before);
		Assert.True(h.RunUntil(() => Find<Menu_LackWarningWindow>() != null, 60), "no lack warning");
		h.RunFrames(30);
		Assert.DoesNotContain(h.ServerSince(mark), l => l.StartsWith("Competitions Create"));
		Assert.Equal("Normal", F<object>(window, "_Mode").ToString());
	}

	[Fact]
	public void EventBannerOpensTheEventBattle()
	{
		h.NewUserInMenu("Eventer");
		int mark = h.ServerLog.Length;
		h.TakeLog();
		// The user taps the battle face's banner, whose link the server's event banner list gives.
		Find<Menu_BannerSlide>().Click();
		Menu_EventBattle_window window = null;
		Assert.True(h.RunTapping(() => (window = Find<Menu_EventBattle_window>()) != null && F<object>(window, "m_Mode").ToString() == "Update", 120), "no event window");
		Assert.Contains(h.ServerSince(mark), l => l.StartsWith("EventBattle GetStartUpData ") && l.EndsWith("-> 0 "));
		Assert.Equal("x1", ((Text)F<object>(window, "m_WinStartText")).text);
		Assert.True(((System.Collections.Generic.List<GameObject>)F<object>(window, "m_RewardItemList"))[0].activeSelf);
		Assert.DoesNotContain(h.TakeLog(), l => l.StartsWith("[Exception]"));
	}
}
