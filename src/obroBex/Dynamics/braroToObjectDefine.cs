using UnityEngine;
using obroBex.Collision;

namespace obroBex.Dynamics
{
    /// <summary>
    /// オブジェクト生成・破棄のテンプレート
    /// </summary>
    public struct braroToObjectDefine
    {
        /// <summary>
        /// 質量データ
        /// </summary>
        public MassData m_MassData;

        /// <summary>
        /// 位置
        /// </summary>
        public Vector2 m_Pos;
    }
}
