/*
 * Declares sharing a text, a web link and a description in one call.
 */
namespace PelriFen.Core.Interfaces.Service
{
    public interface IShareService
    {
        void ShareData(string text, string webLink, string description);
    }
}
