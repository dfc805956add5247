/*
 * Enumerates the app's three themes; default(AppTheme) is Light.
 */
namespace PelriFen.Core.Model
{
    public enum AppTheme
    {
        Light,
        Blue,
        Black
    }
}
