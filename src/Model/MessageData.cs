namespace PelriFen.Core.Model
{
    /// <summary>
    /// A message for the contact form.
    /// </summary>
    public class MessageData
    {
        public string Name { get; set; }

        public string Mail { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public string UserId { get; set; }
    }
}
