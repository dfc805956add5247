namespace PelriFen.Core.DTO
{
    /// <summary>
    /// The app's settings as the site sends them; Impressum and Agb are the imprint and terms.
    /// </summary>
    public class SettingsDataDto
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
        public string Impressum { get; set; }
        public string Agb { get; set; }
    }
}
