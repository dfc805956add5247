/*
 * Enumerates five forum thread prefixes; default(ForumPrefix) is Frage.
 */
namespace PelriFen.Core.Model.Enums
{
    public enum ForumPrefix
    {
        Frage,
        Diskussion,
        Neuigkeit,
        Tipp,
        Hinweis
    }
}
