using UnityEngine;

/// <summary>
/// The values have gaps. NUM is 31, one past TUTORIAL, not the member count, so arrays indexed by
/// battle type need 31 slots.
/// </summary>
[SerializeField]
public enum eBattleType
{
	NONE = -1,	// 種類なし
	PRACTICE,
	CPU = PRACTICE,	// 練習はCPU戦
	STORY,
	STORY_QUICK,
	NOT_USED,	// 未使用
	ARENA = 10,
	FREE_MULTI = 12,
	FRIEND_SINGLE = 15,
	FRIEND_MULTI = 16,
	FAORITE_RANDOM = 17,	// お気に入りランダム
	EVENT_SARA = 20,
	EVENT_SINGLE = 21,	// イベント対戦
	EVENT_MULTI = 22,
	TOURNAMENT = 25,
	COMPE = TOURNAMENT,	// 大会 (T_COMPETITIONS) の対戦
	LIMITED_EVENT = 26,
	GUILD = 27,	// ギルド
	TUTORIAL = 30,
	NUM = 31
}
