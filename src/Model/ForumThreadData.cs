namespace PelriFen.Core.Model
{
    /// <summary>
    /// A forum thread to start or edit; PrefixId is the server's id of the chosen prefix.
    /// </summary>
    public class ForumThreadData
    {
        public string Action { get; set; }

        public string ForumId { get; set; }

        public string Username { get; set; }

        public string UserId { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public string PrefixId { get; set; }

        public string ContentId { get; set; }
    }
}
