/*  インスタンスのゲームの更新用インターフェース
 */

namespace SimpleSync
{
    /// <summary>
    /// Implementers also need SetGameInfo; the three synced hooks are kept apart from the per-frame
    /// OnAlwaysUpdate.
    /// </summary>
    public interface ISimpleSyncBehaviourGamePlay : ISimpleSyncBehaviour
    {
        void OnPreSyncedUpdate();
        void OnSyncedInput();
        void OnSyncedUpdate(); // 更新が固定フレームの時
        void OnAlwaysUpdate(); // 毎フレーム行われる更新
    }
}
