/// <summary>
/// Audio kinds 0 to 2 with short aliases; AUDIO_NUM follows SE, so it is 3.
/// </summary>
public enum eAudio
{
	AUDIO_BGM,
	AUDIO_JINGLE,
	AUDIO_SE,
	BGM = AUDIO_BGM,
	Jingle = AUDIO_JINGLE,
	SE = AUDIO_SE,
	AUDIO_NUM
}
