/*
 * Declares a lookup that returns a string for a given key.
 */
namespace PelriFen.Core.Interfaces.Service
{
    public interface IResourceService
    {
        string GetString(string key);
    }
}
