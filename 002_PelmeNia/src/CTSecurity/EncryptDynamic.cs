using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PelmeNia.CTSecurity
{
    public static class EncryptDynamic
    {
        private static readonly string SecretKey = "REPLACE_WITH_32_BYTE_SECRET_KEY!";
        public static string Encrypt(string plainText)
        {
            return Encrypt(SecretKey, plainText);
        }
        public static string Decrypt(string cipherText)
        {
            return Decrypt(SecretKey, cipherText);
        }

        public static string Encrypt(string key, string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.GenerateIV();
                var iv = aes.IV;
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (var ms = new MemoryStream())
                {
                    ms.Write(iv, 0, iv.Length);
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    using (var sw = new StreamWriter(cs))
                        sw.Write(plainText);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string Decrypt(string key, string cipherText)
        {
            var fullCipher = Convert.FromBase64String(cipherText);
            if (fullCipher.Length < 16) throw new ArgumentException("Ciphertext is too short to contain IV.");
            byte[] iv = new byte[16];
            Array.Copy(fullCipher, 0, iv, 0, 16);
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = iv;
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(fullCipher, 16, fullCipher.Length - 16);
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }
    }
}
