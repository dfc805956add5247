namespace PelriFen.Core.DTO
{
    /// <summary>
    /// One reading-list entry in the roaming list, with just enough to show it.
    /// </summary>
    public class ReadListLightItem
    {
        public string Id { get; set; }
        public string NewsPicUrl { get; set; }
        public long Timestamp { get; set; }
        public string Title { get; set; }
    }
}
