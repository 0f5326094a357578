/*  カスタムシンクのインスタンスインターフェース、全て継承され実装される前提のインターフェース
 */

namespace SimpleSync
{
    public interface ISimpleSyncBehaviour
    {
        /// <summary>
        /// Gives an implementer the local owner and the total player count.
        /// </summary>
        void SetGameInfo(SimpleSyncPlayerInfo _localOwner, int _numberOfPlayers);
    }
}
