/// <summary>
/// Value type holding a channel's Id and Title as two public strings.
/// </summary>
public struct YoutubeChanelList
{
	public string Id;
	public string Title;
}
