/*
 * Holds app and user settings as strings, plus an integer LastDate.
 */
namespace PelriFen.Core.Model
{
    public class SettingsData
    {
        public string AppId { get; set; }

        public string UserId { get; set; }

        public string Username { get; set; }

        public string AppKey { get; set; }

        public string SysId { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Time { get; set; }

        public int LastDate { get; set; }

        public string Imprint  { get; set; }

        public string GeneralTerms { get; set; }

        /// <summary>
        /// Joins the two texts with two &lt;br/&gt; tags; for example, Imprint "A" and GeneralTerms
        /// "B" give "A&lt;br/&gt;&lt;br/&gt;B". A null part becomes empty.
        /// </summary>
        public string SettingsInfoLabel => $"{Imprint}<br/><br/>{GeneralTerms}";
    }
}
