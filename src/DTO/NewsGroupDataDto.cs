/*
 * The group in the news json that holds the array of articles.
 */
namespace PelriFen.Core.DTO
{
    public class NewsGroupDataDto
    {
        public NewsItemDataDto[] ItemData { get; set; }
    }
}
