using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Symmetric encryption (AES-256, CBC) of a text with a shared key: the key is the SHA-256 of
    /// the key text and the random IV goes before the cipher text.
    /// </summary>
    public class Encripter
    {
        public class Data
        {
            public byte[] Bytes { get; }

            public Data(string text) : this(Encoding.UTF8.GetBytes(text))
            {
            }

            public Data(byte[] bytes)
            {
                Bytes = bytes;
            }

            public string ToBase64()
            {
                return Convert.ToBase64String(Bytes);
            }
        }

        public Data Encrypt(Data data, Data key)
        {
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(key.Bytes);
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(data.Bytes, 0, data.Bytes.Length);
                    return new Data(aes.IV.Concat(cipher).ToArray());
                }
            }
        }
    }
}
