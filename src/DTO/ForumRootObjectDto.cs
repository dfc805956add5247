namespace PelriFen.Core.DTO
{
    /// <summary>
    /// Top-level object of the forum thread json.
    /// </summary>
    public class ForumRootObjectDto
    {
        public ForumGroupDataDto GroupData { get; set; }
    }
}
