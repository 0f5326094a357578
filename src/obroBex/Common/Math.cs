using System;
using UnityEngine;

namespace obroBex.Common {
    public static class Vector2Extension {
        // 外積
        public static float Cross(this Vector2 vector, Vector2 other)
        {
            return vector.x * other.y - vector.y * other.x;
        }
    }
    public class Math
    {
        public static readonly UInt16 USHRT_MAX = 0xffff;
        public static readonly byte UCHAR_MAX = 0xff;

        // This function is used to ensure that a floating point number is
        // not a NaN or infinity.
        public static bool IsValid(float x)
        {
            return !float.IsNaN(x) && !float.IsNegativeInfinity(x) && !float.IsPositiveInfinity(x);
        }

        /// <summary>
        /// Max is applied last, so on any component where low exceeds high the result is low.
        /// </summary>
        public static Vector2 Clamp(Vector2 a, Vector2 low, Vector2 high)
        {
            return Vector2.Max(low, Vector2.Min(a, high));
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }
    }
}
