/*
 * Maps each ForumPrefix member to a fixed numeric string id.
 */
using PelriFen.Core.Model.Enums;

namespace PelriFen.Core.ExtensionMethods
{
    public static class EnumExtensions
    {
        public static string ToPrefixId(this ForumPrefix forumPrefix)
        {
            switch (forumPrefix)
            {
                case ForumPrefix.Frage:
                    return "29";
                case ForumPrefix.Diskussion:
                    return "30";
                case ForumPrefix.Neuigkeit:
                    return "26";
                case ForumPrefix.Tipp:
                    return "27";
                case ForumPrefix.Hinweis:
                    return "28";
                // Any other value, including an undefined value cast to the enum, falls back to
                // "30", the same id as Diskussion.
                default:
                    return "30";
            }
        }
    }
}
