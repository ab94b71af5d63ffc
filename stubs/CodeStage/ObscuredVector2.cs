// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredVector2: a Vector2 kept as a plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Reading the value runs no tamper check, unlike the toolkit's type, which reports mismatches
    /// to its cheating detector while that detector is running.
    /// </summary>
    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>
    {
        static int cryptoKey;

        Vector2 value;

        ObscuredVector2(Vector2 value)
        {
            this.value = value;
        }

        /// <summary>Keeps the key; values are held plain in this stand-in.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public float x { get { return value.x; } }

        public float y { get { return value.y; } }

        public static implicit operator ObscuredVector2(Vector2 value)
        {
            return new ObscuredVector2(value);
        }

        public static implicit operator Vector2(ObscuredVector2 value)
        {
            return value.value;
        }

        public static implicit operator Vector3(ObscuredVector2 value)
        {
            return value.value;
        }

        public static Vector2 operator -(ObscuredVector2 a, ObscuredVector2 b)
        {
            return a.value - b.value;
        }

        public static Vector2 operator -(Vector2 a, ObscuredVector2 b)
        {
            return a - b.value;
        }

        public static bool operator ==(ObscuredVector2 a, ObscuredVector2 b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(ObscuredVector2 a, ObscuredVector2 b)
        {
            return a.value != b.value;
        }

        public static bool operator ==(ObscuredVector2 a, Vector2 b)
        {
            return a.value == b;
        }

        public static bool operator !=(ObscuredVector2 a, Vector2 b)
        {
            return a.value != b;
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredVector2 && Equals((ObscuredVector2)obj);
        }

        public bool Equals(ObscuredVector2 other)
        {
            return value.Equals(other.value);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
