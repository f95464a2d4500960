using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Implements EncryptionHelper class
    /// </summary>
    public class EncryptionHelper
    {
        /// <summary>
        /// Method for Encryption
        /// </summary>
        /// <param name="text">Input Text</param>
        /// <returns>Return Encrypted Text</returns>
        public static string Encrypt(string text)
        {
            // Checks if the input string is empty or not...
            if (string.IsNullOrEmpty(text))
            {
                // Perform the action if the input string is empty
                return string.Empty;
            }

            // Decrypt must derive the key from the same string with the same Encoding.Default
            // conversion, or decryption fails.
            using (var provider = GetProvider(Encoding.Default.GetBytes("ENCRYPTION_KEY_PLACEHOLDER")))
            {
                // The text is encoded as UTF-16, and Decrypt decodes with the same encoding.
                // Example: 5 characters make 10 bytes, PKCS7 pads them to 16, and the result is 24
                // Base64 characters.
                byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
                ICryptoTransform transform = provider.CreateEncryptor();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(unicodeBytes, 0, unicodeBytes.Length);
                // FlushFinalBlock writes the padded last block. Without it the output would be
                // short a block and could not be decrypted.
                cryptoStream.FlushFinalBlock();
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Method for Decryption
        /// </summary>
        /// <param name="encryptedValue">Encrypted Text Input</param>
        /// <returns>Return Decrypted Text</returns>
        public static string Decrypt(string encryptedValue)
        {
            // Checks if the input string is empty or not...
            if (string.IsNullOrEmpty(encryptedValue))
            {
                // Perform the action if the input string is empty
                return string.Empty;
            }

            using (var provider = GetProvider(Encoding.Default.GetBytes("ENCRYPTION_KEY_PLACEHOLDER")))
            {
                // Input that is not Base64 throws FormatException. A wrong key or bad padding
                // throws CryptographicException at TransformFinalBlock.
                byte[] buffer = Convert.FromBase64String(encryptedValue);
                using (ICryptoTransform transform = provider.CreateDecryptor())
                {
                    byte[] result = transform.TransformFinalBlock(buffer, 0, buffer.Length);
                    return Encoding.Unicode.GetString(result);
                }
            }
        }

        /// <summary>
        /// Method for Get Provider
        /// </summary>
        /// <param name="key">Key for Encryption</param>
        /// <returns> AesCryptoServiceProvider</returns>
        private static AesCryptoServiceProvider GetProvider(byte[] key)
        {
            AesCryptoServiceProvider result = new AesCryptoServiceProvider();
            result.BlockSize = 128;
            result.KeySize = 128;
            result.Mode = CipherMode.CBC;
            result.Padding = PaddingMode.PKCS7;
            result.GenerateIV();
            // The generated IV is replaced with 16 zero bytes. The ciphertext does not carry an
            // IV, so Decrypt depends on the same fixed value.
            result.IV = new byte[16];
            byte[] RealKey = GetKey(key, result);
            result.Key = RealKey;

            return result;
        }

        /// <summary>
        /// Method for Get Key
        /// </summary>
        /// <param name="suggestedKey">Suggested Key</param>
        /// <param name="symmetric">Key Symmetric</param>
        /// <returns> Truncated Key</returns>
        private static byte[] GetKey(byte[] suggestedKey, SymmetricAlgorithm symmetric)
        {
            byte[] kRaw = suggestedKey;
            List<byte> kList = new List<byte>();
            // AES reports a minimum of 128 bits, so this loop yields exactly 16 key bytes.
            for (int i = 0; i < symmetric.LegalKeySizes[0].MinSize; i += 8)
            {
                // The input bytes are cycled. Example: a 10-byte input gives bytes 0..9 and then
                // 0..5, and a 20-byte input keeps only its first 16. An empty input divides by
                // zero.
                kList.Add(kRaw[(i / 8) % kRaw.Length]);
            }

            byte[] k = kList.ToArray();

            return k;
        }
    }
}
