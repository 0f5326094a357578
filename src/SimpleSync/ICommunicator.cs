namespace SimpleSync
{
    /// <summary>
    /// Sends and receives the sync events between the players of a room.
    /// </summary>
    public interface ICommunicator
    {
        bool IsOnline();
        int RoundTripTime();
        int CommandRepeatedCount();
        /// <summary>
        /// A null _toPlayers sends to every other player of the room.
        /// </summary>
        void OpRaiseEvent(byte _eventCode, object _message, bool _reliable, int[] _toPlayers);
        void AddEventListener(OnEventReceived _onEventReceived);
    }
}
