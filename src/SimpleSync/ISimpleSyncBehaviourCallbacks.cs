/*  インスタンスのコールバック用インターフェース
*/

namespace SimpleSync
{
    /// <summary>
    /// Every implementer must also provide SetGameInfo from ISimpleSyncBehaviour.
    /// </summary>
    public interface ISimpleSyncBehaviourCallbacks : ISimpleSyncBehaviour
    {
        void OnSyncedStart();
        void OnSyncedStartLocalPlayer();
        void OnGamePaused();
        void OnGameUnPaused();
        void OnGameEnded();
        /// <summary>
        /// The player id arrives as an int, while the disconnection delegate passes a byte.
        /// </summary>
        void OnPlayerDisconnection(int _playerId);
    }
}
