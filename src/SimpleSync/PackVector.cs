using System;
using UnityEngine;

namespace SimpleSync
{
    /// <summary>
    /// A Vector2 in a serializable form, for command arguments.
    /// </summary>
    [Serializable]
    public struct PackVector2
    {
        public float x;
        public float y;

        public PackVector2(Vector2 _v)
        {
            x = _v.x;
            y = _v.y;
        }

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// A Vector3 in a serializable form, for command arguments.
    /// </summary>
    [Serializable]
    public struct PackVector3
    {
        public float x;
        public float y;
        public float z;

        public PackVector3(Vector3 _v)
        {
            x = _v.x;
            y = _v.y;
            z = _v.z;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }
    }
}
