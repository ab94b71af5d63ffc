// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredInt: an int kept as a plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Reading the value runs no tamper check, unlike the toolkit's type, which reports mismatches
    /// to its cheating detector while that detector is running.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable, IFormattable
    {
        static int cryptoKey;

        int value;

        ObscuredInt(int value)
        {
            this.value = value;
        }

        /// <summary>Keeps the key; values are held plain in this stand-in.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return value.ToString(format, provider);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public bool Equals(ObscuredInt other)
        {
            return value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public int CompareTo(ObscuredInt other)
        {
            return value.CompareTo(other.value);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredInt) return CompareTo((ObscuredInt)obj);
            return value.CompareTo(obj);
        }
    }
}
