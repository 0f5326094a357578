using UnityEngine;

/// <summary>
/// Shared timer of the "waiting" dots that MessageLabel adds after its text: every 0.5 seconds
/// one more dot, up to three, then none again. AppManager steps it once a frame.
/// </summary>
public static class WaitFontTimer
{
	const float INTERVAL = 0.5f;
	const int DOT_MAX = 3;

	static float s_Time = 0.0f;
	static int s_Count = 0;
	static bool s_Update = false;

	public static void Update()
	{
		s_Update = false;
		s_Time += Time.deltaTime;
		if( s_Time >= INTERVAL )
		{
			s_Time -= INTERVAL;
			s_Count = ( s_Count + 1 ) % ( DOT_MAX + 1 );
			s_Update = true;
		}
	}

	/// <summary>
	/// Back to no dots; the labels redraw on the next check.
	/// </summary>
	public static void Reset()
	{
		s_Time = 0.0f;
		s_Count = 0;
		s_Update = true;
	}

	/// <summary>
	/// True in the frame the dot count changed.
	/// </summary>
	public static bool IsUpdate()
	{
		return s_Update;
	}

	public static string GetText()
	{
		return new string( '.', s_Count );
	}
}
