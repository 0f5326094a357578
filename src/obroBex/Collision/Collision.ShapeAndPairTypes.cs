using UnityEngine;

namespace obroBex.Collision
{
    /// <summary>
    /// 衝突予定の頂点
    /// </summary>
    public struct BufferedPair
    {
        /// <summary>
        /// ID1
        /// </summary>
        public ushort ProxyId1;

        /// <summary>
        /// ID2
        /// </summary>
        public ushort ProxyId2;
    }

    /// <summary>
    /// 形状タイプ
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// 不明
        /// </summary>
        UnknownShape=-1,
        /// <summary>
        /// 円型
        /// </summary>
        CircleShape=0,
        /// <summary>
        /// 面型
        /// </summary>
        PolygonShape,

        /// <summary>
        /// 型数
        /// </summary>
        ShapeTypeMax
    }

    /// <summary>
    /// 0が無限大の場合もあるから
    /// </summary>
    public struct MassData
    {
        /// <summary>
        /// 質量
        /// </summary>
        public float m_Mass;

        /// <summary>
        /// 中心座標（XYZは本来の座標からどの位置にあるか）
        /// </summary>
        public Vector2 m_Center;
    };

    /// <summary>
    /// The shape arrives as object, so the function must cast it and cope with whatever shape type
    /// is passed.
    /// </summary>
    public delegate float SortKeyFunc(object shape);
}
