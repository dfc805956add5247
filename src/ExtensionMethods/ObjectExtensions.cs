/*
 * Provides null-check helpers callable on any object. AsString turns null into an empty string and
 * otherwise calls ToString.
 */
namespace PelriFen.Core.ExtensionMethods
{
    public static class ObjectExtensions
    {
        public static bool IsNotNull(this object obj)
        {
            return (obj != null);
        }

        public static bool IsNull(this object obj)
        {
            return (obj == null);
        }

        public static string AsString(this object obj)
        {
            return obj == null ? string.Empty : obj.ToString();
        }
    }
}
