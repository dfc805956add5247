/*
 * Describes one forum within a group: an integer ForumId and a Title.
 */
namespace PelriFen.Core.DTO
{
    public class ForumCategoryDto
    {
        public int ForumId { get; set; }
        public string Title { get; set; }
    }
}
