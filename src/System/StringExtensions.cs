using System.Security.Cryptography;
using System.Text;

namespace System
{
    public static class StringExtensions
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes of the string.
        /// </summary>
        public static string CreateMd5Hash(this string input)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }
    }
}
