// Stand-in for the game's server: the handler table, keyed by API or API/MODE, answering with the
// field names the client's SERVER_TASK_* classes and their data classes read. Rewards, prices and
// rules come from master.json; battle outcomes come from the client's request.
using System.Text.Json.Nodes;

static partial class Server
{
	static readonly string[] BootTables = { "CMS_SYSTEM", "M_MESSAGE_UI", "M_UNIT_PARAM", "M_UNIT_PTN_STATUS", "M_COMPATIBILITY_FEATURE",
		"M_COMPATIBILITY_FEATURE_TAP", "M_COMPATIBILITY_UNIT", "M_CLASS", "M_STEP_PTN", "M_STAGE", "M_ARENA_BATTLE", "M_STORY_BATTLE", "M_TAC_NAME",
		"M_EMBLEM", "M_ITEM", "M_ITEM_REWARD", "M_SHOP" };
	static readonly object[] None = new object[0];

	static readonly Dictionary<string, Func<Req, object>> H = new()
	{
		["Boot"] = r => new { m_RedirectData = new { m_ID = 0, m_Version = "", m_RedirectAPI = "", m_RedirectResrouce = "", m_Enable = "0" }, m_System = T("CMS_SYSTEM")[0] },

		//	Users (T_USER_DATA: SingUp, Regist, Transfer, Linkage, Login, LoadUserData).
		["Signup/Check"] = r => Users.TryGetValue(r.I("USER_ID"), out var u) && u.Cnet == r.S("CNET_ID") ? Data(u) : new { m_UserID = 0, m_ConnectionID = "" },
		["Signup/Regist"] = r =>
		{
			string name = r.S("ID").Trim();
			Need(name != "", "empty name", 2);
			var u = NewUser(name, r.I("TYPE"));
			u.Social = r.S("SOCIAL_ID");
			return Data(u);
		},
		["Signup/Transfer"] = r =>
		{
			var u = Users.Values.FirstOrDefault(x => x.Code == r.S("USER_ID") && x.Pass != "" && x.Pass == r.S("CNET_ID"));
			if (u == null) return new { m_UserID = 0 };
			u.Cnet = Guid.NewGuid().ToString("N");
			u.Pass = "";
			return Data(u);
		},
		["Signup/Linkage"] = r =>
		{
			// The account linked to the social ID, or else the device's account gets linked to it.
			string sid = r.S("SOCIAL_ID");
			Need(sid != "", "no social account", 2);
			var u = Users.Values.FirstOrDefault(x => x.Social == sid);
			if (u == null && Users.TryGetValue(r.I("USER_ID"), out u) && u.Cnet == r.S("CNET_ID")) u.Social = sid;
			return u?.Social == sid ? Data(u) : new { m_UserID = 0 };
		},
		["Login"] = r =>
		{
			var u = r.U;
			var l = u.Login;
			bool first = !DateTime.TryParse(l.m_LastLoginDatetime, out var last);
			int days = first ? 1 : (Clock.Date - last.Date).Days;
			if (days > 0)
			{
				l.m_LoginDayNum++;
				l.m_LoginDayRunning = days == 1 ? l.m_LoginDayRunning + 1 : 1;
				l.m_LoginDayInterval = first ? 0 : days - 1;
			}
			l.m_LoginNum++;
			l.m_LastLoginDatetime = Now();
			// The first login after friends called the user back writes the return (COMEBACK_LOGIN, seen by all its
			// friends; m_Value the reward's count): each caller's time line offers its reward, and the user's own.
			var calls = Rels.Values.Where(x => x.m_ToUserID == u.Id && x.m_Comeback == 1).ToList();
			if (calls.Count > 0) Line(u.Id, 601, 0, value: (int)M["COMEBACK_REWARD"][2]);
			calls.ForEach(x => x.m_Comeback = 2);
			if (u.BonusDay != Today()) u.Prof.m_NewsFlag |= 2;	// news bit 1: today's login bonus is not stamped yet
			if (r.S("SOCIAL_ID") != "") u.Social = r.S("SOCIAL_ID");
			return Data(u);
		},
		["LoadUser"] = r => Data(r.U),
		["LoadUser/Check"] = r => null,

		//	Masters: M_MASTER_BOOT in one answer, any other table as its TABLE_LIST.
		["LoadData"] = r =>
		{
			string t = r.S("MODE");
			if (t == "M_MASTER_BOOT") return BootTables.ToDictionary(n => n, n => (object)T(n));
			Need(M[t] is JsonArray, "unknown table " + t, 2);
			return new { TABLE_LIST = T(t) };
		},

		//	Profile (T_USER_DATA.Send*, INTRODUCER_TASK, SERVER_TASK_TRANSFORM, SERVER_TASK_PROFILE, TUTORIAL_REWARD_TASK).
		["UserProfile/m_DisplayName"] = r =>
		{
			// A refused (blank) name keeps the old one and answers with an NG-word code, as the name popups read it.
			string name = r.B64("ID").Trim();
			if (name == "") return With(Data(r.U), new { m_NGWordCode = 1 });
			r.U.Prof.m_DisplayName = name;
			return Data(r.U);
		},
		["UserProfile/m_Language"] = r => { r.U.Prof.m_Language = r.I("ID"); return Data(r.U); },
		["UserProfile/m_DeckSelected"] = r =>
		{
			Need(r.I("ID") >= 0 && r.I("ID") < r.U.Decks.Count, "no such deck", 2);
			r.U.Prof.m_DeckSelected = r.I("ID");
			return Data(r.U);
		},
		["UserProfile/m_Emblem"] = r =>
		{
			Need(r.U.Emblems.Contains(r.I("ID")), "emblem not owned");
			r.U.Prof.m_Emblem = r.I("ID");
			return Data(r.U);
		},
		["UserProfile/m_TutorialFlag"] = r =>
		{
			var u = r.U;
			int flag = r.I("ID");
			var rw = new List<object>();
			if (flag > u.Prof.m_TutorialFlag && M["TUTORIAL_REWARD"][flag.ToString()] is JsonArray g) Grant(u, (int)g[0], (int)g[1], (int)g[2], rw);
			u.Prof.m_TutorialFlag = flag;
			return With(Data(u), new { m_RewardList = rw });
		},
		["UserProfile/m_OneshotTutorialFlag"] = r => { r.U.Prof.m_OneshotTutorialFlag |= 1 << r.I("ID"); return Data(r.U); },
		["UserProfile/m_FirebaseTokenID"] = r => { r.U.Token = r.S("ID"); return Data(r.U); },
		// The invite link carries the user code in "invite", as a received link is read (AppManager.OnDynamicLink).
		["UserProfile/m_DynamicLink"] = r => { r.U.Link = Host + "link?invite=" + r.U.Code; return Data(r.U); },
		["UserProfile/m_DynamicLink_ChanceBattle"] = r => { r.U.LinkChance = Host + "link/chance/" + r.U.Code; return Data(r.U); },
		["UserProfile/m_NewsFlag"] = r =>
		{
			uint bit = 1u << r.I("ID");
			r.U.Prof.m_NewsFlag = r.S("TYPE") == "1" ? r.U.Prof.m_NewsFlag | bit : r.U.Prof.m_NewsFlag & ~bit;
			return Data(r.U);
		},
		["UserProfile/m_TwitterProfileImageURL"] = r => { r.U.Prof.m_TwitterProfileImageURL = r.B64("ID"); return Data(r.U); },
		["UserProfile/m_IntroducerID"] = r =>
		{
			string code = r.B64("ID");
			var o = Users.Values.FirstOrDefault(x => x.Code == code && x != r.U);
			if (o != null && r.U.Introducer == "") { r.U.Introducer = code; o.Invites++; }
			return new { m_IntroducerUserCode = code, m_IntroducerUSER = o?.Prof ?? new Prof { m_MainUnitIDJson = "" } };
		},
		["UserProfile/m_Transfer"] = r =>
		{
			r.U.Pass = Rnd.Next(10000000, 100000000).ToString();
			return new { m_TransferID = r.U.Code, m_TransferPass = r.U.Pass };
		},
		["UserProfile/Profile"] = r =>
		{
			Need(Users.TryGetValue(r.I("ID"), out var o), "unknown user", 1);
			var f = FriendInfo(r.U);
			return new { m_ProfileUser = ProfileUser(r.U, o), m_MyFriendWaku = f.m_NumFrined + f.m_NumApplying };
		},

		//	Decks.
		["UserDeck/Name"] = r => { DeckOf(r).m_Name = r.B64("ID"); return Data(r.U); },
		["UserDeck/Change"] = r =>
		{
			var d = DeckOf(r);
			int[] ids = Ints(r.S("ID"));
			Need(ids.Length == Ints(d.m_UnitIDJson).Length && ids.Distinct().Count() == ids.Length && ids.All(x => r.U.Un(x) != null), "deck must hold distinct owned units", 2);
			d.m_UnitIDJson = J(ids);
			return Data(r.U);
		},

		//	Units: the profile (no MODE), the NEW mark, and the step-ups paid with materials and coins.
		["UserUnit"] = r => new { m_T_UNIT = r.U.Un(r.I("ID")), m_M_UNIT_PROFILE = Row("M_UNIT_PROFILE", "m_UnitID", r.I("ID")) ?? new JsonObject { ["m_UnitID"] = r.I("ID") } },
		["UserUnit/Flag"] = r => { var x = r.U.Un(r.I("ID")); if (x != null) x.m_Flag = 0; return Data(r.U); },
		["UserUnit/LevelUp"] = r => StepUp(r, "m_PTN_ID_Level"),
		["UserUnit/SkillUp"] = r => StepUp(r, "m_PTN_ID_Skill"),
		["UserUnit/ClassUp"] = r => StepUp(r, "m_PTN_ID_Class"),

		//	Items: use one, open a treasure capsule with stars (TYPE 0) or energy (TYPE 1).
		["UserItem/Used"] = r =>
		{
			Need(Pay(r.U, r.I("ID"), 1), "item not held");
			ItemReward(r.U, r.I("ID"), new List<object>());
			return new { m_T_ITEM = r.U.It(r.I("ID")) };
		},
		["UserItem/Capsule"] = r =>
		{
			var u = r.U;
			int i = r.I("ID");
			Need(i >= 0 && i < u.CapItem.Length && u.CapItem[i] > 0, "no capsule in that slot", 2);
			var m = Row("M_ITEM", "m_ItemID", u.CapItem[i]);
			Need(r.I("TYPE") == 1 ? Pay(u, 100, N(m, "m_Request_Num")) : Pay(u, 40, N(m, "m_TypeValue")), "not enough to open it");
			var rw = new List<object>();
			ItemReward(u, u.CapItem[i], rw);
			u.CapItem[i] = u.CapRank[i] = 0;
			// The tutorial's capsule step moves it on (CAPUSEL to STEPUP), as the client has.
			if (u.Prof.m_TutorialFlag == 40) u.Prof.m_TutorialFlag = 50;
			return With(Data(u), new { m_RewardData = rw });
		},

		//	Presents: TYPE 0 the unopened ones, 1 the history; Receive ID -1 takes the whole page.
		["Present/List"] = r => PresentPage(r.U, r.I("TYPE"), r.I("PAGE_NUM")),
		["Present/Receive"] = r =>
		{
			var u = r.U;
			var take = Page(u, 0, r.I("PAGE_NUM")).Where(p => r.I("ID") == -1 || p.m_PresentID == r.I("ID")).ToList();
			var rw = new List<object>();
			int err = 0;
			foreach (var p in take)
			{
				int[] t = Ints(p.m_ApplyTypeJson), id = Ints(p.m_ApplyIDJson), n = Ints(p.m_ApplyNumJson);
				// Refused when an item would pass its cap (T_USER_DATA.CheckPresent).
				if (Enumerable.Range(0, t.Length).Any(k => t[k] == 10 && n[k] > N(Row("M_ITEM", "m_ItemID", id[k] == 110 ? 111 : id[k]), "m_Max") - u.Have(id[k]))) { err++; continue; }
				for (int k = 0; k < t.Length; k++) Grant(u, t[k], id[k], n[k], rw);
				p.m_PresentStatus = 2;
				p.m_UpdateDatetime = Now();
			}
			var o = With(PresentPage(u, 0, r.I("PAGE_NUM")), new { m_RewardList = rw, m_PresentCount = take.Count, m_PresentError = err });
			return take.Count > err ? With(Data(u), o) : o;
		},

		//	Login bonus: one stamp per day; the time bonus gives a chest per m_RequirementWork hours (two at most).
		//	Campaigns (m_RequirementType 3) in their period and the start dash (4) stamp a day each until their board is full.
		["LoginBonus/LoginList"] = r =>
		{
			var u = r.U;
			var g = Row("M_GIFT", "m_GiftID", 1);
			List<object> list = new(), campaign = new(), dash = new();
			if (u.BonusDay != Today())
			{
				u.BonusDay = Today();
				u.Prof.m_NewsFlag &= ~2u;
				var b = u.Blk("login");
				b.m_BlockID = 1;
				b.m_Reference = b.m_Value++;
				b.m_UpdateDatetime = Now();
				int slot = b.m_Reference % A(g, "m_ApplyIDJson").Length;
				GrantAt(u, g, slot, new List<object>());
				list.Add(new { m_M_GIFT = g, m_T_BLOCK = b });
				foreach (var c in T("M_GIFT").Where(x => N(x, "m_RequirementType") >= 3 && InTime(Str(x, "m_StartDatetime"), Str(x, "m_EndDatetime"))))
				{
					var cb = u.Blk("gift" + N(c, "m_GiftID"));
					if (cb.m_Value >= A(c, "m_ApplyIDJson").Length) continue;
					cb.m_BlockID = N(c, "m_GiftID");
					cb.m_Reference = cb.m_Value++;
					cb.m_UpdateDatetime = Now();
					GrantAt(u, c, cb.m_Reference, new List<object>());
					(N(c, "m_RequirementType") == 3 ? campaign : dash).Add(new { m_M_GIFT = c, m_T_BLOCK = cb });
				}
			}
			return With(Data(u), new { m_LoginBonusList = list, m_CampaignBonusList = campaign, m_StartDashBonusList = dash, m_LoginBonusPeriod = None,
				m_LoginBonusReward = None, m_CampaignBonusReward = None, m_StartDashBonusReward = None });
		},
		["LoginBonus/TimeList"] = r => TimeBonus(r.U, false),
		["LoginBonus/TimeBonus"] = r => TimeBonus(r.U, true),

		//	Gacha: draws paid with the gacha's consume item, weighted picks from the M_GIFT_REWARD groups.
		["Gacha/List"] = r => new { m_GachaDetailList = T("M_GACHA").Select(g => GachaDetail(r.U, g)).ToList() },
		["Gacha/Detail"] = r => null,
		["Gacha/Buy"] = r =>
		{
			var u = r.U;
			var g = Row("M_GACHA", "m_GachaID", r.I("ID"));
			Need(g != null, "no such gacha", 2);
			int t = r.I("TYPE"), id = N(g, "m_GachaID");
			int[] price = A(g, "m_ConsumeNumJson"), types = A(g, "m_ApplyTypeJson"), ids = A(g, "m_ApplyIDJson"), nums = A(g, "m_ApplyNumJson");
			Need(t >= 0 && t < types.Length && t < price.Length, "no such draw", 2);
			Need(InTime(Str(g, "m_StartDatetime"), Str(g, "m_EndDatetime")), "gacha closed");
			// Draws counted as M_GACHA.GetGachaNum counts them.
			int draws = nums[t] == 11 ? 11 : types[t] == 100 || nums[t] != 1 ? 10 : 1;
			var b = u.Blk("gacha" + id);
			Need(N(g, "m_BlockNum") == 0 || N(g, "m_BlockNum") - b.m_Value >= draws, "no draws left");
			Need(Pay(u, N(g, "m_ConsumeItem"), price[t]), "not enough to draw");
			var rw = new List<object>();
			Grant(u, types[t], ids[t], nums[t], rw);
			b.m_BlockID = id;
			b.m_Value += draws;
			b.m_UpdateDatetime = Now();
			return With(Data(u), new { m_GachaData = new { m_M_GACHA = g, m_T_BLOCK = b }, m_RewardList = rw, m_BonusList = None, m_PickupList = None, m_StampList = None, m_StopRemain = 0 });
		},

		//	Shop: exchanges paid with items; money purchases are never taken as paid.
		["Shop/List"] = r => new { m_ShopList_ENERGY = Shops(r.U, 1), m_ShopList_COIN = Shops(r.U, 2), m_ShopList_CHIP = Shops(r.U, 201), m_ShopList_SPECIAL = Shops(r.U, 300) },
		["Shop/Buy"] = r =>
		{
			var u = r.U;
			var s = Row("M_SHOP", "m_ShopID", r.I("ID"));
			Need(s != null, "no such product", 2);
			Need(N(s, "m_ConsumeItem") != 1, "purchases are not available", 4);
			int n = Math.Max(1, r.I("NUM", 1));
			var b = ShopBlock(u, s);
			Need(N(s, "m_BlockNum") == 0 || N(s, "m_BlockNum") - b.m_Value >= n, "sold out");
			Need(Pay(u, N(s, "m_ConsumeItem"), N(s, "m_ConsumeNum") * n), "not enough to pay");
			var rw = new List<object>();
			GrantAll(u, s, "m_Apply", rw, n);
			b.m_Value += n;
			return With(Data(u), new { m_RewardBindList = rw, m_LimitPayment = -1, m_ShopData = new { m_M_SHOP = s, m_T_BLOCK = b }, m_UserPersonal = u.Personal });
		},
		// TYPE 1 is the check before the store purchase (the monthly limit, -1 none, and the birthday the
		// age check reads); a payment itself is never taken as paid.
		["Shop/Payment"] = r =>
		{
			Need(r.I("TYPE") == 1, "purchases are not available", 4);
			var s = Row("M_SHOP", "m_ShopID", r.I("ID"));
			Need(s != null, "no such product", 2);
			return new { m_LimitPayment = -1, m_ShopData = new { m_M_SHOP = s, m_T_BLOCK = ShopBlock(r.U, s) }, m_UserPersonal = r.U.Personal };
		},
		["Shop/PaymentError"] = r => null,
		["Shop/SetAge"] = r => { r.U.Personal.m_Birthday = r.S("DATE"); return null; },
		["Shop/Reset"] = r =>
		{
			var u = r.U;
			var s = Row("M_SHOP", "m_ShopID", r.I("ID"));
			Need(N(s, "m_ResetEnergy") > 0, "cannot be reset", 2);
			var b = ShopBlock(u, s);
			Need(Pay(u, 100, N(s, "m_ResetEnergy") * (b.m_Step + 1)), "not enough energy");
			b.m_Value = 0;
			b.m_Step++;
			return new { m_T_SHOP_BLOCK = b, m_T_ITEM_ENERGY_PAY = u.It(111), m_T_ITEM_ENERGY_FREE = u.It(120) };
		},

		//	Missions: progress by m_TypeMajor (1 login days, 2 battle wins, 3 units held), each step paying its own reward.
		["Quest/List"] = r => new { m_QuestList = Quests(r.U), m_RewardList = None },
		["Quest/StepUp"] = r =>
		{
			var u = r.U;
			var rw = new List<object>();
			foreach (int id in r.S("ID").StartsWith("[") ? Ints(r.S("ID")) : new[] { r.I("ID") })
			{
				var q = Row("M_QUEST", "m_QuestID", id);
				Need(q != null, "no such mission", 2);
				var b = QuestBlock(u, q);
				int[] goal = A(q, "m_TypeNumJson");
				Need(b.m_Step < goal.Length && goal[b.m_Step] <= b.m_Value, "mission not achieved");
				GrantAt(u, q, b.m_Step, rw);
				b.m_Step++;
				b.m_UpdateDatetime = Now();
			}
			return With(Data(u), new { m_QuestList = Quests(u), m_RewardBindList = rw });
		},

		//	Story.
		["Story/Episode"] = r =>
		{
			var m = Episode(r.I("BTL_CHAPTER"), r.I("BTL_EPISODE"));
			Need(m != null, "no such episode", 2);
			return new { m_M_STORY_BATTLE = m, m_T_STORY_BATTLE = StoryOf(r.U, r.I("BTL_CHAPTER")), m_ClearReward = Rewards(m, "m_FirstTypeJson", "m_FirstIDJson", "m_FirstNumJson") };
		},
		["Story/Battle"] = r => new { m_T_STORY_BATTLE = StoryOf(r.U, r.I("BTL_CHAPTER")) },
		["Story/Scenario"] = r => With(Data(r.U), new
		{
			m_StoryScenario = T("M_STORY_SCENARIO").Where(x => N(x, "m_Type") == r.I("TYPE") && N(x, "m_Chapter") == r.I("BTL_CHAPTER")
				&& (N(x, "m_Episode") == r.I("BTL_EPISODE") || r.I("TYPE") == 1)).ToList()
		}),
		["Story/TB2Data"] = r => TB2(r.U),
		["Story/TB2Clear"] = r => { r.U.TB2 = Math.Max(r.U.TB2, Math.Min(r.I("NUM"), TB2Max())); return TB2(r.U); },

		//	Battles: results as the client reports them, the story quick battle, history and the reward-count reset.
		["Battle/Start"] = r =>
		{
			var u = r.U;
			int type = r.I("ID");
			string room = r.S("BTL_ROOM");
			// A story battle costs the episode's coins.
			if (type == 1 && !r.Cpu)
			{
				int c = r.I("BTL_CHAPTER"), e = r.I("BTL_EPISODE");
				var m = Episode(c, e);
				Need(m != null && e >= 1 && e <= States(u, c).Length && States(u, c)[e - 1] >= 1, "episode not open");
				Need(Pay(u, 30, N(m, "m_CoinNum")), "not enough coins");
			}
			// A limited event battle costs the event's stars.
			if (type == 26 && !r.Cpu) Need(Pay(u, 40, N(T("M_EVENT_BATTLE")[0], "m_UseStarNum")), "not enough stars");
			var logs = Starts.TryGetValue(room, out var l) ? l : Starts[room] = new List<LogStart>();
			if (!r.Cpu) u.Playing = (room, type, Now());
			int id = r.Cpu ? r.I("USER_ID") : u.Id;
			logs.RemoveAll(x => x.m_UserID == id);
			logs.Add(new LogStart { m_UserID = id, m_Emblem = r.Cpu ? 1 : u.Prof.m_Emblem, m_TeamID = r.I("BTL_TEAM"), m_DisplayName = r.Cpu ? NpcName(id) : u.Prof.m_DisplayName, m_RoomName = room, m_DeckUnitJson = r.S("BTL_DECK") });
			var opp = Ints(r.S("BTL_FOLLOW")).Where(Users.ContainsKey).Select(i => Users[i]).FirstOrDefault();
			return r.Cpu ? null : With(new { m_BattlePoint = Points(u, type, r.I("BTL_RANK")), m_OppBattlePoint = opp == null ? 0 : Points(opp, type, r.I("BTL_RANK")) }, ChanceOf(room));
		},
		["Battle/AiUser"] = r => new { m_NPCData = Enumerable.Range(0, Math.Max(1, r.I("NUM", 1))).Select(i => Npc(r.U, i)).ToList() },
		["Battle/Matching"] = r => With(new { m_NPCData = Npc(r.U, Rnd.Next(M["NPC_NAMES"].AsArray().Count)) }, NewChance(r.U, r.I("ID"), r.S("BTL_ROOM"))),
		["Battle/Log"] = r => { BattleLogs.Add(r.S("BTL_LOG")); return null; },
		["Battle/Result"] = r => r.Cpu ? null : BattleResult(r),
		["Battle/Watch"] = r => new { m_mainRewardData = None },
		["Battle/Quick"] = r =>
		{
			var u = r.U;
			int c = r.I("BTL_CHAPTER"), e = r.I("BTL_EPISODE"), runs = r.I("TYPE") == 0 ? 1 : 10;
			var m = Episode(c, e);
			var s = States(u, c);
			Need(m != null && e >= 1 && e <= s.Length && s[e - 1] >= 3, "episode not completed");
			Need(Pay(u, 100, N(m, runs == 1 ? "m_EnergyNum" : "m_EnergyNum10")), "not enough energy");
			var rw = new List<object>();
			Grant(u, 10, 30, N(m, "m_StoryPoint") * runs, rw);
			u.RecOf(2).m_Win += runs;
			return With(Data(u), new { m_mainRewardData = rw });
		},
		["Battle/History"] = r => new
		{
			m_History = Records.Where(x => r.S("BTL_RANK") != ""
				? x.m_WORLD_BATTLE_LOG.m_LogID > 0 && x.m_WORLD_BATTLE_LOG.m_RankID == r.I("BTL_RANK")
				: x.m_LOG_RESULT.m_BattleType == r.I("ID") && x.m_PLAYER_LIST.Any(p => p.m_T_USER_PROFILE.m_UserID == r.U.Id)).Reverse().Take(20).ToList()
		},
		["Battle/RewardReset"] = r =>
		{
			Need(Pay(r.U, 100, N(M, "REWARD_RESET_ENERGY")), "not enough energy");
			r.U.RewardCount = 0;
			return With(Data(r.U), new { m_RewardData = None });
		},
		["BattleReplay"] = r =>
		{
			var x = Records.FirstOrDefault(x => x.m_WORLD_BATTLE_LOG.m_LogID == r.I("ID"));
			Need(x != null, "no such replay", 2);
			x.m_WORLD_BATTLE_LOG.m_ViewCount++;
			return null;
		},
		["WorldBattle"] = r => new { m_RecordList = Records.Where(x => x.m_WORLD_BATTLE_LOG.m_LogID > 0).Reverse().Take(10).ToList() },
		["BattleSeasonTime"] = r => new { m_RewardDatetime = Fmt(DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 6) % 7).AddHours(4)) },

		//	Events.
		["EventBattle/GetStartUpData"] = r => new
		{
			m_StartTime = (string)M["EVENT_PERIOD"][0],
			m_EndTime = (string)M["EVENT_PERIOD"][1],
			m_M_EventBattle = T("M_EVENT_BATTLE")[0],
			m_T_EventBattle = new { m_EventID = N(T("M_EVENT_BATTLE")[0], "m_EventID"), m_UserID = r.U.Id, m_WinPoint = r.U.EventPoint, m_Updatetime = Now() },
			// Each reward row is [type, id, num, the win count it pays at].
			m_RewardList = M["EVENT_REWARD"].AsArray().Select(x => Rw((int)x[0], (int)x[1], (int)x[2], Bind((int)x[0], (int)x[1]), stop: (int)x[3])).ToList(),
		},
		["EventBanner"] = r => new
		{
			m_M_EVENT_BANNER_PLUS = T("M_EVENT_BANNER").Select(b => new
			{
				m_ID = N(b, "m_ID"),
				m_SubID = N(b, "m_SubID"),
				m_BannerLink = Str(b, "m_BannerLink"),
				m_State = InTime(Str(b, "m_StartDatetime"), Str(b, "m_EndDatetime")) ? 2 : 0,
				m_SubState = 1,
			}).ToList(),
			m_M_EVENT_BANNER_LIST = T("M_EVENT_BANNER"),
			m_M_EVENT_BANNER = T("M_EVENT_BANNER")[0],
		},

		//	Ranking.
		["UserRanking/Top"] = r => Ranking(r, false),
		["UserRanking/User"] = r => Ranking(r, true),
		["UserRanking/Reward"] = r => new { m_M_ARENA_RANK_REWARD_LIST = T("M_ARENA_RANK_REWARD").Where(x => N(x, "m_RankID") == r.I("ID")).ToList() },
		// What the next promotion out of rank ID pays (the rows are keyed by the rank reached).
		["UserRanking/PromotionReward"] = r => new { m_M_ARENA_RANK_REWARD_LIST = T("M_ARENA_PROMOTION_REWARD").Where(x => N(x, "m_RankID") == r.I("ID") + 1).ToList() },
		// A promotion (flag 4, shown at once) is paid once here, then the flag goes back to 0 (given).
		["UserRankingResult"] = r =>
		{
			var a = r.U.Arena;
			int flag = a.m_RankingRewardFlag;
			var rw = new List<object>();
			if (flag == 4)
				foreach (var x in T("M_ARENA_PROMOTION_REWARD").Where(x => N(x, "m_RankID") == a.m_RankID)) GrantAll(r.U, x, "m_Apply", rw);
			a.m_RankingRewardFlag = 0;
			return With(Data(r.U), new { m_RewardList = rw, m_RankingRewardFlag = flag, m_PromotedValue = N(Row("M_ARENA_BATTLE", "m_RankID", a.m_PreRankID), "m_PromotedValue") });
		},

		//	Friends (state 1 they applied, 2 I applied, 3 friends) and the time line they write.
		["Friend/List"] = r => new
		{
			m_FriendList = FriendsOf(r.U, 3).Select(o => FriendData(r.U, o)).ToList(),
			m_ApplyingList = FriendsOf(r.U, 2).Select(o => FriendData(r.U, o)).ToList(),
			m_PendingList = FriendsOf(r.U, 1).Select(o => FriendData(r.U, o)).ToList(),
			m_T_DONATION_BLOCK = r.U.Blk("donation"),
		},
		["Friend/Find"] = r =>
		{
			string code = r.B64("ID");
			var o = Users.Values.FirstOrDefault(x => x != r.U && (x.Code == code || x.Id.ToString() == code));
			return new { m_FindList = o == null ? None : new[] { FriendData(r.U, o) } };
		},
		["Friend/Twitter"] = r => new { m_Status = 2, IsUpdateRequest = false, m_FindList = None },
		["Friend/Profile"] = r => new { m_ProfileList = Ints(r.S("ID")).Where(Users.ContainsKey).Select(i => Users[i].Prof).ToList() },
		["Friend/Push"] = r =>
		{
			var (u, o) = Other(r);
			int max = N(M, "FRIEND_MAX");
			var mine = RelOf(u.Id, o.Id);
			if (mine?.m_Status == 1)
			{
				Need(FriendInfo(u).m_NumFrined < max && FriendInfo(o).m_NumFrined < max, "friend list is full");
				SetRel(u.Id, o.Id, 3);
				SetRel(o.Id, u.Id, 3);
				Line(u.Id, 101, o.Id);
			}
			else if (mine == null)
			{
				Need(FriendInfo(u).m_NumFrined + FriendInfo(u).m_NumApplying < max, "friend list is full");
				SetRel(u.Id, o.Id, 2);
				SetRel(o.Id, u.Id, 1);
				Line(u.Id, 100, o.Id);
			}
			return new { m_FRIEND_DATA = FriendData(u, o), m_FRIEND_INFO = FriendInfo(u) };
		},
		["Friend/Pop"] = r =>
		{
			var (u, o) = Other(r);
			SetRel(u.Id, o.Id, 0);
			SetRel(o.Id, u.Id, 0);
			return new { m_FRIEND_DATA = FriendData(u, o), m_FRIEND_INFO = FriendInfo(u) };
		},
		["Friend/Favorite"] = r =>
		{
			var (u, o) = Other(r);
			var x = RelOf(u.Id, o.Id);
			Need(x != null, "not a friend");
			x.m_Favorite = r.I("TYPE");
			return new { m_FRIEND_DATA = FriendData(u, o), m_FRIEND_INFO = FriendInfo(u) };
		},
		["Friend/TimeLine"] = r =>
		{
			var ids = FriendsOf(r.U, 3).Select(x => x.Id).Append(r.U.Id).ToHashSet();
			return new
			{
				// From ID: TYPE 0 the newer rows (a reload), 1 the older ones (scrolled to the end).
				m_TimeLineList = Lines.Where(t => (ids.Contains(t.m_UserID) || t.m_ToUserID == r.U.Id) && (r.I("ID") <= 0 || (r.I("TYPE") == 0 ? t.m_AutoID > r.I("ID") : t.m_AutoID < r.I("ID"))))
					.OrderByDescending(t => t.m_AutoID).Take(30).ToList(),
				m_GroupID_List = Lines.Where(t => t.m_UserID == r.U.Id && t.m_GroupID > 0).Select(t => t.m_GroupID).Distinct().ToList(),
			};
		},
		["Friend/Chat"] = r => { Line(r.U.Id, 20, r.I("ID"), re: r.I("TYPE")); return null; },
		// One cheer a day to all friends, 10 coins each.
		["Friend/Touch"] = r =>
		{
			var u = r.U;
			var b = u.Blk("touch");
			var rw = new List<object>();
			int n = 0;
			if (!b.m_UpdateDatetime.StartsWith(Today()))
			{
				n = FriendsOf(u, 3).Count();
				b.m_UpdateDatetime = Now();
				b.m_Value += n;
				Line(u.Id, 10, 0, value: n);
				if (n > 0) Grant(u, 10, 30, 10 * n, rw);
			}
			return new { m_HighTouchNum = n, m_HighTouchBonusNum = 0, m_RewardBindList = rw };
		},
		["Friend/RequestItem"] = r =>
		{
			var u = r.U;
			var q = u.ReqItem;
			var m = Row("M_ITEM", "m_ItemID", r.I("ID"));
			Need(m != null, "no such item", 2);
			Need(q.m_ItemID == 0 && (q.m_RequestDatetime == "" || Clock >= DateTime.Parse(q.m_RequestDatetime).AddHours(8)), "a request is already running");
			// Open for donations three days (T_REQUEST_ITEM.GetRequestPeriodDatetime), up to m_Request_Num items.
			var t = Line(u.Id, 500, 0, Fmt(Clock.AddDays(3)), reference: N(m, "m_Request_Num"), re: r.I("ID"));
			q.m_ItemID = r.I("ID");
			q.m_TimeLine = t.m_AutoID;
			q.m_Num = t.m_Reference;
			q.m_Value = 0;
			q.m_RequestDatetime = Now();
			return With(Data(u), new { m_state = 0, m_RewardBindList = None });
		},
		// A friend gives M_ITEM.GetDonationItemNum of the requested item and is thanked with coins (GetDonationRewardNum x 100).
		["Friend/Donation"] = r =>
		{
			var u = r.U;
			var t = LineAt(r.I("ID"));
			Need(t?.m_Action == 500 && Users.TryGetValue(t.m_UserID, out var o) && o != u && o.ReqItem.m_TimeLine == t.m_AutoID, "the request is over");
			var q = Users[t.m_UserID].ReqItem;
			Need(q.m_Value < q.m_Num, "the request is full");
			int tv = N(Row("M_ITEM", "m_ItemID", q.m_ItemID), "m_TypeValue"), give = tv / 1000 % 1000 > 0 ? tv / 1000 % 1000 : 10;
			Need(Pay(u, q.m_ItemID, give), "item not held");
			t.m_Value = q.m_Value += give;
			Line(u.Id, 501, t.m_UserID, t.m_String, q.m_Value, q.m_Num, q.m_ItemID, t.m_AutoID);
			var rw = new List<object>();
			int thanks = tv % 1000;
			Grant(u, 10, N(M, "DONATION_REWARD_ITEM"), 100 * (thanks > 0 ? thanks : 1), rw);
			u.Prof.m_Donation_Num++;
			u.Prof.m_DonationDatetime = Now();
			return With(Data(u), new { m_state = 0, m_RewardBindList = rw });
		},
		["Friend/ReceiveItem"] = r =>
		{
			var u = r.U;
			var q = u.ReqItem;
			Need(q.m_ItemID != 0 && q.m_TimeLine == r.I("ID"), "no request to receive");
			var rw = new List<object>();
			if (q.m_Value > 0) Grant(u, 10, q.m_ItemID, q.m_Value, rw);
			LineAt(q.m_TimeLine).m_String = "end";
			Line(u.Id, 502, 0, value: q.m_Value, reference: q.m_Num, re: q.m_ItemID, group: q.m_TimeLine);
			q.m_ItemID = q.m_TimeLine = q.m_Num = q.m_Value = 0;
			return With(Data(u), new { m_state = 0, m_RewardBindList = rw });
		},
		["Friend/RequestBattle"] = r =>
		{
			var u = r.U;
			var q = u.ReqBattle;
			Need(q.m_TimeLine == 0 || Clock >= DateTime.Parse(q.m_RequestDatetime).AddMinutes(1), "wait before asking again");
			// m_ReID: the battle type, 16 FRIEND_MULTI (TYPE 1, to all friends) or 15 FRIEND_SINGLE; m_Value: the rooms joined.
			var t = Line(u.Id, 200, r.I("ID"), re: r.I("TYPE") == 1 ? 16 : 15);
			t.m_String = q.m_RoomName = "req_" + u.Id + "_" + t.m_AutoID;
			q.m_ToUserID = r.I("ID");
			q.m_TimeLine = t.m_AutoID;
			q.m_RequestDatetime = Now();
			return With(Data(u), new { m_T_TIME_LINE = t });
		},
		["Friend/ReceiveBattle"] = r =>
		{
			var t = LineAt(r.I("ID"));
			Need(t?.m_Action == 200, "no such battle request", 2);
			t.m_Value++;
			return With(Data(r.U), new { m_T_TIME_LINE = Line(r.U.Id, 201, t.m_UserID, t.m_String, re: t.m_ReID) });
		},
		["Friend/CancelBattle"] = r =>
		{
			if (r.U.ReqBattle.m_TimeLine == r.I("ID")) r.U.ReqBattle = new ReqBattle { m_UserID = r.U.Id, m_RequestDatetime = r.U.ReqBattle.m_RequestDatetime };
			return With(Data(r.U), new { m_T_TIME_LINE = LineAt(r.I("ID")) });
		},
		// A friend away 30 days or more (as FRIEND_DATA.IsComebackTime counts) is called back once.
		["Friend/ComebackRequest"] = r =>
		{
			var (u, o) = Other(r);
			var x = RelOf(u.Id, o.Id);
			Need(x?.m_Status == 3 && x.m_Comeback == 0 && DateTime.TryParse(o.Login.m_LastLoginDatetime, out var last) && (Clock - last).TotalDays >= 30, "no call back");
			x.m_Comeback = 1;
			Line(u.Id, 600, o.Id);
			return new { m_RewardBindList = None };
		},
		// A return (COMEBACK_LOGIN) pays COMEBACK_REWARD once to each caller and to the returner; the receipt
		// (COMEBACK_RECEIVE) groups the return's row under it, so the row reads as received.
		["Friend/ComebackReceive"] = r =>
		{
			var u = r.U;
			var t = LineAt(r.I("ID"));
			Need(t?.m_Action == 601 && (t.m_UserID == u.Id || RelOf(u.Id, t.m_UserID)?.m_Comeback == 2)
				&& !Lines.Any(x => x.m_Action == 602 && x.m_UserID == u.Id && x.m_GroupID == t.m_AutoID), "nothing to receive");
			if (t.m_UserID != u.Id) RelOf(u.Id, t.m_UserID).m_Comeback = 0;
			var g = M["COMEBACK_REWARD"];
			var rw = new List<object>();
			Grant(u, (int)g[0], (int)g[1], (int)g[2], rw);
			Line(u.Id, 602, t.m_UserID, group: t.m_AutoID);
			return With(Data(u), new { m_RewardBindList = rw });
		},
		["Friend/Gift"] = r =>
		{
			var t = LineAt(r.I("ID"));
			Need(t?.m_Action == 400 && t.m_ToUserID == r.U.Id && t.m_Value > 0, "no gift to receive");
			var rw = new List<object>();
			Grant(r.U, 10, t.m_ReID, t.m_Value, rw);
			t.m_Value = 0;
			Line(r.U.Id, 401, t.m_UserID, re: t.m_ReID, group: t.m_AutoID);
			return new { m_RewardBindList = rw };
		},

		//	SNS settings (MODE: 0 get, 1/2 release setting, 4 Twitter, 8 YouTube).
		["Sns"] = r =>
		{
			var s = r.U.Sns;
			switch (r.I("MODE"))
			{
				case 1: s.m_ReleaseSetting_Twitter = r.I("ID"); break;
				case 2: s.m_ReleaseSetting_Youtube = r.I("ID"); break;
				case 4:
					s.m_URL_Twitter = r.S("SNS_URL");
					s.m_AccessToken_Twitter = r.S("TYPE");
					s.m_AccessTokenSecret_Twitter = r.S("NUM");
					long.TryParse(r.S("SNS_TWITTER_ID"), out s.m_TwitterID);
					break;
				case 8: s.m_URL_Youtube = r.S("SNS_URL"); break;
			}
			return new { T_USER_SNS = s };
		},

		//	Tournaments made by players (m_ReturnState: 1 full, 2 closing, 3 not enough tickets).
		["Competitions/GetUIData"] = r => new { m_CompetitionsUI = T("M_COMPETITIONS")[0], m_RewardList = CompeRewards() },
		["Competitions/UserParticipation"] = r =>
			Compe(Parts.FirstOrDefault(x => x.m_UserID == r.I("ID") && !Ended(x.m_EndDatetime, 0))?.m_CompetitionsID ?? 0, r.I("TYPE") == 1),
		// A tournament that is not there is answered as none (a linked tournament's lookup reads it so).
		["Competitions/GetCompeData"] = r => Comps.ElementAtOrDefault(r.I("ID") - 1) != null ? Compe(r.I("ID"), false)
			: new { m_ReturnState = 0, m_CompetitionsData = new Dictionary<string, object> { ["m_Competitions"] = null } },
		["Competitions/GetParticipationList"] = r => Compe(r.I("ID"), true),
		["Competitions/LastRanking"] = r => Compe(r.I("ID"), true),
		["Competitions/GetReward"] = r => new { m_RewardList = CompeRewards() },
		["Competitions/GetRecommendCompeDataList"] = r => new { m_ReturnState = 0, m_CompetitionsList = Comps.Where(c => !Ended(c.m_EndDatetime, 1)).Select(CompeData).ToList() },
		["Competitions/Create"] = r =>
		{
			var u = r.U;
			Need(!Parts.Any(x => x.m_UserID == u.Id && !Ended(x.m_EndDatetime, 0)), "already in a tournament");
			var ui = T("M_COMPETITIONS")[0];
			int k = r.I("CMP_TOTAL");
			int[] tickets = A(ui, "m_UseTicketNum"), totals = A(ui, "m_TotalList");
			Need(k >= 0 && k < tickets.Length && k < totals.Length, "no such prize", 2);
			if (!Pay(u, 302, tickets[k])) return new { m_ReturnState = 3 };
			var start = Clock.AddMinutes(r.I("CMP_START_TIME"));
			var c = new Comp
			{
				m_CompetitionsID = Comps.Count + 1, m_UserID = u.Id, m_StartDatetime = Fmt(start), m_EndDatetime = Fmt(start.AddHours(r.I("CMP_DURING"))),
				m_MaxPlayerNum = r.I("CMP_PLAYER_NUM"), m_MinimumPlayerNum = r.I("NUM"), m_TotalReward = totals[k], m_TotalRewardID = k, m_UseTicket = tickets[k],
				m_Password = r.I("TYPE") == 1 ? Rnd.Next(1000, 10000) : 0, m_CreateDatetime = Now(),
			};
			// The challenge limit holds entries to the maker's strongest unit.
			if (r.I("ID") == 1)
			{
				c.m_PowerLimitClass = u.Units.Max(x => x.m_ClassID);
				c.m_PowerLimitLevel = u.Units.Max(x => x.m_Level);
				c.m_PowerLimitSkill = u.Units.Max(x => x.m_Skill);
			}
			c.m_DynamicLink = Host + "link?tournament=" + c.m_CompetitionsID;
			Comps.Add(c);
			Join(u, c);
			return Compe(c.m_CompetitionsID, true);
		},
		["Competitions/Participation"] = r =>
		{
			var u = r.U;
			var c = Comps.ElementAtOrDefault(r.I("ID") - 1);
			Need(c != null, "no such tournament", 2);
			if (Ended(c.m_EndDatetime, 1)) return new { m_ReturnState = 2 };
			if (Parts.Count(x => x.m_CompetitionsID == c.m_CompetitionsID) >= c.m_MaxPlayerNum) return new { m_ReturnState = 1 };
			Need(c.m_Password == 0 || c.m_Password == r.I("TYPE"), "wrong password");
			Need(!Parts.Any(x => x.m_UserID == u.Id && !Ended(x.m_EndDatetime, 0)), "already in a tournament");
			Join(u, c);
			return Compe(c.m_CompetitionsID, true);
		},
		["Competitions/Secession"] = r => { Parts.RemoveAll(x => x.m_UserID == r.U.Id && !Ended(x.m_EndDatetime, 0)); return new { m_ReturnState = 0 }; },
	};

	//	Rewards: Grant adds to the user and lists what was given as M_REWARD_APPLY.
	static object Rw(int type, int id, int num, object bind = null, object clone = null, double rate = 0, int stop = 0) => new
	{
		m_ApplyType = type, m_ApplyID = id, m_ApplyNum = num, remainStop = stop, apply_rate = rate, m_BindData = bind ?? new { }, m_Clone = clone ?? new { },
	};
	static object Bind(int type, int id) => type switch
	{
		10 => new { m_M_ITEM = Row("M_ITEM", "m_ItemID", id) },
		20 => new { m_M_UNIT_PARAM = Row("M_UNIT_PARAM", "m_UnitID", id) },
		30 => new { m_M_EMBLEM = Row("M_EMBLEM", "m_EmblemID", id) },
		_ => null,
	};
	static List<object> Rewards(JsonNode row, string types, string ids, string nums)
	{
		int[] t = A(row, types), i = A(row, ids), n = A(row, nums);
		return Enumerable.Range(0, t.Length).Select(k => Rw(t[k], i[k], n[k], Bind(t[k], i[k]))).ToList();
	}
	static void Grant(User u, int type, int id, int num, List<object> got)
	{
		switch (type)
		{
			case 10:	// item: 100 (energy) is given as free energy, 110 as the paid count 111
				var it = u.It(id == 100 ? 120 : id == 110 ? 111 : id);
				int max = N(Row("M_ITEM", "m_ItemID", it.m_ItemID), "m_Max");
				it.m_Num = max > 0 ? Math.Min(max, it.m_Num + num) : it.m_Num + num;
				got.Add(Rw(10, id, num, new { m_T_ITEM = it.Copy(), m_M_ITEM = Row("M_ITEM", "m_ItemID", id) }));
				break;
			case 20:	// unit: a new one joins, one already held adds to its overlap (shown as DNA, item 500)
				var p = Row("M_UNIT_PARAM", "m_UnitID", id);
				var x = u.Un(id);
				if (x == null)
				{
					u.Units.Add(x = new Unit { m_UnitID = id, m_ClassID = Math.Max(1, N(p, "m_ClassID")), m_Flag = 1 });
					got.Add(Rw(20, id, 1, new { m_T_UNIT = x.Copy(), m_M_UNIT_PARAM = p }));
				}
				else
				{
					x.m_Overlap += num;
					got.Add(Rw(10, 500, num, new { m_M_ITEM = Row("M_ITEM", "m_ItemID", 500) },
						new { m_ApplyType = 20, m_ApplyID = id, m_ApplyNum = num, m_New = false, m_PlusOverlap = num, m_PlusItem = 0, m_BindData = new { m_T_UNIT = x.Copy(), m_M_UNIT_PARAM = p } }));
				}
				break;
			case 30:	// emblem
				if (!u.Emblems.Contains(id)) u.Emblems.Add(id);
				got.Add(Rw(30, id, 1, new { m_T_EMBLEM = new { m_EmblemID = id }, m_M_EMBLEM = Row("M_EMBLEM", "m_EmblemID", id) }));
				break;
			case 100:	// the whole group
				foreach (var g in T("M_GIFT_REWARD").Where(g => N(g, "m_GroupID") == id).ToList())
					Grant(u, N(g, "m_ApplyType"), N(g, "m_ApplyID"), N(g, "m_ApplyNum") * Math.Max(1, num), got);
				break;
			case 200:	// num weighted picks from the group
				var rows = T("M_GIFT_REWARD").Where(g => N(g, "m_GroupID") == id).ToList();
				for (int k = 0; k < num && rows.Count > 0; k++)
				{
					int roll = Rnd.Next(rows.Sum(g => N(g, "m_Weight")));
					var pick = rows.First(g => (roll -= N(g, "m_Weight")) < 0);
					Grant(u, N(pick, "m_ApplyType"), N(pick, "m_ApplyID"), N(pick, "m_ApplyNum"), got);
				}
				break;
		}
	}
	// Takes n of an item; energy (100) takes the free energy first. False (and nothing taken) if short.
	static bool Pay(User u, int id, int n)
	{
		if (n <= 0) return true;
		if (u.Have(id) < n) return false;
		if (id != 100) { u.It(id == 110 ? 111 : id).m_Num -= n; return true; }
		int free = Math.Min(u.It(120).m_Num, n);
		u.It(120).m_Num -= free;
		u.It(111).m_Num -= n - free;
		return true;
	}
	static void ItemReward(User u, int itemId, List<object> got)
	{
		GrantAll(u, Row("M_ITEM_REWARD", "m_ItemID", itemId), "m_Apply", got);
	}
	// Everything a row gives in its <k>TypeJson / <k>IDJson / <k>NumJson arrays, times over.
	static void GrantAll(User u, JsonNode row, string k, List<object> got, int times = 1)
	{
		int[] t = A(row, k + "TypeJson"), id = A(row, k + "IDJson"), n = A(row, k + "NumJson");
		for (int i = 0; i < t.Length; i++) Grant(u, t[i], id[i], n[i] * times, got);
	}
	// The i-th of what a row gives (a day's stamp, a mission's step).
	static void GrantAt(User u, JsonNode row, int i, List<object> got) => Grant(u, A(row, "m_ApplyTypeJson")[i], A(row, "m_ApplyIDJson")[i], A(row, "m_ApplyNumJson")[i], got);

	//	Unit step-up: NUM steps of the unit's pattern from its current level, skill or class; class
	//	steps use the unit's overlap before the first material (as M_STEP_PTN_LIST.FindStep_Class).
	static object StepUp(Req r, string ptn)
	{
		var u = r.U;
		var x = u.Un(r.I("ID"));
		Need(x != null, "unit not held");
		var p = Row("M_UNIT_PARAM", "m_UnitID", x.m_UnitID);
		int steps = Math.Max(1, r.I("NUM", 1)), coin = 0, chips = 0, overlap = 0;
		var cost = new Dictionary<int, int>();
		for (int k = 0; k < steps; k++)
		{
			int step = (ptn == "m_PTN_ID_Level" ? x.m_Level : ptn == "m_PTN_ID_Skill" ? x.m_Skill : x.m_ClassID) + k;
			var s = T("M_STEP_PTN").FirstOrDefault(q => N(q, "m_Ptn") == N(p, ptn) && N(q, "m_Step") == step);
			Need(s != null, "already at the top");
			int[] ids = A(s, "m_Material_ItemIDJson"), nums = A(s, "m_Material_ItemNumJson");
			for (int i = 0; i < ids.Length && i < nums.Length; i++)
			{
				// Level materials are shifted by the unit's feature (M_STEP_PTN_LIST.FindStep_Level).
				int id = ptn == "m_PTN_ID_Level" ? ids[i] + N(p, "m_Feature") * 10 : ids[i], need = nums[i];
				if (ptn == "m_PTN_ID_Class" && i == 0)
				{
					int o = Math.Min(x.m_Overlap - overlap, need);
					overlap += o;
					need -= o;
				}
				cost[id] = cost.GetValueOrDefault(id) + need;
			}
			coin += N(s, "m_Material_Coin_Num");
			chips += N(s, "m_Reward_Num");
		}
		cost[30] = cost.GetValueOrDefault(30) + coin;
		Need(cost.All(c => u.Have(c.Key) >= c.Value), "not enough materials");
		foreach (var c in cost) Pay(u, c.Key, c.Value);
		x.m_Overlap -= overlap;
		if (ptn == "m_PTN_ID_Level") x.m_Level += steps;
		else if (ptn == "m_PTN_ID_Skill") x.m_Skill += steps;
		else x.m_ClassID += steps;
		u.It(10000).m_Num += chips;
		// A step-up in the tutorial moves it on as the client does (STEPUP 50 to 60, SKILLUP 75 to 80, CLASSUP 85 to 90).
		int tutorial = ptn == "m_PTN_ID_Level" ? 50 : ptn == "m_PTN_ID_Skill" ? 75 : 85;
		if (u.Prof.m_TutorialFlag == tutorial) u.Prof.m_TutorialFlag = tutorial == 50 ? 60 : tutorial + 5;
		return new { m_T_UNIT = x, m_T_ITEM_LIST = cost.Keys.Append(10000).Distinct().Select(u.It).ToList() };
	}

	//	Battle result: records the client's outcome and pays what the master says for it.
	static object BattleResult(Req r)
	{
		var u = r.U;
		int type = r.I("ID"), res = r.I("BTL_RESLUT"), c = r.I("BTL_CHAPTER"), e = r.I("BTL_EPISODE");
		string room = r.S("BTL_ROOM");
		u.Playing = ("", 0, "");
		if (type == 1 && res == 1) Need(e >= 1 && e <= States(u, c).Length && States(u, c)[e - 1] >= 1, "episode not open");
		var rec = u.RecOf(type);
		if (res == 1) { rec.m_Win++; rec.m_WinningStreak++; rec.m_LossingStreak = 0; }
		else if (res == 2) { rec.m_Lose++; rec.m_LossingStreak++; rec.m_WinningStreak = 0; }
		else rec.m_Draw++;
		rec.m_WeeklyCount++;
		rec.m_UpdateDatetime = Now();
		if (u.Un(r.I("BTL_MVP")) is Unit mvp) mvp.m_MVP++;

		var rw = new List<object>();
		object capsule = null;
		int slot = -1, delta = 0, add = 0, point = 0;
		bool limit = false, chapterClear = false;
		if (type == 1 && res == 1)
		{
			// Story win: CLEAR, or COMPLETE with all three of king, guard and healer standing; opens the next episode or chapter.
			var s = States(u, c);
			bool first = s[e - 1] < 2;
			s[e - 1] = Math.Max(s[e - 1], r.I("BTL_STAR") >= 3 ? 3 : 2);
			if (e < s.Length && s[e] == 0) s[e] = 1;
			StoryDecks(u, c)[e - 1] = r.I("BTL_SLOT");
			if (first)
			{
				GrantAll(u, Episode(c, e), "m_First", rw);
				if (s.All(x => x >= 2) && Episode(c + 1, 1) != null)
				{
					chapterClear = true;
					u.Chapter = Math.Max(u.Chapter, c + 1);
					var next = States(u, c + 1);
					next[0] = Math.Max(next[0], 1);
				}
			}
		}
		else if (type == 10 || type == 12)
		{
			// Arena and free match: points by the rank's rates, promotion at m_PromotedValue; arena wins
			// pay coins and a treasure capsule up to the daily limit.
			var a = u.Arena;
			var ab = Row("M_ARENA_BATTLE", "m_RankID", a.m_RankID);
			delta = res == 1 ? (int)Math.Round(10 * F(ab, "m_PointRate_Win")) : res == 2 ? -(int)Math.Round(10 * F(ab, "m_PointRate_Lose")) : 0;
			delta = Math.Max(delta, -a.m_Point);
			a.m_PrePoint = a.m_Point;
			a.m_Point += delta;
			a.m_MaxPoint = Math.Max(a.m_MaxPoint, a.m_Point);
			a.m_UpdateDatetime = Now();
			u.Prof.m_TotalArenaPoint += Math.Max(0, delta);
			if (N(ab, "m_PromotedValue") > 0 && a.m_Point >= N(ab, "m_PromotedValue") && Row("M_ARENA_BATTLE", "m_RankID", a.m_RankID + 1) != null)
			{
				a.m_PreRankID = a.m_RankID++;
				a.m_MaxRankID = Math.Max(a.m_MaxRankID, a.m_RankID);
				a.m_Point = 0;
				a.m_RankingRewardFlag = 4;
			}
			u.It(10).m_Num = point = a.m_Point;
			if (type == 10 && res == 1)
			{
				limit = u.RewardCount >= N(M, "REWARD_LIMIT");
				if (!limit)
				{
					u.RewardCount++;
					u.RewardDate = Now();
					Grant(u, 10, 30, N(ab, "m_RewardMain"), rw);
					slot = Array.IndexOf(u.CapItem, 0);
					if (slot >= 0)
					{
						u.CapItem[slot] = N(ab, "m_RewardCapsule");
						u.CapRank[slot] = a.m_RankID;
						capsule = Rw(10, u.CapItem[slot], 1, Bind(10, u.CapItem[slot]));
					}
				}
			}
		}
		else if (type == 30)
		{
			// Tutorial battle: BATTLE_1 moves on to CAPUSEL with the capsule that step opens, BATTLE_3 to SKILLUP_REWARD.
			if (u.Prof.m_TutorialFlag == 20 && (slot = Array.IndexOf(u.CapItem, 0)) >= 0)
			{
				u.CapItem[slot] = N(Row("M_ARENA_BATTLE", "m_RankID", u.Arena.m_RankID), "m_RewardCapsule");
				u.CapRank[slot] = u.Arena.m_RankID;
				capsule = Rw(10, u.CapItem[slot], 1, Bind(10, u.CapItem[slot]));
			}
			u.Prof.m_TutorialFlag = u.Prof.m_TutorialFlag == 20 ? 40 : u.Prof.m_TutorialFlag == 60 ? 70 : u.Prof.m_TutorialFlag;
		}
		else if (type == 25)
		{
			// Tournament: 3 points a win, 1 a draw.
			var part = Parts.FirstOrDefault(x => x.m_UserID == u.Id && x.m_CompetitionsID == r.I("BTL_RANK"));
			add = res == 1 ? 3 : res == 0 ? 1 : 0;
			if (part != null) { part.m_WinPoint += add; part.m_Participation++; part.m_UpdateDatetime = Now(); point = part.m_WinPoint; }
		}
		else if (type == 26)
		{
			// Limited event: wins are counted, each paying the rewards of its count.
			if (res == 1)
			{
				foreach (var x in M["EVENT_REWARD"].AsArray().Where(x => (int)x[3] == u.EventPoint)) Grant(u, (int)x[0], (int)x[1], (int)x[2], rw);
				u.EventPoint++;
				add = 1;
			}
			point = u.EventPoint;
		}

		// The record (history, world battles) and the uploaded replay.
		var logs = Starts.GetValueOrDefault(room) ?? new List<LogStart>();
		if (!logs.Any(x => x.m_UserID == u.Id))
			logs.Add(new LogStart { m_UserID = u.Id, m_Emblem = u.Prof.m_Emblem, m_DisplayName = u.Prof.m_DisplayName, m_RoomName = room });
		int team = logs.First(x => x.m_UserID == u.Id).m_TeamID;
		if (!logs.Any(x => x.m_TeamID != team))
		{
			Users.TryGetValue(r.I("BTL_OPPID", -1), out var opp);
			logs.Add(new LogStart { m_UserID = opp?.Id ?? 0, m_Emblem = opp?.Prof.m_Emblem ?? 1, m_TeamID = 1 - team, m_DisplayName = opp?.Prof.m_DisplayName ?? "CPU", m_RoomName = room });
		}
		var record = new Record
		{
			m_LOG_RESULT = new LogResult { m_UserID = u.Id, m_BattleType = type, m_Result = res, m_Score = r.I("BTL_SCORE"), m_ReplayVer = r.I("BTL_REPLAY_VER"), m_Datetime = Now(), m_RoomName = room },
			m_PLAYER_LIST = logs.Select(x => new Player { m_LOG = x, m_T_USER_PROFILE = Users.TryGetValue(x.m_UserID, out var o) ? o.Prof : new Prof { m_UserID = x.m_UserID, m_DisplayName = x.m_DisplayName, m_Emblem = x.m_Emblem } }).ToList(),
			m_WORLD_BATTLE_LOG = new WorldLog { m_RankID = u.Arena.m_RankID, m_UpdateDatetime = Now() },
		};
		if (r.S("BTL_REPLAY_DATA") != "")
		{
			Replays[u.Id + "_" + room] = r.S("BTL_REPLAY_DATA");
			record.m_WORLD_BATTLE_LOG.m_LogID = NextLog++;
			// A friend battle's end goes on the time line, its replay offered to friends.
			if (type == 15 || type == 16) Line(u.Id, 202, r.I("BTL_OPPID"), room, r.I("BTL_REPLAY_VER"), re: type);
		}
		Records.Add(record);

		return new
		{
			m_RewardLimit = limit,
			m_ClearFlag_Chapter = chapterClear,
			m_ClearFlag_Episode = type == 1 && res == 1,
			m_ArenaPoint = delta,
			m_rewardCupsule = slot,
			m_rewardCapsuleGet = type == 10 && res == 1 && !limit && slot < 0,
			m_BattlePoint = point,
			m_AddBattlePoint = add,
			m_mainRewardData = rw,
			m_rewardCapsuleObj = capsule ?? new { },
			m_chanceRewardData = ChanceReward(u, room, res == 1),
			m_FRIEND_INFO = FriendInfo(u),
			// Real players met in the battle that are not yet linked to this user.
			m_CanFriendList = Ints(r.S("BTL_FOLLOW")).Where(i => i != u.Id && Users.ContainsKey(i) && RelOf(u.Id, i) == null).Select(i => Users[i].Prof).ToList(),
		};
	}

	//	Chances (M_CHANCE_SYSTEM): each comes up in an arena battle when the user's count of it, raised by its
	//	m_ChancePer (of 10000) at each arena matching, reaches 10000; one a battle, kept for its room.
	static readonly Dictionary<string, JsonNode> RoomChances = new();
	static object NewChance(User u, int type, string room)
	{
		if (type != 10) return new { };
		JsonNode hit = null;
		foreach (var c in T("M_CHANCE_SYSTEM"))
		{
			var b = u.Blk("chance" + N(c, "m_ChanceID"));
			b.m_Value += N(c, "m_ChancePer");
			if (hit == null && b.m_Value >= 10000) { b.m_Value -= 10000; hit = c; }
		}
		if (hit != null) RoomChances[room] = hit;
		return ChanceOf(room);
	}
	static object ChanceOf(string room) => RoomChances.TryGetValue(room, out var c) ? new
	{
		m_CHANCE_DATA = new { m_DeveloperID = 0, m_M_CHANCE_SYSTEM = c, m_T_CHANCE_SYSTEM = new { m_ChanceID = N(c, "m_ChanceID"), m_ChanceValue = 0, m_ChanceData = "[]" }, m_ChanceDataTo = "", m_ChanceDataFrom = "" },
	} : new { };
	// The chance's win or lose reward, paid once with the battle's result.
	static List<object> ChanceReward(User u, string room, bool win)
	{
		var rw = new List<object>();
		if (!RoomChances.Remove(room, out var c)) return rw;
		GrantAll(u, c, win ? "m_Win" : "m_Lose", rw);
		return rw;
	}

	//	CPU players: their profile and units, at the level of the user's strongest unit.
	static object Npc(User u, int i)
	{
		int id = 900001 + i % M["NPC_NAMES"].AsArray().Count, level = u.Units.Max(x => x.m_Level);
		Unit Make(int unit) => new() { m_UnitID = unit, m_ClassID = Math.Max(1, N(Row("M_UNIT_PARAM", "m_UnitID", unit), "m_ClassID")), m_Level = level };
		int[] main = Ints(u.Prof.m_MainUnitIDJson);
		return new
		{
			m_T_USER_PROFILE = new Prof { m_UserID = id, m_DisplayName = NpcName(id), m_Emblem = 1 },
			m_T_ARENA_RANK = new Arena { m_UserID = id, m_RankID = u.Arena.m_RankID, m_Point = u.Arena.m_Point, m_TacNameID = N(M["NEW_USER"], "tac") },
			m_ArenaPoint = u.Arena.m_Point,
			m_KGH = new[] { main[0], main[2], main[1] }.Select(Make).ToList(),
			m_Deck = Ints(M["NEW_USER"]["deck"].ToJsonString()).Select(Make).ToList(),
		};
	}
	static string NpcName(int id) => id > 900000 ? (string)M["NPC_NAMES"][(id - 900001) % M["NPC_NAMES"].AsArray().Count] : "CPU";
	// The points a battle shows: event wins, tournament points, else arena points.
	static int Points(User u, int type, int general) => type == 26 ? u.EventPoint
		: type == 25 ? Parts.FirstOrDefault(x => x.m_UserID == u.Id && x.m_CompetitionsID == general)?.m_WinPoint ?? 0 : u.Arena.m_Point;

	//	Helpers of the handlers above.
	static Deck DeckOf(Req r)
	{
		Need(r.I("BTL_DECK", -1) >= 0 && r.I("BTL_DECK", -1) < r.U.Decks.Count, "no such deck", 2);
		return r.U.Decks[r.I("BTL_DECK")];
	}
	static (User u, User o) Other(Req r)
	{
		Need(Users.TryGetValue(r.I("ID"), out var o) && o != r.U, "unknown user", 1);
		return (r.U, o);
	}
	static object ProfileUser(User me, User o)
	{
		var deck = Ints(o.Decks[o.Prof.m_DeckSelected].m_UnitIDJson);
		return new
		{
			m_UserCode = o.Code,
			m_T_USER_PROFILE = o.Prof,
			m_T_ARENA_RANK = o.Arena,
			m_T_FRIEND = RelOf(me.Id, o.Id) ?? new Rel { m_UserID = me.Id, m_ToUserID = o.Id },
			m_FRIEND_INFO = FriendInfo(o),
			m_RANK_ARENA_RANK = new { m_RankID = o.Arena.m_RankID, m_TotalMember = Users.Values.Count(x => x.Arena.m_RankID == o.Arena.m_RankID), m_PreTotalMember = 0, m_UpdateDatetime = Now() },
			m_T_DECK = o.Decks[o.Prof.m_DeckSelected],
			m_T_KHG_UNIT = Ints(o.Prof.m_MainUnitIDJson).Select(o.Un).Where(x => x != null).ToList(),
			m_T_DECK_UNIT = deck.Select(o.Un).Where(x => x != null).ToList(),
			m_UnitNum = o.Units.Count,
			m_WinPoint = o.Arena.m_Point,
			m_Coin = o.Have(30),
			m_EnergyPay = o.Have(111),
			m_EnergyFree = o.Have(120),
			m_T_BATTLE_ARENA = o.RecOf(10),
			m_T_USER_SNS = o.Sns,
		};
	}
	static List<Present> Page(User u, int type, int page)
	{
		int size = N(M, "PRESENT_PAGE");
		return u.Presents.Where(p => (p.m_PresentStatus == 0) == (type == 0)).OrderByDescending(p => p.m_PresentID).Skip(page * size).Take(size).ToList();
	}
	static object PresentPage(User u, int type, int page)
	{
		int size = N(M, "PRESENT_PAGE"), count = u.Presents.Count(p => (p.m_PresentStatus == 0) == (type == 0));
		return new
		{
			m_IsPresentBatch = u.Presents.Any(p => p.m_PresentStatus == 0),
			m_PresentList = Page(u, type, page).Select(p => new { m_T_PRESENT = p, m_REASON_TITLE = Msg(p.Title), m_REASON_COMMENT = Msg(p.Title), m_T_USER_PROFILE = new Prof() }).ToList(),
			m_PageData = new { m_PageNow = page, m_PageMax = (count + size - 1) / size, m_DispNum = size, m_Count = count },
		};
	}
	static object TimeBonus(User u, bool take)
	{
		var g = Row("M_GIFT", "m_GiftID", 2);
		var b = u.Blk("time");
		b.m_BlockID = 2;
		if (b.m_UpdateDatetime == "") b.m_UpdateDatetime = Now();
		var rw = new List<object>();
		if (take)
		{
			int chests = Math.Min(2, (int)(Clock - DateTime.Parse(b.m_UpdateDatetime)).TotalMinutes / (Math.Max(1, N(g, "m_RequirementWork")) * 60));
			Need(chests > 0, "no bonus yet");
			GrantAll(u, g, "m_Apply", rw, chests);
			b.m_Value += chests;
			b.m_UpdateDatetime = Now();
		}
		return With(Data(u), new { m_TimeBonusList = new[] { new { m_M_GIFT = g, m_T_BLOCK = b } }, m_RewardList = rw });
	}
	static object GachaDetail(User u, JsonNode g)
	{
		// The line-up: each group the gacha draws from, with its odds in percent.
		var rows = A(g, "m_ApplyIDJson").Distinct().SelectMany(id => T("M_GIFT_REWARD").Where(x => N(x, "m_GroupID") == id)).ToList();
		double total = Math.Max(1, rows.Sum(x => N(x, "m_Weight")));
		return new
		{
			m_GachaData = new { m_M_GACHA = g, m_T_BLOCK = u.Blocks.GetValueOrDefault("gacha" + N(g, "m_GachaID")) },
			m_GachaStamp = None,
			m_RewardList = rows.Select(x => Rw(N(x, "m_ApplyType"), N(x, "m_ApplyID"), N(x, "m_ApplyNum"), Bind(N(x, "m_ApplyType"), N(x, "m_ApplyID")), null, N(x, "m_Weight") * 100 / total)).ToList(),
		};
	}
	// A daily (PERIOD_DAY) shop limit starts over each day.
	static Block ShopBlock(User u, JsonNode s)
	{
		var b = u.Blk("shop" + N(s, "m_ShopID"));
		b.m_BlockID = N(s, "m_ShopID");
		if (N(s, "m_BlockType") == 2 && !b.m_UpdateDatetime.StartsWith(Today())) b.m_Value = b.m_Step = 0;
		b.m_UpdateDatetime = Now();
		return b;
	}
	static List<object> Shops(User u, int type) =>
		T("M_SHOP").Where(s => N(s, "m_ShopType") == type).Select(s => (object)new { m_M_SHOP = s, m_T_BLOCK = ShopBlock(u, s) }).ToList();
	static Block QuestBlock(User u, JsonNode q)
	{
		var b = u.Blk("quest" + N(q, "m_QuestID"));
		b.m_BlockID = N(q, "m_QuestID");
		// A daily, weekly or monthly mission (m_BlockType 2, 3, 4) starts over once its period has turned since the last claim.
		if (b.m_UpdateDatetime != "" && DateTime.Parse(b.m_UpdateDatetime) < PeriodStart(N(q, "m_BlockType"))) b.m_Step = 0;
		b.m_Value = N(q, "m_TypeMajor") switch { 1 => u.Login.m_LoginDayNum, 2 => u.Battles.Values.Sum(x => x.m_Win), 3 => u.Units.Count, _ => 0 };
		return b;
	}
	static DateTime PeriodStart(int blockType) => blockType switch
	{
		2 => DateTime.Today,
		3 => DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7)),
		4 => DateTime.Today.AddDays(1 - DateTime.Today.Day),
		_ => DateTime.MinValue,
	};
	// The missions open now (a period mission only between its dates).
	static List<object> Quests(User u) => T("M_QUEST").Where(q => InTime(Str(q, "m_StartDatetime"), Str(q, "m_EndDatetime"))).Select(q => (object)new { m_M_QUEST = q, m_T_BLOCK = QuestBlock(u, q) }).ToList();
	static int TB2Max() => T("M_STORY_SCENARIO").Where(x => N(x, "m_Type") == 1).Select(x => N(x, "m_Chapter")).DefaultIfEmpty(0).Max();
	static object TB2(User u) => new
	{
		m_StoryScenario = T("M_STORY_SCENARIO").Where(x => N(x, "m_Type") == 1).ToList(),
		m_StoryData = new { m_UserID = u.Id, m_Chapter = u.TB2, m_UpdateDatetime = Now() },
		m_StoryChapterMax = TB2Max(),
	};
	static object Ranking(Req r, bool aroundMe)
	{
		var u = r.U;
		var list = Users.Values.Where(x => x.Arena.m_RankID == r.I("ID", u.Arena.m_RankID)).OrderByDescending(x => x.Arena.m_Point).ToList();
		for (int i = 0; i < list.Count; i++) list[i].Arena.m_Ranking = i + 1;
		return new
		{
			m_T_ARENA_RANK = u.Arena,
			m_DefaultTab = r.I("TYPE"),
			m_RankingRewardFlag = u.Arena.m_RankingRewardFlag,
			m_RankingList = list.Skip(aroundMe ? Math.Max(0, list.IndexOf(u) - 5) : 0).Take(50).Select(x => new { m_T_ARENA_RANK = x.Arena, m_T_USER_PROFILE = x.Prof }).ToList(),
			m_RewardList = None,
		};
	}
	static bool Ended(string end, int hoursBefore) => Clock > DateTime.Parse(end).AddHours(-hoursBefore);
	static void Join(User u, Comp c) => Parts.Add(new Part { m_UserID = u.Id, m_CompetitionsID = c.m_CompetitionsID, m_EntryDatetime = Now(), m_UpdateDatetime = Now(), m_EndDatetime = c.m_EndDatetime });
	static object CompeData(Comp c) => new { m_UserProfile = Users[c.m_UserID].Prof, m_Competitions = c };
	static List<object> CompeRewards() => M["COMPE_REWARD"].AsArray().Select(x => Rw((int)x[0], (int)x[1], (int)x[2], Bind((int)x[0], (int)x[1]), null, (int)x[3])).ToList();
	static object Compe(int id, bool withPlayers)
	{
		var c = Comps.ElementAtOrDefault(id - 1);
		var players = c == null || !withPlayers ? new List<Part>() : Parts.Where(x => x.m_CompetitionsID == id).OrderByDescending(x => x.m_WinPoint).ToList();
		for (int i = 0; i < players.Count; i++) players[i].m_Ranking = i + 1;
		return new
		{
			m_ReturnState = 0,
			m_CompetitionsData = c == null ? null : CompeData(c),
			m_CompeParticipantData = players.Select(x => new { m_UserProfile = Users[x.m_UserID].Prof, m_CompeParticipant = x, m_BattleDatetime = "", m_BattleRoom = "", m_BattleType = 0 }).ToList(),
			m_CompetitionsList = None,
			m_RewardList = CompeRewards(),
		};
	}
}
