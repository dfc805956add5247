using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace PelriFen.Core.ExtensionMethods
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNeitherNullNorEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// One address with a name, an @ and a domain holding a dot, without spaces.
        /// </summary>
        public static bool IsValidMailAddress(this string value)
        {
            return value.IsNeitherNullNorEmpty() && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Lowercase hex of the text's SHA-1: the same for the same text in every run, and valid
        /// in a file name.
        /// </summary>
        public static string CalculateHash(this string value)
        {
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
