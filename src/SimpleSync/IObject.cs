/*  カスタムシンクのゲームオブジェクト用インターフェース
 *  UpdateObjectは固定フレームでの更新
 */

namespace SimpleSync
{
    public interface IObject
    {
        ObjectState State();
        /// <summary>
        /// _timestep carries the fixed step length for this update.
        /// </summary>
        void UpdateObject(float _timestep);
        void DestroyObject();
    }
}
