/// <summary>Callback for received events.</summary>
public delegate void OnEventReceived(byte eventCode, object _content, int _senderId);
