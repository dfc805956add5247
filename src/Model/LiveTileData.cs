/*
 * Holds a Counter number and a Title string, with no logic.
 */
namespace PelriFen.Core.Model
{
    public class LiveTileData
    {
        public int Counter { get; set; }
        public string Title {get; set;}
    }
}
