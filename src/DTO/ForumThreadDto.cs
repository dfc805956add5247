namespace PelriFen.Core.DTO
{
    /// <summary>
    /// Fields of a new or edited forum thread; ContentId is only sent when a thread is edited.
    /// </summary>
    public class ForumThreadDto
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
