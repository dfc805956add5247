using System.Collections.Generic;

namespace PelriFen.Core.DTO
{
    /// <summary>
    /// The roaming reading list and the time it was written.
    /// </summary>
    public class ReadingListLightContainer
    {
        public IEnumerable<ReadListLightItem> Items { get; set; }
        public int Timestamp { get; set; }
    }
}
