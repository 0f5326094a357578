using UnityEngine;
using obroBex.Collision;

namespace obroBex.Dynamics
{
    /// <summary>
    /// タイムスタンプ
    /// </summary>
    public struct TimeStep
    {
        /// <summary>
        /// デルタ時間
        /// </summary>
        public float Dt;
        
        /// <summary>
        /// This sets the number of position-solving passes within one step of length Dt.
        /// </summary>
        public int PositionIterations;
    }

    /// <summary>
    /// 作成用デリゲート
    /// </summary>
    public delegate Contact ContactCreateFunc(braroToFixture fixtureA, braroToFixture fixtureB);

    /// <summary>
    /// 削除用デリゲート
    /// </summary>
    public delegate void ContactDestroyFunc(ref Contact contact);

    /// <summary>
    /// 登録・削除用関数
    /// </summary>
    public struct ContactRegister
    {
        /// <summary>
        /// 作成用
        /// </summary>
        public ContactCreateFunc createFunc;

        /// <summary>
        /// 削除用
        /// </summary>
        public ContactDestroyFunc destroyFunc;

        /// <summary>
        /// プライマリ
        /// </summary>
        public bool Primary;
    }
}
