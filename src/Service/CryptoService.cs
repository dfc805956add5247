using System.Security.Cryptography;
using System.Text;
using PelriFen.Core.Interfaces.Service;

namespace PelriFen.Core.Service
{
    public class CryptoService : ICryptoService
    {
        /// <summary>
        /// Lowercase hex of the MD5 of the UTF-8 text, as the site compares password hashes.
        /// </summary>
        public string ComputeMd5(string value)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
