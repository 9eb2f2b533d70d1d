using System;
using System.Text;

namespace PelmeNia.CTSecurity
{
    public static class Base64UrlEncoder
    {
        private const char Base64Character62 = '+';

        private const char Base64Character63 = '/';

        private const string Base64DoublePadCharacter = "==";

        private const char Base64PadCharacter = '=';

        private const char Base64UrlCharacter62 = '-';

        private const char Base64UrlCharacter63 = '_';


        public static string Decode(string s)
        {
            return Encoding.UTF8.GetString(DecodeBytes(s));
        }

        public static byte[] DecodeBytes(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            s = s.Replace('-', '+');
            s = s.Replace('_', '/');
            switch (s.Length % 4)
            {
                case 0:
                    break;
                case 2:
                    s += "==";
                    break;
                case 3:
                    s += "=";
                    break;
                default:
                    throw new FormatException("Invalid Base64 URL encoding.");
            }

            return Convert.FromBase64String(s);
        }

        public static string Encode(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            return Encode(Encoding.UTF8.GetBytes(s));
        }

        public static string Encode(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            return Convert.ToBase64String(bytes, 0, bytes.Length).Split('=')[0]
                .Replace('+', '-').Replace('/', '_');
        }

        public static string Encode(byte[] bytes, int offset, int length)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            return Convert.ToBase64String(bytes, offset, length).Split('=')[0]
                .Replace('+', '-').Replace('/', '_');
        }
    }
}
