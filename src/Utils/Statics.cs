namespace PelriFen.Core.Utils
{
    /// <summary>
    /// Keys of the settings that more than one class reads or writes.
    /// </summary>
    public static class Statics
    {
        public const string SettingsCommentsDescendingEnabled = "SettingsCommentsDescendingEnabled";
        public const string SettingsNewestArticleTimestamp = "SettingsNewestArticleTimestamp";
    }
}
