using UnityEngine;

/// <summary>
/// The values have gaps. NUM is 31, one past TUTORIAL, not the member count, so arrays indexed by
/// battle type need 31 slots.
/// </summary>
[SerializeField]
public enum eBattleType
{
	PRACTICE,
	CPU = PRACTICE,	// 練習はCPU戦
	STORY,
	STORY_QUICK,
	ARENA = 10,
	FREE_MULTI = 12,
	FRIEND_SINGLE = 15,
	FRIEND_MULTI = 16,
	EVENT_SARA = 20,
	TOURNAMENT = 25,
	COMPE = TOURNAMENT,	// 大会 (T_COMPETITIONS) の対戦
	LIMITED_EVENT = 26,
	TUTORIAL = 30,
	NUM = 31
}
