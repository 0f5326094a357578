/*
 * Serializable structs that carry the float components of Unity's Vector2, Vector3 and Quaternion,
 * with implicit conversions both ways. Because of those conversions, a field of one type can be
 * assigned from the other without a cast. Each conversion copies the components one for one, so a
 * round trip gives back the same values.
 */
using System;
using UnityEngine;

namespace SimpleSync
{
    /// <summary>
    /// Serializable stand-ins for Unity's vector and rotation values in snapshots and sent data.
    /// They convert to and from the Unity types without a cast.
    /// </summary>
    [Serializable]
    public struct SerializableVector2
    {
        public float x;
        public float y;

        public SerializableVector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        /// <summary>
        /// The two operators mirror each other field for field, so converting to Vector2 and back
        /// leaves x and y unchanged.
        /// </summary>
        public static implicit operator Vector2(SerializableVector2 _v) { return new Vector2(_v.x, _v.y); }
        public static implicit operator SerializableVector2(Vector2 _v) { return new SerializableVector2(_v.x, _v.y); }
    }

    [Serializable]
    public struct SerializableVector3
    {
        public float x;
        public float y;
        public float z;

        public SerializableVector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static implicit operator Vector3(SerializableVector3 _v) { return new Vector3(_v.x, _v.y, _v.z); }
        /// <summary>
        /// All three components are kept; no component is dropped or rounded in either direction.
        /// </summary>
        public static implicit operator SerializableVector3(Vector3 _v) { return new SerializableVector3(_v.x, _v.y, _v.z); }
    }

    [Serializable]
    public struct SerializableQuaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public SerializableQuaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        /// <summary>
        /// Components are passed straight to Unity's Quaternion constructor, which does not
        /// normalize them, so a non-unit rotation stays non-unit after conversion.
        /// </summary>
        public static implicit operator Quaternion(SerializableQuaternion _q) { return new Quaternion(_q.x, _q.y, _q.z, _q.w); }
        public static implicit operator SerializableQuaternion(Quaternion _q) { return new SerializableQuaternion(_q.x, _q.y, _q.z, _q.w); }
    }
}
