namespace Torrador.Healthcare.Spark.Common
{
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Security;

    /// <summary>
    /// Encrypts and decrypts text using AES symmetric algorithm.
    /// </summary>
    public class EncryptionHelper
    {
        /// <summary>
        /// Method to encrypt plain text
        /// </summary>
        /// <param name="text">Text to encrypt.</param>
        /// <returns>Encrypted text.</returns>
        public static string Encrypt(string text)
        {
            // Null and empty text both give an empty string, and Decrypt maps empty back to empty,
            // so null does not survive a round trip.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            using (var provider = new AesCryptoServiceProvider())
            {
                provider.BlockSize = 16 * 8; // AES-128 FIPS-197
                provider.KeySize = 16 * 8; // AES-128 FIPS-197
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.GenerateIV();
                provider.IV = new byte[16];

                // Returns the key as byte array.
                var key = GetKey(Encoding.Default.GetBytes(Constants.EncryptionPass), provider);
                provider.Key = key;
                // UTF-16 takes 2 bytes per character, and Decrypt uses the same encoding. An
                // 8-character text is 16 bytes; PKCS7 adds a full block, giving 32 bytes and 44
                // Base64 characters.
                var textdata = Encoding.Unicode.GetBytes(text);
                var transform = provider.CreateEncryptor();
                var msEncrypt = new MemoryStream();
                var csEncrypt = new CryptoStream(msEncrypt, transform, CryptoStreamMode.Write);
                csEncrypt.Write(textdata, 0, textdata.Length);

                // the FlushFinalBlock bit defines any extra bits needed for padding
                csEncrypt.FlushFinalBlock();

                // return the text converted from a base64 encoded bytes array
                return System.Convert.ToBase64String(msEncrypt.ToArray());
            }
        }

        /// <summary>
        /// Method to decrypt encrypted text.
        /// </summary>
        /// <param name="encryptedValue">Encrypted text.</param>
        /// <returns>Decrypted text.</returns>
        public static string Decrypt(string encryptedValue)
        {
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return string.Empty;
            }

            using (var provider = GetProvider(Encoding.Default.GetBytes(Constants.EncryptionPass)))
            {
                // Text that is not Base64 throws FormatException here. A wrong key or damaged data
                // fails the padding check in TransformFinalBlock with CryptographicException.
                byte[] encryptedbytes = System.Convert.FromBase64String(encryptedValue);
                using (var transform = provider.CreateDecryptor())
                {
                    var plainBytes = transform.TransformFinalBlock(encryptedbytes, 0, encryptedbytes.Length);
                    return Encoding.Unicode.GetString(plainBytes);
                }
            }
        }

        /// <summary>
        /// Method to generate AesCryptoServiceProvider object.
        /// </summary>
        /// <param name="key">Encryption key.</param>
        /// <returns>AesCryptoServiceProvider object</returns>
        private static AesCryptoServiceProvider GetProvider(byte[] key)
        {
            var provider = new AesCryptoServiceProvider();

            //// Can be any of 128, 192 or 256.
            provider.BlockSize = 128;
            // Block size, key size, mode, padding and key must match Encrypt, or the padding check
            // fails.
            provider.KeySize = 128;

            //// Key stream encryption mode.
            provider.Mode = CipherMode.CBC;

            //// PKCS7 pad method.
            provider.Padding = PaddingMode.PKCS7;
            provider.GenerateIV();
            provider.IV = new byte[16];

            //// Returns the key as byte array.
            var tkey = GetKey(key, provider);
            provider.Key = tkey;
            return provider;
        }

        /// <summary>
        /// Generates a key of the algorithm's minimum legal size from the given suggestion.
        /// </summary>
        /// <param name="suggestedKey">A suggested key to use in the algorithm.</param>
        /// <param name="symmetric">A SymmetricAlgorithm to use.</param>
        /// <returns>A byte array of a key. </returns>
        private static byte[] GetKey(byte[] suggestedKey, SymmetricAlgorithm symmetric)
        {
            byte[] kRaw = suggestedKey;
            List<byte> kList = new List<byte>();
            // For AES the smallest legal key is 128 bits, so this loops 16 times. A 10-byte
            // suggestion gives bytes 0-9 and then 0-5. An empty suggestion divides by zero.
            for (var i = 0; i < symmetric.LegalKeySizes[0].MinSize; i += 8)
            {
                kList.Add(kRaw[(i / 8) % kRaw.Length]);
            }

            return kList.ToArray();
        }

        /// <summary>
        /// Method to generate a random password compatible with Identity framework.
        /// </summary>
        /// <returns>Randomly generated Password</returns>
        public static string GenerateRandomPassword()
        {
            // 10 characters, at least 2 of them not letters or digits.
            return Membership.GeneratePassword(10, 2);
        }
    }
}
