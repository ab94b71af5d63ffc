using System;
using System.Security.Cryptography;
using System.Text;

namespace MadUtil {
    /// <summary>
    /// AES-256 (CBC, PKCS7) over UTF-8 text, with the cipher text carried as Base64. The key text is
    /// cut or zero-padded to 32 bytes; the IV is the first ivSize bytes of that key, as many as fit in
    /// one AES block (16). Text that does not decrypt or decode comes back as an empty string, which
    /// parses to no JSON.
    /// </summary>
    public static class MadCrypt {
        const int KEY_BYTES = 32;

        public static string AESEncrypt256(string plainText, string key, int ivSize) {
            using (Aes aes = create(key, ivSize))
            using (ICryptoTransform encryptor = aes.CreateEncryptor()) {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(cipher);
            }
        }

        public static string AESDecrypt256(string cipherText, string key, int ivSize) {
            if (string.IsNullOrEmpty(cipherText)) {
                return string.Empty;
            }
            try {
                byte[] cipher = Convert.FromBase64String(cipherText.Trim());
                using (Aes aes = create(key, ivSize))
                using (ICryptoTransform decryptor = aes.CreateDecryptor()) {
                    byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (FormatException) {
                return string.Empty;
            }
            catch (CryptographicException) {
                return string.Empty;
            }
        }

        public static string Base64Decoding(string text) {
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            try {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text.Trim()));
            }
            catch (FormatException) {
                return string.Empty;
            }
        }

        static Aes create(string key, int ivSize) {
            byte[] keyBytes = new byte[KEY_BYTES];
            byte[] raw = Encoding.UTF8.GetBytes(key);
            Array.Copy(raw, keyBytes, Math.Min(raw.Length, KEY_BYTES));

            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = KEY_BYTES * 8;
            aes.Key = keyBytes;

            byte[] iv = new byte[aes.BlockSize / 8];
            Array.Copy(keyBytes, iv, Math.Min(ivSize, iv.Length));
            aes.IV = iv;
            return aes;
        }
    }
}
