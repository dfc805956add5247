namespace PelriFen.Core.DTO
{
    /// <summary>
    /// Top-level object of the news, single item and search json.
    /// </summary>
    public class NewsRootObjectDto
    {
        public NewsGroupDataDto GroupData { get; set; }
    }
}
