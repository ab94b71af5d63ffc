// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredString: a string kept as a plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        static string cryptoKey;

        /// <summary>
        /// The text is held as given, unlike the toolkit's ObscuredString, which keeps it encrypted
        /// in memory with the crypto key.
        /// </summary>
        readonly string value;

        ObscuredString(string value)
        {
            this.value = value;
        }

        /// <summary>Keeps the key; values are held plain in this stand-in.</summary>
        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.value;
        }

        public override string ToString()
        {
            return value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        public bool Equals(ObscuredString other)
        {
            return !ReferenceEquals(other, null) && value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
