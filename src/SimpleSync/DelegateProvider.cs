/*  sdk用デリゲート
*/
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// Callback signatures used by SimpleSync, where input data is passed as an InputDataBase,
    /// alone to the input callback and as a List to the update callback.
    /// </summary>
    public delegate bool SimpleSyncIsReady();

    public delegate InputDataBase SimpleSyncInputDataProvider();

    public delegate void SimpleSyncInfoCallback();

    public delegate void SimpleSyncUpdateCallback(List<InputDataBase> _allInputData);

    public delegate void SimpleSyncInputCallback(InputDataBase _playerInputData);

    public delegate void SimpleSyncAlwaysUpdateCallback();

    public delegate void SimpleSyncEventCallback();

    /// <summary>
    /// Players are identified by a byte here but by an int in OnPlayerDisconnection.
    /// </summary>
    public delegate void SimpleSyncPlayerDisconnectionCallback(byte _playerId);

    /// <summary>
    /// Takes the replay record as a byte array and returns the string the handler produces.
    /// </summary>
    public delegate string ReplayRecordSave(byte[] _replayRecord);
}
