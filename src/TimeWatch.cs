using UnityEngine;

/// <summary>
/// Measures how long a piece of work takes and logs it under a label.
/// </summary>
public class TimeWatch
{
	private System.Diagnostics.Stopwatch m_Watch = new System.Diagnostics.Stopwatch();

	public void Start()
	{
		m_Watch.Reset();
		m_Watch.Start();
	}

	/// <summary>
	/// Logs the milliseconds since Start under label.
	/// </summary>
	public void Stop( string label )
	{
		m_Watch.Stop();
		Debug.Log( "TimeWatch " + label + " : " + m_Watch.ElapsedMilliseconds + "ms" );
	}
}
