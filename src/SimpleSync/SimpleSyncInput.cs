using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// Access to inputs for the synced behaviours. While OnSyncedInput runs, CurrentInputData is
    /// the input being made for its owner and the Set calls write into it. While a player's
    /// behaviours run OnSyncedUpdate, CurrentSyncData is that player's input for the tick and
    /// the Get calls read from it.
    /// </summary>
    public static class SimpleSyncInput
    {
        public static InputData CurrentInputData;
        public static InputData CurrentSyncData;

        // Every player's input of the tick being stepped, in player order.
        static List<InputDataBase> s_AllInputs;

        public static void SetAllInputs(List<InputDataBase> _allInputs)
        {
            s_AllInputs = _allInputs;
        }

        public static void SetByte(byte _key, byte _value)
        {
            CurrentInputData.SetByte(_key, _value);
        }

        public static void SetString(byte _key, string _value)
        {
            CurrentInputData.SetString(_key, _value);
        }

        /// <summary>
        /// Null outside a player's update, or when the key holds no string.
        /// </summary>
        public static string GetString(byte _key)
        {
            return (CurrentSyncData != null) ? CurrentSyncData.GetString(_key) : null;
        }
    }
}
