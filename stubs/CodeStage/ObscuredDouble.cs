// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredDouble: a double kept as a plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Reading the value runs no tamper check, unlike the toolkit's type, which reports mismatches
    /// to its cheating detector while that detector is running.
    /// </summary>
    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>, IFormattable
    {
        static long cryptoKey;

        double value;

        ObscuredDouble(double value)
        {
            this.value = value;
        }

        /// <summary>Keeps the key; values are held plain in this stand-in.</summary>
        public static void SetNewCryptoKey(long newKey)
        {
            cryptoKey = newKey;
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble value)
        {
            return value.value;
        }

        public double GetDecrypted()
        {
            return value;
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
            return obj is ObscuredDouble && Equals((ObscuredDouble)obj);
        }

        public bool Equals(ObscuredDouble other)
        {
            return value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
