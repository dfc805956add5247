/*
 * The live tile's counter and title as the site sends them.
 */
namespace PelriFen.Core.DTO
{
    public class LiveTileDataDto
    {
        public int Counter { get; set; }
        public string Title { get; set; }
    }
}
