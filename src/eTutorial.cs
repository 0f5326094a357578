/// <summary>
/// In decimal the hex values are DECK 10, BATTLE_1 20, CAPUSEL 40 and FINISH 100. END = 0 is the
/// lowest value.
/// </summary>
public enum eTutorial
{
	END = 0,
	START = 1,
	DECK = 0xA,
	BATTLE_1 = 0x14,
	CAPUSEL = 0x28,
	STEPUP = 0x32,
	BATTLE_3 = 0x3C,
	SKILLUP_REWARD = 0x46,
	SKILLUP = 0x4B,
	CLASSUP_REWARD = 0x50,
	CLASSUP = 0x55,
	CLASSUP_END = 0x5A,
	FINISH = 0x64,

	// Flags that mean no tutorial is running: 0 and the last step.
	OFF = END,
	ALL_END = FINISH,
}
