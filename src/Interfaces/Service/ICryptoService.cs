/*
 * Declares MD5 hashing; CryptoService returns lowercase hex of the UTF-8 text.
 */
namespace PelriFen.Core.Interfaces.Service
{
    public interface ICryptoService
    {
        string ComputeMd5(string value);
    }
}
