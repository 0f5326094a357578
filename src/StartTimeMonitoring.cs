using System.Collections.Generic;

/// <summary>
/// Watches the start times of entries that are not open yet, so a menu can rebuild its list when
/// one of them opens: Reset, Collection for each entry, then Check every frame.
/// </summary>
public class StartTimeMonitoring
{
	private List<System.DateTime> m_List = new List<System.DateTime>();

	public void Reset()
	{
		m_List.Clear();
	}

	/// <summary>
	/// Keeps startDatetime when it is still ahead of the server time; empty or past times need no
	/// watching.
	/// </summary>
	public void Collection( string startDatetime )
	{
		System.DateTime time;
		if( string.IsNullOrEmpty( startDatetime ) || !System.DateTime.TryParse( startDatetime, out time ) )
		{
			return;
		}
		if( time > AppDateTime.GetNow() )
		{
			m_List.Add( time );
		}
	}

	/// <summary>
	/// True once when one or more watched times have been reached; those stop being watched.
	/// </summary>
	public bool Check()
	{
		System.DateTime now = AppDateTime.GetNow();
		return m_List.RemoveAll( time => time <= now ) > 0;
	}
}
