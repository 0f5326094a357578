//--------------------------------------------------------------------------------
//	通信パラメータ名 (値はキー名そのもの)
//--------------------------------------------------------------------------------
public static class AppConfigParam
{
	/// <summary>
	/// Each constant's value is its own name, and these keys become the form field names that
	/// AppServerUtil.Send posts, so a constant's value must match what the server expects, not just
	/// its name.
	/// </summary>
	public const string BD_TYPE = "BD_TYPE";
	public const string BTL_CHAPTER = "BTL_CHAPTER";
	public const string BTL_DECK = "BTL_DECK";
	public const string BTL_EPISODE = "BTL_EPISODE";
	public const string BTL_FOLLOW = "BTL_FOLLOW";
	public const string BTL_LOG = "BTL_LOG";
	public const string BTL_MVP = "BTL_MVP";
	public const string BTL_OPPID = "BTL_OPPID";
	public const string BTL_OWNER = "BTL_OWNER";
	public const string BTL_RANK = "BTL_RANK";
	public const string BTL_REPLAY_DATA = "BTL_REPLAY_DATA";
	public const string BTL_REPLAY_VER = "BTL_REPLAY_VER";
	public const string BTL_RESLUT = "BTL_RESLUT";
	public const string BTL_ROOM = "BTL_ROOM";
	public const string BTL_SCORE = "BTL_SCORE";
	public const string BTL_SLOT = "BTL_SLOT";
	public const string BTL_STAR = "BTL_STAR";
	public const string BTL_TEAM = "BTL_TEAM";
	public const string BUNDLE_ID = "BUNDLE_ID";
	public const string CMP_DURING = "CMP_DURING";
	public const string CMP_PLAYER_NUM = "CMP_PLAYER_NUM";
	public const string CMP_START_TIME = "CMP_START_TIME";
	public const string CMP_TOTAL = "CMP_TOTAL";
	/// <summary>
	/// Send adds this key with AppPlayerPrefs.ConnectionID whenever a task's parameters leave it
	/// out.
	/// </summary>
	public const string CNET_ID = "CNET_ID";
	public const string DATE = "DATE";
	public const string ID = "ID";
	public const string MODE = "MODE";
	public const string NUM = "NUM";
	public const string OS_TYPE = "OS_TYPE";
	public const string PAGE_NUM = "PAGE_NUM";
	public const string PAY_RECEIPT = "PAY_RECEIPT";
	public const string PAY_SIGNATURE = "PAY_SIGNATURE";
	public const string PAY_STORE = "PAY_STORE";
	public const string PAY_TRANSACTION_ID = "PAY_TRANSACTION_ID";
	public const string SNS_TWITTER_ID = "SNS_TWITTER_ID";
	public const string SNS_URL = "SNS_URL";
	public const string SOCIAL_ID = "SOCIAL_ID";
	public const string TYPE = "TYPE";
	/// <summary>
	/// Send adds this key with AppPlayerPrefs.UserID when it is missing; a task that sets it keeps
	/// its own value.
	/// </summary>
	public const string USER_ID = "USER_ID";
}
