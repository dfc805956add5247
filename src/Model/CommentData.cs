namespace PelriFen.Core.Model
{
    /// <summary>
    /// A comment to post, preview or update; Action names the operation and PostId the comment
    /// being updated.
    /// </summary>
    public class CommentData
    {
        public string Action { get; set; }

        public string ItemId { get; set; }

        public string Device { get; set; }

        public string PostId { get; set; }

        public string AppId { get; set; }

        public string ParentId { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }

        public string UserId { get; set; }

        public string Text { get; set; }

        public string Style { get; set; }
    }
}
