namespace SimpleSync
{
    /// <summary>
    /// Holds the plain callback type the battle uses for pointer and click events.
    /// </summary>
    public static class SimpleSyncClient
    {
        public delegate void EventCallback();
    }
}
