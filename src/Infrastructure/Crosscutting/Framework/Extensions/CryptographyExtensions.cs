using System;
using System.Security.Cryptography;
using System.Text;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class CryptographyExtensions
    {
        /// <summary>
        /// The SHA-512 hash of the text's UTF-8 bytes, in Base64.
        /// </summary>
        public static string SHA512Hash(this string text)
        {
            using (var sha512 = SHA512.Create())
            {
                return Convert.ToBase64String(sha512.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }

        /// <summary>
        /// The text's UTF-8 bytes in Base64.
        /// </summary>
        public static string Base64Encode(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }
    }
}
