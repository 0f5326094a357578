// Stand-in for the game's server: the state it keeps in memory, one User per signed-up player plus
// the shared friend links, time line, tournaments and battle records. The record classes carry the
// field names the client's data classes read (T_USER_PROFILE, T_DECK, T_UNIT_DATA, T_ITEM, ...).
using System.Text.Json.Serialization;

class Login { public int m_LoginNum, m_LoginDayNum, m_LoginDayRunning, m_LoginDayInterval; public string m_LastLoginDatetime = ""; }
class Prof
{
	public int m_UserID;
	public string m_DisplayName = "";
	public int m_Language;
	public string m_MainUnitIDJson = "[1,3,5]";
	public int m_Emblem, m_DeckSelected, m_TotalArenaPoint, m_Donation_Num;
	public string m_DonationDatetime = "", m_PresentDatetime = "";
	public uint m_NewsFlag;
	public int m_TutorialFlag, m_OneshotTutorialFlag;
	public string m_TwitterProfileImageURL = "";
}
class Personal { public int m_UserID; public string m_Birthday = "0001-01-01"; }
class Deck { public int m_DeckID; public string m_Name = "", m_UnitIDJson = "[]"; }
class Unit
{
	public int m_UnitID, m_ClassID = 1, m_Level = 1, m_Skill = 1, m_Overlap, m_MVP;
	public uint m_Flag;
	public Unit Copy() => (Unit)MemberwiseClone();
}
class Item
{
	public int m_ItemID, m_Num;
	public string m_ExpireDatetime = "";
	public Item Copy() => (Item)MemberwiseClone();
}
class Rec { public int m_UserID, m_BattleType, m_WeeklyCount, m_Win, m_Lose, m_Draw, m_WinningStreak, m_LossingStreak; public string m_UpdateDatetime = ""; }
class Arena
{
	public int m_UserID, m_RankID = 1, m_Ranking, m_Point, m_PreRankID, m_PrePoint, m_MaxRankID = 1, m_MaxPoint, m_TacNameID, m_RankingRewardFlag;
	public string m_UpdateDatetime = "";
}
class ReqItem { public int m_UserID, m_ItemID, m_TimeLine, m_Num, m_Value; public string m_RequestDatetime = ""; }
class ReqBattle { public int m_UserID, m_ToUserID, m_TimeLine; public string m_RoomName = "", m_RequestDatetime = ""; }
class Sns
{
	public int m_UserID, m_ReleaseSetting_Twitter, m_ReleaseSetting_Youtube;
	public string m_URL_Twitter = "", m_URL_Youtube = "", m_AccessToken_Twitter = "", m_AccessTokenSecret_Twitter = "";
	public long m_TwitterID;
}
class Block { public int m_UserID, m_BlockID, m_Value, m_Reference, m_Step; public string m_UpdateDatetime = ""; }
class Present
{
	public int m_PresentID, m_PresentStatus;
	public string m_StartDatetime = "", m_EndDatetime = "", m_UpdateDatetime = "", m_ApplyTypeJson = "[]", m_ApplyIDJson = "[]", m_ApplyNumJson = "[]";
	[JsonIgnore] public string Title = "";
}
class FInfo { public int m_MaxFriend, m_MaxPending, m_NumFrined, m_NumApplying, m_NumPending; }
class Rel
{
	// m_Status: 1 they applied (PENDING: awaiting my approval), 2 I applied (APPLYING), 3 friends (T_FRIEND.eStatus,
	// as the friend list, its rows and the time line read it); m_Comeback: 1 called back, 2 back (the return's
	// reward waits), 0 again once received
	public int m_UserID, m_ToUserID, m_Status, m_Favorite, m_Comeback;
	public string m_LinkDatetime = "", m_UpdateDatetime = "";
}
class TL { public int m_AutoID, m_UserID, m_Action, m_ToUserID, m_GroupID, m_ReID, m_Value, m_Reference; public string m_Datetime = "", m_String = ""; }
class Comp
{
	public int m_CompetitionsID, m_UserID, m_MaxPlayerNum, m_MinimumPlayerNum, m_TotalReward, m_TotalRewardID, m_PowerLimitClass, m_PowerLimitLevel,
		m_PowerLimitSkill, m_UseTicket, m_Password;
	public string m_StartDatetime = "", m_EndDatetime = "", m_CreateDatetime = "", m_DynamicLink = "";
}
class Part { public int m_UserID, m_CompetitionsID, m_WinPoint, m_Ranking, m_Participation; public string m_EntryDatetime = "", m_UpdateDatetime = "", m_EndDatetime = ""; }
class LogStart { public int m_UserID, m_Emblem, m_TeamID; public string m_DisplayName = "", m_RoomName = "", m_DeckUnitJson = ""; }
class LogResult { public int m_UserID, m_BattleType, m_Result, m_Score, m_ReplayVer; public string m_Datetime = "", m_RoomName = ""; }
class Player { public LogStart m_LOG; public Prof m_T_USER_PROFILE; }
class WorldLog { public int m_RankID; public long m_LogID; public int m_ViewCount; public string m_UpdateDatetime = ""; }
class Record { public LogResult m_LOG_RESULT; public List<Player> m_PLAYER_LIST = new(); public WorldLog m_WORLD_BATTLE_LOG = new(); }

class User
{
	public int Id, Invites, TB2, EventPoint, RewardCount, Chapter = 1;
	public string Cnet = "", Code = "", Pass = "", Social = "", Token = "", Link = "", LinkChance = "", Introducer = "", RewardDate = "", BonusDay = "";
	public Login Login = new();
	public Prof Prof = new();
	public Personal Personal = new();
	public Arena Arena = new();
	public Sns Sns = new();
	public ReqItem ReqItem = new();
	public ReqBattle ReqBattle = new();
	public (string Room, int Type, string Date) Playing = ("", 0, "");	// the battle from its start to its result, for watching
	public List<Deck> Decks = new();
	public List<Unit> Units = new();
	public List<Item> Items = new();
	public List<int> Emblems = new();
	public List<Present> Presents = new();
	public Dictionary<int, Rec> Battles = new();
	public Dictionary<string, Block> Blocks = new();
	public Dictionary<int, int[]> Story = new(), StoryDeck = new();
	// Treasure capsule slots: rank and capsule item per slot (T_CAPSULE).
	public int[] CapRank = new int[6], CapItem = new int[6];

	public Item It(int id)
	{
		var it = Items.Find(x => x.m_ItemID == id);
		if (it == null) Items.Add(it = new Item { m_ItemID = id });
		return it;
	}
	// Energy (100) is the free (120) plus the paid (111) count; 110 stands for 111.
	public int Have(int id) => id == 100 ? It(120).m_Num + It(111).m_Num : It(id == 110 ? 111 : id).m_Num;
	public Unit Un(int id) => Units.Find(x => x.m_UnitID == id);
	public Rec RecOf(int type) => Battles.TryGetValue(type, out var r) ? r : Battles[type] = new Rec { m_UserID = Id, m_BattleType = type };
	public Block Blk(string key) => Blocks.TryGetValue(key, out var b) ? b : Blocks[key] = new Block { m_UserID = Id };
}

static partial class Server
{
	static readonly Dictionary<int, User> Users = new();
	static readonly Dictionary<(int, int), Rel> Rels = new();
	static readonly List<TL> Lines = new();
	static readonly List<Comp> Comps = new();
	static readonly List<Part> Parts = new();
	static readonly List<Record> Records = new();
	static readonly Dictionary<string, List<LogStart>> Starts = new();
	static readonly Dictionary<string, string> Replays = new();
	static readonly List<string> BattleLogs = new();
	static int NextUser = 10001, NextPresent = 1;
	static long NextLog = 1;

	static User NewUser(string name, int language)
	{
		var n = M["NEW_USER"];
		var u = new User { Id = NextUser++, Cnet = Guid.NewGuid().ToString("N") };
		u.Code = (u.Id * 7919L % 900000000 + 100000000).ToString();
		u.Emblems.AddRange(Ints(n["emblems"].ToJsonString()));
		u.Prof = new Prof { m_UserID = u.Id, m_DisplayName = name, m_Language = language, m_Emblem = u.Emblems.FirstOrDefault(), m_TutorialFlag = 1 };	// the tutorial from its start (eTutorial.START)
		u.Personal.m_UserID = u.Arena.m_UserID = u.Sns.m_UserID = u.ReqItem.m_UserID = u.ReqBattle.m_UserID = u.Id;
		u.Arena.m_TacNameID = N(n, "tac");
		foreach (int id in Ints(n["units"].ToJsonString()))
			u.Units.Add(new Unit { m_UnitID = id, m_ClassID = Math.Max(1, N(Row("M_UNIT_PARAM", "m_UnitID", id), "m_ClassID")) });
		for (int d = 0; d < N(n, "decks"); d++) u.Decks.Add(new Deck { m_DeckID = d, m_UnitIDJson = n["deck"].ToJsonString() });
		foreach (var it in n["items"].AsArray()) u.It((int)it[0]).m_Num = (int)it[1];
		u.It(40).m_ExpireDatetime = Now();
		u.Prof.m_NewsFlag |= 1;	// news bit 0: the news (posted before any user signs up) is unread
		foreach (var p in n["presents"].AsArray())
			u.Presents.Add(new Present { m_PresentID = NextPresent++, Title = (string)p[0], m_ApplyTypeJson = (string)p[1], m_ApplyIDJson = (string)p[2], m_ApplyNumJson = (string)p[3], m_StartDatetime = Now(), m_UpdateDatetime = Now() });
		Users[u.Id] = u;
		return u;
	}

	// Time-driven changes, applied before each request: stars come back one per hour up to the cap
	// (as Menu_StarRecovery counts them), the hour counted from when they fell below it (at the cap
	// the clock stands at now), and the daily arena reward count starts over each day.
	static void Tick(User u)
	{
		var star = u.It(40);
		int cap = N(Row("M_ITEM", "m_ItemID", 40), "m_TypeValue");
		if (star.m_ExpireDatetime == "" || star.m_Num >= cap) star.m_ExpireDatetime = Now();
		int hours = (int)(Clock - DateTime.Parse(star.m_ExpireDatetime)).TotalHours;
		if (star.m_Num < cap && hours > 0)
		{
			star.m_Num = Math.Min(cap, star.m_Num + hours);
			star.m_ExpireDatetime = star.m_Num < cap ? Fmt(DateTime.Parse(star.m_ExpireDatetime).AddHours(hours)) : Now();
		}
		if (u.RewardDate != "" && !u.RewardDate.StartsWith(Today())) u.RewardCount = 0;
	}

	// The user data that T_USER_DATA reads (LoadUser, and every answer it is handed).
	static object Data(User u) => new
	{
		m_UserCode = u.Code,
		m_InquiryID = u.Code,
		m_UserID = u.Id,
		m_ConnectionID = u.Cnet,
		m_FirebaseTokenID = u.Token,
		m_Access = 0,
		m_NGWordCode = 0,
		m_InviteCount = u.Invites,
		m_DynamicLink = u.Link,
		m_DynamicLink_ChanceBattle = u.LinkChance,
		m_T_USER_LOGIN = u.Login,
		m_T_USER_PROFILE = u.Prof,
		m_T_USER_PERSONAL = u.Personal,
		m_T_DECK = u.Decks,
		m_T_UNIT = u.Units,
		m_T_BATTLE = u.Battles.Values,
		m_T_ITEM = u.Items,
		m_T_EMBLEM = u.Emblems.Select(e => new { m_EmblemID = e }),
		m_T_REQUEST_ITEM = u.ReqItem,
		m_T_REQUEST_BATTLE = u.ReqBattle,
		m_T_CAPSULE = new { m_RankJson = J(u.CapRank), m_RewardJson = J(u.CapItem) },
		m_T_MATCHING = new { m_ProtectJson = "[]", m_PublicJson = "[]", m_UpdateDatetime = u.RewardDate == "" ? Now() : u.RewardDate, m_RewardCount = u.RewardCount, m_ChancePoint = 0 },
		m_T_ARENA_RANK = u.Arena,
		m_RANK_ARENA_RANK = new { m_RankID = u.Arena.m_RankID, m_TotalMember = Users.Values.Count(x => x.Arena.m_RankID == u.Arena.m_RankID), m_PreTotalMember = 0, m_UpdateDatetime = Now() },
		m_T_STORY_BATTLE = StoryOf(u, u.Chapter),
		m_FRIEND_INFO = FriendInfo(u),
		m_T_USER_SNS = u.Sns,
	};

	//	Story progress per chapter: an eState per episode (0 lock, 1 open, 2 clear, 3 complete).
	static int[] States(User u, int chapter)
	{
		if (!u.Story.TryGetValue(chapter, out var s))
		{
			u.Story[chapter] = s = new int[T("M_STORY_BATTLE").Count(x => N(x, "m_Chapter") == chapter && N(x, "m_Episode") > 0)];
			if (chapter == 1 && s.Length > 0) s[0] = 1;
		}
		return s;
	}
	static int[] StoryDecks(User u, int chapter)
	{
		if (!u.StoryDeck.TryGetValue(chapter, out var d)) u.StoryDeck[chapter] = d = Enumerable.Repeat(-1, States(u, chapter).Length).ToArray();
		return d;
	}
	static object StoryOf(User u, int chapter) => new
	{
		m_UserID = u.Id,
		m_Chapter = chapter,
		m_EpisodeStateJson = J(States(u, chapter)),
		m_EpisodeDeckJson = J(StoryDecks(u, chapter).Select(d => d < 0 ? u.Prof.m_DeckSelected : d)),
	};

	//	Friends.
	static Rel RelOf(int a, int b) => Rels.GetValueOrDefault((a, b));
	static void SetRel(int a, int b, int status)
	{
		if (status == 0) { Rels.Remove((a, b)); return; }
		var x = RelOf(a, b) ?? (Rels[(a, b)] = new Rel { m_UserID = a, m_ToUserID = b });
		x.m_Status = status;
		x.m_UpdateDatetime = Now();
		if (status == 3) x.m_LinkDatetime = Now();
	}
	static IEnumerable<User> FriendsOf(User u, int status) =>
		Rels.Values.Where(x => x.m_UserID == u.Id && x.m_Status == status).Select(x => Users[x.m_ToUserID]).ToList();
	static FInfo FriendInfo(User u) => new()
	{
		m_MaxFriend = N(M, "FRIEND_MAX"),
		m_MaxPending = N(M, "FRIEND_MAX"),
		m_NumFrined = FriendsOf(u, 3).Count(),
		m_NumApplying = FriendsOf(u, 2).Count(),
		m_NumPending = FriendsOf(u, 1).Count(),
	};
	static object FriendData(User u, User o) => new
	{
		m_T_FRIEND = RelOf(u.Id, o.Id) ?? new Rel { m_UserID = u.Id, m_ToUserID = o.Id },
		m_T_USER_PROFILE = o.Prof,
		m_ArenaRank = o.Arena.m_RankID,
		m_GameState = o.Playing.Room == "" ? 0 : 1,
		m_GameDatetime = o.Login.m_LastLoginDatetime == "" ? Now() : o.Login.m_LastLoginDatetime,
		m_BattleDatetime = o.Playing.Date,
		m_BattleRoom = o.Playing.Room,
		m_BattleType = o.Playing.Type,
		m_TournamentData = new { },
	};
	// re: the action's subject (chat message, item, battle type); group: the row it answers (a request or gift).
	static TL Line(int from, int action, int to, string text = "", int value = 0, int reference = 0, int re = 0, int group = 0)
	{
		var t = new TL { m_AutoID = Lines.Count + 1, m_UserID = from, m_Action = action, m_ToUserID = to, m_Datetime = Now(), m_String = text, m_Value = value, m_Reference = reference, m_ReID = re, m_GroupID = group };
		Lines.Add(t);
		return t;
	}
	static TL LineAt(int autoId) => autoId >= 1 && autoId <= Lines.Count ? Lines[autoId - 1] : null;
}
