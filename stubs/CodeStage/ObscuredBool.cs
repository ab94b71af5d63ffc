// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredBool: a bool kept as a plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        static byte cryptoKey;

        bool value;

        ObscuredBool(bool value)
        {
            this.value = value;
        }

        /// <summary>Keeps the key; values are held plain in this stand-in.</summary>
        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
        }

        public bool Equals(ObscuredBool other)
        {
            return value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
