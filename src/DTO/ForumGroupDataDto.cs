/*
 * The group in the forum thread json that holds the array of threads.
 */
namespace PelriFen.Core.DTO
{
    public class ForumGroupDataDto
    {
        public ForumItemDataDto[] ItemData { get; set; }
    }
}
