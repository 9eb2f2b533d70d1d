using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PelmeNia.CTSecurity
{
    public static class EncryptFixed
    {
        public static string Encrypt(string EncryptText)
        {
            byte[] initVectorBytes = new byte[16];
            string secretKey = "REPLACE_WITH_32_BYTE_SECRET_KEY!";
            byte[] encn;
            using (Aes Crypto = Aes.Create())
            {
                Crypto.IV = initVectorBytes;
                Crypto.Key = Encoding.UTF8.GetBytes(secretKey);
                ICryptoTransform encryptor = Crypto.CreateEncryptor(Crypto.Key, Crypto.IV);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(EncryptText);
                    }

                    encn = memoryStream.ToArray();
                }
            }
            return Convert.ToBase64String(encn);
        }
        public static string Decrypt(string DecryptText)
        {
            string secretKey = "REPLACE_WITH_32_BYTE_SECRET_KEY!";
            byte[] initVectorBytes = new byte[16];
            byte[] cipherByte = Convert.FromBase64String(DecryptText);
            using (Aes Crypto = Aes.Create())
            {
                Crypto.Key = Encoding.UTF8.GetBytes(secretKey);
                Crypto.IV = initVectorBytes;
                ICryptoTransform decryptor = Crypto.CreateDecryptor(Crypto.Key, Crypto.IV);
                using (MemoryStream memoryStream = new(cipherByte))
                using (CryptoStream cryptoStream = new(memoryStream, decryptor, CryptoStreamMode.Read))
                using (StreamReader streamReader = new(cryptoStream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
        public static string Encrypt(string key, string EncryptText)
        {
            byte[] initVectorBytes = new byte[16];
            byte[] encn;
            using (Aes Crypto = Aes.Create())
            {
                Crypto.Key = Encoding.UTF8.GetBytes(key);
                Crypto.IV = initVectorBytes;
                ICryptoTransform encryptor = Crypto.CreateEncryptor(Crypto.Key, Crypto.IV);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(EncryptText);
                    }

                    encn = memoryStream.ToArray();
                }
            }
            return Convert.ToBase64String(encn);
        }
        public static string Decrypt(string key, string DecryptText)
        {

            byte[] initVectorBytes = new byte[16];
            byte[] cipherByte = Convert.FromBase64String(DecryptText);
            using (Aes Crypto = Aes.Create())
            {
                Crypto.Key = Encoding.UTF8.GetBytes(key);
                Crypto.IV = initVectorBytes;
                ICryptoTransform decryptor = Crypto.CreateDecryptor(Crypto.Key, Crypto.IV);
                using (MemoryStream memoryStream = new(cipherByte))
                using (CryptoStream cryptoStream = new(memoryStream, decryptor, CryptoStreamMode.Read))
                using (StreamReader streamReader = new(cryptoStream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
    }
}
